/*
 * Reads the dt field of the response as base64, gunzips it and turns the bytes into UTF-8 text; a
 * corrupt archive is logged and yields empty text.
 */
namespace Net {
	using System;
	using NetLib;
	using System.Text;

	class ApiTst001 : NetLib.ReqBase {

		public ApiTst001() : base() {
			_url = NetEnv.ApiEndPoint + "tst001";
		}

		protected override void CallAfterUpdate() {

			var bin = Convert.FromBase64String( (string)_data["dt"] );
			byte[] buf = null;
			try {
				buf = NetLib.Util.DecompressGZipData(bin);
			} catch (ICSharpCode.SharpZipLib.GZip.GZipException e) {
				Debug.Log("file がぶっこわれています=" + e.ToString());
			}
			// buf stays null when decompression throws, which selects the empty string.
			string text = buf != null ? System.Text.Encoding.UTF8.GetString( buf ) : string.Empty;
		}
	}
}
