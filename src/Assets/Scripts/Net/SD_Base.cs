/*
 * Base for tables that are read from a local file and parsed from JSON. Load builds the name "s_"
 * plus a three-digit index, reads the text through Cryptosystem.LoadData and hands it to the
 * subclass's Decode. Save writes the given text under the name built from Index.
 */
using System;

using NetLib;

namespace Net
{
	internal class SD_Base
	{
		/// <summary>
		/// Subclasses set this to true at the end of a successful Decode; the base class never sets
		/// it.
		/// </summary>
		protected bool		_isLoaded = false;

		private string		_tableName;
		
		//コンストラクタ
		public SD_Base( string tableName ) { _tableName = tableName; }
		
		//Getter/Setter
		public string TableName{ get{ return _tableName; } }
		public int Version{ get; set; }
		public int Index{ get; set; }
		public bool isLoaded{ get{ return _isLoaded; } }
		
		//機能
		public virtual void Decode( string jsonString ){}
		//ファイルの保存
		public virtual bool Save( string json )
		{
			if( Index < 0 )	return false;
			
			// D3 pads the index to three digits, so Index 7 gives "s_007" and Index 123 gives
			// "s_123".
			string fileName = "s_" + Index.ToString( "D3" );

			if( Cryptosystem.SaveData( fileName, json ) == false )	return false;
			
			return true;
		}
		//ファイルの呼び出し
		public bool Load( int index )
		{
			if( index < 0 )	return false;
			
			string		fileName = "s_" + index.ToString( "D3" );
			string		json = string.Empty;
			
			if( Cryptosystem.LoadData( fileName, ref json ) == false )	return false;
			
			// Load still returns true when Decode logs a parse failure and returns early, so check
			// isLoaded as well.
			Decode( json );
			
			return true;
		}
	}
}
