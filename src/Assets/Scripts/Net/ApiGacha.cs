/*
 * Sends the gacha request for a pack number. On success it copies the drawn card list and sale
 * results from the response into returnData, then stores the decoded user data and user card
 * records in DBManager. returnData is created with the request object and filled only by
 * CallAfterUpdate, so its fields stay null or 0 until then.
 */
using UnityEngine;
using System.Collections.Generic;
using NetLib;

namespace Net
{
	/// <summary>
	/// api=gachaコマンド
	/// </summary>
	class ApiGacha : ReqBase
	{
		/// <summary>
		/// api=gachaコンストラクタ
		/// </summary>
		public ApiGacha()
		{
			_url = NetEnv.ApiEndPoint + "gacha";
		}

		ReturnData _returnData = new ReturnData();

		/// <summary>
		/// 戻りデータ取得
		/// </summary>
		public ReturnData returnData
		{
			get { return _returnData; }
		}

		/// <summary>
		/// 要求データ(packno)
		/// </summary>
		public int RequestPackNo
		{
			set { _postParam["packno"] = value; }
		}

		/// <summary>
		/// 戻りデータのインナークラス
		/// </summary>
		public class ReturnData
		{
			public int[]	getBromideList;		//引いたブロマイドリスト
			public int		saleGainMoney;		//売却した金額
			public	int		saleCount;			//上限抽選回数超過数

			/// <summary>
			/// インナークラスの初期化
			/// </summary>
			public ReturnData()
			{
			}

			public void DebugPrint()
			{
				// Sale figures are logged only together with a drawn list.
				if (getBromideList != null)
				{
					string disp = "gacha=";
					foreach (int cardNoMaster in getBromideList)
					{
						disp += cardNoMaster + " ";
					}
					Debug.Log(disp);

					disp = "salegain=" + saleGainMoney + " saleCount=" + saleCount;
					Debug.Log(disp);
				}
			}
		}

		/// <summary>
		/// 通信成功時のコールバック
		/// </summary>
		protected override void CallAfterUpdate()
		{
			Debug.Log("api=gacha success." + _currentUid);

			// Each entry must be a boxed long; the array keeps the server's order.
			if (_data.ContainsKey("ret_getBromideList"))
			{
				List<object> gbObj = (List<object>)_data["ret_getBromideList"];
				_returnData.getBromideList	= new int[ gbObj.Count ];
				int	ii = 0;
				foreach (object gb in gbObj)
				{
					_returnData.getBromideList[ ii++ ]	= (int)(long)gb;
				}
			}

			// ret_sale is optional; when it is absent, saleGainMoney and saleCount keep their
			// previous values, which are 0 on a new object.
			if (_data.ContainsKey("ret_sale"))
			{
				Dictionary<string, object> saleObj = (Dictionary<string, object>)_data["ret_sale"];
				_returnData.saleGainMoney		= (int)(long)saleObj[ "salegain" ];
				_returnData.saleCount			= (int)(long)saleObj[ "salecount" ];
			}

			//通信成功時にデータベースにデータ詰め込み
			DD_UserData userData = new DD_UserData();
			if (userData.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserData, userData);
			}

			DD_UserCard userCard = new DD_UserCard();
			if (userCard.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserCard, userCard);
			}
		}
	}
}
