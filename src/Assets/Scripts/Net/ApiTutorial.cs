/*
 * Reports tutorial flag changes to the tutf endpoint and refreshes the cached user data from the
 * response.
 */
using UnityEngine;
using System.Collections.Generic;
using NetLib;
using Net;

namespace Net
{
    internal class ApiTutorial : ReqBase
    {
        // リクエストフラグ
        Dictionary<string, object> _requestFlag = new Dictionary<string, object>();


        public ApiTutorial()
            : base()
        {
            _url = NetEnv.ApiEndPoint + "tutf";
        }

        // リクエストパラメータ
        public void SetFlag(int flagNo, bool onoff)
        {
            // Only flags 0 to 15 are accepted, matching the 16 flags DD_UserData decodes; any
            // other number is ignored silently.
            if (flagNo < 0 || flagNo >= 16) { return; }
            _requestFlag[flagNo.ToString()] = onoff ? 1 : 0;
            // The same dictionary is posted each time, so calls accumulate: SetFlag(2,true) then
            // SetFlag(5,false) posts {"2":1,"5":0}. A repeated flag number keeps only its last
            // value.
            _postParam["tflug"] = _requestFlag;
        }

        protected override void CallAfterUpdate()
        {
            Debug.Log("api=tutorial success." + _currentUid);
            DD_UserData dd_Usr = new DD_UserData();
            if (dd_Usr.Decode(_data))
            {
                DBManager.Instance.SetDD(DBManager.DDDef.UserData, dd_Usr);
            }
        }
    }
}
