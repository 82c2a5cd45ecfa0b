// ゲームサーバーのスタンドイン: カードパック (gacha)、パワーアップ (pwup)、プレゼントの受け取り (pbget)、ミッション (missl, missg)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		const int CardsPerPack = 3;		// GashaAnimController: パック 1 つに 3 枚
		const int CardMax = 10;			// 1 種類のカードを持てる枚数 (PresentBoxMenuController.CheckLimit)
		const int PowerUpMax = 23;		// UserData.POWERUPMAX
		// pwup の upno (PowerUpController.PowerUpKind: SHOT, MGAUGE, GAUGE, RECOVER, DEN) ごとのレベルの項目
		static readonly string[] s_PowerUpLevels = { "lv_shot", "lv_shotm", "lv_life", "lv_lifeheal", "lv_moneybonus" };

		//-----------------------------------------------------------------
		// gacha: gacha_price[packno] の値段をデン (type 0) かジュエル (type 1、無償から) で払い、packs × 3 枚を
		// gacha_rate のその pack の行の率でレアリティを決めて引く。持てる枚数を超えたカードは sellprice で下取り
		//-----------------------------------------------------------------
		int Gacha(Request c)
		{
			JsonArray prices = m_Master.List("gacha_price");
			long packNo = Int(c.Req["packno"]);
			if (packNo < 0 || packNo >= prices.Count) return DATA_BROKEN;
			JsonNode price = prices[(int)packNo];
			long type = Int(price["type"]), cost = Int(price["price"]);
			JsonObject usr = Usr(c.User);
			if (type == 0) {
				if (Int(usr["money"]) < cost) return DATA_BROKEN;
				usr["money"] = Int(usr["money"]) - cost;
			} else {
				long free = Int(usr["jewel_free"]), charge = Int(usr["jewel_charge"]);
				if (free + charge < cost) return DATA_BROKEN;
				long fromFree = Math.Min(free, cost);
				usr["jewel_free"] = free - fromFree;
				usr["jewel_charge"] = charge - (cost - fromFree);
			}

			JsonArray cards = m_Master.List("bromide_list");
			JsonNode[] rates = m_Master.List("gacha_rate").Where(r => Int(r["pack"]) == type).ToArray();
			long rateSum = rates.Sum(r => Int(r["rate"]));
			var drawn = new JsonArray();
			long saleCount = 0, saleGain = 0;
			for (long i = Int(price["packs"]) * CardsPerPack; i > 0; i--) {
				long roll = Random.Shared.NextInt64(rateSum);
				JsonNode rate = rates.First(r => (roll -= Int(r["rate"])) < 0);
				int[] candidates = Enumerable.Range(1, cards.Count - 1).Where(n => Int(cards[n]["rare"]) == Int(rate["type"])).ToArray();
				int no = candidates[Random.Shared.Next(candidates.Length)];
				drawn.Add(no);
				if (!AddCard(c.User, no, 1)) {
					saleCount++;
					saleGain += Int(cards[no]["sellprice"]);
				}
			}
			AddMoney(c.User, saleGain);
			c.Res["ret_getBromideList"] = drawn;
			c.Res["ret_sale"] = new JsonObject { ["salegain"] = saleGain, ["salecount"] = saleCount };
			c.Res["dd_usr"] = UsrBlock(c.User);
			c.Res["dd_UserCard"] = CardBlock(c.User);
			return OK;
		}

		// カード no を num 枚。持てる枚数を超えるなら何もせず false。今までに得た枚数と集めた種類数、コンプ率も進める
		bool AddCard(JsonObject user, int no, long num)
		{
			string key = no.ToString("D3");
			JsonObject card = user["card"].AsObject(), total = user["card_total"].AsObject();
			if (Int(card[key]) + num > CardMax) return false;
			card[key] = Int(card[key]) + num;
			total[key] = Int(total[key]) + num;
			long kinds = total.Count(kv => Int(kv.Value) > 0);
			user["card_get_count"] = kinds;
			user["card_get_percent"] = kinds * 100 / (m_Master.List("bromide_list").Count - 1);
			return true;
		}

		//-----------------------------------------------------------------
		// pwup: upno のレベルを 1 上げる。その日の回数 (powerup_cnt)、レベルの上限 (lv_*_max と 23)、
		// power_up[upno] の lvNN (NN = 次のレベル) のデンが要る
		//-----------------------------------------------------------------
		int PowerUp(Request c)
		{
			long upNo = Int(c.Req["upno"]);
			if (upNo < 0 || upNo >= s_PowerUpLevels.Length) return DATA_BROKEN;
			JsonObject usr = Usr(c.User);
			string field = s_PowerUpLevels[upNo];
			long level = Int(usr[field]);
			if (Int(usr["powerup_cnt"]) <= 0 || level >= Int(usr[field + "_max"]) || level >= PowerUpMax) return DATA_BROKEN;
			long cost = Int(m_Master.List("power_up")[(int)upNo]["lv" + (level + 1).ToString("D2")]);
			if (Int(usr["money"]) < cost) return DATA_BROKEN;
			usr["money"] = Int(usr["money"]) - cost;
			usr[field] = level + 1;
			usr["powerup_cnt"] = Int(usr["powerup_cnt"]) - 1;
			c.Res["dd_usr"] = UsrBlock(c.User);
			return OK;
		}

		//-----------------------------------------------------------------
		// pbget: getlist {present_id: {isdd}} のプレゼントを受け取る。type_id 1 デン、2 ジュエル、3 マイレージチケット (時間)、
		// 10000 + n はカード n。所持上限を超えるものは箱に残す
		//-----------------------------------------------------------------
		int GetPresentBox(Request c)
		{
			JsonObject getList = c.Req["getlist"] as JsonObject;
			if (getList == null) return DATA_BROKEN;
			JsonObject usr = Usr(c.User);
			JsonArray presents = c.User["presents"].AsArray();
			foreach (JsonNode p in presents.ToArray()) {
				if (!getList.ContainsKey((string)p["present_id"]) || Date(p["end_date"]) <= c.Now) continue;
				long kind = Int(p["type_id"]), num = Int(p["type_num"]);
				if (kind == 1) {
					if (Int(usr["money"]) + num > Int(Rules["money_max"])) continue;
					AddMoney(c.User, num);
				} else if (kind == 2) {
					if (Int(usr["jewel_free"]) + Int(usr["jewel_charge"]) + num > Int(Rules["jewel_max"])) continue;
					AddJewel(c.User, num);
				} else if (kind == 3) {
					DateTime from = Date(usr["mileage_ticket_time"]) ?? c.Now;
					if (from < c.Now) from = c.Now;
					usr["mileage_ticket_time"] = from.AddHours(num).ToString(DateFormat, CultureInfo.InvariantCulture);
				} else if (kind > 10000 && kind - 10000 < m_Master.List("bromide_list").Count) {
					if (!AddCard(c.User, (int)(kind - 10000), num)) continue;
				} else {
					continue;
				}
				presents.Remove(p);
			}
			c.Res["dd_usr"] = UsrBlock(c.User);
			c.Res["dd_presents"] = presents.DeepClone();
			c.Res["dd_UserCard"] = CardBlock(c.User);
			return OK;
		}

		//-----------------------------------------------------------------
		// missl: ミッションの種類 (cond_type 0..5) ごとに、達成して報酬をまだ受け取っていない mission_achievement の行番号
		//-----------------------------------------------------------------
		int MissionList(Request c)
		{
			c.Res["ret_newlist"] = ClearedMissions(c.User);
			c.Res["dd_usr"] = UsrBlock(c.User);
			return OK;
		}

		//-----------------------------------------------------------------
		// missg: achno の報酬 (rewardtype 1 デン、2 ジュエル)。その種類で次に受け取れる行でなければ 15100
		//-----------------------------------------------------------------
		int MissionGetReward(Request c)
		{
			JsonArray missions = m_Master.List("mission_achievement");
			long achNo = Int(c.Req["achno"]);
			if (achNo < 1 || achNo >= missions.Count) return DATA_BROKEN;
			JsonNode row = missions[(int)achNo];
			long type = Int(row["cond_type"]);
			JsonArray cleared = ClearedMissions(c.User)[(int)type].AsArray();
			if (cleared.Count == 0 || Int(cleared[0]) != achNo) return DATA_BROKEN;
			if (Int(row["rewardtype"]) == 1) AddMoney(c.User, Int(row["num"]));
			else AddJewel(c.User, Int(row["num"]));
			JsonObject usr = Usr(c.User);
			usr["ach_lv_type" + type] = Int(usr["ach_lv_type" + type]) + 1;
			c.Res["ret_newlist"] = ClearedMissions(c.User);
			c.Res["dd_usr"] = UsrBlock(c.User);
			return OK;
		}

		// ret_newlist: 種類ごとに、ach_lv_typeN 番目の行から条件 (cond_val 以上) を満たすあいだの行番号
		JsonArray ClearedMissions(JsonObject user)
		{
			JsonObject usr = Usr(user);
			long[] values = {
				Int(usr["hscore_clearstg"]),
				Int(usr["play_cnt"]),
				Int(user["card_get_count"]),
				Int(user["card_get_percent"]),
				user["hipfriend"].AsObject().Count(kv => Int(kv.Value) > 0),
				s_PowerUpLevels.Sum(f => Int(usr[f])),
			};
			JsonArray missions = m_Master.List("mission_achievement");
			var list = new JsonArray();
			for (int type = 0; type < values.Length; type++) {
				var cleared = new JsonArray();
				int[] rows = Enumerable.Range(0, missions.Count).Where(i => Int(missions[i]["cond_type"]) == type).ToArray();
				for (long i = Int(usr["ach_lv_type" + type]); i < rows.Length && Int(missions[rows[i]]["cond_val"]) <= values[type]; i++) cleared.Add(rows[i]);
				list.Add(cleared);
			}
			return list;
		}
	}
}
