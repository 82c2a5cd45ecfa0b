/*
 * Static connection settings shared by every request: the server list and endpoint, the app
 * version and OS type sent with each call, device details, and the AES key and IV parts.
 * LoadSettings fills them from a JSON text asset. ReqBase reads CurrentServer, CurrentApiKey and
 * CurrentApiKeyIV on each send, and moves CurrentApiKeyNum to whichever key slot decrypted a
 * reply.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NetLib
{
	internal class NetEnv
	{
		/////////////////////////////////////////////////////////////////
		// 各プロジェクトによって最適な値を設定して下さい.
		public static int AppVer = 1000;											// アプリバージョン
		/// <summary>
		/// OSType becomes the last decimal digit of the "ver" value ReqBase posts (AppVer*10 +
		/// OSType), so it must stay within 0 to 9.
		/// </summary>
		public static int OSType = 0;
		// aes key num
		public const int API_AES_KEYNUM = 4; 
		public const int SERVER_NUM = 4;
		
		public static string	OsVer = "unknown";
		public static string 	DevModel = "unknown";
		public static string	DeviceInfo = "unknown";
		public static string	GraphicsDeviceName = "unknown";
		public static string	DeviceUniqueIdentifier = "not unique id";
		public static string	Language = string.Empty;

		/// <summary>
		/// Each key and IV is stored as two string halves, the _0 arrays here and the _1 arrays
		/// below, indexed by key slot; the current key joins the two halves of the same slot.
		/// </summary>
		public static string[]	ApiAesKey_0 = new string[API_AES_KEYNUM];											// Aes暗号化のキー（開発者が変更しちゃだめよ）
		public static string[]	ApiAesKeyIV_0 = new string[API_AES_KEYNUM];										// Aes暗号化のキーIV（開発者が変更しちゃだめよ）
	
		/////////////////////////////////////////////////////////////////
		// いちおうカスタマイズ可能なように設定してあるが基本的に変更しないこと.
		public static int ApiRetryNum = 3;											// Apiサーバーが反応無い時のリトライ数
		public static float RequestTimeOutSec = 10.0f;
		public static bool ApiSendJsonAesEncrypt = true;							// サーバーにjsonを送る際に、Aesで暗号化するか？
		public static bool ApiRecvJsonAesDecrypt = true;							// サーバーから受けとったjsonをAesで解読するか？

		/////////////////////////////////////////////////////////////////
		/// <summary>
		/// Current server.
		/// </summary>
		public static string CurrentServer{
			get {
				// The enum value is the index, so ServerList needs one entry for each of the four
				// ServerType members, which is SERVER_NUM.
				return ServerList[(int)CurrentServerType];
			}
		}
		
		public static string[] ServerList = new string[SERVER_NUM];
		public static string ApiEndPoint;
		
		public enum ServerType {
			Debug=0,
			Staging,
			AppCheck,
			Real,
		}
		public static ServerType CurrentServerType = ServerType.Debug;
		

		// AESキー
		public static string[] ApiAesKeyIV_1 = new string[API_AES_KEYNUM];
		public static string[] ApiAesKey_1 = new string[API_AES_KEYNUM];
		// 現在どのキーを使っているか
		public static int CurrentApiKeyNum = 0;
		public static string CurrentApiKey{
			get{
				// With CurrentApiKeyNum = 2 the key is ApiAesKey_0[2] + ApiAesKey_1[2]; ReqBase
				// passes the UTF-8 bytes of that joined string to Util as the AES key.
				return ApiAesKey_0[CurrentApiKeyNum] + ApiAesKey_1[CurrentApiKeyNum];
			}
		}
		public static string CurrentApiKeyIV{
			get{
				return ApiAesKeyIV_0[CurrentApiKeyNum] + ApiAesKeyIV_1[CurrentApiKeyNum];
			}
		}

		/////////////////////////////////////////////////////////////////
		/// <summary>
		/// 起動時に設定ファイル (Resources/NetSettings) から接続先、AESキー、端末情報を読む.
		/// バージョンと接続先の種類は MainSystem の定数に従う. ゲームサーバーも同じファイルを読む.
		/// </summary>
		public static void LoadSettings()
		{
			TextAsset asset = Resources.Load<TextAsset>( "NetSettings" );
			// server_list needs at least SERVER_NUM entries and each aes_* array at least
			// API_AES_KEYNUM; any missing key throws KeyNotFoundException, leaving the fields
			// after it unset.
			Dictionary<string,object> dic = Util.JsonTextDecode( asset.text );

			List<object> servers = (List<object>)dic[ "server_list" ];
			for( int i = 0; i < SERVER_NUM; i++ )
			{
				ServerList[ i ] = (string)servers[ i ];
			}
			ApiEndPoint = (string)dic[ "api_end_point" ];
			for( int i = 0; i < API_AES_KEYNUM; i++ )
			{
				ApiAesKey_0[ i ] = (string)((List<object>)dic[ "aes_key_0" ])[ i ];
				ApiAesKey_1[ i ] = (string)((List<object>)dic[ "aes_key_1" ])[ i ];
				ApiAesKeyIV_0[ i ] = (string)((List<object>)dic[ "aes_iv_0" ])[ i ];
				ApiAesKeyIV_1[ i ] = (string)((List<object>)dic[ "aes_iv_1" ])[ i ];
			}
			AppVer = MainSystem.APP_SERVER_VERSION;
			CurrentServerType = (ServerType)MainSystem.DefaultServerType;
			OSType = (int)(long)dic[ "os_type" ];

			// 端末情報
			Dictionary<string,object> device = (Dictionary<string,object>)dic[ "device" ];
			// Only the OS version comes from the running device; the other device fields are
			// copied from the settings file.
			OsVer = SystemInfo.operatingSystem;
			DevModel = (string)device[ "model" ];
			DeviceInfo = (string)device[ "model" ];
			GraphicsDeviceName = (string)device[ "graphics" ];
			DeviceUniqueIdentifier = (string)device[ "unique_id" ];
			Language = (string)device[ "lang" ];

			// この端末の Facebook ユーザー (Facebook のスタンドイン)
			Dictionary<string,object> facebook = (Dictionary<string,object>)dic[ "facebook" ];
			FacebookAndroid.LocalUserId = (string)facebook[ "id" ];
			FacebookAndroid.LocalUserName = (string)facebook[ "name" ];
		}
	}
}   
