/*
 * Sends the hlstm request with no parameters of its own and, on success, stores the decoded user
 * data in DBManager under UserData.
 */
using UnityEngine;
using NetLib;

namespace Net
{
	class ApiHealStamina : ReqBase
	{
		public ApiHealStamina()
		{
			_url = NetEnv.ApiEndPoint + "hlstm";
		}

		/// <summary>
		/// 通信成功時のコールバック
		/// </summary>
		protected override void CallAfterUpdate()
		{
			Debug.Log("api=hlstm success." + _currentUid);

			//通信成功時にデータベースにデータ詰め込み
			DD_UserData userData = new DD_UserData();
			if (userData.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserData, userData);
			}
		}
	}
}
