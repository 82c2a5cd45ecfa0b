/*
 * Decodes the dd_UserLoginInfo section into two login counters, total days logged in and the
 * current consecutive streak, and exposes them through GetParam.
 */
using UnityEngine;
using System.Collections.Generic;
using NetLib;
using MiniJSON;

namespace Net
{
    internal class DD_UserLoginInfo : DD_Base
    {
        // ユーザーパラメータ
        private DD_UserLoginInfo.Param _param = null;

        public DD_UserLoginInfo()
            : base("dd_UserLoginInfo")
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

            // Both keys are required, and a missing one throws KeyNotFoundException. Each value is
            // a boxed long, unboxed before narrowing to int.
            Dictionary<string, object> d = (Dictionary<string, object>)data[DataName];
            _param = new DD_UserLoginInfo.Param();
            _param.loginDayCount = (int)((long)(d["login_day_count"]));
            _param.continuousLoginDayCount = (int)((long)(d["login_daydt_count"]));

            return true;
        }

        /// <summary>
        /// パラメータの参照取得
        /// </summary>
        public DD_UserLoginInfo.Param GetParam()
        {
            // Null until a Decode succeeds. Each Decode replaces the object, so earlier references
            // keep the old values.
            return _param;
        }   
    
        public void DebugPrint()
        {
            if (_param != null)
            {
                // Prints nothing when no decode has succeeded.
                string s = "login_day_count=" + _param.loginDayCount;
                s += " continuousLoginDayCount=" + _param.continuousLoginDayCount;
                Debug.Log(s);
            }
        }

        // ▲▲▲▲▲▲▲▲▲▲
        // ▲▲▲▲▲▲▲▲▲▲
        public class Param
        {
            // 通算ログイン日数
            public int loginDayCount;
            // 連続ログイン日数
            public int continuousLoginDayCount;
        }
    }
}
