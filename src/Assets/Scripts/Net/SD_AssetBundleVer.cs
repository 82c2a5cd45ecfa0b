/*
 * Holds the version number of each asset bundle file, filled from a JSON array of objects with
 * "file" and "ver" that Decode receives. Decode keeps the entries both as an ordered array for
 * index lookup and as a name-to-version dictionary for GetVersion and IsExist. The static helpers
 * fetch the shared instance through DBManager and forward to those lookups.
 */
using UnityEngine;
using NetLib;
using System.Collections.Generic;

namespace Net
{
	internal class SD_AssetBundleVer : SD_Base
	{
		private class VersionData
		{
			public string fileName;
			public int version;
		}
		private VersionData[] _versionData;

		private Dictionary<string,int> _versionDic;

		public SD_AssetBundleVer() : base( "a_bundle_ver_and" )
		{
		}		

		/// <summary>
		/// FileCnt and GetFileName need Decode to have run, since _versionData is only assigned
		/// there.
		/// </summary>
		public int FileCnt{ get{ return _versionData.Length; } }
		
		public override void Decode( string jsonString )
		{
			List<object> versionList = Util.JsonTextDecodeArray(jsonString);
			if( versionList == null )
			{
				Debug.Log( "SD_AssetBundleVer JsonTextDecode() failed." );
				return;
			}
			_versionData = new VersionData[ versionList.Count ];
			var no = 0;
			foreach( object o in versionList )
			{
				var dic = (Dictionary<string,object>)o;
				var data = new VersionData();
				data.fileName = (string)dic[ "file" ];
				// MiniJSON yields whole numbers as long, so the value is unboxed as long before
				// narrowing to int.
				data.version = (int)((long)dic[ "ver" ]);
				_versionData[ no++ ] = data;
			}
	
			_versionDic = new Dictionary<string,int>();
			for( int i = 0 ; i < _versionData.Length ; i++ )
			{
				Debug.Log("==OSR _versionData[i].fileName="+_versionData[i].fileName);
				// Dictionary.Add throws on a repeated file name, which ends Decode before
				// _isLoaded is set.
				_versionDic.Add( _versionData[i].fileName,_versionData[i].version);
			}

			_isLoaded = true;
		}

		public string GetFileName( int index )
		{
			if( index < 0 || index >= _versionData.Length )
			{
				return null;
			}
			return _versionData[ index ].fileName;
		}
		
		public int GetVersion( string fileName )
		{
			// The two failure results differ: -1 means the table has not been decoded yet, 0 means
			// the name is missing from it, which is also logged as an error.
			if( _versionDic == null )
				return -1;
			int ret = -1;
			if (_versionDic.TryGetValue( fileName, out ret ) == true)
				return ret;
			Debug.LogError("ASSET BUNDLE VER Not Found!!! File:"+fileName);
			return 0;
		}
		

		public bool IsExist( string fileName )
		{
			if( _versionDic == null )
				return false;
			return _versionDic.ContainsKey( fileName );
		}

		public static int GetVersionS( string fileName )
		{
			Net.SD_AssetBundleVer dt = Net.DBManager.Instance.GetSD( Net.DBManager.SDDef.AssetBundleVer )  as Net.SD_AssetBundleVer ;
			return dt.GetVersion( fileName );
		}
		
		public static bool IsExistS( string fileName )
		{
			Net.SD_AssetBundleVer dt = Net.DBManager.Instance.GetSD( Net.DBManager.SDDef.AssetBundleVer )  as Net.SD_AssetBundleVer ;
			return dt.IsExist( fileName );
		}
	}
}
