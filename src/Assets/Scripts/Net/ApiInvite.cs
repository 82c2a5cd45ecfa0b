/*
 * Sends the invite request with an invite code under icode and, on success, stores the decoded
 * user data in DBManager under UserData when Decode returns true.
 */
using UnityEngine;
using NetLib;

namespace Net
{
	/// <summary>
	/// api=inviteコマンド
	/// </summary>
	class ApiInvite : ReqBase
	{
		/// <summary>
		/// api=inviteコンストラクタ
		/// </summary>
		public ApiInvite()
		{
			_url = NetEnv.ApiEndPoint + "invite";
		}

		/// <summary>
		/// 要求データ(InviteCode)
		/// </summary>
		public string RequestInviteCode
		{
			set { _postParam["icode"] = value; }
		}

		/// <summary>
		/// 通信成功時のコールバック
		/// </summary>
		protected override void CallAfterUpdate()
		{
			Debug.Log("api=invite success." + _currentUid);

			//通信成功時にデータベースにデータ詰め込み
			DD_UserData userData = new DD_UserData();
			if (userData.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserData, userData);
			}
		}
	}
}
