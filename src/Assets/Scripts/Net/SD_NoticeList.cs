/*
 * Decodes the notice list into an array of NoticeData, one per JSON row in table order, and serves
 * entries by position. Start and end dates are parsed into DateTime, while the other fields stay
 * as text or ints.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using NetLib;

namespace Net
{
	internal class SD_NoticeList : SD_Base
	{
		public class NoticeData
		{
			public string		id;
			public DateTime		startDate;
			public DateTime		endDate;
			public string		title;
			public string		text;
			public int			kind;
			public string		date;

			public string		banner_s;
			public string		banner_m;
			public string		banner_l;
		}

		private NoticeData[]									_noticeData;
		
		//コンストラクタ
		public SD_NoticeList() : base( "notice_list" ) {}
		
		//Getter/Setter
		public int NoticeNum{ get{ return _noticeData.Length; } }
		
		//データ公開関数
		public override void Decode( string jsonString )
		{
			List< object > list = Util.JsonTextDecodeArray( jsonString );
			
			if( list == null )
			{
				Debug.Log( "SD_NoticeList JsonTextDecode() failed." );
				return;
			}
			
			_noticeData				= new NoticeData[ list.Count ];
			int no					= 0;

			foreach( Dictionary<string, object> item in list )
			{
				NoticeData nd		= new NoticeData();
				// id is cast to string, so the JSON must hold it as text; a numeric id throws
				// InvalidCastException.
				nd.id				= ( string )item[ "id" ];
				// DateTime.Parse follows the current culture and throws on an unparsable string,
				// leaving the table marked not loaded.
				nd.startDate		= DateTime.Parse( ( string )item[ "start_date" ] );
				nd.endDate			= DateTime.Parse( ( string )item[ "end_date" ] );
				nd.title			= ( string )item[ "title" ];
				nd.text				= ( string )item[ "txt" ];
				nd.kind				= ( int )( long )item[ "kind" ];
				// date is kept as raw text, separate from the parsed start and end dates.
				nd.date				= ( string )item[ "date" ];
				// The three banner fields are copied as strings; a JSON null gives a null field,
				// while a missing key throws.
				nd.banner_s			= ( string )item[ "banner_s" ];
				nd.banner_m			= ( string )item[ "banner_m" ];
				nd.banner_l			= ( string )item[ "banner_l" ];
				_noticeData[ no ]	= nd;
				no++;
			}
		
			_isLoaded				= true;
		}
		public NoticeData GetNotice( int indexNo )
		{
			// Out-of-range indexes give null rather than throwing.
			if( indexNo < 0 || indexNo >= _noticeData.Length ){	return null;	}
			return _noticeData[ indexNo ];
		}
	}
}
