/*
 * Holds the event schedule. Decode parses each row's date strings with DateTime.Parse.
 * GetNowEventRankingBoardNo scans the events in table order for one whose window contains the
 * server time. The static helper fetches the shared instance from DBManager, so callers need no
 * reference of their own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using NetLib;

namespace Net
{
	internal class SD_EventList : SD_Base
	{
		public class EventData
		{
			public int				id;
			public DateTime			startDate;
			public DateTime			endDate;
			public int				stamina;
			public int				rankBoard;
			public DateTime			rankEndDate;	// ランキング終了日時
			public string			noticeDate;
			public string			title;
			public string			text;
		}

		private EventData[]										_eventData;
		
		//コンストラクタ
		public SD_EventList() : base( "event_list" ) {}
		
		//Getter/Setter
		public int EventNum{ get{ return _eventData.Length; } }
		
		//データ公開関数
		public override void Decode( string jsonString )
		{
			List< object > list = Util.JsonTextDecodeArray( jsonString );
			
			if( list == null )
			{
				Debug.Log( "SD_EventList JsonTextDecode() failed." );
				return;
			}
			
			_eventData				= new EventData[ list.Count ];
			int no					= 0;

			foreach( Dictionary<string, object> item in list )
			{
				EventData ed		= new EventData();
				ed.id				= ( int )( long )item[ "id" ];
				// DateTime.Parse follows the current culture and throws FormatException on an
				// unparsable string, which aborts Decode before _isLoaded is set.
				ed.startDate		= DateTime.Parse( ( string )item[ "start_date" ] );
				ed.endDate			= DateTime.Parse( ( string )item[ "end_date" ] );
				ed.stamina			= ( int )( long )item[ "stamina" ];
				ed.rankBoard		= ( int )( long )item[ "rank_board" ];
				ed.rankEndDate		= DateTime.Parse( ( string )item[ "rank_end" ] );
				// noticeDate is kept as raw text and is not parsed.
				ed.noticeDate		= ( string )item[ "notice_date" ];
				ed.title			= ( string )item[ "title" ];
				ed.text				= ( string )item[ "txt" ];
				
				_eventData[ no ]	= ed;
				no++;
				Debug.Log( "SD_EventList ed.id=" + ed.id );
			}
		
			_isLoaded				= true;
		}
		public EventData GetEvent( int indexNo )
		{
			if( indexNo < 0 || indexNo >= _eventData.Length ){	return null;	}
			return _eventData[ indexNo ];
		}
		//現在時刻をイベント情報から検索し、該当するランキングボード番号を返す
		public int GetNowEventRankingBoardNo()
		{
			//サーバー時刻での現在時刻
			DateTime now			= Util.NowTime;
			
			// The first matching event wins, so when windows overlap, the earlier row's board
			// number is returned.
			for( int i = 0; i < EventNum; i++ )
			{
				EventData ed		= _eventData[ i ];
				
				//イベントの時間中であればランキングボード番号を返す。
				if( ed.startDate <= now && now < ed.rankEndDate )
				{
					return ed.rankBoard;
				}
			}
			
			//ランキングボード番号が見つからなかったらデフォルト番号
			return -1;
		}
		public static int GetNowEventRankingBoardNoS()
		{
			// Requires DBManager to hold an SD_EventList under SDDef.EventList; the as cast gives
			// null for any other type.
			SD_EventList sdEventList = DBManager.Instance.GetSD( DBManager.SDDef.EventList ) as Net.SD_EventList;
			return sdEventList.GetNowEventRankingBoardNo();
		}
	}
}
