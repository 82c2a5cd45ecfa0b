// ゲームサーバーのスタンドイン: ステージのコマンド (出撃 btlst、コンティニュー btlctn)。結果 (btlcl) は Api.cs
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		//-----------------------------------------------------------------
		// btlst: 出撃。スタミナを 1 (イベント qno はその event_list の stamina) 使う。足りない、知らないイベントなら 15100
		//-----------------------------------------------------------------
		int BattleStart(Request c)
		{
			long qno = Int(c.Req["qno"]);
			long use = 1;
			if (qno != 0) {
				JsonNode ev = m_Master.List("event_list").FirstOrDefault(e => Int(e["id"]) == qno);
				if (ev == null || c.Now < Date(ev["start_date"]) || c.Now >= Date(ev["end_date"])) return DATA_BROKEN;
				use = Int(ev["stamina"]);
			}
			JsonObject usr = Usr(c.User);
			if (Int(usr["stamina_now"]) < use) return DATA_BROKEN;
			usr["stamina_now"] = Int(usr["stamina_now"]) - use;
			// この出撃の間に 1 回だけコンティニューできる
			c.User["battle_continue"] = 0;
			c.Res["dd_usr"] = UsrBlock(c.User);
			c.Res["dd_UserBattleInfo"] = BattleInfoBlock(c.User);
			return OK;
		}

		//-----------------------------------------------------------------
		// btlctn: コンティニュー。ジュエルを 1 (無料の分から) 使う。ジュエルが無い、この出撃で使い済みなら 15100
		//-----------------------------------------------------------------
		int BattleContinue(Request c)
		{
			JsonObject usr = Usr(c.User);
			long free = Int(usr["jewel_free"]), charge = Int(usr["jewel_charge"]);
			if (free + charge < 1 || Int(c.User["battle_continue"]) != 0) return DATA_BROKEN;
			if (free > 0) usr["jewel_free"] = free - 1;
			else usr["jewel_charge"] = charge - 1;
			c.User["battle_continue"] = 1;
			c.Res["dd_usr"] = UsrBlock(c.User);
			c.Res["dd_UserBattleInfo"] = BattleInfoBlock(c.User);
			return OK;
		}
	
		//-----------------------------------------------------------------
		// adreq: 報酬動画を見せる前の受付。この動画の印 ad_id を新しく出してユーザーの記録に置く
		// (見終わった ad は、その SHA-256 を ad_id として送ってくる)
		//-----------------------------------------------------------------
		int AdRequest(Request c)
		{
			string id = NewSecret();
			c.User["ad_req"] = id;
			c.Res["ad_id"] = id;
			c.Res["dd_usr"] = UsrBlock(c.User);
			c.Res["dd_presents"] = c.User["presents"].DeepClone();
			return OK;
		}
	}
}
