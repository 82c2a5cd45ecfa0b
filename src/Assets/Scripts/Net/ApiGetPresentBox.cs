/*
 * Claims presents through the pbget request. Callers register each present with AddGetPresent,
 * which records its id with an isdd flag of 1 or 0. CallBeforeUpdate then puts the whole map under
 * getlist just before sending, so every Add must come first. On success, user data, the present
 * box and user cards are each stored in DBManager when they decode.
 */
using UnityEngine;
using System.Collections.Generic;
using NetLib;

namespace Net
{
	/// <summary>
	/// api=pbget命令
	/// </summary>
	class ApiGetPresentBox : ReqBase
	{
		/// <summary>
		/// api=pbgetコンストラクタ
		/// </summary>
		public ApiGetPresentBox()
		{
			_url = NetEnv.ApiEndPoint + "pbget";
		}

		Dictionary<string, object> _presentGetList = new Dictionary<string, object>();

		/// <summary>
		/// present_id 追加
		/// </summary>
		public void AddGetPresent( string present_id, bool isIndividual )
		{
			Dictionary<string, object> dd = new Dictionary<string, object>();
			dd.Add("isdd", isIndividual ? 1 : 0);
			// Dictionary.Add throws ArgumentException if the same present_id is added twice.
			_presentGetList.Add(present_id, dd);
		}

		/// <summary>
		/// 通信直前のコールバック
		/// </summary>
		protected override void CallBeforeUpdate()
		{
			_postParam[ "getlist" ] = _presentGetList;
		}

		/// <summary>
		/// 通信成功時のコールバック
		/// </summary>
		protected override void CallAfterUpdate()
		{
			Debug.Log("api=GetPresentBox success." + _currentUid);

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

			DD_UserCard userCard = new DD_UserCard();
			if (userCard.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserCard, userCard);
			}
		}
	}
}
