using UnityEngine;
using UnityEngine.UI;
using Net;

//----------------------------------------------------------------------
/// 交換メニュー (OSR_TradeMenu)
/// フレンドにカードおしりダスをプレゼントして、パワーアップのレベル上限を上げる
//----------------------------------------------------------------------
public class TradeMenuController : MonoBehaviour
{
	// 交換するフレンドのID (Defines.FriendID)。フレンドメニューで選ぶ
	public static int selID;

	[SerializeField] Text Name;						// フレンドの名前
	[SerializeField] Text[] CardNum;				// レア度ごとの 所持数/必要数
	[SerializeField] FriendEventManager manager;
	[SerializeField] TradeManager tradeManager;
	[SerializeField] UIDialogTradeController tradeDialog;

	// 上がるレベル上限 (SD_TradeList.tradeType は PowerUpController.PowerUpKind の順)
	private string[] PowerUpName = {"ショット攻撃力", "ドＭゲージ増加", "ライフ最大値", "ライフ回復力", "獲得デン倍率"};
	private string[] PowerUpIcon = {"ui_fhb_icon_shot", "ui_fhb_icon_m_gauge_recover", "ui_fhb_icon_life_gauge_max", "ui_fhb_icon_life_recover", "ui_fhb_icon_den_bonus"};

	TradeManager.TradeSetting[] tradeSetting;

	void Start()
	{
		tradeSetting = tradeManager.GetTradeSetting();
		// selID must be set before this scene loads. It indexes both the event settings and the
		// trade table.
		Name.text = manager.GetEventSetting()[selID].name;
		SetCardNum();
	}

	// 持っている枚数と交換に必要な枚数
	void SetCardNum()
	{
		// One label per rarity, read from slot selID*RARITY_NUM+i. CardNum may hold at most
		// RARITY_NUM labels, and each of this friend's slots needs a trade row.
		for (int i = 0; i < CardNum.Length; i++)
		{
			TradeManager.TradeSetting setting = tradeSetting[selID * TradeManager.RARITY_NUM + i];
			CardNum[i].text = GetCardNum(setting) + "/" + setting.num;
		}
	}

	int GetCardNum(TradeManager.TradeSetting setting)
	{
		DD_UserCard userCard = (DD_UserCard)DBManager.Instance.GetDD(DBManager.DDDef.UserCard);
		return userCard.GetBromideNum(setting.rarity, (int)Defines.FriendId2CharaNo(setting.friend));
	}

	// レア度 _rarity のカードをプレゼントする (確認のダイアログ)
	public void OnClickTradeButton(int _rarity)
	{
		TradeManager.TradeSetting setting = tradeSetting[selID * TradeManager.RARITY_NUM + _rarity];
		// The card count is checked before the confirm dialog. The server request is sent only
		// after YES.
		if (GetCardNum(setting) < setting.num)
		{
			SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);
			SystemManager.Instance.gSystemDialog.OpenDialog("Window03", SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.MIDDLE_CENTER, "カードおしりダスが足りません。", string.Empty);
			return;
		}
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);

		int charNo = (int)Defines.FriendId2CharaNo(setting.friend);
		SD_BromideList bromide = DBManager.Instance.GetSD(DBManager.SDDef.BromideList) as SD_BromideList;
		SD_TradeList.TradeData data = (DBManager.Instance.GetSD(DBManager.SDDef.TradeList) as SD_TradeList).GetTradeData(setting.no);
		// tradeType indexes PowerUpName and PowerUpIcon, so it must be 0 to 4.
		tradeDialog.OpenDialog(CardManager.CreateFileName(charNo, setting.rarity), bromide.GetBromideData(setting.rarity, charNo).name, setting.num,
			PowerUpIcon[data.tradeType], PowerUpName[data.tradeType] + "のレベル上限" + data.upValue + "アップ",
			delegate(SystemUIDialog.BUTTON button) {
				if (button == SystemUIDialog.BUTTON.YES) Trade(setting, data);
				else SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);
			});
	}

	void Trade(TradeManager.TradeSetting setting, SD_TradeList.TradeData data)
	{
		// The level cap is read before the request so the dialog can show old → new once the
		// server has updated the user data.
		int before = GetLevelMax(data.tradeType);
		ApiTrade api = new ApiTrade();
		api.RequestTradeNo = setting.no;
		SystemManager.Instance.gSystemConnecting.EnableDisplay(true);
		api.RequestAsync((NetLib.Enum.ResponseCode result, NetLib.ReqBase dbBase, object userData) =>
		{
			SystemManager.Instance.gSystemConnecting.EnableDisplay(false);
			// On failure it returns without refreshing the counts or showing a dialog.
			if (result != NetLib.Enum.ResponseCode.Success || dbBase.ReturnResponse.serverDetailCode != 0) return;
			SetCardNum();
			string value = PowerUpName[data.tradeType] + "のレベル上限:\n" + before + " → " + GetLevelMax(data.tradeType);
			SystemManager.Instance.gSystemDialog.OpenDialog(SystemUIDialog.TYPE.OK, value, "プレゼントしました。", PowerUpIcon[data.tradeType], string.Empty, delegate(SystemUIDialog.BUTTON button) {
				SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
			});
		}, null);
	}

	// パワーアップのレベル上限
	int GetLevelMax(int _kind)
	{
		DD_UserData.Param param = DD_UserData.GetUserData();
		// Every kind after RECOVER falls through to the money-bonus cap.
		switch ((PowerUpController.PowerUpKind)_kind)
		{
			case PowerUpController.PowerUpKind.SHOT: return param.levelShotMax;
			case PowerUpController.PowerUpKind.MGAUGE: return param.levelShotDMMax;
			case PowerUpController.PowerUpKind.GAUGE: return param.levelLifeMax;
			case PowerUpController.PowerUpKind.RECOVER: return param.levelHealMax;
			default: return param.levelMoneyBonusMax;
		}
	}

	public void OnClickBackButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);
		SceneManager.NextScene("OSR_FriendMenu");
	}
}
