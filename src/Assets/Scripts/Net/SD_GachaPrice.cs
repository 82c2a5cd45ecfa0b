/*
 * Decodes the gacha price table into an array of Param, one per JSON row in table order, and
 * serves entries by position. Each entry keeps type and price as ints and desc as text.
 */
using System.Collections.Generic;
using UnityEngine;

using NetLib;

namespace Net
{
	internal class SD_GachaPrice : SD_Base
	{
		public class Param
		{
			public int			type;
			public string		desc;
			public int			price;
		}

		private Param[]											_params;
		
		//コンストラクタ
		public SD_GachaPrice() : base( "gacha_price" ) {}
		
		//Getter/Setter
		public int ParamNum{ get{ return _params.Length; } }
		
		//データ公開関数
		public override void Decode( string jsonString )
		{
			List< object > list = Util.JsonTextDecodeArray( jsonString );
			
			if( list == null )
			{
				Debug.Log( "SD_GachaPrice JsonTextDecode() failed." );
				return;
			}
			
			_params					= new Param[ list.Count ];
			int no					= 0;

			foreach( Dictionary<string, object> item in list )
			{
				Param param			= new Param();
				// Integer columns arrive boxed as long, so they are unboxed to long before
				// narrowing to int.
				param.type			= ( int )( long )item[ "type" ];
				param.desc			= ( string )item[ "desc" ];
				param.price			= ( int )( long )item[ "price" ];
				_params[ no ]		= param;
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
	}
}
