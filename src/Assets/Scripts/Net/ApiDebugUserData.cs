/*
 * Sends the dbgusr request. Each write-only property puts one integer into _postParam under its
 * server key. A property that is never set adds no key. On success, the response's user data, if
 * it decodes, replaces the UserData record in DBManager.
 */
using UnityEngine;
using NetLib;

namespace Net
{
	/// <summary>
	/// api=dbgusr命令
	/// </summary>
	class ApiDebugUserData : ReqBase
	{
		/// <summary>
		/// api=dbgusrコンストラクタ
		/// </summary>
		public ApiDebugUserData()
		{
			_url = NetEnv.ApiEndPoint + "dbgusr";
		}

		/// <summary>
		/// 要求データ(jewel_free)
		/// </summary>
		public int RequestJewelFree
		{
			set { _postParam["jewel_free"] = value; }
		}

		/// <summary>
		/// 要求データ(jewel_charge)
		/// </summary>
		public int RequestJewelCharge
		{
			set { _postParam["jewel_charge"] = value; }
		}

		/// <summary>
		/// 要求データ(money)
		/// </summary>
		public int RequestMoney
		{
			set { _postParam["money"] = value; }
		}

		/// <summary>
		/// 要求データ(stamina_now)
		/// </summary>
		public int RequestStaminaNow
		{
			set { _postParam["stamina_now"] = value; }
		}
		
		public int RequestPlayCount
		{
			set { _postParam["play_cnt"] = value; }
		}

		/// <summary>
		/// Unlike the other setters, this one has no Request prefix; it fills the powup_cnt key.
		/// </summary>
		public int PowerUpCount
		{
			set { _postParam["powup_cnt"] = value; }
		}

		/// <summary>
		/// 通信成功時のコールバック
		/// </summary>
		protected override void CallAfterUpdate()
		{
			Debug.Log("api=dbgusr success." + _currentUid);

			//通信成功時にデータベースにデータ詰め込み
			DD_UserData userData = new DD_UserData();
			if (userData.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserData, userData);
			}
		}
	}
}
