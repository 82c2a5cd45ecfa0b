/*
 * Decodes the trade list into an array of TradeData, one per JSON row in table order, and serves
 * entries by position. Each row carries two sets of card count, trade type and up value.
 */
using System.Collections.Generic;
using UnityEngine;

using NetLib;

namespace Net
{
	internal class SD_TradeList : SD_Base
	{
		public class TradeData
		{
			public int				charNo;
			public int				rare;
			public int				cardNum;
			public int				tradeType;
			public int				upValue;
			public int				cardNum2;
			public int				tradeType2;
			public int				upValue2;
		}

		private TradeData[]											_trade;
		
		//コンストラクタ
		public SD_TradeList() : base( "trade_list" ) {}
		
		//Getter/Setter
		public int TradeNum{ get{ return _trade.Length; } }
		
		//データ公開関数
		public override void Decode( string jsonString )
		{
			List< object > list = Util.JsonTextDecodeArray( jsonString );
			
			if( list == null )
			{
				Debug.Log( "SD_TradeList JsonTextDecode() failed." );
				return;
			}
			
			_trade					= new TradeData[ list.Count ];
			int no					= 0;

			foreach( Dictionary<string, object> item in list )
			{
				TradeData td		= new TradeData();
				// Every column arrives boxed as long and is unboxed before narrowing to int; a
				// missing key throws and leaves the table marked not loaded.
				td.charNo			= ( int )( long )item[ "char_no" ];
				td.rare				= ( int )( long )item[ "rare" ];
				td.cardNum			= ( int )( long )item[ "card_num" ];
				td.tradeType		= ( int )( long )item[ "trade_type" ];
				td.upValue			= ( int )( long )item[ "up_val" ];
				// The columns ending in 2 fill the second set, separate from the first.
				td.cardNum2			= ( int )( long )item[ "card_num2" ];
				td.tradeType2		= ( int )( long )item[ "trade_type2" ];
				td.upValue2			= ( int )( long )item[ "up_val2" ];
				_trade[ no ]		= td;
				no++;
			}
		
			_isLoaded				= true;
		}
		public TradeData GetTradeData( int indexNo )
		{
			// Out-of-range indexes give null; calling this before a successful Decode throws
			// because _trade is null.
			if( indexNo < 0 || indexNo >= _trade.Length ){	return null;	}
			return _trade[ indexNo ];
		}
	}
}
