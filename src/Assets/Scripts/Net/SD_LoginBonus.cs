/*
 * Decodes the login bonus table into an array of Param, one per JSON row in table order. Entries
 * are served by position, or by day through a linear search.
 */
using System.Collections.Generic;
using UnityEngine;

using NetLib;

namespace Net
{
	internal class SD_LoginBonus : SD_Base
	{
		public class Param
		{
			public int			day;
			public string		desc;
			public int			type;
			public int			num;
		}

		private Param[]											_params;
		
		//コンストラクタ
		public SD_LoginBonus() : base( "login_bonus" ) {}
		
		//Getter/Setter
		public int ParamNum{ get{ return _params.Length; } }
		
		//データ公開関数
		public override void Decode( string jsonString )
		{
			List< object > list = Util.JsonTextDecodeArray( jsonString );
			
			if( list == null )
			{
				Debug.Log( "SD_LoginBonus JsonTextDecode() failed." );
				return;
			}
			
			_params					= new Param[ list.Count ];
			int no					= 0;

			foreach( Dictionary<string, object> item in list )
			{
				Param bonus			= new Param();
				// Integer columns arrive boxed as long and are unboxed before narrowing to int.
				bonus.day			= ( int )( long )item[ "day" ];
				bonus.desc			= ( string )item[ "desc" ];
				bonus.type			= ( int )( long )item[ "type" ];
				bonus.num			= ( int )( long )item[ "num" ];
				_params[ no ]		= bonus;
				no++;
			}
		
			_isLoaded				= true;
		}
		public Param GetParam( int indexNo )
		{
			// Out-of-range indexes give null rather than throwing.
			if( indexNo < 0 || indexNo >= _params.Length ){	return null;	}
			return _params[ indexNo ];
		}
		//日付で取得
		public Param GetParamByDay( int day )
		{
			// _params must be set by a successful Decode first, otherwise the Length read throws.
			for( int i = 0; i < _params.Length; i++ )
			{
				if( _params[i].day == day )
				{
					return _params[i];
				}
			}
			return null;
		}
	}
}
