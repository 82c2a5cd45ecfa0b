/*
 * Holds the bromide table. Decode fills a flat array from the JSON rows in order, then files
 * entries into one dictionary per rarity keyed by char_no. Callers can then look an entry up
 * either by position or by rarity and character number.
 */
using System.Collections.Generic;
using UnityEngine;

using NetLib;

namespace Net
{
	internal class SD_BromideList : SD_Base
	{
		public class BromideData
		{
			public int		charNo;
			public string	name;
			public int		rare;
			public int		sellPrice;
			public string	text;
		}

		private BromideData[]								_bromide;
		private Dictionary< int, BromideData >				_common;
		private Dictionary< int, BromideData >				_uncommon;
		private Dictionary< int, BromideData >				_rare;
		private Dictionary< int, BromideData >				_superRare;
		private Dictionary< int, BromideData >				_ultraRare;
		/// <summary>
		/// Slots 0 to 4 of this array point at the five rarity dictionaries below, so a row's rare
		/// value picks its dictionary directly.
		/// </summary>
		private Dictionary< int, BromideData >[]			_dicTable;
		
		//コンストラクタ
		public SD_BromideList() : base( "bromide_list" ) {}
		
		//Getter/Setter
		public int BromideNum{ get{ return _bromide.Length; } }
		
		//データ公開関数
		public override void Decode( string jsonString )
		{
			List< object > list = Util.JsonTextDecodeArray( jsonString );
			
			if( list == null )
			{
				Debug.Log( "SD_BromideList JsonTextDecode() failed." );
				return;
			}
			
			_bromide			= new BromideData[ list.Count ];
			int no				= 0;

			// Each list element is cast to a string-keyed dictionary; a row of any other type
			// throws InvalidCastException and stops the decode.
			foreach( Dictionary<string, object> item in list )
			{
				BromideData bd		= new BromideData();
				// The decoder boxes JSON integers as long, so each value is unboxed to long before
				// narrowing to int; a direct (int) cast on the boxed value would throw.
				bd.charNo			= ( int )( long )item[ "char_no" ];
				bd.name				= ( string )item[ "name" ];
				bd.rare				= ( int )( long )item[ "rare" ];
				bd.sellPrice		= ( int )( long )item[ "sellprice" ];
				bd.text				= ( string )item[ "txt" ];
				
				_bromide[ no ]		= bd;
				no++;
			}

			_dicTable				= new Dictionary< int, BromideData >[ Defines.CardRarityMax ];
			_common					= new Dictionary< int, BromideData >();
			_uncommon				= new Dictionary< int, BromideData >();
			_rare					= new Dictionary< int, BromideData >();
			_superRare				= new Dictionary< int, BromideData >();
			_ultraRare				= new Dictionary< int, BromideData >();

			_dicTable[ 0 ]			= _common;
			_dicTable[ 1 ]			= _uncommon;
			_dicTable[ 2 ]			= _rare;
			_dicTable[ 3 ]			= _superRare;
			_dicTable[ 4 ]			= _ultraRare;

			for( int i = 1; i < _bromide.Length; i++ )
			{
				// rare 2 sends the row to _rare. A second row with the same charNo in one rarity
				// makes Dictionary.Add throw ArgumentException, and a rare outside the array
				// throws IndexOutOfRangeException.
				_dicTable[ _bromide[ i ].rare ].Add( _bromide[ i ].charNo, _bromide[ i ] );
			}
		
			_isLoaded				= true;
		}
		public BromideData GetBromideData( int indexNo )
		{
			// Out-of-range positions give null rather than throwing.
			if( indexNo < 0 || indexNo >= _bromide.Length ){	return null;	}
			return _bromide[ indexNo ];
		}
		/// <summary>
		/// Returns null when charNo is not in that rarity's dictionary, because TryGetValue leaves
		/// bd null.
		/// </summary>
		public BromideData GetBromideData( int rare, int charNo )
		{
			BromideData bd			= null;
			_dicTable[ rare ].TryGetValue( charNo, out bd );
			return bd;
		}
	}
}
