/*
 * Fetches mission progress with the missl request. On success the response is parsed into
 * returnData, an ApiMission_ReturnData whose arrays are filled from ret_newlist. The decoded user
 * data is then stored in DBManager.
 */
using UnityEngine;
using NetLib;

namespace Net
{
	/// <summary>
	/// api=misslコマンド
	/// </summary>
	class ApiMissionClearList : ReqBase
	{
		/// <summary>
		/// api=misslコンストラクタ
		/// </summary>
		public ApiMissionClearList()
		{
			_url = NetEnv.ApiEndPoint + "missl";
		}

		ApiMission_ReturnData _returnData = new ApiMission_ReturnData();

		/// <summary>
		/// 戻りデータ取得
		/// </summary>
		public ApiMission_ReturnData returnData
		{
			get { return _returnData; }
		}

		/// <summary>
		/// 通信成功時のコールバック
		/// </summary>
		protected override void CallAfterUpdate()
		{
			Debug.Log("api=missl success." + _currentUid);

			_returnData.Decode(_data);

			//通信成功時にデータベースにデータ詰め込み
			DD_UserData userData = new DD_UserData();
			if (userData.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserData, userData);
			}
		}

	}

}
