/*
 * Sends a parameterless debug request to its endpoint and, on success, replaces the stored user
 * data table with the decoded response.
 */
namespace Net {
	using NetLib;

	class ApiDebugFacebookFriendClear : NetLib.ReqBase {

		public ApiDebugFacebookFriendClear() : base() {
			_url = NetEnv.ApiEndPoint + "dbgfbf";
		}

		protected override void CallAfterUpdate() {
			Debug.Log("api=dbgfbf success." + _currentUid);
			
			// DD_UserData
			DD_UserData userData = new DD_UserData();
			if( userData.Decode( _data )){
				DBManager.Instance.SetDD(DBManager.DDDef.UserData, userData);
			}
		}
	}
}
