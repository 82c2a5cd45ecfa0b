/*
 * Decodes the player shot table into an array of PlayerShotParam, one per JSON row in table order.
 * damage is copied as an int, and the speed and timing columns are converted from hundredths to
 * floats.
 */
using System.Collections.Generic;
using UnityEngine;

using NetLib;

namespace Net
{
	internal class SD_PlayerShot : SD_Base
	{
		public class PlayerShotParam
		{
			public int			damage;
			public float		speed;
			public float		reloadTime;
			public float		onTime;
			public float		offTime;
		}

		private PlayerShotParam[]								_param;
		
		//コンストラクタ
		public SD_PlayerShot() : base( "player_shot" ) {}
		
		//データ公開関数
		public override void Decode( string jsonString )
		{
			List< object > list = Util.JsonTextDecodeArray( jsonString );
			
			if( list == null )
			{
				Debug.Log( "SD_IngameParam JsonTextDecode() failed." );
				return;
			}

			_param = new PlayerShotParam[ list.Count ];
			int no				= 0;
			
			foreach( Dictionary< string, object > item in list )
			{
				PlayerShotParam p	= new PlayerShotParam();
				p.damage			= ( int )( long )item[ "damage" ];
				// Speed and times are stored in hundredths, so a reload_time of 25 becomes 0.25f.
				p.speed				= ( long )item[ "speed" ] / 100.0f;
				p.reloadTime		= ( long )item[ "reload_time" ] / 100.0f;
				p.onTime			= ( long )item[ "on_time" ] / 100.0f;
				p.offTime			= ( long )item[ "off_time" ] / 100.0f;
				_param[ no ]		= p;
				no++;
			}
		
			_isLoaded				= true;
		}

		/// <summary>
		/// Returns the internal array itself, or null before a successful Decode, so any change a
		/// caller makes to it alters the table.
		/// </summary>
		public PlayerShotParam[] GetPlayerShotParam()
		{
			return _param;
		}
	}
}
