/*
 * Sends a new user name, converted to UTF-8 with Util.ConvertEncoding before posting, and on
 * success stores the decoded user data in DBManager.
 */
namespace Net {
	using NetLib;

	class ApiChangeName : NetLib.ReqBase {

		public ApiChangeName() : base() {
			_url = NetEnv.ApiEndPoint + "nchg";
		}

		/// <summary>
		/// 新しいユーザ名
		/// </summary>
		public string RequestNewName {
			set {
				_postParam["name"] = Util.ConvertEncoding(value, System.Text.Encoding.UTF8);
			}
		}

		protected override void CallAfterUpdate() {
			Debug.Log("api=btlcl success." + _currentUid);
			
			// DD_UserData
			DD_UserData userData = new DD_UserData();
			if( userData.Decode( _data )){
				DBManager.Instance.SetDD(DBManager.DDDef.UserData, userData);
			}
		}
	}
}
