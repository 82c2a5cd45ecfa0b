/*
 * Drives the invite screen, which switches among three panels (top, code input, success) and lets
 * the player share their own user ID or submit someone else's. Start shows the player's user_id
 * from the user data and greys out and disables the Facebook button when no session is valid.
 * Typed text passes through TextChange and EndEdit, which strip line breaks and enable the submit
 * button only at nine or more characters, while Update caches the last text so EndEdit can restore
 * it. OnClickEnterButton sends the typed code through ApiInvite and picks the next panel or an
 * error dialog from the server's detail code.
 */
using UnityEngine;
using UnityEngine.UI;
using NetLib;
using Net;

//--------------------------------------------------------------------------------------
/// <summary>
/// Introduce画面コントローラ
/// </summary>
//--------------------------------------------------------------------------------------
public class IntroduceMenuController : MonoBehaviour
{
	[SerializeField]
	private GameObject TopMenu;
	[SerializeField]
	private GameObject InputMenu;
	[SerializeField]
	private GameObject OKMenu;
	[SerializeField]
	private Text MyID;
	[SerializeField]
	private InputField InputText;
	[SerializeField]
	private Button EndInputButton;

	/// <summary>
	/// Set by TextChange and cleared at the end of every Update, so Update sees it only in the
	/// frame after an edit happened.
	/// </summary>
	private bool textChanged = false;
	/// <summary>
	/// True from the moment the application regains focus until EndEdit runs; while it is true,
	/// Update stops refreshing currentText.
	/// </summary>
	private bool onFocus = false;
	/// <summary>
	/// Last input text cached by Update; EndEdit writes it back if editing ends with an empty
	/// field.
	/// </summary>
	private string currentText = string.Empty;

	private void Start ()
	{
		TopMenu.SetActive (true);

		DD_UserData userData = DBManager.Instance.GetDD (DBManager.DDDef.UserData) as DD_UserData;
		MyID.text = userData.GetParam ().user_id;
		EndInputButton.interactable = false;
		EndInputButton.image.color = Color.gray;

        // Facebookセッションが有効でなければ、Facebookボタンを使用不可にする。
        if (!FacebookAndroid.isSessionValid())
        {
            transform.FindChild("TopMenu/FbButton").GetComponent<Image>().color = Color.gray;
            transform.FindChild("TopMenu/FbButton").GetComponent<Button>().enabled = false;
        }
	}

	private void Update ()
	{
		if (!onFocus) {
			// Cache non-empty text, or empty text only when an edit since the last frame made it
			// empty, so a field blanked any other way keeps the old cached value.
			if (!string.IsNullOrEmpty (InputText.text) || (textChanged && string.IsNullOrEmpty (InputText.text))) {
				currentText = InputText.text;
			}
		}

		textChanged = false;
	}

    /// <summary>
    /// 戻るボタン処理
    /// </summary>
    public void OnClickBackButton()
    {
		SoundManager.PlaySEWithSeNo (SeNo._02_CANCEL);

        SceneManager.NextScene("OSR_OtherMenu");
    }

	/// <summary>
	/// 入力メニューへのボタン処理
	/// </summary>
	public void OnClickInputBtton ()
	{
		SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);

		TopMenu.SetActive (false);
		InputMenu.SetActive (true);
	}

	/// <summary>
	/// 入力決定ボタン処理
	/// </summary>
	public void OnClickEnterButton ()
	{
		SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);

		// 招待コードリクエスト
		ApiInvite apiInvite = new ApiInvite ();
		// The code is sent exactly as typed; the submit button is enabled only once TextChange or
		// EndEdit has seen at least nine characters.
		apiInvite.RequestInviteCode = InputText.text;

		// コネクティングウィンドウON
		SystemManager.Instance.gSystemConnecting.EnableDisplay (true);

		apiInvite.RequestAsync (
			delegate(NetLib.Enum.ResponseCode result, ReqBase dbBase, object userData) {
			// コネクティングウィンドウOFF
			SystemManager.Instance.gSystemConnecting.EnableDisplay (false);

			// The outcome is read only from the server detail code: 0 swaps the input panel for
			// the success panel, 1804 shows the already-entered error, and every other code,
			// listed or not, shows the invalid-ID error while the input panel stays open.
			switch (dbBase.ReturnResponse.serverDetailCode) {
			case 0:
				InputMenu.SetActive (false);
				OKMenu.SetActive (true);
				break;
			case 1804:
				SystemManager.Instance.gSystemDialog.OpenDialog ("Window01",
					SystemUIDialog.TYPE.OK,
					SystemUIDialog.POSITION.TOP_CENTER,
					"ユーザーＩＤを入力済みです",
					"エラー");
				break;
			case 1800:
			case 1801:
			case 1802:
			case 1803:
			default:
				SystemManager.Instance.gSystemDialog.OpenDialog ("Window01",
					SystemUIDialog.TYPE.OK,
					SystemUIDialog.POSITION.TOP_CENTER,
					"入力されたユーザーＩＤは\n正しくありません。",
					"エラー");
				break;
			}
		},
			null
		);
    }

	/// <summary>
	/// 入力キャンセルボタン処理
	/// </summary>
	public void OnClickInputBackButton ()
	{
		SoundManager.PlaySEWithSeNo (SeNo._02_CANCEL);

		TopMenu.SetActive (true);
		InputMenu.SetActive (false);
	}

	/// <summary>
	/// OKボタン処理
	/// </summary>
	public void OnClickOKButton ()
	{
		SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);

		TopMenu.SetActive (true);
		OKMenu.SetActive (false);
	}

	/// <summary>
	/// Facebookにポストボタン処理
	/// </summary>
	public	void	OnClickFacebookButton()
	{
		SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);

		string imgUrl = NetEnv.CurrentServer + "html/Osirius.jpg";
		string message = imgUrl + "\n" +
			"いっしょに【おしり前マン～OSIRIUS～】であそぼう！" + "\n" +
			"招待ID:" + MyID.text + "\n" +
			"http://game-site.example" + "\n" +
			"@game_official";

		// The session is checked again at click time, so the share window opens only while it is
		// valid then.
		if(FacebookAndroid.isSessionValid())
		{
			SnsContributionWindowController.Open(SnsContributionWindowController.TYPE.FACEBOOK, message, false, FinishedContribute);
		}
	}

	/// <summary>
	/// Twitterに投稿ボタン処理
	/// </summary>
	public	void	OnClickTwitterButton()
	{
		SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);

		string imgUrl = NetEnv.CurrentServer + "html/Osirius.jpg";
		string message = imgUrl + "\n" +
			"いっしょに【おしり前マン～OSIRIUS～】であそぼう！" + "\n" +
			"招待ID:" + MyID.text + "\n" +
			"http://game-site.example" + "\n" +
			"@game_official" + "\n" +
			"#おしり前マン";

		// The whole message, line breaks included, is URL-escaped and handed to the external app
		// or browser as a tweet intent, so no completion callback follows.
		Application.OpenURL ("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL (message));
	}

	private void FinishedContribute(SystemUIDialog.BUTTON _button)
	{
		// Only a YES result from the share window produces the completion notice; any other button
		// closes without one.
		if (_button == SystemUIDialog.BUTTON.YES) {
			SystemManager.Instance.gSystemDialog.OpenDialog ("Window03", SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.MIDDLE_CENTER, "投稿が完了しました。", string.Empty);
		}
	}

	private void	OnApplicationFocus(bool focus)
	{
		// Only gaining focus is recorded; losing focus leaves the flag unchanged.
		if (focus) {
			onFocus = true;
		}
	}

	/// <summary>
	/// テキスト入力時処理
	/// </summary>
	public	void TextChange()
	{
		textChanged = true;

		// Line breaks are stripped on every change, so the code stays on one line even when pasted
		// text contains them.
		InputText.text = InputText.text.Replace ("\r", string.Empty).Replace ("\n", string.Empty);

		// Example: eight characters leave the submit button gray and inactive, while nine or more
		// make it white and clickable.
		if (string.IsNullOrEmpty (InputText.text) || InputText.text.Length < 9) {
			EndInputButton.interactable = false;
			EndInputButton.image.color = Color.gray;
		} else {
			EndInputButton.interactable = true;
			EndInputButton.image.color = Color.white;
		}
	}

	/// <summary>
	/// テキスト編集終了時処理
	/// </summary>
	public	void	EndEdit()
	{
		// If the field ended up empty but Update had cached text, put the cached text back before
		// validating.
		if (!string.IsNullOrEmpty (currentText) && string.IsNullOrEmpty (InputText.text)) {
			InputText.text = currentText;
		}

		InputText.text = InputText.text.Replace ("\r", string.Empty).Replace ("\n", string.Empty);

		if (string.IsNullOrEmpty (InputText.text) || InputText.text.Length < 9) {
			EndInputButton.interactable = false;
			EndInputButton.image.color = Color.gray;
		} else {
			EndInputButton.interactable = true;
			EndInputButton.image.color = Color.white;
		}

		// Lets Update resume caching now that editing has finished.
		onFocus = false;
	}
}
