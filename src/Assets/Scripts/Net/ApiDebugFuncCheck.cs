/*
 * Sends the dbgfck request, which adds no parameters of its own. On success it decodes the
 * response into user data, user card and user trade records and stores each one in DBManager. A
 * record is stored only when its own Decode returns true, so a section missing from the response
 * does not replace that record.
 */
using UnityEngine;
using NetLib;

namespace Net
{
	/// <summary>
	/// api=dbgfck命令
	/// </summary>
	class ApiDebugFuncCheck : ReqBase
	{
		/// <summary>
		/// api=dbgfckコンストラクタ
		/// </summary>
		public ApiDebugFuncCheck()
		{
			_url = NetEnv.ApiEndPoint + "dbgfck";
		}

		/// <summary>
		/// 通信成功時のコールバック
		/// </summary>
		protected override void CallAfterUpdate()
		{
			Debug.Log("api=trade success." + _currentUid);

			//通信成功時にデータベースにデータ詰め込み
			DD_UserData dd = new DD_UserData();
			if (dd.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserData, dd);
			}

			DD_UserCard dd_card = new DD_UserCard();
			if (dd_card.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserCard, dd_card);
			}

			DD_UserTrade dd_trade = new DD_UserTrade();
			if (dd_trade.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserTrade, dd_trade);
			}
		}
	}
}
