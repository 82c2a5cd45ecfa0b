/*
 * Decodes the dd_UserBattleInfo section into a list of per-character user counts read from keys
 * optuse001, optuse002 and onward. Index 0 is kept as an unused zero so that a character number
 * indexes the list directly.
 */
using UnityEngine;
using System.Collections.Generic;
using NetLib;
using MiniJSON;

namespace Net
{
    internal class DD_UserBattleInfo : DD_Base
    {
        // ユーザーパラメータ
        DD_UserBattleInfo.Param _param = null;

        public DD_UserBattleInfo()
            : base("dd_UserBattleInfo")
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


            // Each Decode builds a fresh Param, so a reference obtained earlier from GetParam
            // keeps the old values.
            Dictionary<string, object> d = (Dictionary<string, object>)data[DataName];
            _param = new DD_UserBattleInfo.Param();
            // キャラクターの人数
            _param.charaUserCountList.Clear();
            _param.charaUserCountList.Add(0);
            // Reading stops at the first missing key, so the counts must be contiguous. For
            // example, optuse001=3 and optuse002=5 with no optuse003 give [0, 3, 5], and an
            // optuse004 after that gap is ignored. At most 999 keys are read.
            for (int i = 1; i < 1000; i++) 
            {
                string key = string.Format("optuse{0:D3}", i);
                if (!d.ContainsKey(key))
                {
                    break;
                }
                int cnt = (int)((long)(d[key]));
                _param.charaUserCountList.Add(cnt);
            }

            return true;
        }

        /// <summary>
        /// パラメータの参照取得
        /// </summary>
        public DD_UserBattleInfo.Param GetParam()
        {
            // Null until a Decode succeeds.
            return _param;
        } 

        public void DebugPrint()
        {
            if (_param != null)
            {
                string s = "battleInfo=";
                for (int i = 0; i < _param.charaUserCountList.Count; i++)
                {
                    s += _param.charaUserCountList[i] + " ";
                }
                Debug.Log(s);
            }
        }

        // ▲▲▲▲▲▲▲▲▲▲
        // ▲▲▲▲▲▲▲▲▲▲
        public class Param
        {
            public List<int> charaUserCountList = new List<int>();
        }
    }
}
