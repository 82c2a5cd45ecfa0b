/*
 * Fetches one server data table: the constructor posts the table's name as "tname", and once
 * ReqBase has accepted a reply, CallAfterUpdate unpacks its "dt" field (Base64, then gzip, then
 * UTF-8 JSON) and gives the text to the table object's Save and then Decode.
 */
using System;
using System.Text;
using UnityEngine;
using NetLib;
using System.Security.Cryptography;

namespace Net
{
	internal class ReqSD : NetLib.ReqBase
	{
		private SD_Base _sdBase;

		public ReqSD( SD_Base sdBase )
		{
			// RequestAsync later prepends NetEnv.CurrentServer, so the full URL is server +
			// ApiEndPoint + "sddl".
			_url = NetLib.NetEnv.ApiEndPoint + "sddl";
			_postParam[ "tname" ] = sdBase.TableName;
			_sdBase = sdBase;
		}

		// private.

		private string GetGZipDt()
		{
			// is dt exist?
			if( _data.ContainsKey( "dt" ) == false )
			{
				return null;
			}
			
			// data get.
			byte[] bytes = Convert.FromBase64String( (string)_data[ "dt" ] );
			
			// gzip decompress.
			byte[] bytesGZipDecmp = null;
			string jsonText = null;
			// Only gzip errors are caught here; a missing "dt" or a failed inflate returns null,
			// and CallAfterUpdate then leaves the table untouched.
			try
			{
				// gzip decompress.
				bytesGZipDecmp = NetLib.Util.DecompressGZipData( bytes );
				
				jsonText = System.Text.Encoding.UTF8.GetString ( bytesGZipDecmp );
				
			}catch( ICSharpCode.SharpZipLib.GZip.GZipException ex )
			{
				Debug.LogWarning( "<color=red>DT GetError:</color>Response DT がぶっこわれています=" + ex.ToString() );
			}

			return jsonText;
		}
		
		// virtual.
		protected override void CallAfterUpdate()
		{
			string jsonText = GetGZipDt();
			if( jsonText == null ) return;
			
			_sdBase.Save( jsonText );
			_sdBase.Decode( jsonText );
		}
		// end.
	}

}   // namespace
