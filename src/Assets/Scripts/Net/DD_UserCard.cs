/*
 * Decodes the dd_UserCard section into per-character bromide counts for numbers 1 to 250, plus a
 * gacha percent and a friend get count. Decode first reads the shown counts from keys 001 to 250
 * and the lifetime totals from c001 to c250. If DBManager holds the SD_BromideList master data, it
 * then files each shown count under its rarity and charNo. This lets the count be looked up either
 * by bromide number or by rarity and character.
 */
using UnityEngine;
using System.Collections.Generic;
using NetLib;
using Net;

namespace Net
{
    internal class DD_UserCard : DD_Base
    {
        // データ
        DD_UserCard.Param _param = null;  
        // キャラＩＤチェック用テーブル
        Dictionary<int, int> _commonBromide = null;
        Dictionary<int, int> _uncommonBromide = null;
        Dictionary<int, int> _rareBromide = null;
        Dictionary<int, int> _superRareBromide = null;
        Dictionary<int, int> _ultraRareBromide = null;

        /// <summary>
        /// Indexed by rarity 0 to 4, with each slot pointing at one of the five dictionaries above,
        /// which map charNo to the shown count. It is null when the master list was unavailable
        /// during Decode.
        /// </summary>
        Dictionary<int, int>[] _dicTable = null;


        // ブロマイド数のマックス数値
        private const int BROMIDE_NUM = 250;

        public DD_UserCard()
            : base("dd_UserCard")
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
            Dictionary<string, object> d = (Dictionary<string, object>)data[DataName];
            _param = new DD_UserCard.Param();

            // Index 0 is unused; numbering starts at 1, and keys are zero-padded to three digits,
            // so bromide 7 is read from key 007.
            _param.bromide [0] = 0;
            for (int i = 1; i < _param.bromide.Length; i++)
            {
                string s = string.Format("{0:D3}", i);
                if (d.ContainsKey(s))
                {
                    // 表示ブロマイド数
                    _param.bromide[i] = (int)((long)(d[s]));
                    // Only a positive shown count seeds the total; a zero or missing count leaves
                    // the total at 0 until the c-key pass.
                    if (_param.bromide[i] > 0)
                    {
                        _param.bromideAllCount[i] = _param.bromide[i];
                    }
                }
            }
            for (int i = 1; i < _param.bromide.Length; i++)
            {
                string s = string.Format("c{0:D3}", i);
                if (d.ContainsKey(s))
                { 
                    // 総獲得ブロマイド枚数
                    int cnt = (int)((long)(d[s]));
                    // The total ends up as the larger of the two values: 005=2 with c005=7 gives a
                    // total of 7, while 005=2 with c005=1 keeps 2.
                    if (cnt > _param.bromideAllCount[i])
                    {
                        _param.bromideAllCount[i] = cnt;
                    }
                }
            }

            // フレンド獲得数
            if (d.ContainsKey("get_count"))
            {
                _param.count = (int)((long)(d["get_count"]));
            }
            // ガチャ報酬獲得確率
            if (d.ContainsKey("get_percent"))
            {
                _param.percent = (int)((long)(d["get_percent"]));
            }

            // ブロマイドリスト初期化
            SD_BromideList bList = DBManager.Instance.GetSD(DBManager.SDDef.BromideList) as SD_BromideList;
            if (bList != null)
            {
                _dicTable = new Dictionary<int, int>[Defines.CardRarityMax];
                _commonBromide = new Dictionary<int, int>();
                _uncommonBromide = new Dictionary<int, int>();
                _rareBromide = new Dictionary<int, int>();
                _superRareBromide = new Dictionary<int, int>();
                _ultraRareBromide = new Dictionary<int, int>();
                _dicTable[0] = _commonBromide;
                _dicTable[1] = _uncommonBromide;
                _dicTable[2] = _rareBromide;
                _dicTable[3] = _superRareBromide;
                _dicTable[4] = _ultraRareBromide;

                for (int i = 1; i < _param.bromide.Length; i++)
                {
                    SD_BromideList.BromideData bd = bList.GetBromideData(i);
                    if (bd != null)
                    {
                        // bd.rare picks the slot and has to lie in 0 to 4. Dictionary.Add throws
                        // on a repeated key, so within one rarity each charNo must map to a single
                        // bromide number.
                        _dicTable[bd.rare].Add(bd.charNo, _param.bromide[i]);
                    }
                }
            }
            else
            {
                _dicTable = null;
            }

            return true;
        }

        /// <summary>
        /// ブロマイド取得（ブロマイドＮＯ指定）
        /// </summary>
        /// <param name="no">ブロマイドＮＯ</param>
        /// <returns>ブロマイド所持・未所持</returns>
        public int GetBromideNum(int no)
        {
            // Negative or too-large numbers return 0 instead of throwing, and number 0 returns the
            // unused slot. Decode must have succeeded first, since _param is dereferenced.
            if (no < 0 || no >= _param.bromide.Length)
            {
                return 0;
            }
            return _param.bromide[no];
        }

        /// <summary>
        /// ブロマイドすべて取得（ブロマイドＮＯ指定）
        /// </summary>
        /// <param name="no">ブロマイドＮＯ</param>
        /// <returns>ブロマイド所持・未所持・総獲得数</returns>
        public int GetBromideAllNum(int no)
        {
            if (no < 0 || no >= _param.bromideAllCount.Length)
            {
                return 0;
            }
            // Takes the larger of the lifetime total and the shown count; for example, a total of
            // 7 and a shown count of 2 give 7.
            int cnt = _param.bromideAllCount[no];

            if (no < _param.bromide.Length)
            {
                int cnt2 = _param.bromide[no];
                if (cnt < cnt2)
                {
                    cnt = cnt2;
                }
            }

            return cnt;
        }

        /// <summary>
        /// ブロマイド取得（レア度・キャラ指定）
        /// </summary>
        /// <param name="rare">レア度　0-コモン 1-アンコモン 2-レア 3-スーパーレア 4-ウルトラレア</param>
        /// <param name="charNo">キャラＮＯ</param>
        /// <returns>ブロマイド所持・未所持</returns>
        public int GetBromideNum(int rare, int charNo)
        {
            int num = 0;
            // Returns 0 when the tables were not built or the character has no bromide at that
            // rarity, because TryGetValue sets num to 0 on a miss.
            if (_dicTable != null)
            {
                _dicTable[rare].TryGetValue(charNo, out num);
            }
            return num;
        }

        // ▲▲▲▲▲▲▲▲▲▲
        // ▲▲▲▲▲▲▲▲▲▲
        public class Param
        {           
            // ガチャ報酬獲得確率
            public int percent;
            // フレンドキャラクターゲットボーナス回数
            public int count;
            // キャラブロマイド数（０番は未使用）
            public int[] bromide = new int[BROMIDE_NUM + 1];
            // キャラブロマイド総取得数（０番は未使用）
            public int[] bromideAllCount = new int[BROMIDE_NUM + 1];
        }
    }
}
