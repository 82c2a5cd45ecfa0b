/*
 * Reports a purchase to the server with the pay request. Callers fill a RequestData with the
 * transaction, product, receipt, state id and optional signature, then assign it to requestData,
 * whose setter writes them to _postParam. On success, decoded user data is stored in DBManager.
 */
using UnityEngine;
using NetLib;

namespace Net
{
	/// <summary>
	/// api=payコマンド
	/// </summary>
	class ApiPay : ReqBase
	{
		/// <summary>
		/// api=payコンストラクタ
		/// </summary>
		public ApiPay()
		{
			_url = NetEnv.ApiEndPoint + "pay";
		}

		public class RequestData
		{
			public string		transactionId;
			public string		productId;
			public string		receipt;
			public int			stateid;
			public string		signature	= "NoData";

			public RequestData()
			{
			}
		}

		/// <summary>
		/// 要求データ(課金から得た情報)
		/// </summary>
		public RequestData requestData
		{
			set
			{
				// A null assignment leaves _postParam unchanged.
				if (value == null)
				{
					return ;
				}

				_postParam[ "tranid" ] = value.transactionId;
				_postParam[ "paypid" ] = value.productId;
				// The receipt is sent as Base64 of its UTF-8 bytes, so it must not be null, since
				// GetBytes throws ArgumentNullException for a null string.
				_postParam[ "receipt" ] = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(value.receipt));
				_postParam[ "signature" ] = value.signature;
				_postParam[ "stateid" ] = value.stateid;
			}
		}

		/// <summary>
		/// 通信成功時のコールバック
		/// </summary>
		protected override void CallAfterUpdate()
		{
			Debug.Log("api=pay success." + _currentUid);

			//通信成功時にデータベースにデータ詰め込み
			DD_UserData userData = new DD_UserData();
			if (userData.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserData, userData);
			}
		}
	}
}
