/*
 * Runs the jewel shop screen: it builds a fixed list of seven purchase rows from the payment
 * master data and the player's data, marks each row with whether the jewel cap and the monthly
 * spending cap allow it, and sends a tapped row either to a caution dialog or through a YES/NO
 * confirmation into PurchaseManager. The purchase callback is registered only while the component
 * is enabled. Each handled result hides the connecting window and, except for a consume error,
 * rebuilds the list so the caps reflect new totals. The ID field carries the chosen row from the
 * confirmation to its callback, and beforeJewelNum carries the pre-purchase count into the
 * completion dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Net;

public class JewelMenuController : MonoBehaviour
{
	[SerializeField]
	private GameObject	Item;
	[SerializeField]
	private	ScrollRect	Scroll;
    [SerializeField]
    private GameObject  ArrowUp;
    [SerializeField]
    private GameObject  ArrowDown;

	/// <summary>
	/// Index of the row confirmed in DispConfirmation; read again in ToJewelDialogCallBack because
	/// the dialog callback receives only the button.
	/// </summary>
	private int ID;
	private	SD_PaymentJewel	payment;
	private	DD_UserData		userData;

	/// <summary>
	/// Public static and not assigned in this class; SetLimitPurchase reads it to pick the spending
	/// cap.
	/// </summary>
	public	static	int	AgeIndex;

	/// <summary>
	/// Set by SetLimitPurchase together with yenLimit; an AgeIndex outside 0 to 2 leaves both at
	/// their previous values, which start as false and 0, meaning no cap.
	/// </summary>
	private	bool	doLimit;

	private	int yenLimit;

	/// <summary>
	/// Jewel count captured just before a purchase starts, shown as the left side of the completion
	/// dialog's before→after text.
	/// </summary>
	int	beforeJewelNum;

	private static JewelMenuController _instance;
	public static JewelMenuController Instance
	{
		get
		{
			if( _instance == null ) {
				// Looks up the controller on the object named JewelMenuCanvas on first access and
				// caches it.
				_instance = GameObject.Find( "JewelMenuCanvas" ).GetComponent<JewelMenuController>();
			}
			return _instance;
		}
	}

	void Start()
	{
		CreateScreen ();
	}

	void Update()
	{
	}

	void OnEnable()
	{
		// Registering here and removing in OnDisable means purchase results reach this screen only
		// while it is enabled.
		PurchaseManager.SetCallBackFunction (PurchaseManagerCallBack);
	}

	void OnDisable()
	{
		PurchaseManager.UnsetCallBackFunction (PurchaseManagerCallBack);
	}

	/// <summary>
	/// 画面構築
	/// </summary>
	public	void	CreateScreen()
	{
		payment = (SD_PaymentJewel)DBManager.Instance.GetSD (DBManager.SDDef.PaymentJewel);
		userData = (DD_UserData)DBManager.Instance.GetDD (DBManager.DDDef.UserData);

		CreateList ();
	}

	/// <summary>
	/// スクロールリストにリストデータを設定する。
	/// </summary>
	private	void	CreateList()
	{
		// 作り直すときは前の行を消す
		foreach (Transform old in Scroll.transform.FindChild ("Content")) {
			// Destroy removes the old rows at the end of the frame, so a rebuild after a purchase
			// does not leave duplicates under Content.
			Object.Destroy (old.gameObject);
		}
		// Always exactly seven rows, one per payment entry index 0 to 6; each sits 140 units below
		// the one before, e.g. row 3 at y = -420.
		for (int i = 0; i < 7; i++) {
			var item = (GameObject)Object.Instantiate (Item);
			item.transform.SetParent (Scroll.transform.FindChild ("Content"));
			item.transform.localPosition = new Vector3 (0, i * -140, 0f);
			item.transform.localScale = Vector3.one;
			item.gameObject.SetActive (true);
			SetJewelList (item, i);
		}
	}

	/// <summary>
	/// スクロールリストにリストデータを設定する。
	/// </summary>
    private void SetJewelList(GameObject obj, int index)
    {
		Net.SD_PaymentJewel.Param param = payment.GetParam (index);

		// Example: holding 9990 jewels, a 13-jewel pack gives 10003, which is not below 9999, so
		// the row is marked over the jewel cap.
		bool jewelLimit = userData.GetParam ().jewel + param.jewel < 9999;
		SetLimitPurchase ();
		// With a cap, this month's billed amount plus this price must not exceed it; e.g. cap
		// 5000, 4500 billed and a price of 600 gives 5100, which blocks the row.
		bool purchaseLimit = doLimit ? (userData.GetParam ().storeMonthBillingAmount + param.price <= yenLimit) : true;

		obj.GetComponent<JewelListContainer> ().Initialize (param.name, param.price, param.productId, index, param.jewel, jewelLimit, purchaseLimit);
    }

	private	void	SetLimitPurchase()
	{
		// 0 caps monthly spending at 5000, 1 caps it at 20000, and 2 turns the cap off.
		switch (AgeIndex) {
		case 0:
			doLimit = true;
			yenLimit = 5000;
			break;
		case 1:
			doLimit = true;
			yenLimit = 20000;
			break;
		case 2:
			doLimit = false;
			yenLimit = 0;
			break;
		}
	}

    public void ArrowActive()
    {
		// verticalNormalizedPosition is 0 at the bottom and 1 at the top; near the bottom only the
		// up arrow shows, near the top only the down arrow shows, and in between both show.
		if (Scroll.verticalNormalizedPosition < 0.002f) {
			ArrowDown.SetActive (false);
			ArrowUp.SetActive (true);
		} else if (Scroll.verticalNormalizedPosition > 0.998f) {
			ArrowUp.SetActive (false);
			ArrowDown.SetActive (true);
		} else {
			ArrowUp.SetActive (true);
			ArrowDown.SetActive (true);
		}
    }

    /// <summary>
    /// 戻るボタン処理
    /// </summary>
    public void OnClickBackButton()
    {
		SoundManager.PlaySEWithSeNo (SeNo._02_CANCEL);

		SceneManager.NextScene("OSR_ClubMenu");
    }

	public	void	OnClickJewelItem(GameObject obj)
	{
		JewelListContainer container = obj.GetComponent<JewelListContainer> ();

		SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);

		// Both flags hold the values computed when the list was last built.
		if (container.JewelLimit && container.PurchaseLimit) {
			DispConfirmation (container);
		} else {
			DispCaution (container);
		}
	}

	private	void	DispCaution(JewelListContainer container)
	{
		// If the spending check passed, the failure must be the jewel cap; otherwise the spending
		// message is shown, also when both checks failed.
		string buf = container.PurchaseLimit ? "ジュエル所持数の上限を上回るため、購入できません。" : "課金額の上限を上回るため、購入できません。";

		SystemManager.Instance.gSystemDialog.OpenDialog ("Window03", SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.MIDDLE_CENTER, buf, string.Empty);
	}

	private	void	DispConfirmation(JewelListContainer container)
	{
		// Store the row index so the confirmation callback can fetch the same payment entry.
		ID = container.ID;
		Net.SD_PaymentJewel.Param param = payment.GetParam (ID);
		SystemManager.Instance.gSystemDialog.OpenDialog ("Window01", SystemUIDialog.TYPE.YESNO, SystemUIDialog.POSITION.MIDDLE_CENTER, "価格   ￥" + param.price
			, "ジュエル" + param.jewel + "個購入しますか？", ToJewelDialogCallBack);
	}

	//--------------------------------------------------------------------------------------
	/// <summary>
	/// 購入確認ダイアログのボタン処理
	/// </summary>
	/// <param name="_button">クリックしたボタン</param>
	//--------------------------------------------------------------------------------------
	private void	ToJewelDialogCallBack(SystemUIDialog.BUTTON _button)
	{
		switch( _button )
		{
		case SystemUIDialog.BUTTON.YES:
			{
				// コネクティングウィンドウON
				SystemManager.Instance.gSystemConnecting.EnableDisplay( true );

				SD_PaymentJewel.Param param = payment.GetParam( ID );
                // Recorded before StartPurchase so the completion dialog can show the count before
                // and after.
                beforeJewelNum = userData.GetParam().jewel;
				// The connecting window turned on above stays up until PurchaseManagerCallBack
				// hides it in each handled result.
				PurchaseManager.StartPurchase( param.productId, ID );

				SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);
			}
			break;

		case SystemUIDialog.BUTTON.NO:
			{
				SoundManager.PlaySEWithSeNo (SeNo._02_CANCEL);
			}
			break;
		}
	}

	void PurchaseManagerCallBack(PurchaseResult result, int stoneNum, string message)
	{
		
		// Fetched again here so the completion dialog shows the count currently held in the user
		// data.
		DD_UserData userData = DBManager.Instance.GetDD(DBManager.DDDef.UserData) as DD_UserData;
		switch (result)
		{
		case PurchaseResult.PURCHASE_COMPLETE:
			// Closing this dialog hides the connecting window and rebuilds the list so both caps
			// are rechecked against the new totals.
			SystemManager.Instance.gSystemDialog.OpenDialog(
				SystemUIDialog.TYPE.OK,
                beforeJewelNum+"→"+ userData.GetParam().jewel,
				"購入完了しました。",
				"ui_generic_icon_juwel",//icon
				string.Empty,
                delegate(SystemUIDialog.BUTTON button) {
				SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);
				SystemManager.Instance.gSystemConnecting.EnableDisplay(false);

				CreateScreen ();
                });
			break;

		case PurchaseResult.PURCHASE_REQUEST_CANCEL:
			SystemManager.Instance.gSystemDialog.OpenDialog("Window01",
				SystemUIDialog.TYPE.OK,
				SystemUIDialog.POSITION.MIDDLE_CENTER,
				"購入をキャンセルしました。",
				string.Empty,
                delegate(SystemUIDialog.BUTTON button) {
				SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);
				SystemManager.Instance.gSystemConnecting.EnableDisplay(false);

				CreateScreen ();
			});
			break;

		case PurchaseResult.PURCHASE_REQUEST_ERROR:
			SystemManager.Instance.gSystemDialog.OpenDialog("Window01",
				SystemUIDialog.TYPE.OK,
				SystemUIDialog.POSITION.MIDDLE_CENTER,
				"購入に失敗しました。",
				string.Empty,
                delegate(SystemUIDialog.BUTTON button) {
				SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);
				SystemManager.Instance.gSystemConnecting.EnableDisplay(false);

				CreateScreen ();
			});
			break;

		case PurchaseResult.PURCHASE_CONSUME_ERROR:
			// A consume failure resets UserData and leaves for the title scene instead of
			// rebuilding the list.
			SystemManager.Instance.gSystemDialog.OpenDialog("Window01",
				SystemUIDialog.TYPE.OK,
				SystemUIDialog.POSITION.MIDDLE_CENTER,
				"購入処理が正常に終了しませんでした。\nタイトルに戻ります。",
				string.Empty,
                delegate(SystemUIDialog.BUTTON button) {
				SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);
				SystemManager.Instance.gSystemConnecting.EnableDisplay(false);
				UserData.Instance.Reset();

				SceneManager.NextScene("OSR_MenuTitle", true, false);
			});
			break;
        case PurchaseResult.DO_NOT_SUPPORTED:
            SystemManager.Instance.gSystemDialog.OpenDialog(
                "Window01",
                SystemUIDialog.TYPE.OK,
                SystemUIDialog.POSITION.MIDDLE_CENTER,
                "この端末では課金できません。",
                string.Empty,
                delegate (SystemUIDialog.BUTTON button) {
					SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);
                    SystemManager.Instance.gSystemConnecting.EnableDisplay(false);

                    CreateScreen();
                });
            break;
		// A request timeout shows the same message as a cancel by the user.
		case PurchaseResult.PURCHASE_REQUEST_TIMEOUT:
			SystemManager.Instance.gSystemDialog.OpenDialog("Window01",
				SystemUIDialog.TYPE.OK,
				SystemUIDialog.POSITION.MIDDLE_CENTER,
				"購入をキャンセルしました。",
				string.Empty,
                delegate(SystemUIDialog.BUTTON button) {
				SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);
				SystemManager.Instance.gSystemConnecting.EnableDisplay(false);

				CreateScreen ();
			});
			break;
		
		// This and the consume-timeout case show no dialog; they only hide the connecting window
		// and rebuild the list.
		case PurchaseResult.PRODUCT_CHECK_TIMEOUT:
			{
				SystemManager.Instance.gSystemConnecting.EnableDisplay(false);

				CreateScreen ();
			}
			break;
		
		case PurchaseResult.PURCHASE_CONSUME_TIMEOUT:
			{
				SystemManager.Instance.gSystemConnecting.EnableDisplay(false);
				CreateScreen ();
			}
			break;
		}
	}
}
