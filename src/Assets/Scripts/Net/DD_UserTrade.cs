/*
 * Decodes the dd_UserTrade section into trade item counts for numbers 1 to 150, read from keys
 * tn001 to tn150, with index 0 unused. GetTradeCount reads one count with a bounds check, and
 * GetTradeCountS does the same on the copy cached in DBManager.
 */
using UnityEngine;
using System.Collections.Generic;
using NetLib;
using MiniJSON;

namespace Net
{
    internal class DD_UserTrade : DD_Base
    {
		// 所持数
		const int TRADE_NUM = 150;

        // ユーザーパラメータ
        private DD_UserTrade.Param _param = null;
        
        public DD_UserTrade()
            : base("dd_UserTrade")
        {

        }

        /// <summary>
        /// JSONデータの展開
        /// </summary>
        /// <param name="data">JSONデコード後の入れもの</param>
        /// <returns>展開成功か</returns>
        public override bool Decode(Dictionary<string, object> data)
        {
            if (!data.ContainsKey(DataName))
            {
                return false;
            }
            Dictionary<string, object> d = (Dictionary<string, object>)data[DataName];
            _param = new DD_UserTrade.Param();

            _param.tradeCountList[0] = 0;
            // Every key from tn001 to tn150 is required, and the indexer throws
            // KeyNotFoundException on a missing one, as with a response that stops at tn149.
            for (int i = 1; i < _param.tradeCountList.Length; i++)
            {
                string s = string.Format("tn{0:D3}", i);
				_param.tradeCountList[i] = (int)((long)(d[s]));

			}
            return true;
        }

        /// <summary>
        /// パラメータの参照取得
        /// </summary>
        public DD_UserTrade.Param GetParam()
        {
            return _param;
        } 

        /// <summary>
        /// パラメータの取得
        /// </summary>
        public int GetTradeCount(int no)
		{
			// Negative or too-large numbers return 0. Decode must have succeeded first, since
			// _param is read.
			if (no < 0 || no >=_param.tradeCountList.Length)
			{
				return 0;
			}
			return _param.tradeCountList[no];
		}

		// トレードアイテムの枚数取得
		public static int GetTradeCountS(int no)
		{
			// Returns 0 when no DD_UserTrade is cached, so 0 can mean either no items or no data.
			DD_UserTrade dd_Trd = DBManager.Instance.GetDD(DBManager.DDDef.UserTrade) as DD_UserTrade;
			if (dd_Trd == null)
			{
				return 0;
			}
			return dd_Trd.GetTradeCount(no);
		}

        public void DebugPrint()
        {
            if (_param.tradeCountList != null)
            {
                string s = "tradeList=";
                foreach (int f in _param.tradeCountList)
                {
                    s += f + " ";
                }
                Debug.Log(s);
            }
        }

        // ▲▲▲▲▲▲▲▲▲▲
        // ▲▲▲▲▲▲▲▲▲▲
        public class Param
        {
            public int[] tradeCountList = new int[TRADE_NUM + 1];
        }
    }
}
