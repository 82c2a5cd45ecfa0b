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
			if (_instance == null) _instance = new PurchaseManager();
			return _instance;
		}
	}

	// 販売する商品 (SD_PaymentJewel の productId)
	public string[] ProductCodes = new string[0];

	private PurchaseCallBack callBack = null;

	public static void SetCallBackFunction(PurchaseCallBack _callBack)
	{
		Instance.callBack += _callBack;
	}

	public static void UnsetCallBackFunction(PurchaseCallBack _callBack)
	{
		Instance.callBack -= _callBack;
	}

	// 未消費の購入を問い合わせる (ストアに残っている購入は無い)
	public static void startQueryInventory()
	{
	}

	// _id: SD_PaymentJewel の番号
	public static void StartPurchase(string _productId, int _id)
	{
		if (System.Array.IndexOf(Instance.ProductCodes, _productId) < 0)
		{
			Instance.Result(PurchaseResult.DO_NOT_SUPPORTED, 0, _productId);
			return;
		}
		AppStore.Purchase(_productId, (paid, receipt, error) => {
			if (!paid)
			{
				Instance.Result(error == "cancelled" ? PurchaseResult.PURCHASE_REQUEST_CANCEL : PurchaseResult.PURCHASE_REQUEST_ERROR, 0, error);
				return;
			}
			ApiPay api = new ApiPay();
			ApiPay.RequestData data = new ApiPay.RequestData();
			data.transactionId = System.Guid.NewGuid().ToString("N");
			data.productId = _productId;
			data.receipt = receipt;
			api.requestData = data;
			api.RequestAsync((result, dbBase, userData) => {
				if (result != NetLib.Enum.ResponseCode.Success || dbBase.ReturnResponse.serverDetailCode != 0)
				{
					Instance.Result(PurchaseResult.PURCHASE_CONSUME_ERROR, 0, result.ToString());
					return;
				}
				SD_PaymentJewel payment = DBManager.Instance.GetSD(DBManager.SDDef.PaymentJewel) as SD_PaymentJewel;
				Instance.Result(PurchaseResult.PURCHASE_COMPLETE, payment.GetParam(_id).jewel, string.Empty);
			});
		});
	}

	private void Result(PurchaseResult _result, int _stoneNum, string _message)
	{
		if (callBack != null) callBack(_result, _stoneNum, _message);
	}
}
