/*
 * Claims a mission reward with the missg request, sending the achievement number under achno. On
 * success the response's ret_newlist is parsed into returnData, and the decoded user data is
 * stored in DBManager.
 */
using UnityEngine;
using NetLib;

namespace Net
{
	/// <summary>
	/// api=missg命令
	/// </summary>
	class ApiMissionGetReward : ReqBase
	{
		/// <summary>
		/// api=missgコンストラクタ
		/// </summary>
		public ApiMissionGetReward()
		{
			_url = NetEnv.ApiEndPoint + "missg";
		}

		/// <summary>
		/// A reused request object keeps earlier arrays wherever a later response omits them.
		/// </summary>
		ApiMission_ReturnData _returnData = new ApiMission_ReturnData();

		/// <summary>
		/// 戻りデータ取得
		/// </summary>
		public ApiMission_ReturnData returnData
		{
			get { return _returnData; }
		}

		/// <summary>
		/// 要求データ(achno)
		/// </summary>
		public int RequestAchievement
		{
			set { _postParam["achno"] = value; }
		}
		
		/// <summary>
		/// 通信成功時のコールバック
		/// </summary>
		protected override void CallAfterUpdate()
		{
			Debug.Log("api=missg success." + _currentUid);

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
