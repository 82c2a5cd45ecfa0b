/*
 * Fetches the present box list with the plist request, which sends no parameters of its own. On
 * success it stores decoded user data and the present box in DBManager, each only when its own
 * Decode returns true.
 */
using UnityEngine;
using NetLib;

namespace Net
{
	/// <summary>
	/// api=plistコマンド
	/// </summary>
	class ApiGetPresentBoxList : ReqBase
	{
		/// <summary>
		/// api=plistコンストラクタ
		/// </summary>
		public ApiGetPresentBoxList()
		{
			_url = NetEnv.ApiEndPoint + "plist";
		}

		/// <summary>
		/// 通信成功時のコールバック
		/// </summary>
		protected override void CallAfterUpdate()
		{
			Debug.Log("api=ApiGetPresentBoxList success." + _currentUid);

			//通信成功時にデータベースにデータ詰め込み
			DD_UserData userData = new DD_UserData();
			if (userData.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserData, userData);
			}

			DD_UserPresentBox dd = new DD_UserPresentBox();
			if (dd.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserPresentBox, dd);
			}
		}
	}
}
