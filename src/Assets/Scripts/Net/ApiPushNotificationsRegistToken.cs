/*
 * Registers a push notification token with the regtkn request, under the same ptkn key ApiLogin
 * uses. On success it stores the decoded user data in DBManager when Decode returns true.
 */
using UnityEngine;
using NetLib;

namespace Net
{
	/// <summary>
	/// api=regtknコマンド
	/// </summary>
	class ApiPushNotificationsRegistToken : ReqBase
	{
		/// <summary>
		/// api=regtknコンストラクタ
		/// </summary>
		public ApiPushNotificationsRegistToken()
		{
			_url = NetEnv.ApiEndPoint + "regtkn";
		}

		public string RequestPushToken
		{
			set { _postParam[ "ptkn" ] = value; }
		}

		/// <summary>
		/// 通信成功時のコールバック
		/// </summary>
		protected override void CallAfterUpdate()
		{
			Debug.Log("api=push token success." + _currentUid);

			//通信成功時にデータベースにデータ詰め込み
			DD_UserData userData = new DD_UserData();
			if (userData.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserData, userData);
			}
		}
	}
}
