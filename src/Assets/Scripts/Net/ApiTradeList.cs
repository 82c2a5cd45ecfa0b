/*
 * Fetches the trade list from the tralst endpoint without adding parameters of its own. From the
 * response it replaces the cached user data and trade counts in DBManager, for whichever of the
 * two sections is present.
 */
using UnityEngine;
using NetLib;
using Net;

namespace Net
{
    internal class ApiTradeList : ReqBase
    {
        public ApiTradeList()
            : base()
        {
            _url = NetEnv.ApiEndPoint + "tralst";
        }

        protected override void CallAfterUpdate()
        {
            Debug.Log("api=tralst success." + _currentUid);
            DD_UserData dd_Usr = new DD_UserData();
            if (dd_Usr.Decode(_data))
            {
                DBManager.Instance.SetDD(DBManager.DDDef.UserData, dd_Usr);
            }
            DD_UserTrade dd_Trd = new DD_UserTrade();
            if (dd_Trd.Decode(_data))
            {
                DBManager.Instance.SetDD(DBManager.DDDef.UserTrade, dd_Trd);
            }
        }
    }
}
