/*
 * Sends the fbsfr request carrying a list of friends, and on success stores the decoded user data
 * in DBManager. Callers build RequestData entries and assign the whole list to requestDataList.
 * Its setter turns each entry into a dictionary with facebook_id and facebook_name keys and puts
 * the resulting list under fblst.
 */
using UnityEngine;
using System.Collections.Generic;
using NetLib;

namespace Net
{
	/// <summary>
	/// api=fbsfrコマンド
	/// </summary>
	class ApiFacebookSetFriend : ReqBase
	{
		public class RequestData
		{
			public string name;
			public string facebookId;

			/// <summary>
			/// Takes the Facebook id first and the name second, the reverse of the field order.
			/// </summary>
			public RequestData(string _facebookId, string _name)
			{
				name = _name;
				facebookId = _facebookId;
			}
		}

		/// <summary>
		/// api=fbsfrコンストラクタ
		/// </summary>
		public ApiFacebookSetFriend()
		{
			_url = NetEnv.ApiEndPoint + "fbsfr";
		}

		/// <summary>
		/// 要求データ(facebook_id, facebook_name)
		/// </summary>
		public List<RequestData> requestDataList
		{
			set
			{
				// Each assignment replaces fblst as a whole; an empty list stores an empty list
				// under fblst.
				List<object> obj = new List<object>();
				foreach (RequestData rd in value)
				{
					Dictionary<string, object> dic = new Dictionary<string, object>();
					dic[ "facebook_id" ] = rd.facebookId;
					dic[ "facebook_name" ] = rd.name;
					obj.Add( dic );
				}

				_postParam[ "fblst" ] = obj;
			}
		}

		/// <summary>
		/// 通信成功時のコールバック
		/// </summary>
		protected override void CallAfterUpdate()
		{
			Debug.Log("api=fbsfr success." + _currentUid);

			//通信成功時にデータベースにデータ詰め込み
			DD_UserData userData = new DD_UserData();
			if (userData.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserData, userData);
			}
		}
	}
}
