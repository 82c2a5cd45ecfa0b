using UnityEngine;

//----------------------------------------------------------------------
/// 交換メニュー (OSR_TradeMenu)
//----------------------------------------------------------------------
public class TradeMenuController : MonoBehaviour
{
	// 交換するフレンドのID (Defines.FriendID)。フレンドメニューで選ぶ
	public static int selID;
}
