/*
 * Holds the mission lists returned by the missl and missg requests. Decode reads ret_newlist, a
 * list of integer lists, and assigns each inner list by its position to one of six arrays.
 * DebugPrint logs each array that is set.
 */
using UnityEngine;
using System.Collections.Generic;
using NetLib;

namespace Net
{
	/// <summary>
	/// ミッションクリア・報酬取得の共通部分
	/// </summary>
	public class ApiMission_ReturnData
	{
		/// <summary>
		/// Each array stays null until Decode sees a non-empty list at its position.
		/// </summary>
		public int[]		stageClearList = null;
		public int[]		playCountList = null;
		public int[]		bromideGetList = null;
		public int[]		bromidePercentList = null;
		public int[]		friendGetList = null;
		public int[]		powerUpList = null;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ApiMission_ReturnData()
		{
		}

		/// <summary>
		/// 返ってきたデータの解析
		/// </summary>
		public void Decode( Dictionary< string, object > data )
		{
			// Without ret_newlist nothing changes, so earlier values are kept.
			if (!data.ContainsKey( "ret_newlist" ))
			{
				return ;
			}

			//[種類][達成度合]
			List<object> ret_newlist		= (List<object>)data[ "ret_newlist" ];

			// kaisuu is the position in ret_newlist and advances even for empty inner lists, which
			// leave their array unchanged. For example, [[1,2],[],[7]] sets stageClearList to
			// {1,2}, keeps playCountList, and sets bromideGetList to {7}. Positions past 5 are
			// ignored.
			int	kaisuu		= 0;
			foreach (object _typelist in ret_newlist)
			{
				List<object> typelist	= (List<object>)_typelist;
				if (typelist.Count > 0)
				{
					int[]	dataArray	= new int[ typelist.Count ];
					int jj				= 0;
					foreach (object number in typelist)
					{
						// Entries must be boxed longs to unbox.
						dataArray[ jj++ ] = (int)(long)number;
					}

					switch (kaisuu)
					{
					case 0:
						stageClearList		= dataArray;
						break;

					case 1:
						playCountList		= dataArray;
						break;

					case 2:
						bromideGetList		= dataArray;
						break;

					case 3:
						bromidePercentList	= dataArray;
						break;

					case 4:
						friendGetList		= dataArray;
						break;

					case 5:
						powerUpList			= dataArray;
						break;
					}
				}

				kaisuu ++;
			}
		}


		/// <summary>
		/// デバッグ表示
		/// </summary>
		public void DebugPrint()
		{
			// disp is reset for each array, so each log line shows one list.
			string disp	= string.Empty;

			if (stageClearList != null)
			{
				disp				= "stageClearList=";

				for (int ii = 0; ii < stageClearList.Length; ++ ii){
					disp			+= stageClearList[ ii ] + " ";
				}

				Debug.Log( disp );
			}

			if (playCountList != null)
			{
				disp				= "playCountList=";

				for (int ii = 0; ii < playCountList.Length; ++ ii){
					disp			+= playCountList[ ii ] + " ";
				}

				Debug.Log( disp );
			}

			if (bromideGetList != null)
			{
				disp				= "bromideGetList=";

				for (int ii = 0; ii < bromideGetList.Length; ++ ii){
					disp			+= bromideGetList[ ii ] + " ";
				}

				Debug.Log( disp );
			}

			if (bromidePercentList != null)
			{
				disp				= "bromidePercentList=";

				for (int ii = 0; ii < bromidePercentList.Length; ++ ii){
					disp			+= bromidePercentList[ ii ] + " ";
				}

				Debug.Log( disp );
			}

			if (friendGetList != null)
			{
				disp				= "friendGetList=";

				for (int ii = 0; ii < friendGetList.Length; ++ ii){
					disp			+= friendGetList[ ii ] + " ";
				}

				Debug.Log( disp );
			}

			if (powerUpList != null)
			{
				disp				= "powerUpList=";

				for (int ii = 0; ii < powerUpList.Length; ++ ii){
					disp			+= powerUpList[ ii ] + " ";
				}

				Debug.Log( disp );
			}
		}
	}
}
