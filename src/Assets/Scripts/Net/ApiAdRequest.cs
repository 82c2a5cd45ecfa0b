/*
 * Requests an ad and, on success, exposes the returned ad id (empty when the response lacks one).
 * It also stores the decoded user data and present box tables in DBManager.
 */
namespace Net {
	using NetLib;

	class ApiAdRequest : NetLib.ReqBase {

		public ApiAdRequest() : base() {
			_url = NetEnv.ApiEndPoint + "adreq";
		}

		public string Return_AdId {
			get;
			private set;
		}

		protected override void CallAfterUpdate() {
			Debug.Log("api=adreq success." + _currentUid);

			// ad_id
			if (_data.ContainsKey("ad_id")) {
				// The cast requires the server to send ad_id as a string.
				Return_AdId = (string)_data["ad_id"];
			}else{
				Return_AdId = string.Empty;
			}

			// DD_UserData
			DD_UserData userData = new DD_UserData();
			if( userData.Decode( _data )){
				DBManager.Instance.SetDD(DBManager.DDDef.UserData, userData);
			}
			// DD_UserPresentBox
			DD_UserPresentBox userPresentBox = new DD_UserPresentBox();
			if( userPresentBox.Decode( _data )){
				DBManager.Instance.SetDD(DBManager.DDDef.UserPresentBox, userPresentBox);
			}
		}
	}
}
