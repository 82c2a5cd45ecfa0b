/*
 * Decodes the enemy status table into an EnemyStatus array, one entry per JSON row in table order,
 * and serves entries by position. It reads the same columns as the boss table plus move_ptup.
 */
using System.Collections.Generic;
using UnityEngine;

using NetLib;

namespace Net
{
	internal class SD_EnemyStatus : SD_Base
	{
		public class EnemyStatus
		{
			public string		name;
			public float		speed;
			public int			hp;
			public int			point;
			public int			damage;
			public int			levelCorrection;
			public int			movePointUp;
		}

		private EnemyStatus[]								_status;
		
		//コンストラクタ
		public SD_EnemyStatus() : base( "enemy_status" ) {}
		
		//Getter/Setter
		public int StatusNum{ get{ return _status.Length; } }
		
		//データ公開関数
		public override void Decode( string jsonString )
		{
			List< object > list = Util.JsonTextDecodeArray( jsonString );
			
			if( list == null )
			{
				Debug.Log( "SD_Enemy JsonTextDecode() failed." );
				return;
			}
			
			_status					= new EnemyStatus[ list.Count ];
			int no					= 0;

			foreach( Dictionary<string, object> item in list )
			{
				EnemyStatus es		= new EnemyStatus();
				// Speed is stored in hundredths, so 150 becomes 1.5f.
				es.speed			= ( long )item[ "speed" ] / 100.0f;
				es.hp				= ( int )( long )item[ "hp" ];
				es.point			= ( int )( long )item[ "pt" ];
				es.damage			= ( int )( long )item[ "damage" ];
				es.levelCorrection	= ( int )( long )item[ "level" ];
				// Every row must carry move_ptup; a missing key throws KeyNotFoundException and
				// leaves the table marked not loaded.
				es.movePointUp		= ( int )( long )item[ "move_ptup" ];
				es.name				= ( string )item[ "name" ];
				
				_status[ no ]		= es;
				no++;
			}
		
			_isLoaded				= true;
		}
		public EnemyStatus GetStatus( int indexNo )
		{
			// Out-of-range indexes give null; calling this before a successful Decode throws
			// because _status is still null.
			if( indexNo < 0 || indexNo >= _status.Length ){	return null;	}
			return _status[ indexNo ];
		}
	}
}
