/*
 * Sends the hipf request with a character number under charno. On success it stores decoded user
 * data and the hip-friend record in DBManager, each only if its own Decode returns true.
 */
using UnityEngine;
using NetLib;

namespace Net
{
	/// <summary>
	/// api=hipfコマンド
	/// </summary>
	class ApiHipFriend : ReqBase
	{
		/// <summary>
		/// api=hipfコンストラクタ
		/// </summary>
		public ApiHipFriend()
		{
			_url = NetEnv.ApiEndPoint + "hipf";
		}

		/// <summary>
		/// 要求データ(CharacterNo)
		/// </summary>
		public int RequestCharaNo
		{
			set { _postParam["charno"] = value; }
		}

		/// <summary>
		/// 通信成功時のコールバック
		/// </summary>
		protected override void CallAfterUpdate()
		{
			Debug.Log("api=hipf success." + _currentUid);

			//通信成功時にデータベースにデータ詰め込み
			DD_UserData userData = new DD_UserData();
			if (userData.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserData, userData);
			}

			// Decoded independently of user data, so either one can be stored without the other.
			DD_UserHipFriend userHipFriend = new DD_UserHipFriend();
			if (userHipFriend.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserHipFriend, userHipFriend);
			}
		}
	}
}
