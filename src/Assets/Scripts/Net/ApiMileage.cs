/*
 * Sends the milg request with a mileage number under mino and, on success, stores the decoded user
 * data in DBManager under UserData when Decode returns true.
 */
using UnityEngine;
using NetLib;

namespace Net
{
	/// <summary>
	/// api=milg命令
	/// </summary>
	class ApiMileage : ReqBase
	{
		/// <summary>
		/// api=milgコンストラクタ
		/// </summary>
		public ApiMileage()
		{
			_url = NetEnv.ApiEndPoint + "milg";
		}

		/// <summary>
		/// 要求データ(Mileageno)
		/// </summary>
		public int RequestMileageNo
		{
			set { _postParam["mino"] = value; }
		}

		/// <summary>
		/// 通信成功時のコールバック
		/// </summary>
		protected override void CallAfterUpdate()
		{
			Debug.Log("api=milg success." + _currentUid);

			//通信成功時にデータベースにデータ詰め込み
			DD_UserData userData = new DD_UserData();
			if (userData.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserData, userData);
			}
		}
	}
}
