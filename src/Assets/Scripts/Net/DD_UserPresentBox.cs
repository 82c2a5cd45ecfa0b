/*
 * Decodes the dd_presents section, a JSON array rather than an object, into a list of PresentData
 * entries in server order. The instance accessors read the count and entries with bounds checks.
 * GetPresentCountS and GetPresentS do the same on the DD_UserPresentBox cached in DBManager, so
 * callers need no instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NetLib;
using MiniJSON;

namespace Net
{
    internal class DD_UserPresentBox : DD_Base
    {
        DD_UserPresentBox.Param _param = null;

        // プレゼントデータ
        public class PresentData
        {
            public string present_id;
            /// <summary>
            /// Set from the isdd field, where any positive value means true.
            /// </summary>
            public bool isIndividual;// 端末固有かどうか true-固有
            // 配布日時
            public string start_date;
            /// <summary>
            /// Both dates stay as the raw strings from the response; nothing in this class parses
            /// them.
            /// </summary>
            public string end_date;
            public int type_id;
            public int type_num;
            public string desc;

            public PresentData()
            {
            }

            public void DebugPrint()
            {
                Debug.Log(string.Empty + present_id + " st:"+ start_date + " ed:" + end_date + " typeid=" + type_id + " num=" + type_num + " desc:" + desc);
            }
        }

        public class Param
        {
            public List<PresentData> listPresent = new List<PresentData>();

            public Param()
            {
            }

            public void DebugPrint()
            {
                Debug.Log("<present data> count=" + listPresent.Count);
                foreach (PresentData p in listPresent)
                {
                	p.DebugPrint();
                }
            }
        }

        public DD_UserPresentBox()
            : base("dd_presents")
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

            // A new Param replaces the old list, so a second Decode drops earlier presents instead
            // of appending, and an empty array gives a count of 0.
            _param = new DD_UserPresentBox.Param();

            List<object> list = (List<object>)data[DataName];
            // Each element must be an object carrying all seven keys. A missing key throws
            // KeyNotFoundException, and a non-object element throws InvalidCastException.
            foreach (Dictionary<string, object> d in list)
            {
                DD_UserPresentBox.PresentData pdata = new DD_UserPresentBox.PresentData();
                pdata.present_id = (string)d["present_id"];
                pdata.start_date = (string)d["start_date"];
                pdata.end_date = (string)d["end_date"];
                pdata.type_id = (int)((long)d["type_id"]);
                pdata.type_num = (int)((long)d["type_num"]);
                pdata.desc = (string)d["desc"];
                // isdd 0 gives false, and 1 or higher gives true.
                pdata.isIndividual = ((int)((long)d["isdd"]) > 0) ? true : false;
                _param.listPresent.Add(pdata);
            }
            return true;
        }

        /// <summary>
        /// プレゼントカウント取得
        /// </summary>
        /// <returns></returns>
        public int GetPresentCount()
        {
            // Returns 0 before any successful Decode.
            if (_param == null)
            {
                 return 0;   
            }
            return _param.listPresent.Count;
        }


        /// <summary>
        /// プレゼント取得
        /// </summary>
        /// <param name="no">プレゼントの配列位置</param>
        /// <returns>プレゼントデータ　NULLだとパラメーター不正</returns>
        public PresentData GetPresent(int no)
        {
            // Returns null before Decode, for an empty list, and for an index outside 0 to Count -
            // 1, so a null result covers all three cases.
            if (_param == null)
            {
                return null;   
            }
            if (_param.listPresent.Count == 0)
            {
                return null;
            }
            if (no < 0 || no >= _param.listPresent.Count)
            {
                return null;
            }
            return _param.listPresent[no];
        }

        // プレゼントボックスのプレゼント総数取得
        public static int GetPresentCountS()
        {
            // The as cast yields null when no present box is cached or the entry is of another
            // type, and the count is then 0.
            DD_UserPresentBox dd_Prs = DBManager.Instance.GetDD(DBManager.DDDef.UserPresentBox) as DD_UserPresentBox;
            if (dd_Prs == null)
            {
                return 0;
            }
            return dd_Prs.GetPresentCount();
        }


        /// <summary>
        /// プレゼント取得
        /// </summary>
        /// <param name="no">プレゼントの配列位置</param>
        /// <returns>プレゼントデータ　NULLだとパラメーター不正</returns>
        public static PresentData GetPresentS(int no)
        {
            // Uses the same lookup as GetPresentCountS, so a null result can mean no cached box as
            // well as a bad index.
            DD_UserPresentBox dd_Prs = DBManager.Instance.GetDD(DBManager.DDDef.UserPresentBox) as DD_UserPresentBox;
            if (dd_Prs == null)
            {
                return null;
            }
            return dd_Prs.GetPresent(no);
        }


        public void DebugPrint()
        {  
            if (_param == null)
            {
                return;
            }
            _param.DebugPrint();
        }
    }
}
