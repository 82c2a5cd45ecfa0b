/*
 * Decodes the power-up table into an array of Param, one per JSON row in table order. Each entry
 * holds its base values and a cost for each of 23 levels, read from columns lv01 to lv23. Entries
 * are served by position.
 */
using System.Collections.Generic;
using UnityEngine;

using NetLib;

namespace Net
{
	internal class SD_PowerUp : SD_Base
	{
		public class Param
		{
			public int			firstLvMax;
			public int			firstParam;
			public float		lvupParam;
			/// <summary>
			/// Each of the 23 slots is filled from one of the columns lv01 to lv23.
			/// </summary>
			public int[]		use_money = new int[23];
		}

		private Param[]											_params;
		
		//コンストラクタ
		public SD_PowerUp() : base( "power_up" ) {}
		
		//Getter/Setter
		public int ParamNum{ get{ return _params.Length; } }
		
		//データ公開関数
		public override void Decode( string jsonString )
		{
			List< object > list = Util.JsonTextDecodeArray( jsonString );
			
			if( list == null )
			{
				Debug.Log( "SD_PowerUp JsonTextDecode() failed." );
				return;
			}
			
			_params					= new Param[ list.Count ];
			int no					= 0;

			foreach( Dictionary<string, object> item in list )
			{
				Param param			= new Param();
				param.firstLvMax	= ( int )( long )item[ "first_lvmax" ];
				param.firstParam	= ( int )( long )item[ "first_param" ];
				// The double unbox requires the decoder to box lvup_param as double; a value boxed
				// as long would throw InvalidCastException.
				param.lvupParam		= ( float )( double )item["lvup_param"];

				for(int i = 0; i < param.use_money.Length; i++)
				{
					// i 0 gives "lv01" and i 22 gives "lv23".
					string s = string.Format("lv{0:D2}", (i+1));
					// A missing level column leaves that slot at 0, so a row may list fewer than
					// 23 levels.
					if(item.ContainsKey(s))
					{
						param.use_money[i] = ( int )( long )item[s];
					}
				}
				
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
