/*
 * Re-encodes a string into another encoding and back; characters the target cannot represent are
 * replaced by that encoding's fallback.
 */
using System;
using System.Text;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.GZip;

namespace NetLib
{
	internal partial class Util
	{
		static public string ConvertEncoding( string src , Encoding convEncode )
		{
			byte[] srcBytes = Encoding.UTF8.GetBytes(src);
			
			byte[] convBytes = Encoding.Convert( Encoding.UTF8 , convEncode , srcBytes );
			return convEncode.GetString(convBytes);
		}
	}

}   // namespace
