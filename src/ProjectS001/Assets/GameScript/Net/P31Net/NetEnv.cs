using UnityEngine;

namespace NetLib
{
	internal class NetEnv
	{
		/////////////////////////////////////////////////////////////////
		// 各プロジェクトによって最適な値を設定して下さい.
		public static int AppVer = 1000;											// アプリバージョン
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
				return ApiAesKey_0[CurrentApiKeyNum] + ApiAesKey_1[CurrentApiKeyNum];
			}
		}
		public static string CurrentApiKeyIV{
			get{
				return ApiAesKeyIV_0[CurrentApiKeyNum] + ApiAesKeyIV_1[CurrentApiKeyNum];
			}
		}
	}
}   
