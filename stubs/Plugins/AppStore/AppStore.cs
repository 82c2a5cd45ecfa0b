// アプリのストア (アプリ内課金) のスタンドイン: AppStore。購入はいつも払われずに終わる (キャンセル)。
// テストが自分で TestPayNext を立てたときだけ、次の 1 回が払われて素朴なレシートを返す
using System;

public static class AppStore
{
	// テストだけが立てる: 次の購入を払われたことにする (1 回で下りる)
	public static bool TestPayNext;

	static int s_OrderCount;

	// done(paid, receipt, error): 払われたら (true, レシート, null)、そうでなければ (false, null, "cancelled")
	public static void Purchase(string productId, Action<bool, string, string> done)
	{
		bool paid = TestPayNext;
		TestPayNext = false;
		if (done == null) return;
		if (!paid) {
			done(false, null, "cancelled");
			return;
		}
		s_OrderCount++;
		string receipt = MiniJSON.Json.Serialize(new System.Collections.Generic.Dictionary<string, object> {
			{ "orderId", "standin." + s_OrderCount.ToString("D4") },
			{ "productId", productId },
		});
		done(true, receipt, null);
	}
}
