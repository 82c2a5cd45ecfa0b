/*
 * Sends the pwup request with a power-up number under upno and, on success, stores the decoded
 * user data in DBManager under UserData when Decode returns true.
 */
using UnityEngine;
using NetLib;

namespace Net
{
	/// <summary>
	/// api=pwupコマンド
	/// </summary>
	class ApiPowerUp : ReqBase
	{
		/// <summary>
		/// api=pwupコンストラクタ
		/// </summary>
		public ApiPowerUp()
		{
			_url = NetEnv.ApiEndPoint + "pwup";
		}

		/// <summary>
		/// 要求データ(powerup_no)
		/// </summary>
		public int RequestPowerUpNo
		{
			set { _postParam["upno"] = value; }
		}

		/// <summary>
		/// 通信成功時のコールバック
		/// </summary>
		protected override void CallAfterUpdate()
		{
			Debug.Log("api=pwup success." + _currentUid);

			//通信成功時にデータベースにデータ詰め込み
			DD_UserData userData = new DD_UserData();
			if (userData.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserData, userData);
			}
		}
	}
}
