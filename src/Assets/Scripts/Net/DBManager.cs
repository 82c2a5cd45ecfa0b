/*
 * Holds the game's data tables in a lazily created singleton. LoadSD loads the static tables by
 * comparing local and server versions and queuing downloads only where needed. The API classes set
 * the dynamic tables after each response, and callers read them back by enum index. Both table
 * arrays are indexed by the integer value of their enums, so enum order must match array order.
 * IsSDLoaded turns true once every static table is in place, either straight from local storage or
 * after the queued downloads finish.
 */
namespace Net {
	using System;
	using NetLib;
	using System.Security.Cryptography;

	class DBManager {
		//------------------------------------------
		// Singleton
		private static DBManager _instance = null;

		//------------------------------------------
		// Public

		// SD
		public delegate void LoadSDCallback();
		/// <summary>
		/// The callback runs directly inside the version response handler when every table loaded
		/// locally, or later from ReqManager once the queued downloads complete.
		/// </summary>
		public void LoadSD(LoadSDCallback callback=null) {
			// ローカルSDバージョン読込 */
			var localSdVer = new SD_Ver();
			localSdVer.Load();

			// サーバーSDバージョン取得 */
			this._sdVerLoading = true;//サーバーからのSDテーブルのロード中
			_sdVer = new SD_Ver();
			var req = new ReqSD(_sdVer);
			req.RequestAsync(delegate (NetLib.Enum.ResponseCode result, NetLib.ReqBase dbBase, object userData) {
				var sdVer = ((SD_Ver)userData);

				// ローカルとサーバのバージョンチェック ローカルバージョンが古い場合はダウンロードキューへ追加 */
				for (int ii=0; ii<_sdTables.Length; ii++) {
					// Each table is told its slot so that it matches its SDDef position.
					_sdTables[ii].Index = ii;
					// A table is downloaded again when the server version is higher, or when its
					// local copy fails to load even at the same version.
					if(sdVer.GetVer(_sdTables[ii].TableName) > localSdVer.GetVer(_sdTables[ii].TableName)) {
						ReqManager.Instance.AddLoadQueue(new ReqSD(_sdTables[ii]));
					} else {
						// バージョンが同じでも、ローカルストレージが破損していてロードに失敗している場合
						// 再DLを行う        
						_sdTables[ii].Load(ii);
						if (!_sdTables[ii].isLoaded) {
							ReqManager.Instance.AddLoadQueue(new ReqSD(_sdTables[ii]));
						}
					}
				}

				// 全部ローカルで処理が終了したので、通信するまでもなくSDロード終了 */
				if (ReqManager.Instance.JobNow <= 0) {
					Debug.Log("SD DATA Local load complete.");
					IsSDLoaded = true;
					if(callback != null )  callback();
					return;
				}

				// ダウンロード終了 */
				ReqManager.Instance.Begin(1, delegate (System.Object userData2) {
					Debug.Log("SD DATA Network load complete.");
					IsSDLoaded = true;
					if(callback != null)  callback();
					return;
				}, this);
				this._sdVerLoading = false;//サーバーからのSDテーブルのロードが完了した
			}, _sdVer);

		}
		public enum SDDef {
			EnemyStatus = 0,
			EnemyBossStatus,
			MileageTicket,
			PaymentJewel,
			LoginBonus,
			GachaRate,
			CachaPrice,
			IngameParam,
			PowerUp,
			PlayerShot,
			BromideList,
			UserPolicy,
			SettlmentText,
			SpComTrans,
			NoticeList,
			MissionList,
			VersionUpAddress,
            AssetBundleVer,
            HelpText,
			TipsText,
			TradeList,
			EventList,
			OptionChara,
		};
		/// <summary>
		/// Matches the 23 entries of both SDDef and _sdTables.
		/// </summary>
		private const int SD_TABLE_NUM = 23;
		
		private SD_Ver _sdVer;
		
		private const int DD_TABLE_NUM = 7;
		/// <summary>
		/// Empty until SetDD stores a decoded table, so GetDD returns null for any slot no response
		/// has filled.
		/// </summary>
		DD_Base[] _ddTables = new DD_Base[DD_TABLE_NUM];
		public enum DDDef {
			UserData = 0,
			UserCard,
			UserTrade,
			UserHipFriend,
			UserPresentBox,
			UserLoginInfo,
			UserBattleInfo,
		};

		public bool IsSDLoaded {
			get;
			private set;
		}

		//------------------------------------------
		// Public:
		/// <summary>
		/// シングルトンインスタンスの取得
		/// </summary>
		public static DBManager Instance {
			get {
				if (_instance == null) {
					_instance = new DBManager();
					// A fresh instance stays unloaded until LoadSD finishes.
					_instance.IsSDLoaded = false;
				}
				return _instance;
			}
		}
		public SD_Base GetSD(SDDef def) {
			return _sdTables[(int)def];
		}
		public DD_Base GetDD(DBManager.DDDef def) {
			return _ddTables[(int)def];
		}
		public void SetDD(DBManager.DDDef def, DD_Base ddBase){
			_ddTables[(int)def] = ddBase;
		}
		public int GetSDVer(DBManager.SDDef def) {
			// Returns 0 until LoadSD has created the server version table.
			if (_sdVer == null) {
				return 0;
            }
			return _sdVer.GetVer(_sdTables[(int)def].TableName);
        }

		//------------------------------------------
		// Private
		private bool _sdVerLoading = false;

		/// <summary>
		/// Order must follow SDDef, because GetSD and GetSDVer index this array by the enum value.
		/// </summary>
		SD_Base[] _sdTables = {
			new SD_EnemyStatus(),
			new SD_EnemyBossStatus(),
			new SD_MileageTicket(),
			new SD_PaymentJewel(),
			new SD_LoginBonus(),
			new SD_GachaRate(),
			new SD_GachaPrice(),
			new SD_IngameParam(),
			new SD_PowerUp(),
			new SD_PlayerShot(),
			new SD_BromideList(),
			new SD_UserPolicy(),
			new SD_SettlementText(),
			new SD_SpComTrans(),
			new SD_NoticeList(),
			new SD_MissionList(),
			new SD_VersionUpAddress(),
            new SD_AssetBundleVer(),
			new SD_HelpText(),
			new SD_TipsText(),
            new SD_TradeList(),
			new SD_EventList(),
			new SD_OptionChara(),
        };
	}
}
