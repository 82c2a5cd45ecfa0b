/*
 * Sends a code to the scod endpoint and reads back the reward it grants. CallAfterUpdate copies
 * ret_reward into returnData. It also refreshes the cached user data and user card in DBManager
 * from whichever of those sections the response contains.
 */
using UnityEngine;
using System.Collections.Generic;
using NetLib;
using Net;

namespace Net
{
    internal class ApiSCode : ReqBase
    {
        ApiSCode.ReturnData _returnData = new ApiSCode.ReturnData();

        public ApiSCode()
            : base()
        {
            _url = NetEnv.ApiEndPoint + "scod";
        }

        public ApiSCode.ReturnData returnData { get { return _returnData; } }

        public string RequestCode
        {
            // The setter writes straight into _postParam under scodn, so setting it again
            // overwrites the earlier code.
            set { _postParam["scodn"] = value; }
        }

        protected override void CallAfterUpdate()
        {
            Debug.Log("api=scod success." + _currentUid);
            if (_data.ContainsKey("ret_reward"))
            {
                Dictionary<string, object> d = (Dictionary<string, object>)_data["ret_reward"];
                // The decoded integers are boxed longs, so each is unboxed to long before
                // narrowing to int; a direct (int) unbox would throw InvalidCastException.
                _returnData.rewardType = (int)(long)d["type"];
                _returnData.rewardNum = (int)(long)d["num"];
                _returnData.rewardDesc = (string)d["desc"];
            }
            DD_UserData dd_Usr = new DD_UserData();
            if (dd_Usr.Decode(_data))
            {
                DBManager.Instance.SetDD(DBManager.DDDef.UserData, dd_Usr);
            }
            DD_UserCard dd_Crd = new DD_UserCard();
            if (dd_Crd.Decode(_data))
            {
                DBManager.Instance.SetDD(DBManager.DDDef.UserCard, dd_Crd);
            }
        }

        // --------------------------------
        // 戻りのデータ
        // --------------------------------
        public class ReturnData
        {
            public int rewardType;
            public int rewardNum;
            public string rewardDesc;

            public ReturnData()
            {
            }

            public void DebugPrint()
            {
                Debug.Log("rewardType=" + rewardType + " num=" + rewardNum + " desc=" + rewardDesc);
            }
        }
    }
}
