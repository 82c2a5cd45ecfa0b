// ゲームサーバーのスタンドイン: クラブとショップのコマンド (スタミナ回復、動画広告の報酬、ジュエルの購入、マイレージチケット)
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		//-----------------------------------------------------------------
		// hlstm: ジュエル (stamina_heal_jewel 個) でスタミナを最大まで回復する。最大のとき、ジュエルが足りないときは 15100
		//-----------------------------------------------------------------
		int HealStaminaByJewel(Request c)
		{
			JsonObject usr = Usr(c.User);
			if (Int(usr["stamina_now"]) >= Int(usr["stamina_max"])) return DATA_BROKEN;
			if (!UseJewel(c.User, Int(Rules["stamina_heal_jewel"]))) return DATA_BROKEN;
			usr["stamina_now"] = Int(usr["stamina_max"]);
			usr["stamina_lastheal_time"] = c.Now.ToString(DateFormat, CultureInfo.InvariantCulture);
			c.Res["dd_usr"] = UsrBlock(c.User);
			return OK;
		}

		//-----------------------------------------------------------------
		// ad: 動画広告を見終わった報酬 (ad_reward) をプレゼントボックスへ。adtype 0 UnityAds, 1 Chartboost
		//-----------------------------------------------------------------
		int AdReward(Request c)
		{
			long type = Int(c.Req["adtype"]);
			if (type != 0 && type != 1) return DATA_BROKEN;
			AddPresent(c.User, Rules["ad_reward"], c.Now, new JsonObject());
			c.Res["dd_usr"] = UsrBlock(c.User);
			c.Res["dd_presents"] = c.User["presents"].DeepClone();
			return OK;
		}

		//-----------------------------------------------------------------
		// pay: アプリストアで払われた購入 (receipt = base64 の {"orderId", "productId"})。payment_jewel の ch_num を有償、
		// free_num を無償のジュエルに足し、その月の課金額 (monthbuy_jewel) に price を足す。
		// 同じ tranid はもう一度送られても 1 回だけ数える。レシートが合わなければ 15100
		//-----------------------------------------------------------------
		int Pay(Request c)
		{
			string tranid = Str(c.Req["tranid"]), pid = Str(c.Req["paypid"]);
			JsonObject receipt;
			try {
				receipt = JsonNode.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(Str(c.Req["receipt"]) ?? ""))) as JsonObject;
			} catch (Exception) {
				return DATA_BROKEN;
			}
			JsonNode product = m_Master.Table("payment_jewel")[pid ?? ""];
			if (receipt == null || product == null || string.IsNullOrEmpty(tranid)
				|| Str(receipt["orderId"]) != tranid || Str(receipt["productId"]) != pid) return DATA_BROKEN;

			JsonObject user = c.User;
			JsonObject usr = Usr(user);
			NewMonth(user, c.Now);
			JsonArray paid = (user["paid"] ??= new JsonArray()).AsArray();
			if (!paid.Any(t => (string)t == tranid)) {
				paid.Add(tranid);
				usr["jewel_charge"] = Math.Min(Int(usr["jewel_charge"]) + Int(product["ch_num"]), Int(Rules["jewel_max"]));
				AddJewel(user, Int(product["free_num"]));
				usr["monthbuy_jewel"] = Int(usr["monthbuy_jewel"]) + Int(product["price"]);
			}
			c.Res["dd_usr"] = UsrBlock(user);
			return OK;
		}

		// 月が変わったら、その月の課金額を 0 から数え直す
		static void NewMonth(JsonObject user, DateTime now)
		{
			string month = now.ToString("yyyy/MM", CultureInfo.InvariantCulture);
			if (Str(user["monthbuy_month"]) == month) return;
			user["monthbuy_month"] = month;
			Usr(user)["monthbuy_jewel"] = 0;
		}

		//-----------------------------------------------------------------
		// milg: マイレージチケット mino (mileage_ticket の行) をジュエルで買う。期限 (mileage_ticket_time) を
		// 今か残りの期限の遅い方から hour 時間のばす。行が無い、ジュエルが足りないときは 15100
		//-----------------------------------------------------------------
		int Mileage(Request c)
		{
			JsonArray table = m_Master.List("mileage_ticket");
			long no = Int(c.Req["mino"]);
			if (no < 0 || no >= table.Count) return DATA_BROKEN;
			if (!UseJewel(c.User, Int(table[(int)no]["price"]))) return DATA_BROKEN;
			JsonObject usr = Usr(c.User);
			DateTime end = Date(usr["mileage_ticket_time"]) ?? c.Now;
			if (end < c.Now) end = c.Now;
			usr["mileage_ticket_time"] = end.AddHours(Int(table[(int)no]["hour"])).ToString(DateFormat, CultureInfo.InvariantCulture);
			c.Res["dd_usr"] = UsrBlock(c.User);
			return OK;
		}

		// ジュエルを num 個使う (無償から先に)。足りなければ使わずに false
		static bool UseJewel(JsonObject user, long num)
		{
			JsonObject usr = Usr(user);
			long free = Int(usr["jewel_free"]), charge = Int(usr["jewel_charge"]);
			if (num < 0 || free + charge < num) return false;
			long fromFree = Math.Min(free, num);
			usr["jewel_free"] = free - fromFree;
			usr["jewel_charge"] = charge - (num - fromFree);
			return true;
		}
	}
}
