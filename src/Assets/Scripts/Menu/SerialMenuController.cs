/*
 * Runs the serial-code entry screen. TextChange strips line breaks and enables the Enter button
 * only for six or more characters. While onFocus is false, Update copies the field into
 * currentText. OnApplicationFocus sets onFocus when the app regains focus, and EndEdit puts the
 * cached code back if the field came back empty, then clears onFocus. OnClickEnterButton sends the
 * code and switches on the server's detail code. A success code swaps the input menu for the OK
 * menu with the reward, and known error codes open dialogs. OnClickOKButton swaps back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// OP/シリアルコード画面コントローラ
/// </summary>
public class SerialMenuController : MonoBehaviour
{
	/// <summary> 入力メニューオブジェクト </summary>
	[SerializeField] private GameObject InputMenu;
	/// <summary> OKメニューオブジェクト </summary>
	[SerializeField] private GameObject OKMenu;
	/// <summary> OK確定ボタン </summary>
	[SerializeField] private Button EndInputButton;
	/// <summary> InputField部 </summary>
	[SerializeField] private InputField InputText;
	/// <summary> 報酬 </summary>
	[SerializeField] private Text RewardText;
	/// <summary> デンアイコン </summary>
	[SerializeField] private GameObject DenIcon;
	/// <summary> ジュエルアイコン </summary>
	[SerializeField] private GameObject JewelIcon;
	/// <summary> カードアイコン </summary>
	[SerializeField] private GameObject CardIcon;
	/// <summary> カードアイコン用画像 </summary>
	[SerializeField] private Image CardIconImage;
	/// <summary> マイレージアイコン </summary>
	[SerializeField] private GameObject MileageIcon;
	/// <summary> 成功メッセージ </summary>
	[SerializeField] private Text SuccessText;

	/// <summary>
	/// Textの変更が行われたかのフラグ
	/// </summary>
	private bool textChanged = false;

	/// <summary>
	/// エディタボックスからフォーカスが外れているかのフラグ
	/// </summary>
	private bool onFocus = false;

	/// <summary>
	/// ユーザーが入力したシリアルコードを保存しておく
	/// </summary>
	private string currentText = string.Empty;

	/// <summary>
	/// 初回処理
	/// </summary>
	private void Start()
	{
		// 初期画像を入力メニューにする
		InputMenu.SetActive(true);
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		// フォーカスしていない場合は
		// ユーザーが入力したシリアルコードを保存
		if (!onFocus)
		{
			// The field is copied when it has text. An empty field is copied only when an edit
			// this frame emptied it, so a field emptied without typing does not wipe the cached
			// code.
			if (!string.IsNullOrEmpty(InputText.text) || (textChanged && string.IsNullOrEmpty(InputText.text)))
			{
				currentText = InputText.text;
			}
		}

		// Cleared every frame, so textChanged covers only edits since the last Update.
		textChanged = false;
	}

	/// <summary>
	/// 「BACK」ボタンを押した時の処理
	/// </summary>
	public void OnClickBackButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);
		SceneManager.NextScene("OSR_OtherMenu", true);
	}

	/// <summary>
	/// 「シリアルコードをOSIRIUSに入力」ボタンを押した時の処理
	/// シリアルコードを送信する
	/// </summary>
	public void OnClickEnterButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);

		Net.ApiSCode apis = new Net.ApiSCode();
		// The field text is sent as it stands; TextChange and EndEdit have already stripped line
		// breaks from it.
		apis.RequestCode = InputText.text;

		SystemManager.Instance.gSystemConnecting.EnableDisplay();

		apis.RequestAsync(
			(NetLib.Enum.ResponseCode result, NetLib.ReqBase dbBase, System.Object userData) =>
			{
				SystemManager.Instance.gSystemConnecting.EnableDisplay(false);

				// The branch is chosen by the server's detail code, not by the response code
				// passed to the callback.
				switch(dbBase.ReturnResponse.serverDetailCode)
				{
				case 0:
					// Type 0 shows the den icon and type 1 the jewel icon, each with rewardNum.
					// Type 10 refreshes the present box. Any other type leaves the input menu on
					// screen unchanged.
					if (apis.returnData.rewardType == 0)
					{
						SuccessText.text = "シリアルコードの入力に成功しました。\n以下の特典を受け取りました。";
						DenIcon.SetActive(true);
						JewelIcon.SetActive(false);
						CardIcon.SetActive(false);
						MileageIcon.SetActive(false);
						RewardText.text = apis.returnData.rewardNum.ToString();
						InputMenu.SetActive(false);
						OKMenu.SetActive(true);
					}
					else if (apis.returnData.rewardType == 1)
					{
						SuccessText.text = "シリアルコードの入力に成功しました。\n以下の特典を受け取りました。";
						DenIcon.SetActive(false);
						JewelIcon.SetActive(true);
						CardIcon.SetActive(false);
						MileageIcon.SetActive(false);
						RewardText.text = apis.returnData.rewardNum.ToString();
						InputMenu.SetActive(false);
						OKMenu.SetActive(true);
					}
					else if (apis.returnData.rewardType == 10)
					{
						// A second indicator covers the present-box fetch and is hidden in its
						// callback.
						SystemManager.Instance.gSystemConnecting.EnableDisplay();
						Net.ApiGetPresentBoxList apiGetPresentBoxList = new Net.ApiGetPresentBoxList();
						apiGetPresentBoxList.RequestAsync(
							(NetLib.Enum.ResponseCode result2, NetLib.ReqBase dbBase2, System.Object userData2) =>
							{
								SystemManager.Instance.gSystemConnecting.EnableDisplay(false);

								SuccessText.text = "シリアルコードの入力に成功しました。\nプレゼントボックスをご確認ください。";

								DenIcon.SetActive(false);
								JewelIcon.SetActive(false);
								CardIcon.SetActive(false);
								MileageIcon.SetActive(false);
								// The reward went to the present box, so no amount is shown.
								RewardText.text = string.Empty;

								InputMenu.SetActive(false);
								OKMenu.SetActive(true);
							},
						null);
					}
					break;
				case 2302:
					SystemManager.Instance.gSystemDialog.OpenDialog("Window01", SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.TOP_CENTER, "このシリアルコードは\n有効期限が切れています。", "エラー");
					break;
				case 2304:
					SystemManager.Instance.gSystemDialog.OpenDialog("Window01", SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.TOP_CENTER, "このシリアルコードは入力済みです", "エラー");
					break;
				default:
					SystemManager.Instance.gSystemDialog.OpenDialog("Window01", SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.TOP_CENTER, "入力されたシリアルコードは\n正しくありません。", "エラー");
					break;
				}
			},
		null);
	}

	/// <summary>
	/// 「OK」ボタンを押した時の処理
	/// </summary>
	public void OnClickOKButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
		// The icons and texts keep their values until the next success overwrites them.
		InputMenu.SetActive(true);
		OKMenu.SetActive(false);
	}

	/// <summary>
	/// Tweak、広告から戻ってきた時にonFocusをtrueにする処理
	/// </summary>
	/// <param name="focus">Focus.</param>
	private void OnApplicationFocus(bool focus)
	{
		if (focus)
		{
			// Only regaining focus sets the flag; losing focus leaves it as it was.
			onFocus = true;
		}
	}

	/// <summary>
	/// エディタボックスで入力を受け付けた際に改行が入ってしまうのを消すのと
	/// 入力文字数6文字未満ならエンターキーを押せないようにする
	/// </summary>
	public void TextChange()
	{
		// 入力された文字の改行を消す
		textChanged = true;
		// Both CR and LF are removed, so an Enter typed into the field never becomes part of the
		// code.
		InputText.text = InputText.text.Replace("\r", string.Empty).Replace("\n", string.Empty);

		// 入力文字数6文字未満ならエンターを無効にする
		if (string.IsNullOrEmpty(InputText.text) || InputText.text.Length < 6)
		{
			EndInputButton.interactable = false;
			EndInputButton.image.color = Color.gray;
		}
		else
		{
			EndInputButton.interactable = true;
			EndInputButton.image.color = Color.white;
		}
	}

	/// <summary>
	/// ユーザーが入力した文字列と入力を終えた時点で文字列が無い場合、保存した文字列を再度登録する
	/// </summary>
	public void EndEdit()
	{
		// ユーザーが入力したシリアルコードが保存してあり
		// 入力終了時にシリアルコードが無い場合は入力した内容を復元する
		if (!string.IsNullOrEmpty(currentText) && string.IsNullOrEmpty(InputText.text))
		{
			// Puts back the code cached by Update when the field ended up empty.
			InputText.text = currentText;
		}

		// 入力された文字の改行を消す
		InputText.text = InputText.text.Replace("\r", string.Empty).Replace("\n", string.Empty);

		// 入力文字数6文字未満ならエンターを無効にする
		if (string.IsNullOrEmpty(InputText.text) || InputText.text.Length < 6)
		{
			EndInputButton.interactable = false;
			EndInputButton.image.color = Color.gray;
		}
		else
		{
			EndInputButton.interactable = true;
			EndInputButton.image.color = Color.white;
		}

		// フォーカスが外れた時の処理を追加
		onFocus = false;
	}
}
