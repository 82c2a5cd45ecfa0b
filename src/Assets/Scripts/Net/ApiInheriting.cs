/*
 * Performs account inheritance through the inher request, keyed by the Facebook id under fuid. On
 * success it stores user data, user cards and trades in DBManager. It then takes the uid and pw
 * returned by the server as the current credentials and saves them through Cryptosystem under
 * uinf, the same entry ApiLogin loads in login mode.
 */
using UnityEngine;
using System.Collections.Generic;
using NetLib;

namespace Net
{
	/// <summary>
	/// api=inherコマンド
	/// </summary>
	class ApiInheriting : ReqBase
	{
		/// <summary>
		/// api=inherコンストラクタ
		/// </summary>
		public ApiInheriting()
		{
			_url = NetEnv.ApiEndPoint + "inher";
		}

		/// <summary>
		/// 要求データfuid
		/// </summary>
		public string RequestFacebookId
		{
			set
			{
				_postParam[ "fuid" ] = value;
			}
		}

		/// <summary>
		/// 通信成功時のコールバック
		/// </summary>
		protected override void CallAfterUpdate()
		{
			Debug.Log( "api inher success." );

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

			Dictionary<string, object>	dic = new Dictionary<string, object>();
			// uid and pw must both be present as strings; a missing key throws after the records
			// above are already stored.
			dic[ "uid" ] = (string)_data[ "uid" ];
			dic[ "pw" ] = (string)_data[ "pw" ];

			_currentUid = (string)dic["uid"];
			_postParam["pw"] = dic["pw"];
			Debug.Log( "api new uid=" + _currentUid );

			//引き継ぎ後のUIDとPWを保存
			Cryptosystem.SaveData( "uinf", Util.JsonTextEncode(dic));
		}
	}
}
