/*
 * Requests a page of the world ranking from the wrank endpoint and parses it into RankingRecord
 * objects. The caller sets board number, start position, count and RankType through write-only
 * properties that fill _postParam. CallAfterUpdate then reads the ranking list and the caller's
 * own record into returnData, and refreshes the cached user data and user card in DBManager.
 */
using UnityEngine;
using System.Collections.Generic;
using NetLib;
using Net;

namespace Net
{
    internal class ApiWorldRanking : ReqBase
    {
        ApiWorldRanking.ReturnData _returnData = new ApiWorldRanking.ReturnData();

        public ApiWorldRanking()
            : base()
        {
            _url = NetEnv.ApiEndPoint + "wrank";
        }

        public ApiWorldRanking.ReturnData returnData { get { return _returnData; } }

        public int RequestBoardNo
        {
            set { _postParam["boardno"] = value; }
        }

        /// <summary>
        /// Sent as its underlying integer through RequestRankType, so From is 0, MyCenter 1,
        /// MyBottom 2 and MyTop 3; reordering the members changes what is posted.
        /// </summary>
        public enum RankType
        {
            From, // 指定位置以降
            MyCenter,// 自分中心
            MyBottom, // 自分以降
            MyTop // 自分以前
        }

        public int RequestFrom
        {
            set { _postParam["rfrom"] = value; }
        }

        public int RequestNum
        {
            set { _postParam["rnum"] = value; }
        }

        public ApiWorldRanking.RankType RequestRankType
        {
            set { _postParam["rtype"] = (int)value; }
        }

        protected override void CallAfterUpdate()
        {
            Debug.Log("api=wrank success." + _currentUid);

            // ランキングデータ
            if (_data.ContainsKey("ret_ranklst"))
            {
                List < object > d =  (List<object>)_data["ret_ranklst"];
                // An empty list leaves records as it was, which is null on a fresh instance, so
                // callers must check for null rather than for length zero.
                if (d.Count > 0)
                {
                    _returnData.records  = new ApiWorldRanking.RankingRecord[d.Count];
                    int i = 0;
                    // Each element must be a dictionary holding integer no, rank and score and a
                    // string name; i fills the array in list order.
                    foreach (Dictionary<string, object> rec in d)
                    { 
                        _returnData.records[i] = new ApiWorldRanking.RankingRecord();
                        // Each value is unboxed as long first, because the decoded JSON integers
                        // are boxed longs.
                        _returnData.records[i].no = (int)(long)(rec["no"]);
                        _returnData.records[i].rank = (int)(long)(rec["rank"]);
                        _returnData.records[i].name = (string)(rec["name"]);
                        _returnData.records[i].score = (int)(long)(rec["score"]);
                        i++;
                    }
                }
            }
            // 自分のランキングデータ
            if (_data.ContainsKey("ret_myrank"))
            {
                // The caller's own entry is kept apart from records and is set only when
                // ret_myrank is present; otherwise myRecord keeps its earlier value.
                Dictionary<string, object> d = (Dictionary<string, object>)_data["ret_myrank"];
                _returnData.myRecord = new ApiWorldRanking.RankingRecord();
                _returnData.myRecord.no = (int)(long)(d["no"]);
                _returnData.myRecord.rank = (int)(long)(d["rank"]);
                _returnData.myRecord.name = (string)(d["name"]);
                _returnData.myRecord.score = (int)(long)(d["score"]);
            }

            // Shared sections are stored only when they decode, so a missing dd_usr or dd_UserCard
            // section leaves the cached copy untouched.
            DD_UserData dd_Usr = new DD_UserData();
            if (dd_Usr.Decode(_data))
            {
                DBManager.Instance.SetDD(DBManager.DDDef.UserData, dd_Usr);
            }
            DD_UserCard dd_Crd = new DD_UserCard();
            if (dd_Crd.Decode(_data))
            {
                DBManager.Instance.SetDD(DBManager.DDDef.UserCard, dd_Crd);
            }
        }

        // --------------------------------
        // 戻りのデータ
        // --------------------------------
        public class RankingRecord
        {
            public int no;
            public int rank;
            public string name;
            public int score;

            public RankingRecord()
            {
            }
        }

        public class ReturnData
        {
            public ApiWorldRanking.RankingRecord[] records;
            public ApiWorldRanking.RankingRecord myRecord;

            public ReturnData()
            {
            }

            public void DebugPrint()
            {
                Debug.Log("<World ranking>");
                if (records != null)
                {
                    for (int i = 0; i < records.Length; i++)
                    {
                        ApiWorldRanking.RankingRecord r = records[i];
                        // Prints no, name, rank and score in that order, one line per record.
                        Debug.Log(r.no + " " + r.name + " " + r.rank + " " + r.score);
                    }
                }
                if (myRecord != null)
                {
                    Debug.Log("*** my record ***");
                    ApiWorldRanking.RankingRecord r = myRecord;
                    Debug.Log(r.no + " " + r.name + " " + r.rank + " " + r.score);
                }
            }
        }
    }
}
