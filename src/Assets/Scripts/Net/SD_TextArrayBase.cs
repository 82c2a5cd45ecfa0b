/*
 * Shared base for tables that are just a list of strings. Decode pulls one named field from each
 * JSON row into an array in table order, and derived classes only choose the table and the field
 * name.
 */
using System.Collections.Generic;
using UnityEngine;

using NetLib;

namespace Net
{
	internal class SD_TextArrayBase : SD_Base
	{
		private string[]										_textData;
		/// <summary>
		/// _paramName is the key read from every row; a row without it throws KeyNotFoundException
		/// during Decode.
		/// </summary>
		private string											_paramName;
		
		//コンストラクタ
		public SD_TextArrayBase( string table_name, string param_name = "txt" ) : base( table_name ){ _paramName = param_name; }
		
		//Getter/Setter
		public int Length{ get{ return _textData.Length; } }
		
		//データ公開関数
		public override void Decode( string jsonString )
		{
			List< object > list = Util.JsonTextDecodeArray( jsonString );
			
			if( list == null )
			{
				Debug.Log( "SD_TextArrayBase JsonTextDecode() failed." );
				return;
			}
			
			_textData						= new string[ list.Count ];
			int no							= 0;

			foreach( Dictionary<string, object> item in list )
			{
				_textData[ no ]				= ( string )item[ _paramName ];
				no++;
			}
		
			_isLoaded						= true;
		}
		public string GetText( int indexNo )
		{
			// Out-of-range indexes give null rather than throwing.
			if( indexNo < 0 || indexNo >= _textData.Length ){	return null;	}
			return _textData[ indexNo ];
		}
		/// <summary>
		/// Returns the internal array itself, or null before a successful Decode.
		/// </summary>
		public string[] GetTextArray()
		{
			return _textData;
		}
	}
}
