/*
 * Decodes the mileage ticket table into an array of Param, holding name, price and hour, one per
 * JSON row in table order. Entries are served by position.
 */
using System.Collections.Generic;
using UnityEngine;

using NetLib;

namespace Net
{
	internal class SD_MileageTicket : SD_Base
	{
		public class Param
		{
			public string		name;
			public int			price;
			public int			hour;
		}

		private Param[]											_params;
		
		//コンストラクタ
		public SD_MileageTicket() : base( "mileage_ticket" ) {}
		
		//Getter/Setter
		public int ParamNum{ get{ return _params.Length; } }
		
		//データ公開関数
		public override void Decode( string jsonString )
		{
			List< object > list = Util.JsonTextDecodeArray( jsonString );
			
			if( list == null )
			{
				Debug.Log( "SD_Enemy JsonTextDecode() failed." );
				return;
			}
			
			_params					= new Param[ list.Count ];
			int no					= 0;

			foreach( Dictionary<string, object> item in list )
			{
				Param param			= new Param();
				param.name			= ( string )item[ "name" ];
				// price and hour arrive boxed as long and are unboxed before narrowing to int.
				param.price			= ( int )( long )item[ "price" ];
				param.hour			= ( int )( long )item[ "hour" ];
				_params[ no ]		= param;
				no++;
			}
		
			_isLoaded				= true;
		}
		public Param GetParam( int indexNo )
		{
			// Out-of-range indexes give null; calling this before a successful Decode throws
			// because _params is null.
			if( indexNo < 0 || indexNo >= _params.Length ){	return null;	}
			return _params[ indexNo ];
		}
	}
}
