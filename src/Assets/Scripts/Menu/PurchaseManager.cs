/*
 * Buys jewels from the app store and confirms them with the server. StartPurchase checks the
 * product against ProductCodes, asks AppStore to buy, sends the resulting order through SendPay,
 * and reports to every registered callback through Result. SendPay consumes an order only after
 * the server accepts it. A failed send therefore stays owned, and startQueryInventory can resend
 * it later.
 */
using UnityEngine;
using Net;

//----------------------------------------------------------------------
/// 課金の結果
//----------------------------------------------------------------------
public enum PurchaseResult {
	PURCHASE_COMPLETE,
	PURCHASE_REQUEST_CANCEL,
	PURCHASE_REQUEST_ERROR,
	PURCHASE_REQUEST_TIMEOUT,
	PURCHASE_CONSUME_ERROR,
	PURCHASE_CONSUME_TIMEOUT,
	PRODUCT_CHECK_TIMEOUT,
	DO_NOT_SUPPORTED,
}

//----------------------------------------------------------------------
/// 課金管理クラス
/// アプリストアで購入し、払われたらレシートを ApiPay でサーバーに送ってジュエルを受け取る
//----------------------------------------------------------------------
public class PurchaseManager {

	public delegate void PurchaseCallBack(PurchaseResult result, int stoneNum, string message);

	private static PurchaseManager _instance;
	public static PurchaseManager Instance {
		get {
			// This is a plain object created on first access, so no scene object is needed.
			if (_instance == null) _instance = new PurchaseManager();
			return _instance;
		}
	}

	// 販売する商品 (SD_PaymentJewel の productId)
	public string[] ProductCodes = new string[0];

	private PurchaseCallBack callBack = null;

	public static void SetCallBackFunction(PurchaseCallBack _callBack)
	{
		// Delegates combine: a callback added twice is called twice, and each Unset call removes
		// one copy.
		Instance.callBack += _callBack;
	}

	public static void UnsetCallBackFunction(PurchaseCallBack _callBack)
	{
		Instance.callBack -= _callBack;
	}

	// 未消費の購入を問い合わせる: ストアが払ったのにサーバーへ届かなかった購入 (pay の失敗) をもう一度送る
	public static void startQueryInventory()
	{
		foreach (AppStore.Order order in AppStore.Owned())
		{
			// The outcome is ignored here; orders the server rejects stay owned and are sent again
			// on the next query.
			SendPay(order, (ok) => {});
		}
	}

	// _id: SD_PaymentJewel の番号
	public static void StartPurchase(string _productId, int _id)
	{
		if (System.Array.IndexOf(Instance.ProductCodes, _productId) < 0)
		{
			Instance.Result(PurchaseResult.DO_NOT_SUPPORTED, 0, _productId);
			return;
		}
		AppStore.Purchase(_productId, (order, error) => {
			if (order == null)
			{
				// Only the error text cancelled counts as a user cancel; any other failure is a
				// request error, with the text passed on as the message.
				Instance.Result(error == "cancelled" ? PurchaseResult.PURCHASE_REQUEST_CANCEL : PurchaseResult.PURCHASE_REQUEST_ERROR, 0, error);
				return;
			}
			SendPay(order, (ok) => {
				if (!ok)
				{
					Instance.Result(PurchaseResult.PURCHASE_CONSUME_ERROR, 0, string.Empty);
					return;
				}
				SD_PaymentJewel payment = DBManager.Instance.GetSD(DBManager.SDDef.PaymentJewel) as SD_PaymentJewel;
				// The jewel count comes from the local payment table entry _id, not from the
				// server reply.
				Instance.Result(PurchaseResult.PURCHASE_COMPLETE, payment.GetParam(_id).jewel, string.Empty);
			});
		});
	}

	// レシートを ApiPay でサーバーへ送り、受け取られたら購入を消費する (失敗した購入はストアに残る)
	private static void SendPay(AppStore.Order _order, System.Action<bool> _done)
	{
		ApiPay api = new ApiPay();
		ApiPay.RequestData data = new ApiPay.RequestData();
		data.transactionId = _order.OrderId;
		data.productId = _order.ProductId;
		data.receipt = _order.Receipt;
		api.requestData = data;
		api.RequestAsync((result, dbBase, userData) => {
			// Success needs both a successful transport result and a server detail code of 0.
			bool ok = result == NetLib.Enum.ResponseCode.Success && dbBase.ReturnResponse.serverDetailCode == 0;
			if (ok) AppStore.Consume(_order.OrderId);
			_done(ok);
		});
	}

	private void Result(PurchaseResult _result, int _stoneNum, string _message)
	{
		// With no callbacks registered, the result is dropped.
		if (callBack != null) callBack(_result, _stoneNum, _message);
	}
}
