/*
 * Requests the friend score list for a board (fsclst) and turns it into a ranking. On success,
 * CallAfterUpdate reads ret_scorelst into private Record objects and sorts them by descending
 * score. It then fills returnData.records with a running position (no) and a tie-aware rank, and
 * stores the decoded user data in DBManager. Callers then use ReturnData.GetRankingList to cut a
 * window from records, either from a given position or around the local player. GetMyRecord finds
 * that player by matching the user_id held in DBManager's UserData.
 */
using UnityEngine;
using System.Collections.Generic;
using NetLib;

namespace Net
{
	/// <summary>
	/// api=fsclstコマンド
	/// </summary>
	class ApiFriendRanking : ReqBase
	{
		/// <summary>
		/// api=fsclstコンストラクタ
		/// </summary>
		public ApiFriendRanking()
		{
			_url = NetEnv.ApiEndPoint + "fsclst";
		}

		/// <summary>
		/// 要求データ(boardno)
		/// </summary>
		public int RequestBoardNo
		{
			set { _postParam["boardno"] = value; }
		}


		ReturnData _returnData = new ReturnData();
		/// <summary>
		/// 戻りデータ取得
		/// </summary>
		public ReturnData returnData
		{
			get { return _returnData; }
		}

		private class Record : System.IComparable
		{
			public string user_id;
			public string facebook_id;
			public string name;
			public int score;

			public int CompareTo(object obj)
			{
				Record re		= (Record)obj;
				// Subtracting this score from the other's makes Array.Sort put higher scores
				// first; for example, scores 50 and 80 sort as 80, 50.
				int deltaScore	= re.score - score;

				return deltaScore;
			}
		}

		/// <summary>
		/// ランキングの１レコード（戻りデータ）
		/// </summary>
		public class RankingRecord
		{
			public	int		no;			//実際の順位（全員に１〜の連番）
			public	int		rank;		//相対順位（同スコアは同じ順位）
			public	string	user_id;
			public	string	facebook_id;
			public	string	name;
			public	int		score;
		}

		/// <summary>
		/// データの戻り値格納用インスタンス
		/// </summary>
		public class ReturnData
		{
			public enum RankType
			{
				From,		//指定プレイヤー以降をリストアップ
				MyCenter,	//自分を中心にリストアップ
				MyBottom,	//自分を最後にリストアップ
				MyTop,		//自分を最初にリストアップ
			}

			public RankingRecord[]	records;

			public ReturnData()
			{
			}

			/// <summary>
			/// ランキングリストを取得
			/// </summary>
			public RankingRecord[] GetRankingList( RankType type, int from, int num )
			{
				// records stays null until a response with a non-empty score list has been
				// processed.
				if (records == null)
				{
					return null;
				}

				from--;
				if (from < 0){
					from = 0;
				}

				//「戻り値として」rankingListの最後尾になる人
				int rankEnd = from;
				RankingRecord myRecord = null;

				if (type != RankType.From)
				{
					// The player-relative modes anchor their window on this record's 1-based no.
					myRecord = GetMyRecord();
					if (myRecord == null)
					{
						//「プレイヤー自身の最後尾」方法でリストアップの際にその人が居ない場合
						type = RankType.From;
					}
				}

				RankingRecord[]		rankingList = null;

				switch (type)
				{
				case RankType.From:
					if (from >= records.Length)
					{
						from = records.Length - 1;
					}
					rankEnd = from + num - 1;
					break;

				case RankType.MyCenter:
					// A window of num records with the player near the middle. For example, no=5,
					// num=4 gives from=2, rankEnd=5, so indices 2..5. Near the top, the shortfall
					// moves to the end: no=1, num=4 gives from=-2, rankEnd=2, then rankEnd=3 and
					// from=0, still four records.
					from = myRecord.no - 1;
					from -= num/2;

					rankEnd = from + num;
					if (from < 0)
					{
						rankEnd += -from - 1;
						from = 0;
					}
					else
					{
						rankEnd -= 1;
					}
					break;

				case RankType.MyBottom:
					// A window ending at the player. For example, no=5, num=3 gives from=1,
					// rankEnd=4, then from=2, so indices 2..4. With too few records above, it
					// keeps num records from the top: no=2, num=3 gives indices 0..2.
					from = myRecord.no - 1;
					from -= num;
					
					rankEnd = from + num;
					if (from < 0)
					{
						rankEnd += -from - 1;
						from = 0;
					}
					else
					{
						from += 1;
					}
					break;

				case RankType.MyTop:
					from = myRecord.no - 1;
					rankEnd = from + num - 1;
					break;
				}

				// Any mode can run past the end, so the window is cut at the last record and may
				// hold fewer than num records.
				if (rankEnd >= records.Length)
				{
					rankEnd = records.Length - 1;
				}

				rankingList = new RankingRecord[ rankEnd - from + 1 ];
				for (int ii = from, cc = 0; ii <= rankEnd; ++ii, ++cc){
					rankingList[ cc ] = records[ ii ];
				}

				return rankingList;
			}

			public RankingRecord GetMyRecord()
			{
				if (records == null)
				{
					return null;
				}

				DD_UserData userData = (DD_UserData)DBManager.Instance.GetDD(DBManager.DDDef.UserData);
				for (int ii = 0; ii < records.Length; ++ii)
				{
					if (userData.GetParam().user_id == records[ ii ].user_id)
					{
						return records[ ii ];
					}
				}

				return null;
			}

			public void DebugPrint()
			{
				if (records == null)
				{
					return;
				}

				for (int ii = 0; ii < records.Length; ++ii)
				{
					RankingRecord record = records[ ii ];
					Debug.Log( record.no.ToString("D3") + " rank=" + record.rank.ToString("D3") + "uid=" + record.user_id + " name=" + record.name + " scorea=" + record.score );
				}
			}
		}

		/// <summary>
		/// 通信成功時のコールバック
		/// </summary>
		protected override void CallAfterUpdate()
		{
			Debug.Log("api=fsclst success." + _currentUid);

			//スコアの戻り値
			{
				// If ret_scorelst is missing or empty, returnData.records is left as it was.
				if (_data.ContainsKey("ret_scorelst"))
				{
					List<object>	scorelst = (List<object>)_data["ret_scorelst"];
					Debug.Log("score=" + scorelst.Count);

					if (scorelst.Count > 0)
					{
						Record[] recordlist	= new Record[ scorelst.Count ];

						int	num		= 0;
						foreach (object scoreobj in scorelst)
						{
							Dictionary<string, object> scoredic		= (Dictionary<string, object>)scoreobj;

							recordlist[ num ]						= new Record();
							recordlist[ num ].user_id				= (string)scoredic[ "uid" ];
							recordlist[ num ].facebook_id			= (string)scoredic[ "fb_id" ];
							recordlist[ num ].name					= (string)scoredic[ "name" ];
							// The value must be a boxed long for this unbox to succeed; it is then
							// narrowed to int.
							recordlist[ num ].score					= (int)(long)scoredic[ "score" ];

							num++;
						}

						System.Array.Sort( recordlist );

						returnData.records	= new RankingRecord[ recordlist.Length ];

						int rank		= 1;
						int equalCount	= 0;
						// Tied scores share a rank and the next rank skips past them. For scores
						// 100, 100, 80, the ranks are 1, 1, 3 while no is 1, 2, 3. equalCount
						// counts ties since the last rank step, and oldScore starts at -1 so the
						// first record keeps rank 1.
						int oldScore	= -1;

						for (int ii = 0; ii < recordlist.Length; ++ii)
						{
							if (oldScore > 0)
							{
								if (recordlist[ ii ].score < oldScore)
								{
									rank++;
									rank += equalCount;
									equalCount = 0;
								}
								else
								{
									equalCount++;
								}
							}

							RankingRecord record	= new RankingRecord();
							record.no				= ii + 1;			//実際の順位（1〜）
							record.rank				= rank;				//相対順位（同スコアは同じ順位）
							record.name				= recordlist[ ii ].name;
							record.user_id			= recordlist[ ii ].user_id;
							record.facebook_id		= recordlist[ ii ].facebook_id;
							record.score			= recordlist[ ii ].score;
							oldScore				= recordlist[ ii ].score;

							returnData.records[ ii ] = record;
						}
					}
				}
			}

			//通信成功時にデータベースにデータ詰め込み
			DD_UserData dd = new DD_UserData();
			if (dd.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserData, dd);
			}
		}
	}
}
