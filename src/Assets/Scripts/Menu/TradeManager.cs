using UnityEngine;
using Net;

//----------------------------------------------------------------------
/// フレンドとの交換設定
/// 交換所のマスタ (SD_TradeList) から、フレンドごとにレア度順で並べる
//----------------------------------------------------------------------
public class TradeManager : MonoBehaviour
{
	public class TradeSetting
	{
		public int friend;	// フレンドID (Defines.FriendID)
		public int rarity;	// レア度 (Defines.CardRarity)
		public int num;		// 交換に必要な枚数
		public int no;		// 交換所の行 (ApiTrade の trno)

		public TradeSetting(int _friend, int _rarity, int _num)
		{
			friend = _friend;
			rarity = _rarity;
			num = _num;
		}
	}

	// レア度の数
	public const int RARITY_NUM = 5;

	private TradeSetting[] tradeSettings = null;

	// [フレンドID * RARITY_NUM + レア度] の交換設定
	public TradeSetting[] GetTradeSetting()
	{
		// Built once on the first call and cached. Later calls return the same array.
		if (tradeSettings == null)
		{
			int friendNum = (int)Defines.FriendID.Max;
			tradeSettings = new TradeSetting[friendNum * RARITY_NUM];

			SD_TradeList sd = DBManager.Instance.GetSD(DBManager.SDDef.TradeList) as SD_TradeList;
			for (int i = 0; i < sd.TradeNum; i++)
			{
				SD_TradeList.TradeData data = sd.GetTradeData(i);
				// Rows with a rarity outside 0 to RARITY_NUM-1 are skipped so the index stays
				// inside that friend's block.
				if (data.rare < 0 || data.rare >= RARITY_NUM)
				{
					continue;
				}
				for (int friend = 0; friend < friendNum; friend++)
				{
					// フレンドのキャラだけ (同じフレンド・レア度は最初の行)
					int id = friend * RARITY_NUM + data.rare;
					// The first matching row wins. For example, friend 2 with rarity 3 goes to
					// slot 13. Slots with no matching row stay null.
					if ((int)Defines.FriendId2CharaNo(friend) == data.charNo && tradeSettings[id] == null)
					{
						tradeSettings[id] = new TradeSetting(friend, data.rare, data.cardNum);
						tradeSettings[id].no = i;
					}
				}
			}
		}
		return tradeSettings;
	}
}
