/*
 * Thin MiniJSON wrappers; the decode methods return null when the text fails to parse or its top
 * level is not the expected object or array, and whole numbers come back as long.
 */
using System.Collections.Generic;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.GZip;

namespace NetLib
{
	internal partial class Util
	{
		public static Dictionary<string,object> JsonTextDecode( string jsonText )
		{
			return MiniJSON.Json.Deserialize( jsonText ) as Dictionary<string,object>;
		}
		public static List<object> JsonTextDecodeArray( string jsonText )
		{
			return MiniJSON.Json.Deserialize(jsonText) as List<object>;
		}
		public static string JsonTextEncode( Dictionary<string, object> dict )
		{
			return MiniJSON.Json.Serialize( dict );
		}
		
		public static string JsonTextEncodeArray( List<object> list )
		{
			return MiniJSON.Json.Serialize( list );
		}
	}


}   // namespace
