/*
 * Builds the ad request: the setters write the ad type and a hashed ad id into the post
 * parameters. A successful response is decoded into the user data and present box tables stored in
 * DBManager.
 */
namespace Net {
	using System;
	using NetLib;

	class ApiAd : NetLib.ReqBase {

		public ApiAd() : base() {
			_url = NetEnv.ApiEndPoint + "ad";
		}

		public int RequestAdType {
			set {
				_postParam["adtype"] = value;
			}
		}

		public string RequestAdId {
			set {
				// A null or empty id leaves ad_id unset instead of hashing it.
				if (value == string.Empty || value == null) {
					Debug.Log("AdId not set.");
					return;
				}
				// sha256
				byte [] bytValue = System.Text.Encoding.UTF8.GetBytes(value);
				System.Security.Cryptography.SHA256 sha256 = new System.Security.Cryptography.SHA256CryptoServiceProvider();
				byte [] bytHash = sha256.ComputeHash(bytValue);
				// BitConverter gives dash-separated upper-case hex pairs; removing the dashes and
				// lower-casing yields 64 lower-case hex characters for the 32-byte SHA-256 digest.
				string strHashedText = System.BitConverter.ToString(bytHash);
				strHashedText = strHashedText.Replace("-","");
				strHashedText = strHashedText.ToLower();
				_postParam["ad_id"] = strHashedText;
			}
		}

		protected override void CallAfterUpdate() {
			Debug.Log("api=ad success." + _currentUid);
			
			// DD_UserData
			DD_UserData userData = new DD_UserData();
			// Each table is stored only when its decode succeeds, so a failed decode keeps the
			// earlier table.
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
