/*
 * Sends the fbadd request with the Facebook id under the fuid key. On success it stores the
 * decoded user data in DBManager under UserData; if Decode returns false, nothing is stored.
 */
using UnityEngine;
using NetLib;

namespace Net
{
	/// <summary>
	/// api=fbaddコマンド
	/// </summary>
	class ApiFacebookIdAdd : ReqBase
	{
		/// <summary>
		/// api=fbaddコンストラクタ
		/// </summary>
		public ApiFacebookIdAdd()
		{
			_url = NetEnv.ApiEndPoint + "fbadd";
		}

		/// <summary>
		/// 要求データ(fuid)
		/// </summary>
		public string RequestFacebookId
		{
			set { _postParam["fuid"] = value; }
		}

		/// <summary>
		/// 通信成功時のコールバック
		/// </summary>
		protected override void CallAfterUpdate()
		{
			Debug.Log("api=fbadd success." + _currentUid);

			//通信成功時にデータベースにデータ詰め込み
			DD_UserData userData = new DD_UserData();
			if (userData.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserData, userData);
			}
		}
	}
}
