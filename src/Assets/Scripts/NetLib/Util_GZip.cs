/*
 * Inflates a whole gzip byte array in memory, copying 1 KB chunks until the stream reports its
 * end; corrupt input throws from Read, and ReqSD catches the GZipException kind.
 */
using System.IO;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.GZip;

namespace NetLib
{
	internal partial class Util
	{
		public static byte[] DecompressGZipData( byte[] compressedData )
		{
			int size;
			byte[] decompressedData = null;
			byte[] bufArray = new byte[1024];
			MemoryStream ms1 = new MemoryStream( compressedData );
			GZipInputStream gzipms = new GZipInputStream(ms1);
			MemoryStream ms2 = new MemoryStream();
			while ((size = gzipms.Read(bufArray, 0, bufArray.Length)) > 0)
				
			{
				ms2.Write(bufArray, 0, size);
			}
			
			decompressedData = ms2.ToArray();
			ms1.Close();
			ms2.Close();
			
			return decompressedData;
		}
	}


}   // namespace
