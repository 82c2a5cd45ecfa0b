/*
 * Decodes the mission_achievement table into an array of MissionData, one per JSON row in table
 * order, and serves entries by position. Condition and reward columns stay as raw ints for callers
 * to interpret.
 */
using System.Collections.Generic;
using UnityEngine;

using NetLib;

namespace Net
{
	internal class SD_MissionList : SD_Base
	{
		public class MissionData
		{
			public string		name;
			public string		desc;
			public int			condType;
			public int			condVal;
			public int			rewardType;
			public int			num;
		}

		private	MissionData[]									_mission;

		//コンストラクタ
		public SD_MissionList() : base( "mission_achievement" ) {}
		
		//Getter/Setter
		public int ParamNum{ get{ return _mission.Length; } }
		
		//データ公開関数
		public override void Decode( string jsonString )
		{
			List< object > list = Util.JsonTextDecodeArray( jsonString );
			
			if( list == null )
			{
				Debug.Log( "SD_MissionList JsonTextDcode() failed." );
				return;
			}
			
			_mission				= new MissionData[ list.Count ];
			int no					= 0;

			foreach( Dictionary<string, object> item in list )
			{
				MissionData md		= new MissionData();
				md.name				= ( string )item[ "name" ];
				md.desc				= ( string )item[ "desc" ];
				// cond_type and cond_val are copied as plain ints; nothing here checks their
				// values.
				md.condType			= ( int )( long )item[ "cond_type" ];
				md.condVal			= ( int )( long )item[ "cond_val" ];
				// This key is rewardtype with no underscore, unlike cond_type and cond_val, so a
				// renamed column must match this exact spelling.
				md.rewardType		= ( int )( long )item[ "rewardtype" ];
				md.num				= ( int )( long )item[ "num" ];
				_mission[ no ]		= md;
				no++;
			}
		
			_isLoaded				= true;
		}
		public MissionData GetMissionData( int indexNo )
		{
			// Out-of-range indexes give null rather than throwing.
			if( indexNo < 0 || indexNo >= _mission.Length ){	return null;	}
			return _mission[ indexNo ];
		}
	}
}
