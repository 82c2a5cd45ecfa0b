/*
 * Decodes the dd_usr section of a response into a Param holding the player's profile, currency,
 * stamina, upgrade levels, scores, achievement levels, tutorial flags and mileage ticket expiry.
 * Fields read with a plain indexer are required, while the optional ones are guarded by
 * ContainsKey and keep their defaults when absent. The Api request classes call Decode on each
 * response and store a successful result in DBManager, and GetUserData reads it back from there.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NetLib;
using MiniJSON;

namespace Net
{
    internal class DD_UserData : DD_Base
    {
        // ユーザーパラメータ
        private DD_UserData.Param _param = null;

        public DD_UserData()
            : base("dd_usr")
        {            
        }

        /// <summary>
        /// JSONデータの展開
        /// </summary>
        /// <param name="data">JSONデコード後の入れもの</param>
        /// <returns>展開成功か</returns>
        public override bool Decode(Dictionary<string, object> data)
        {
            if (!data.ContainsKey(DataName))
            {
                return false;
            }
            // Every key read below without a ContainsKey check must exist. A missing one throws
            // KeyNotFoundException, leaving _param as a partly filled new object.
            Dictionary<string, object> d = (Dictionary<string, object>)data[DataName];
            _param = new DD_UserData.Param();
            _param.user_id = (string)d["id"];
            _param.name = (string)d["name"];
            // Each integer is unboxed as long before narrowing to int, because the decoded JSON
            // numbers are boxed longs.
            _param.money = (int)((long)(d["money"]));
            _param.jewel_charge = (int)((long)(d["jewel_charge"]));
            _param.jewel_free = (int)((long)(d["jewel_free"]));
            // A derived total: 100 charged plus 20 free gives 120. Nothing updates it if either
            // part changes later.
            _param.jewel = _param.jewel_charge + _param.jewel_free;
            _param.stamina_max = (int)((long)(d["stamina_max"]));
            _param.stamina_now = (int)((long)(d["stamina_now"]));
            // DateTime.Parse uses the current culture and throws FormatException on a string it
            // cannot parse.
            _param.staminaLastHealTime = DateTime.Parse((string)d["stamina_lastheal_time"]);
            _param.levelShot = (int)((long)(d["lv_shot"]));
            _param.levelShotMax = (int)((long)(d["lv_shot_max"]));
            _param.levelShotDM = (int)((long)(d["lv_shotm"]));
            _param.levelShotDMMax = (int)((long)(d["lv_shotm_max"]));
            _param.levelLife = (int)((long)(d["lv_life"]));
            _param.levelLifeMax = (int)((long)(d["lv_life_max"]));
            _param.levelHeal = (int)((long)(d["lv_lifeheal"]));
            _param.levelHealMax = (int)((long)(d["lv_lifeheal_max"]));
            _param.levelMoneyBonus = (int)((long)(d["lv_moneybonus"]));
            _param.levelMoneyBonusMax = (int)((long)(d["lv_moneybonus_max"]));
            _param.highScore_money = (int)((long)(d["hscore_money"]));
            _param.highScore_clearStage = (int)((long)(d["hscore_clearstg"]));
            _param.playCount = (int)((long)(d["play_cnt"]));
            _param.dayPowerUpNum = (int)((long)(d["powerup_cnt"]));
            // 一騎討ち最大コンボ
            if (d.ContainsKey("dying_combo_max"))
            {
                _param.dyingComboMax = (int)((long)(d["dying_combo_max"]));
            }
            // 一騎討ち終了したかどうか
            if (d.ContainsKey("battle_ending_cnt"))
            {
                _param.battleEndingCount = (int)((long)(d["battle_ending_cnt"]));
            }
          

            _param.achievementLV_type0_stageClear = (int)((long)(d["ach_lv_type0"]));
            _param.achievementLV_type1_playCount = (int)((long)(d["ach_lv_type1"]));
            _param.achievementLV_type2_bromideCount = (int)((long)(d["ach_lv_type2"]));
            _param.achievementLV_type3_bromidePercent = (int)((long)(d["ach_lv_type3"]));
            _param.achievementLV_type4_friendCount = (int)((long)(d["ach_lv_type4"]));
            _param.achievementLV_type5_powerUp = (int)((long)(d["ach_lv_type5"]));
            if (d.ContainsKey("monthbuy_jewel"))
            {
                _param.storeMonthBillingAmount = (int)((long)(d["monthbuy_jewel"]));
            }

            // メダル獲得数
            if (d.ContainsKey("world_rank_max"))
            {
                _param.world_rank_max = (int)((long)(d["world_rank_max"]));
            }

            // チュートリアルＦＬＡＧ
            if (d.ContainsKey("tutorial_flg"))
            {
                int flg = (int)((long)(d["tutorial_flg"]));
                for (int i = 0; i < 16; i++)
                {
                    // Bit i of tutorial_flg becomes flag i, so 5 (binary 101) sets flags 0 and 2,
                    // and bits from 16 up are ignored. Without the key, all 16 flags stay false.
                    _param.tutorialFlag[i] = ((flg & (1 << i)) > 0) ? true : false;
                }
            }

            // マイレージチケット
            if (d.ContainsKey("mileage_ticket_time"))
            {
                _param.mileageTicketEndTime = DateTime.Parse((string)d["mileage_ticket_time"]);
                // Remaining ticket time in whole seconds, measured against Util.NowTime at decode
                // time: 90.7 seconds left gives 90, and an end time at or before now gives 0. The
                // value does not count down by itself.
                TimeSpan ts = _param.mileageTicketEndTime - Util.NowTime;
                if (ts.TotalSeconds > 0)
                {
                    _param.mileageTiketSec = (UInt64)ts.TotalSeconds;
                }
                else
                {
                    _param.mileageTiketSec = 0;
                }
            }
            else
            {
                // Without the key, the ticket is treated as ending now, with 0 seconds left.
                _param.mileageTicketEndTime = Util.NowTime;
                _param.mileageTiketSec = 0;
            }

            // Set only after every required field has parsed, so a decode that throws partway
            // through does not set it.
            _isLoaded = true;

            return true;
        }

        /// <summary>
        /// パラメータの参照取得
        /// </summary>
        public DD_UserData.Param GetParam()
        {
            return _param;
        } 

        // ユーザデータの取得
        public static DD_UserData.Param GetUserData()
        {
            // Returns null when nothing is cached under UserData or the cached entry is not a
            // DD_UserData; it also returns null if that entry's _param was never filled.
            DD_UserData dd_Usr = DBManager.Instance.GetDD(DBManager.DDDef.UserData) as DD_UserData;
            if (dd_Usr == null)
            {
                return null;
            }
            return dd_Usr._param;
        }

        // ▲▲▲▲▲▲▲▲▲▲
        // ▲▲▲▲▲▲▲▲▲▲
        public class Param
        {
            public string user_id;
            public string name;
            public int money;
            public int jewel_charge;
            public int jewel_free;
            public int jewel;
            public int stamina_max;
            public int stamina_now;
            public DateTime staminaLastHealTime;
            public int levelShot;
            public int levelShotMax;
            public int levelShotDM;
            public int levelShotDMMax;
            public int levelLife;
            public int levelLifeMax;
            public int levelHeal;
            public int levelHealMax;
            public int levelMoneyBonus;
            public int levelMoneyBonusMax;
            public int highScore_money;
            public int highScore_clearStage;
            public int playCount;
            public int dayPowerUpNum;


            public int dyingComboMax;
            public int battleEndingCount;

            // ワールドランキングマックス
            public int world_rank_max;

            // 実績クリアレベル
            public int achievementLV_type0_stageClear;
            public int achievementLV_type1_playCount;
            public int achievementLV_type2_bromideCount;
            public int achievementLV_type3_bromidePercent;
            public int achievementLV_type4_friendCount;
            public int achievementLV_type5_powerUp;

            // チュートリアルフラグ
            public bool[] tutorialFlag = new bool[16];

            // ショップガチャの月間購入日数
            public int storeMonthBillingAmount;

            // マイレージチケットの期限
            public DateTime mileageTicketEndTime;
            public UInt64 mileageTiketSec;

            public Param()
            {
            }
        }
    }
}
