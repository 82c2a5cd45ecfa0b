/*
 * Decodes the dd_HipFriend section into per-character values for character numbers 1 to 48, read
 * from zero-padded keys 001 to 048, where a positive value means the friend is owned. IsFriend
 * tests one character number. CountFriend maps each friend id through Defines.FriendId2CharaNo and
 * counts the owned ones.
 */
using UnityEngine;
using System.Collections.Generic;
using NetLib;
using MiniJSON;

namespace Net
{
    internal class DD_UserHipFriend : DD_Base
    {
        // 所持数
        private const int CHARA_NUM = 48;
        // ユーザーパラメータ
        private DD_UserHipFriend.Param _param = null;

        public DD_UserHipFriend() : base("dd_HipFriend")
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
            _param = new DD_UserHipFriend.Param();
            _param.friendList[0] = 0;
            // A missing key leaves its slot at 0, meaning not owned, and keys beyond 048 are not
            // read.
            for (int i = 1; i < _param.friendList.Length; i++)
            {
                string s = string.Format("{0:D3}", i);
                if (d.ContainsKey(s))
                {
                    _param.friendList[i] = (int)((long)(d[s]));
                }
            }
            return true;
        }

        /// <summary>
        /// フレンド所持チェック
        /// </summary>
        /// <param name="no">キャラＮＯ</param>
        public bool IsFriend(int no)
        {
            // Out-of-range numbers return false instead of throwing. Decode must have succeeded
            // first, because _param is read.
            if (no < 0 || no >= _param.friendList.Length)
            {
                return false;
            }
            return (_param.friendList[no] > 0) ? true : false;
        }

        // 所持フレンド数をカウント
        public int CountFriend()
        {
            int c = 0;
            // Counts over friend ids 0 to Defines.OsmFriendNum - 1, converting each to a character
            // number before the lookup. An id whose character number falls outside 0 to 48 counts
            // as not owned.
            for (int i = 0; i < Defines.OsmFriendNum; i++)
            {
                if (IsFriend((int)Defines.FriendId2CharaNo(i)))
                {
                    c++;
                }
            }
            return c;
        }

        public void DebugPrint()
        {
            if (_param.friendList != null)
            {
                string s = "isFriend=";
                foreach (int f in _param.friendList)
                {
                    s += f + " ";
                }
                Debug.Log(s);
            }
        }

        // ▲▲▲▲▲▲▲▲▲▲
        // ▲▲▲▲▲▲▲▲▲▲
        public class Param
        {
            public int[] friendList = new int[CHARA_NUM + 1];
        }
    }
}
