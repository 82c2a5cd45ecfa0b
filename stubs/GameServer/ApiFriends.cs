// ゲームサーバーのスタンドイン: 友だち、FaceHipBook、交換、ランキングのコマンド。答えは要求とユーザーの記録とマスターデータから作る
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		//-----------------------------------------------------------------
		// hipf: キャラ (charno) がおしり前フレンドになる。そのキャラのカードを friend_cards 枚 (レア度を問わず) 持っていること
		//-----------------------------------------------------------------
		int HipFriend(Request c)
		{
			long charNo = Int(c.Req["charno"]);
			if (charNo < 1 || charNo > HipFriendNum || !IsFriendChara(charNo)) return DATA_BROKEN;
			if (CharaCards(c.User, charNo) < Int(Rules["friend_cards"])) return DATA_BROKEN;
			c.User["hipfriend"][charNo.ToString("D3")] = 1;
			c.Res["dd_usr"] = UsrBlock(c.User);
			c.Res["dd_HipFriend"] = HipFriendBlock(c.User);
			return OK;
		}

		// 交換所 (trade_list) に行があるキャラがフレンドになれるキャラ
		bool IsFriendChara(long charNo)
		{
			return m_Master.List("trade_list").Any(r => Int(r["char_no"]) == charNo && Int(r["rare"]) >= 0);
		}

		// そのキャラのカードの枚数 (すべてのレア度)
		long CharaCards(JsonObject user, long charNo)
		{
			JsonArray bromide = m_Master.List("bromide_list");
			long n = 0;
			for (int i = 1; i < bromide.Count; i++)
				if (Int(bromide[i]["char_no"]) == charNo) n += Int(user["card"][i.ToString("D3")]);
			return n;
		}

		// キャラとレア度のカードの番号 (bromide_list の行)。無ければ 0
		int BromideNo(long charNo, long rare)
		{
			JsonArray bromide = m_Master.List("bromide_list");
			for (int i = 1; i < bromide.Count; i++)
				if (Int(bromide[i]["char_no"]) == charNo && Int(bromide[i]["rare"]) == rare) return i;
			return 0;
		}

		//-----------------------------------------------------------------
		// tralst: 交換所の交換回数
		//-----------------------------------------------------------------
		int TradeList(Request c)
		{
			c.Res["dd_usr"] = UsrBlock(c.User);
			c.Res["dd_UserTrade"] = TradeBlock(c.User);
			return OK;
		}

		//-----------------------------------------------------------------
		// trade: 交換所の行 trno。フレンドのキャラのカード card_num 枚をプレゼントし、
		// 強化 trade_type (power_up の行: SHOT, MGAUGE, GAUGE, RECOVER, DEN) のレベル上限が up_val 上がる (power_up の段数まで)。
		// フレンドでない、カードが足りない、行が無ければ 15100
		//-----------------------------------------------------------------
		int Trade(Request c)
		{
			long trno = Int(c.Req["trno"]);
			JsonArray table = m_Master.List("trade_list");
			if (trno < 1 || trno >= table.Count || trno > TradeNum) return DATA_BROKEN;
			JsonNode row = table[(int)trno];
			long charNo = Int(row["char_no"]), rare = Int(row["rare"]), num = Int(row["card_num"]), type = Int(row["trade_type"]);
			if (Int(c.User["hipfriend"][charNo.ToString("D3")]) == 0) return DATA_BROKEN;
			int no = BromideNo(charNo, rare);
			JsonArray powerUp = m_Master.List("power_up");
			if (no == 0 || num <= 0 || type < 0 || type >= powerUp.Count) return DATA_BROKEN;
			JsonObject card = c.User["card"].AsObject();
			string key = no.ToString("D3");
			if (Int(card[key]) < num) return DATA_BROKEN;

			card[key] = Int(card[key]) - num;
			string[] levels = { "lv_shot_max", "lv_shotm_max", "lv_life_max", "lv_lifeheal_max", "lv_moneybonus_max" };
			JsonObject usr = Usr(c.User);
			long top = powerUp[(int)type].AsObject().Count(kv => kv.Key.StartsWith("lv", StringComparison.Ordinal));
			usr[levels[type]] = Math.Min(Int(usr[levels[type]]) + Int(row["up_val"]), top);
			JsonObject trade = c.User["trade"].AsObject();
			string tn = "tn" + trno.ToString("D3");
			trade[tn] = Int(trade[tn]) + 1;
			c.Res["dd_usr"] = UsrBlock(c.User);
			c.Res["dd_UserCard"] = CardBlock(c.User);
			c.Res["dd_UserTrade"] = TradeBlock(c.User);
			return OK;
		}

		//-----------------------------------------------------------------
		// wrank: ランキングボード boardno (0 は最高獲得デン、ほかはイベントのボード) の順位表。
		// rtype 0 は rfrom 位から、1 は自分を中心に、2 は自分までの、3 は自分からの rnum 人。自分が載っていれば ret_myrank
		//-----------------------------------------------------------------
		int WorldRanking(Request c)
		{
			long board = Int(c.Req["boardno"]), from = Int(c.Req["rfrom"]), num = Int(c.Req["rnum"]), type = Int(c.Req["rtype"]);
			if (board < 0 || num < 1 || type < 0 || type > 3) return DATA_BROKEN;
			string uid = (string)c.User["uid"];
			var rows = new List<JsonObject>();
			foreach (JsonObject u in m_Users.All()) {
				string id = (string)u["uid"];
				JsonObject user = id == uid ? c.User : u;
				long? score = BoardScore(user, board);
				if (score == null) continue;
				rows.Add(new JsonObject { ["uid"] = id, ["name"] = (string)Usr(user)["name"], ["score"] = score.Value });
			}
			rows = rows.OrderByDescending(r => Int(r["score"])).ThenBy(r => long.Parse((string)r["uid"])).ToList();
			var list = new List<JsonObject>();
			JsonObject mine = null;
			for (int i = 0; i < rows.Count; i++) {
				long rank = i > 0 && Int(rows[i]["score"]) == Int(list[i - 1]["score"]) ? Int(list[i - 1]["rank"]) : i + 1;
				var rec = new JsonObject { ["no"] = i + 1, ["rank"] = rank, ["name"] = (string)rows[i]["name"], ["score"] = Int(rows[i]["score"]) };
				list.Add(rec);
				if ((string)rows[i]["uid"] == uid) mine = rec;
			}

			// 並べる範囲 (0 から数える)
			long first;
			if (type == 0 || mine == null) first = Math.Max(0, from - 1);
			else if (type == 1) first = Int(mine["no"]) - 1 - num / 2;
			else if (type == 2) first = Int(mine["no"]) - num;
			else first = Int(mine["no"]) - 1;
			first = Math.Max(0, first);
			var ranklst = new JsonArray();
			if (type == 0 || mine != null)
				foreach (JsonObject rec in list.Skip((int)Math.Min(first, list.Count)).Take((int)Math.Min(num, int.MaxValue))) ranklst.Add(rec.DeepClone());

			if (mine != null) {
				c.Res["ret_myrank"] = mine.DeepClone();
				JsonObject usr = Usr(c.User);
				if (board == 0 && (Int(usr["world_rank_max"]) <= 0 || Int(mine["rank"]) < Int(usr["world_rank_max"]))) usr["world_rank_max"] = Int(mine["rank"]);
			}
			c.Res["ret_ranklst"] = ranklst;
			c.Res["dd_usr"] = UsrBlock(c.User);
			c.Res["dd_UserCard"] = CardBlock(c.User);
			return OK;
		}

		// ボードの得点: 0 は遊んだことがあれば最高獲得デン、イベントのボードはその期間の最高獲得デン。載らなければ null
		static long? BoardScore(JsonObject user, long board)
		{
			if (board == 0) return Int(Usr(user)["play_cnt"]) > 0 ? Int(Usr(user)["hscore_money"]) : (long?)null;
			JsonObject boards = user["board"] as JsonObject;
			string key = board.ToString(CultureInfo.InvariantCulture);
			return boards != null && boards.ContainsKey(key) ? Int(boards[key]) : (long?)null;
		}

		// btlcl から: イベントの期間中なら、そのランキングボードに獲得デンの最高を記録する
		void RecordEventScore(JsonObject user, long money, DateTime now)
		{
			foreach (JsonNode ev in m_Master.List("event_list")) {
				if (Date(ev["start_date"]) > now || now > Date(ev["end_date"])) continue;
				if (user["board"] == null) user["board"] = new JsonObject();
				string key = Int(ev["rank_board"]).ToString(CultureInfo.InvariantCulture);
				user["board"][key] = Math.Max(Int(user["board"][key]), money);
			}
		}

		//-----------------------------------------------------------------
		// fbsfr: Facebook の友だち (fblst の facebook_id) を覚える
		//-----------------------------------------------------------------
		int FacebookSetFriend(Request c)
		{
			var ids = new JsonArray();
			JsonArray list = c.Req["fblst"] as JsonArray ?? new JsonArray();
			foreach (JsonNode f in list) {
				string id = Str(f?["facebook_id"]);
				if (string.IsNullOrEmpty(id)) return DATA_BROKEN;
				ids.Add(id);
			}
			c.User["fb_friends"] = ids;
			c.Res["dd_usr"] = UsrBlock(c.User);
			return OK;
		}

		//-----------------------------------------------------------------
		// fsclst: 自分 (fb_id "0") と、覚えた Facebook の友だちのうちこのゲームのユーザーの最高獲得デン。並べるのはクライアント
		//-----------------------------------------------------------------
		int FriendRanking(Request c)
		{
			var list = new JsonArray();
			list.Add(new JsonObject { ["uid"] = (string)c.User["uid"], ["fb_id"] = "0", ["name"] = (string)Usr(c.User)["name"], ["score"] = Int(Usr(c.User)["hscore_money"]) });
			JsonArray friends = c.User["fb_friends"] as JsonArray ?? new JsonArray();
			foreach (JsonObject u in m_Users.All()) {
				string fb = (string)u["facebook_id"];
				if ((string)u["uid"] == (string)c.User["uid"] || string.IsNullOrEmpty(fb) || !friends.Any(f => (string)f == fb)) continue;
				list.Add(new JsonObject { ["uid"] = (string)u["uid"], ["fb_id"] = fb, ["name"] = (string)Usr(u)["name"], ["score"] = Int(Usr(u)["hscore_money"]) });
			}
			c.Res["ret_scorelst"] = list;
			c.Res["dd_usr"] = UsrBlock(c.User);
			return OK;
		}
	}
}
