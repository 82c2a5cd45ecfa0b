/*
 * Decodes the jewel purchase table, which is a JSON object keyed by product id rather than an
 * array. Each entry becomes a Param that carries its key as productId. Lookups go by position or
 * by product id.
 */
using System.Collections.Generic;
using UnityEngine;

using NetLib;

namespace Net
{
	internal class SD_PaymentJewel : SD_Base
	{
		public class Param
		{
			public string			productId;
			public string			name;
			public string			desc;
			public int				price;
			public int				jewel;
			public int				jewelCharge;
			public int				jewelFree;
		}

		private Param[]												_params;
		
		//コンストラクタ
		public SD_PaymentJewel() : base( "payment_jewel" ) {}
		
		//Getter/Setter
		public int ParamNum{ get{ return _params.Length; } }
		
		//データ公開関数
		public override void Decode( string jsonString )
		{
			// The top level must be a JSON object here; Util.JsonTextDecode returns null on
			// failure, and the table is left not loaded.
			Dictionary< string, object > dict = Util.JsonTextDecode( jsonString );
			
			if( dict == null )
			{
				Debug.Log( "SD_PaymentJewel JsonTextDecode() failed." );
				return;
			}
			
			_params					= new Param[ dict.Count ];
			int no					= 0;

			foreach( System.Collections.Generic.KeyValuePair< string, object > item in dict )
			{
				// Each value must itself be an object holding name, desc, price, ch_num and
				// free_num.
				Dictionary<string, object> value = ( Dictionary<string, object> )item.Value;
				Param param			= new Param();
				param.productId		= item.Key;
				param.name			= ( string )value[ "name" ];
				param.desc			= ( string )value[ "desc" ];
				param.price			= ( int )( long )value[ "price" ];
				param.jewelCharge	= ( int )( long )value[ "ch_num" ];
				param.jewelFree		= ( int )( long )value[ "free_num" ];
				// jewel is the total of both counts, so ch_num 100 and free_num 20 give 120.
				param.jewel			= param.jewelCharge + param.jewelFree;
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
		/// <summary>
		/// Uses ordinal string equality and returns the first match, or null when no product has
		/// that id.
		/// </summary>
		public Param GetParam( string productId )
		{
			for( int i = 0; i < _params.Length; i++ )
			{
				if( _params[ i ].productId == productId )
				{
					return _params[ i ];
				}
			}
			return null;
		}
	}
}
