/*
 * Decodes the in-game tuning table into a single IngameParam and hands out that one object.
 * Integer columns are copied as they are, while time and speed columns are converted from
 * hundredths to floats.
 */
using System.Collections.Generic;
using UnityEngine;

using NetLib;

namespace Net
{
	internal class SD_IngameParam : SD_Base
	{
		public class IngameParam
		{
			public int			hp;
			public int			special;
			public float		healDelay;
			public int			wideBombDamage;
			public int			wideBombDamageStrong;
			public int			straightBombDamage;
			public float		straightBombTime;
			public int			straightBombDamageStrong;
			public float		straightBombTimeStrong;
			public int			enemyBulletDamage;
			public float		enemyBulletSpeedEasy;
			public float		enemyBulletSpeedNormal;
			public float		enemyBulletSpeedHard;
			public float		enemyBulletReloadEasy;
			public float		enemyBulletReloadNormal;
			public float		enemyBulletReloadHard;
		}

		private IngameParam										_param;
		
		//コンストラクタ
		public SD_IngameParam() : base( "ingame_param" ) {}
		
		//データ公開関数
		public override void Decode( string jsonString )
		{
			List< object > list = Util.JsonTextDecodeArray( jsonString );
			
			if( list == null )
			{
				Debug.Log( "SD_IngameParam JsonTextDecode() failed." );
				return;
			}
			
			// One object is reused for every row, so with several rows the last row's values win.
			// An empty list leaves every field at its default but still marks the table loaded.
			_param								= new IngameParam();

			foreach( Dictionary<string, object> item in list )
			{
				_param.hp						= ( int )( long )item[ "hp" ];
				_param.special					= ( int )( long )item[ "special" ];
				// Time and speed columns are stored in hundredths, so a heal_delay of 150 becomes
				// 1.5f.
				_param.healDelay				= ( long )item[ "heal_delay" ] / 100.0f;
				_param.wideBombDamage			= ( int )( long )item[ "w_bomb_damage" ];
				_param.wideBombDamageStrong		= ( int )( long )item[ "w_bomb_damage_s" ];
				_param.straightBombDamage		= ( int )( long )item[ "s_bomb_damage" ];
				_param.straightBombTime			= ( long )item[ "s_bomb_time" ] / 100.0f;
				_param.straightBombDamageStrong	= ( int )( long )item[ "s_bomb_damage_s" ];
				_param.straightBombTimeStrong	= ( long )item[ "s_bomb_time_s" ] / 100.0f;
				_param.enemyBulletDamage		= ( int )( long )item[ "e_bullet_dam" ];
				// The _e, _n and _h key suffixes feed the Easy, Normal and Hard fields in turn.
				_param.enemyBulletSpeedEasy		= ( long )item[ "e_bullet_spd_e" ] / 100.0f;
				_param.enemyBulletSpeedNormal	= ( long )item[ "e_bullet_spd_n" ] / 100.0f;
				_param.enemyBulletSpeedHard		= ( long )item[ "e_bullet_spd_h" ] / 100.0f;
				_param.enemyBulletReloadEasy	= ( long )item[ "e_bullet_reload_e" ] / 100.0f;
				_param.enemyBulletReloadNormal	= ( long )item[ "e_bullet_reload_n" ] / 100.0f;
				_param.enemyBulletReloadHard	= ( long )item[ "e_bullet_reload_h" ] / 100.0f;
			}
		
			_isLoaded				= true;
		}

		/// <summary>
		/// Returns null before a successful Decode. After that it returns the same shared instance,
		/// so a change made by one caller is seen by every other reader.
		/// </summary>
		public IngameParam GetIngameParam()
		{
			return _param;
		}
	}
}
