/*
 * Shows the player's paid and free jewel counts on start, each capped at Defines.JewelMax, plus
 * the ticket time left; Back returns to OSR_OtherMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using Net;

public class HistoryMenuController : MonoBehaviour {
	// 購入済み宝石数
	[SerializeField]
	private Text Pay;
	// 無料宝石数
	[SerializeField]
	private Text Free;
	// チケット残り時間
	[SerializeField]
	private Text ticket;

	// 初期化
	void Start() {
		DD_UserData userData = (DD_UserData)DBManager.Instance.GetDD( DBManager.DDDef.UserData );
		DD_UserData.Param param = userData.GetParam();
		// 購入済み
		int buyJewel = ( param.jewel_charge < Defines.JewelMax ) ? param.jewel_charge : Defines.JewelMax;
		Pay.text = buyJewel + "個";
		// 未購入
		int freeJewel = ( param.jewel_free < Defines.JewelMax ) ? param.jewel_free : Defines.JewelMax;
		Free.text = freeJewel + "個";
		// チケット
		float daySec = ( float )( param.mileageTiketSec / 86400d );
		if( daySec >= 1 ) {
			ticket.text = "あと" + daySec.ToString( "0" ) + "日";
		} else if( daySec > 0 ) {
			daySec = daySec * 24;
			ticket.text = "あと" + daySec.ToString( "0" ) + "時間";
		} else {
			ticket.text = "期限切れ";
		}
	}

	// Update is called once per frame
	void Update() {
	}

	// 戻る
	public void OnClickBackButton() {
		SoundManager.PlaySEWithSeNo( SeNo._02_CANCEL );
		// ホーム画面に戻る
		SceneManager.NextScene( "OSR_OtherMenu", true );
	}
}
