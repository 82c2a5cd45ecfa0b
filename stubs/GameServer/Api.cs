// ゲームサーバーのスタンドイン: API のコマンドごとの答え (タイトルとホームの流れ)。答えは要求とユーザーの記録とマスターデータから作る。
// どの答えにも rst, det, tm, tkn が付く。det はクライアントが扱うコード (NetLib.Define.ResponseCode, ReqBase.ErrorServerDetail)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		// det
		public const int OK = 0;
		public const int ERROR_ILLEGAL_NAME = 2001;			// NetLib.Define.ResponseCode.ERROR_ILLEGAL_NAME
		public const int ERROR_FACEBOOK_ID_EMPTY = 2101;	// NetLib.Define.ResponseCode.ERROR_FACEBOOK_ID_EMPTY
		public const int DATA_BROKEN = 15100;				// uid、パスワード、トークン、要求の値が正しくない
		public const int VERSION_UP = 15200;				// アプリの版 (ver) が古い
		public const int MAINTENANCE = 20000;

		public const string DateFormat = "yyyy/MM/dd HH:mm:ss";
		const int TradeNum = 150;		// DD_UserTrade
		const int HipFriendNum = 48;	// DD_UserHipFriend

		// 1 回の呼び出し
		class Request
		{
			public JsonObject Req;
			public JsonObject Res = new JsonObject();
			public JsonObject User;		// ログインしているユーザーの記録 (無ければ null)
			public DateTime Now;
			public string BaseUrl;
		}

		readonly MasterData m_Master;
		readonly UserStore m_Users;
		readonly Dictionary<string, Func<Request, int>> m_Commands;
		// ユーザー無しで受けるコマンド (ほかは uid とトークンが要る)
		static readonly string[] s_NoSession = { "sddl", "login", "inher" };

		public Func<DateTime> Clock = () => DateTime.Now;

		public Api(MasterData master, UserStore users)
		{
			m_Master = master;
			m_Users = users;
			m_Commands = new Dictionary<string, Func<Request, int>> {
				{ "sddl", Sddl },
				{ "login", Login },
				{ "inher", Inher },
				{ "fbadd", FbAdd },
				{ "resdl", Resdl },
				{ "btlcl", BattleClear },
				{ "plist", PresentList },
				{ "tutf", Tutorial },

				// その他のメニュー
				{ "nchg", ChangeName },
				{ "invite", Invite },
				{ "scod", SerialCode },

				// クラブとショップ
				{ "hlstm", HealStaminaByJewel },
				{ "ad", AdReward },
				{ "pay", Pay },
				{ "milg", Mileage },

				{ "gacha", Gacha },
				{ "pwup", PowerUp },
				{ "pbget", GetPresentBox },
				{ "missl", MissionList },
				{ "missg", MissionGetReward },

				// 友だち、FaceHipBook、ランキング
				{ "hipf", HipFriend },
				{ "tralst", TradeList },
				{ "trade", Trade },
				{ "wrank", WorldRanking },
				{ "fbsfr", FacebookSetFriend },
				{ "fsclst", FriendRanking },

				// ステージ
				{ "btlst", BattleStart },
				{ "btlctn", BattleContinue },
				{ "adreq", AdRequest },
			};
		}

		JsonObject Rules {
			get { return m_Master.Rules; }
		}

		// 答え (rst, det, tm, tkn 付き)。知らないコマンドは null
		public JsonObject Call(string command, JsonObject req, string baseUrl)
		{
			Func<Request, int> handler;
			if (!m_Commands.TryGetValue(command, out handler)) return null;
			lock (this) {
				var c = new Request { Req = req, Now = Clock(), BaseUrl = baseUrl };
				int det;
				if (Int(req["ver"]) < Int(Rules["min_ver"])) det = VERSION_UP;
				else if ((bool)Rules["maintenance"]) det = MAINTENANCE;
				else if (!s_NoSession.Contains(command) && (c.User = Session(req)) == null) det = DATA_BROKEN;
				else {
					if (c.User != null) HealStamina(c.User, c.Now);
					det = handler(c);
				}

				JsonObject res = det == OK ? c.Res : new JsonObject();
				if (det == OK && c.User != null) m_Users.Save(c.User);
				res["rst"] = det == OK ? 0 : 1;
				res["det"] = det;
				res["tm"] = c.Now.ToString(DateFormat, CultureInfo.InvariantCulture);
				res["tkn"] = c.User != null ? (string)c.User["token"] : (Str(req["tkn"]) ?? "");
				return res;
			}
		}

		// uid とトークンが合うユーザー
		JsonObject Session(JsonObject req)
		{
			JsonObject user = m_Users.Load(Str(req["uid"]));
			if (user == null || Str(req["tkn"]) != (string)user["token"]) return null;
			return user;
		}

		//-----------------------------------------------------------------
		// sddl: マスターデータの表 1 つ (tname)。dt = base64(gzip(JSON))
		//-----------------------------------------------------------------
		int Sddl(Request c)
		{
			string tname = Str(c.Req["tname"]);
			if (!m_Master.Has(tname)) return DATA_BROKEN;
			c.Res["dt"] = m_Master.Download(tname);
			return OK;
		}

		//-----------------------------------------------------------------
		// login: uid "0" なら新しいユーザーを作って (uid と pw を返す) ログイン、ほかは uid と pw でログイン。
		// その日はじめてならログインボーナス、配布中のプレゼント、招待の報酬
		//-----------------------------------------------------------------
		int Login(Request c)
		{
			string uid = Str(c.Req["uid"]);
			bool create = uid == "0";
			if (create) {
				string name = Str(c.Req["name"]);
				if (IllegalName(name)) return ERROR_ILLEGAL_NAME;
				c.User = NewUser(name, c.Req["user_info"] as JsonObject, c.Now);
			} else {
				c.User = m_Users.Load(uid);
				if (c.User == null || Str(c.Req["pw"]) != (string)c.User["pw"]) {
					c.User = null;
					return DATA_BROKEN;
				}
			}
			JsonObject user = c.User;
			if (Str(c.Req["ptkn"]) != null) user["ptkn"] = Str(c.Req["ptkn"]);
			HealStamina(user, c.Now);
			NewMonth(user, c.Now);

			var lbonus = new JsonArray();
			var presents = new JsonObject();
			DateTime? last = Date(user["last_login"]);
			if (last == null || last.Value.Date != c.Now.Date) {
				// その日はじめてのログイン
				user["login_day_count"] = Int(user["login_day_count"]) + 1;
				user["login_daydt_count"] = last != null && last.Value.Date == c.Now.Date.AddDays(-1) ? Int(user["login_daydt_count"]) + 1 : 1;
				foreach (int i in LoginBonus((int)Int(user["login_daydt_count"]))) {
					JsonNode row = m_Master.List("login_bonus")[i];
					if (Int(row["type"]) == 1) AddMoney(user, Int(row["num"]));
					else AddJewel(user, Int(row["num"]));
					lbonus.Add(i);
				}
				Usr(user)["powerup_cnt"] = Int(Rules["powerup_per_day"]);
			}
			user["last_login"] = c.Now.ToString(DateFormat, CultureInfo.InvariantCulture);

			// 配布中のプレゼント (ユーザーごとに 1 回) をプレゼントボックスへ
			JsonArray received = user["received"].AsArray();
			foreach (JsonNode d in Rules["distributions"].AsArray()) {
				string id = (string)d["id"];
				if (received.Any(r => (string)r == id)) continue;
				if (Date(d["start_date"]) > c.Now || c.Now >= Date(d["end_date"])) continue;
				received.Add(id);
				AddPresent(user, d, c.Now, presents);
			}
			if (create)
				foreach (JsonNode p in Rules["presents_on_create"].AsArray()) AddPresent(user, p, c.Now, presents);

			// 招待コードを入力された報酬 (前のログインから)
			long invite = Int(user["invite_jewel"]);
			user["invite_jewel"] = 0;

			user["token"] = NewSecret();
			if (create) {
				c.Res["uid"] = (string)user["uid"];
				c.Res["pw"] = (string)user["pw"];
			}
			c.Res["ret_lbonus"] = lbonus;
			c.Res["ret_inviteJewel"] = invite;
			c.Res["ret_presents"] = presents;
			c.Res["dd_usr"] = UsrBlock(user);
			c.Res["dd_UserCard"] = CardBlock(user);
			c.Res["dd_HipFriend"] = HipFriendBlock(user);
			c.Res["dd_presents"] = user["presents"].DeepClone();
			c.Res["dd_UserLoginInfo"] = new JsonObject { ["login_day_count"] = Int(user["login_day_count"]), ["login_daydt_count"] = Int(user["login_daydt_count"]) };
			c.Res["dd_UserBattleInfo"] = BattleInfoBlock(user);
			return OK;
		}

		// 連続ログイン日数の行 (login_bonus の day が連続日数を表の日数で回したものに等しい行の番号)
		IEnumerable<int> LoginBonus(int days)
		{
			JsonArray table = m_Master.List("login_bonus");
			long cycle = table.Max(r => Int(r["day"]));
			if (cycle <= 0) yield break;
			long day = (days - 1) % cycle + 1;
			for (int i = 0; i < table.Count; i++)
				if (Int(table[i]["day"]) == day) yield return i;
		}

		// 名前: 空、長すぎる、制御文字、NG ワード (data/ng_words.txt) を含むものは断る
		bool IllegalName(string name)
		{
			if (string.IsNullOrWhiteSpace(name)) return true;
			if (new StringInfo(name).LengthInTextElements > Int(Rules["name_max"])) return true;
			if (name.Any(char.IsControl)) return true;
			return m_Master.NgWords.Any(w => name.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0);
		}

		JsonObject NewUser(string name, JsonObject userInfo, DateTime now)
		{
			string uid = m_Users.NextUid(Int(Rules["first_uid"]));
			var usr = (JsonObject)Rules["new_user"].DeepClone();
			usr["id"] = uid;
			usr["name"] = name;
			usr["stamina_now"] = Int(usr["stamina_max"]);
			usr["stamina_lastheal_time"] = now.ToString(DateFormat, CultureInfo.InvariantCulture);
			// 強化の上限は power_up の first_lvmax (行は SHOT, MGAUGE, GAUGE, RECOVER, DEN の順)
			string[] levels = { "lv_shot", "lv_shotm", "lv_life", "lv_lifeheal", "lv_moneybonus" };
			JsonArray powerUp = m_Master.List("power_up");
			for (int i = 0; i < levels.Length; i++) {
				usr[levels[i]] = 0;
				usr[levels[i] + "_max"] = Int(powerUp[i]["first_lvmax"]);
			}
			var user = new JsonObject {
				["uid"] = uid,
				["pw"] = NewSecret(),
				["token"] = "",
				["created"] = now.ToString(DateFormat, CultureInfo.InvariantCulture),
				["user_info"] = userInfo != null ? userInfo.DeepClone() : new JsonObject(),
				["facebook_id"] = "",
				["last_login"] = "",
				["login_day_count"] = 0,
				["login_daydt_count"] = 0,
				["invite_jewel"] = 0,
				["received"] = new JsonArray(),
				["next_present"] = 1,
				["usr"] = usr,
				["card"] = new JsonObject(),
				["card_total"] = new JsonObject(),
				["card_get_count"] = 0,
				["card_get_percent"] = 0,
				["hipfriend"] = new JsonObject(),
				["trade"] = new JsonObject(),
				["presents"] = new JsonArray(),
				["battle"] = new JsonObject(),
			};
			return user;
		}

		//-----------------------------------------------------------------
		// inher: Facebook の引き継ぎ。fuid と結び付いたユーザーの uid と pw (新しいトークンでログイン)
		//-----------------------------------------------------------------
		int Inher(Request c)
		{
			string fuid = Str(c.Req["fuid"]);
			if (string.IsNullOrEmpty(fuid)) return ERROR_FACEBOOK_ID_EMPTY;
			c.User = m_Users.All().FirstOrDefault(u => (string)u["facebook_id"] == fuid);
			if (c.User == null) return ERROR_FACEBOOK_ID_EMPTY;
			HealStamina(c.User, c.Now);
			c.User["token"] = NewSecret();
			c.Res["uid"] = (string)c.User["uid"];
			c.Res["pw"] = (string)c.User["pw"];
			c.Res["dd_usr"] = UsrBlock(c.User);
			c.Res["dd_UserCard"] = CardBlock(c.User);
			c.Res["dd_UserTrade"] = TradeBlock(c.User);
			return OK;
		}

		//-----------------------------------------------------------------
		// fbadd: ログイン中のユーザーに Facebook の id を結び付ける (ほかのユーザーに結び付いていれば外す)
		//-----------------------------------------------------------------
		int FbAdd(Request c)
		{
			string fuid = Str(c.Req["fuid"]);
			if (string.IsNullOrEmpty(fuid)) return ERROR_FACEBOOK_ID_EMPTY;
			foreach (JsonObject other in m_Users.All())
				if ((string)other["facebook_id"] == fuid && (string)other["uid"] != (string)c.User["uid"]) {
					other["facebook_id"] = "";
					m_Users.Save(other);
				}
			c.User["facebook_id"] = fuid;
			c.Res["dd_usr"] = UsrBlock(c.User);
			return OK;
		}

		//-----------------------------------------------------------------
		// resdl: a_bundle_ver_and のアセットバンドルの URL (…/ab/<file>.abard)
		//-----------------------------------------------------------------
		int Resdl(Request c)
		{
			var urls = new JsonArray();
			foreach (JsonNode row in m_Master.List("a_bundle_ver_and")) urls.Add(c.BaseUrl + "ab/" + (string)row["file"] + ".abard");
			c.Res["ret_list"] = new JsonObject { ["urls"] = urls };
			c.Res["dd_usr"] = UsrBlock(c.User);
			return OK;
		}

		// GET /ab/<file>.abard: a_bundle_ver_and にある名前なら中身 (このスタンドインの印と版)、無ければ null
		public byte[] BundleFile(string fileName)
		{
			if (!fileName.EndsWith(".abard", StringComparison.Ordinal)) return null;
			string name = fileName.Substring(0, fileName.Length - 6);
			JsonNode row = m_Master.List("a_bundle_ver_and").FirstOrDefault(r => (string)r["file"] == name);
			if (row == null) return null;
			return Encoding.UTF8.GetBytes("OSR stand-in asset bundle " + name + " ver " + Int(row["ver"]) + "\n");
		}

		//-----------------------------------------------------------------
		// btlcl: ステージの結果。デン (score にボーナス率を掛けたもの)、ハイスコア、プレイ回数、応援キャラの使用回数。
		// chk_dt1 が合わなければ 15100、chk_bn (不正の印) ならデンは 0
		//-----------------------------------------------------------------
		int BattleClear(Request c)
		{
			JsonObject req = c.Req;
			long score = Int(req["score"]), stage = Int(req["clearstg"]), bomH = Int(req["usebom_h"]), bomM = Int(req["usebom_m"]);
			JsonArray opList = req["op_list"] as JsonArray ?? new JsonArray();
			if (score < 0 || stage < 0 || bomH < 0 || bomM < 0) return DATA_BROKEN;
			if (Int(req["chk_dt1"]) != score + stage + bomH + bomM + opList.Count) return DATA_BROKEN;
			int optionNum = m_Master.List("option_chara").Count;
			if (opList.Any(o => Int(o) < 1 || Int(o) >= optionNum)) return DATA_BROKEN;

			JsonObject user = c.User;
			JsonObject usr = Usr(user);
			JsonObject rate = Rules["battle_bonus"].AsObject();
			DateTime? mileage = Date(usr["mileage_ticket_time"]);
			var bonus = new JsonObject {
				["powup"] = Int(usr["lv_moneybonus"]) * Int(rate["powup_per_lv"]),
				["bom_h"] = bomH * Int(rate["bom_h_each"]),
				["bom_m"] = bomM * Int(rate["bom_m_each"]),
				["chara"] = user["hipfriend"].AsObject().Count(kv => Int(kv.Value) > 0) * Int(rate["chara_each"]),
				["mileage"] = mileage != null && mileage.Value > c.Now ? Int(rate["mileage"]) : 0,
			};
			long sum = bonus.Sum(kv => Int(kv.Value));
			long addMoney = Int(req["chk_bn"]) != 0 ? 0 : score * (10000 + sum) / 10000;
			AddMoney(user, addMoney);
			usr["hscore_money"] = Math.Max(Int(usr["hscore_money"]), addMoney);
			RecordEventScore(user, addMoney, c.Now);
			usr["hscore_clearstg"] = Math.Max(Int(usr["hscore_clearstg"]), stage);
			usr["play_cnt"] = Int(usr["play_cnt"]) + 1;
			usr["dying_combo_max"] = Math.Max(Int(usr["dying_combo_max"]), Int(req["dcom_max"]));
			if (stage >= Int(Rules["ending_stage"])) usr["battle_ending_cnt"] = Int(usr["battle_ending_cnt"]) + 1;
			JsonObject battle = user["battle"].AsObject();
			foreach (JsonNode o in opList) {
				string k = "optuse" + Int(o).ToString("D3");
				battle[k] = Int(battle[k]) + 1;
			}
			if (Int(req["chk_bn"]) != 0) user["cheat_cnt"] = Int(user["cheat_cnt"]) + 1;
			c.Res["ret_addbonus"] = bonus;
			c.Res["ret_addmoney"] = addMoney;
			c.Res["dd_usr"] = UsrBlock(user);
			c.Res["dd_UserBattleInfo"] = BattleInfoBlock(user);
			return OK;
		}

		//-----------------------------------------------------------------
		// plist: プレゼントボックス (期限切れを除く)
		//-----------------------------------------------------------------
		int PresentList(Request c)
		{
			JsonArray presents = c.User["presents"].AsArray();
			foreach (JsonNode p in presents.ToArray())
				if (Date(p["end_date"]) <= c.Now) presents.Remove(p);
			c.Res["dd_usr"] = UsrBlock(c.User);
			c.Res["dd_presents"] = presents.DeepClone();
			return OK;
		}

		//-----------------------------------------------------------------
		// tutf: チュートリアルのフラグ tflug {"0".."15": 0/1} を tutorial_flg のビットへ
		//-----------------------------------------------------------------
		int Tutorial(Request c)
		{
			JsonObject flags = c.Req["tflug"] as JsonObject;
			if (flags == null) return DATA_BROKEN;
			JsonObject usr = Usr(c.User);
			long bits = Int(usr["tutorial_flg"]);
			foreach (var kv in flags) {
				int no;
				if (!int.TryParse(kv.Key, out no) || no < 0 || no >= 16) return DATA_BROKEN;
				if (Int(kv.Value) != 0) bits |= 1L << no;
				else bits &= ~(1L << no);
			}
			usr["tutorial_flg"] = bits;
			c.Res["dd_usr"] = UsrBlock(c.User);
			return OK;
		}

		//-----------------------------------------------------------------
		// ユーザーの記録から DD のかたまり
		//-----------------------------------------------------------------
		static JsonObject Usr(JsonObject user)
		{
			return user["usr"].AsObject();
		}

		// dd_usr (DD_UserData が読む項目)
		static JsonObject UsrBlock(JsonObject user)
		{
			return (JsonObject)user["usr"].DeepClone();
		}

		// dd_UserCard: "001".."250" 持っている枚数、"c001".."c250" 今までに得た枚数、get_count、get_percent
		static JsonObject CardBlock(JsonObject user)
		{
			var o = new JsonObject();
			foreach (var kv in user["card"].AsObject()) o[kv.Key] = Int(kv.Value);
			foreach (var kv in user["card_total"].AsObject()) o["c" + kv.Key] = Int(kv.Value);
			o["get_count"] = Int(user["card_get_count"]);
			o["get_percent"] = Int(user["card_get_percent"]);
			return o;
		}

		// dd_HipFriend: "001".."048" (キャラ番号、1 なら友だち)
		static JsonObject HipFriendBlock(JsonObject user)
		{
			var o = new JsonObject();
			JsonObject friends = user["hipfriend"].AsObject();
			for (int i = 1; i <= HipFriendNum; i++) o[i.ToString("D3")] = Int(friends[i.ToString("D3")]);
			return o;
		}

		// dd_UserTrade: "tn001".."tn150" すべて
		static JsonObject TradeBlock(JsonObject user)
		{
			var o = new JsonObject();
			JsonObject trade = user["trade"].AsObject();
			for (int i = 1; i <= TradeNum; i++) o["tn" + i.ToString("D3")] = Int(trade["tn" + i.ToString("D3")]);
			return o;
		}

		// dd_UserBattleInfo: "optuse001".. (option_chara の行の数だけ。op_list の値 = 応援キャラ + 2)
		JsonObject BattleInfoBlock(JsonObject user)
		{
			var o = new JsonObject();
			JsonObject battle = user["battle"].AsObject();
			int n = m_Master.List("option_chara").Count;
			for (int i = 1; i < n; i++) o["optuse" + i.ToString("D3")] = Int(battle["optuse" + i.ToString("D3")]);
			return o;
		}

		//-----------------------------------------------------------------
		// ユーザーの値
		//-----------------------------------------------------------------
		void AddMoney(JsonObject user, long num)
		{
			JsonObject usr = Usr(user);
			usr["money"] = Math.Min(Int(usr["money"]) + num, Int(Rules["money_max"]));
		}

		void AddJewel(JsonObject user, long num)
		{
			JsonObject usr = Usr(user);
			long room = Math.Max(0, Int(Rules["jewel_max"]) - Int(usr["jewel_charge"]));
			usr["jewel_free"] = Math.Min(Int(usr["jewel_free"]) + num, room);
		}

		// プレゼントボックスに 1 つ (present_days 日で期限切れ)。notice には ret_presents の形で足す
		void AddPresent(JsonObject user, JsonNode src, DateTime now, JsonObject notice)
		{
			long no = Int(user["next_present"]);
			user["next_present"] = no + 1;
			string id = (string)user["uid"] + "-" + no.ToString("D4");
			var p = new JsonObject {
				["present_id"] = id,
				["start_date"] = now.ToString(DateFormat, CultureInfo.InvariantCulture),
				["end_date"] = now.AddDays(Int(Rules["present_days"])).ToString(DateFormat, CultureInfo.InvariantCulture),
				["type_id"] = Int(src["type_id"]),
				["type_num"] = Int(src["type_num"]),
				["desc"] = (string)src["desc"],
				["isdd"] = 0,
			};
			user["presents"].AsArray().Add(p);
			notice[id] = new JsonObject { ["type_id"] = Int(src["type_id"]), ["type_num"] = Int(src["type_num"]), ["desc"] = (string)src["desc"] };
		}

		// スタミナは 30 分で 1 回復する (クライアントの UserStatusWindowController.CalcNowStamina と同じ)。
		// stamina_now と stamina_lastheal_time を今の時点へ進める
		static void HealStamina(JsonObject user, DateTime now)
		{
			const int HealSec = 30 * 60;
			JsonObject usr = Usr(user);
			long max = Int(usr["stamina_max"]), cur = Int(usr["stamina_now"]);
			DateTime last = Date(usr["stamina_lastheal_time"]) ?? now;
			if (cur >= max) {
				last = now;
			} else {
				long n = (long)((now - last).TotalSeconds / HealSec);
				if (n > 0) {
					cur = Math.Min(max, cur + n);
					last = cur >= max ? now : last.AddSeconds(n * HealSec);
				}
			}
			usr["stamina_now"] = cur;
			usr["stamina_lastheal_time"] = last.ToString(DateFormat, CultureInfo.InvariantCulture);
		}

		static string NewSecret()
		{
			return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
		}

		//-----------------------------------------------------------------
		// JSON の値
		//-----------------------------------------------------------------
		// 整数 (無い、数でないものは 0)
		public static long Int(JsonNode n)
		{
			if (n is JsonValue v) {
				if (v.TryGetValue(out long l)) return l;
				if (v.TryGetValue(out int i)) return i;
				if (v.TryGetValue(out double d)) return (long)d;
				if (v.TryGetValue(out bool b)) return b ? 1 : 0;
				if (v.TryGetValue(out string s) && long.TryParse(s, out l)) return l;
			}
			return 0;
		}

		// 文字列 (無い、文字列でないものは null)
		public static string Str(JsonNode n)
		{
			return n is JsonValue v && v.TryGetValue(out string s) ? s : null;
		}

		public static DateTime? Date(JsonNode n)
		{
			string s = Str(n);
			DateTime d;
			if (string.IsNullOrEmpty(s) || !DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return null;
			return d;
		}
	}
}
