// アプリのストア (アプリ内課金) のスタンドイン: AppStore。購入はいつも払われずに終わる (キャンセル)。
// テストが自分で TestPayNext を立てたときだけ、次の 1 回が払われて素朴なレシートを返す。
// 払われた購入はゲームが Consume するまでストアに残り (本物のストアと同じく端末のデータの外)、Owned で問い合わせられる
using System;
using System.Collections.Generic;

public static class AppStore
{
	// 払われた購入 1 つ
	public class Order
	{
		public string OrderId;
		public string ProductId;
		public string Receipt;		// {"orderId", "productId"} の JSON
	}

	// テストだけが立てる: 次の購入を払われたことにする (1 回で下りる)
	public static bool TestPayNext;

	static int s_OrderCount;
	static readonly List<Order> s_Owned = new List<Order>();

	// done(order, error): 払われたら (購入, null)、そうでなければ (null, "cancelled")
	public static void Purchase(string productId, Action<Order, string> done)
	{
		bool paid = TestPayNext;
		TestPayNext = false;
		if (!paid) {
			if (done != null) done(null, "cancelled");
			return;
		}
		s_OrderCount++;
		var order = new Order { OrderId = "standin." + s_OrderCount.ToString("D4"), ProductId = productId };
		order.Receipt = MiniJSON.Json.Serialize(new Dictionary<string, object> {
			{ "orderId", order.OrderId },
			{ "productId", productId },
		});
		s_Owned.Add(order);
		if (done != null) done(order, null);
	}

	// 払われて、まだ消費されていない購入
	public static Order[] Owned()
	{
		return s_Owned.ToArray();
	}

	// 購入を消費する (ゲームがサーバーに届けた後)
	public static void Consume(string orderId)
	{
		s_Owned.RemoveAll(o => o.OrderId == orderId);
	}
}
