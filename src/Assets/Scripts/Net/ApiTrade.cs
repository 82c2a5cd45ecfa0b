/*
 * Posts a trade number to the trade endpoint, then refreshes three cached sections in DBManager
 * from the response: user data, user cards and trade counts. Each section is stored only if the
 * response contains it.
 */
using UnityEngine;
using NetLib;
using Net;

namespace Net
{
    internal class ApiTrade : ReqBase
    {
        public ApiTrade()
            : base()
        {
            _url = NetEnv.ApiEndPoint + "trade";
        }

        public int RequestTradeNo
        {
            // Stored under trno in _postParam, and the last value set is the one kept.
            set { _postParam["trno"] = value; }
        }

        protected override void CallAfterUpdate()
        {
            Debug.Log("api=trade success." + _currentUid);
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
            DD_UserTrade dd_Trd = new DD_UserTrade();
            if (dd_Trd.Decode(_data))
            {
                DBManager.Instance.SetDD(DBManager.DDDef.UserTrade, dd_Trd);
            }
        }
    }
}
