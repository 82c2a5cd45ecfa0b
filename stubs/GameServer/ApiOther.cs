// ゲームサーバーのスタンドイン: その他のメニューのコマンド (名前の変更、友だち招待、シリアルコード)。
// 答えは要求とユーザーの記録と data/server.json の規則 (invite, serial_codes) から作る
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		// det (クライアントの IntroduceMenuController, SerialMenuController, SettingMenuController が扱うコード)
		public const int INVITE_CODE_WRONG = 1800;		// 招待コードが uid の形でない
		public const int INVITE_CODE_UNKNOWN = 1801;	// その uid のユーザーがいない
		public const int INVITE_CODE_OWN = 1802;		// 自分の招待コード
		public const int INVITE_ALREADY = 1804;			// 招待コードは入力済み
		public const int SERIAL_UNKNOWN = 2301;			// 無いシリアルコード
		public const int SERIAL_EXPIRED = 2302;
		public const int SERIAL_USED = 2304;
		public const int NAME_REFUSED = 2401;			// 名前の変更を断る (NG ワードなど)

		//-----------------------------------------------------------------
		// nchg: 名前の変更。使えない名前 (IllegalName) は 2401
		//-----------------------------------------------------------------
		int ChangeName(Request c)
		{
			string name = Str(c.Req["name"]);
			if (IllegalName(name)) return NAME_REFUSED;
			Usr(c.User)["name"] = name;
			c.Res["dd_usr"] = UsrBlock(c.User);
			return OK;
		}

		//-----------------------------------------------------------------
		// invite: 友だちの招待コード (その友だちの uid) を入力する。1 人 1 回。
		// 入力した人に invite.invitee_jewel、招待した人に invite.inviter_jewel の宝石 (招待した人には次のログインで知らせる)
		//-----------------------------------------------------------------
		int Invite(Request c)
		{
			string code = Str(c.Req["icode"]);
			if (c.User["invited_by"] != null) return INVITE_ALREADY;
			if (string.IsNullOrEmpty(code) || !code.All(char.IsAsciiDigit)) return INVITE_CODE_WRONG;
			if (code == (string)c.User["uid"]) return INVITE_CODE_OWN;
			JsonObject inviter = m_Users.Load(code);
			if (inviter == null) return INVITE_CODE_UNKNOWN;

			JsonObject rule = Rules["invite"].AsObject();
			long jewel = Int(rule["inviter_jewel"]);
			AddJewel(inviter, jewel);
			inviter["invite_jewel"] = Int(inviter["invite_jewel"]) + jewel;
			m_Users.Save(inviter);
			c.User["invited_by"] = code;
			AddJewel(c.User, Int(rule["invitee_jewel"]));
			c.Res["dd_usr"] = UsrBlock(c.User);
			return OK;
		}

		//-----------------------------------------------------------------
		// scod: シリアルコード (serial_codes の code、大文字小文字を区別しない) の特典。1 人 1 回、期限 end_date まで。
		// type 0 デン、1 宝石、10 プレゼントボックスへ (type_id, type_num)
		//-----------------------------------------------------------------
		int SerialCode(Request c)
		{
			string code = Str(c.Req["scodn"]);
			JsonNode serial = Rules["serial_codes"].AsArray().FirstOrDefault(s => string.Equals((string)s["code"], code, StringComparison.OrdinalIgnoreCase));
			if (serial == null) return SERIAL_UNKNOWN;
			if (c.Now >= Date(serial["end_date"])) return SERIAL_EXPIRED;
			string id = (string)serial["code"];
			JsonArray used = (c.User["serials"] ??= new JsonArray()).AsArray();
			if (used.Any(u => (string)u == id)) return SERIAL_USED;

			long type = Int(serial["type"]), num = Int(serial["num"]);
			if (type == 0) AddMoney(c.User, num);
			else if (type == 1) AddJewel(c.User, num);
			else if (type == 10) {
				num = Int(serial["type_num"]);
				AddPresent(c.User, serial, c.Now, new JsonObject());
			}
			used.Add(id);
			c.Res["ret_reward"] = new JsonObject { ["type"] = type, ["num"] = num, ["desc"] = (string)serial["desc"] };
			c.Res["dd_usr"] = UsrBlock(c.User);
			c.Res["dd_UserCard"] = CardBlock(c.User);
			return OK;
		}
	}
}
