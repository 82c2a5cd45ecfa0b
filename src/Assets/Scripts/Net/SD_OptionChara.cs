/*
 * Decodes the option character table into an array of OptionStatus, one per JSON row in table
 * order. The scale of up_val depends on the support type. Entries are served by position, or
 * through a FriendID-based lookup.
 */
using System.Collections.Generic;
using UnityEngine;

using NetLib;

namespace Net
{
	internal class SD_OptionChara : SD_Base
	{
		public class OptionStatus
		{
			public int				chara_no;
			public int				shot_type;
			public int				support_type;
			public float			support_val;
		}

		private OptionStatus[]										_status;
		
		//コンストラクタ
		public SD_OptionChara() : base( "option_chara" ) {}
		
		//Getter/Setter
		public int OptionNum{ get{ return _status.Length; } }
		
		//データ公開関数
		public override void Decode( string jsonString )
		{
			List< object > list = Util.JsonTextDecodeArray( jsonString );
			
			if( list == null )
			{
				Debug.Log( "SD_OptionChara JsonTextDecode() failed." );
				return;
			}
			
			_status					= new OptionStatus[ list.Count ];
			int no					= 0;

			foreach( Dictionary<string, object> item in list )
			{
				OptionStatus opt	= new OptionStatus();
				opt.chara_no		= ( int )( long )item[ "char_no" ];
				opt.shot_type		= ( int )( long )item[ "shot_type" ];
				opt.support_type	= ( int )( long )item[ "sup_type" ];
				// For LifeMax_ValueUp, up_val is kept whole, so 20 stays 20f. Every other support
				// type is stored in hundredths, so 20 becomes 0.2f.
				if (opt.support_type == (int)ActorOption.OptionSkill.LifeMax_ValueUp)
				{
					opt.support_val = ( long )item[ "up_val" ];
				}
				else
				{
					opt.support_val = ( long )item[ "up_val" ] / 100.0f;
				}
				
				_status[ no ]		= opt;
				no++;
			}
		
			_isLoaded				= true;
		}
		public OptionStatus GetStatus( int indexNo )
		{
			// Out-of-range indexes give null rather than throwing.
			if( indexNo < 0 || indexNo >= _status.Length ){	return null;	}
			return _status[ indexNo ];
		}

		/// <summary>
		/// Maps a FriendID to array position (int)id + 2, so id 0 reads entry 2 and id 1 reads
		/// entry 3; this overload has no range check.
		/// </summary>
		public OptionStatus GetStatus( Defines.FriendID id )
		{
			return _status[ (int)id + 2 ];
		}
	}
}
