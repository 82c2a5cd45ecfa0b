using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//----------------------------------------------------------------------
/// アセットバンドルマネージャークラス
//----------------------------------------------------------------------
public class AssetBundleManager : MonoBehaviour
{
    /// <summary>
    /// Name of the bundle whose main asset is a TextAsset holding movie bytes; LoadAsset writes
    /// those bytes to MoviePath, and AssetBundlePrepare leaves the server entry named this plus
    /// ".mp4" out of UrlDic.
    /// </summary>
    public static string MovieFileName = string.Empty;

	/// <summary>
	/// Attempts per round before ErrorHandling runs; after the dialog closes, the loaders start a
	/// new round of the same size, so they exit only on a successful download or when the coroutine
	/// is stopped.
	/// </summary>
	private const int RetryNum		= 2;

	/// <summary>
	/// 1024 × 1024 × 1024 = 1,073,741,824 bytes.
	/// </summary>
	private const long CacheMaxSize	= 1024L * 1024L * 1024L; // キャッシュに使用する容量を設定(byte)

	public static string BaseURL;	// ベースURL

	public static string BasePath;	// ベースとなるパス(ベースのパスとファイル名で再構築すると以下のようなパスになる Application.streamingAssetsPath + "/android/" + "000_default.assetbundle")

	/// <summary>
	/// Appended to bundle names for cache checks and stripped from server file names, so
	/// "000_default.abard" is stored as "000_default".
	/// </summary>
	public static string BaseEXT;	// バンドルのベースになっているパスの拡張子

	private const string MovieEXT = ".mp4";

	/// <summary>
	/// Bundle name without extension mapped to its download URL; it is null until
	/// AssetBundlePrepare has finished, and CreateLoadPath reads it directly.
	/// </summary>
	private static Dictionary<string, string> UrlDic;

	private static DateTime LastUrlGetTime;	// URL一覧を最新に取得した時間

	private static AssetBundleManager _instance = null;

	/// <summary>
	/// Set while one coroutine shows the error dialog; other failing loaders wait until it is
	/// cleared.
	/// </summary>
	private static bool DownLoadError = false;

	/// <summary>
	/// Filled by AssetBundleCacheCheck and read by index in CreateCache.
	/// </summary>
	private static List<string> CacheReqList = new List<string>();	// アプリ起動時にキャッシュを要求したリスト

	/// <summary>
	/// Progress denominator, copied from CacheReqList.Count when the cache run starts.
	/// </summary>
	private static int AssetBundleFileNum;

	/// <summary>
	/// Progress numerator: zeroed when the URL list arrives and incremented once for each list
	/// entry a worker finishes.
	/// </summary>
	private static int AssetBundleLoadCnt;

	public static AssetBundleManager Instance 
	{
		get 
		{
			return _instance;
		}
	}

	//-------------------------------------------------------------
	/// 初期化
	//-------------------------------------------------------------
	void Awake()
	{
		// A later copy destroys its own GameObject so the first instance, kept by
		// DontDestroyOnLoad, stays the one all static members use.
		if( _instance != null ) 
		{
			Destroy( this.gameObject );
			return;
		}

		_instance = this;
		DontDestroyOnLoad( this.gameObject );

		// キャッシュの最大容量設定
		Caching.maximumAvailableDiskSpace = CacheMaxSize;

		BasePath = Application.streamingAssetsPath + "/android/";
		BaseEXT = ".abard";
	}

	//-------------------------------------------------------------
	/// 開始
	//-------------------------------------------------------------
	IEnumerator Start()
	{
        yield break;
	}

	//-------------------------------------------------------------
	/// 初期化
	//-------------------------------------------------------------
	public static void Reset()
	{
		// Stopping every coroutine can interrupt an ErrorHandling that set DownLoadError, so the
		// flag is cleared as well; otherwise later failures would wait on it forever.
		StopCoroutineAll();
		DownLoadError = false;
	}

	//-----------------------------------------
	/// コルーチン
	//-----------------------------------------
	static public Coroutine SetCoroutine(System.Collections.IEnumerator _routine)
	{
		// Uses _instance directly, so calling it before Awake throws NullReferenceException.
		return _instance.StartCoroutine(_routine);
	}
	
	//-----------------------------------------
	/// コルーチン（停止）
	//-----------------------------------------
	static public void StopCoroutineWithName(string _name)
	{
		_instance.StopCoroutine(_name);
	}
	static public void StopCoroutineAll()
	{
		_instance.StopAllCoroutines();
	}

	//-------------------------------------------------------------
	/// アセットバンドルのパスを作成
	//-------------------------------------------------------------
	private static string CreateLoadPath(string name)
	{
		// Throws KeyNotFoundException for a name missing from UrlDic, and NullReferenceException
		// if AssetBundlePrepare has not run.
		string path = UrlDic[ name ];

		return path;
	}


	//-------------------------------------------------------------
	/// ムービーファイルのパス
	//-------------------------------------------------------------
	public static string MoviePath
	{
		get
		{
			// For example, MovieFileName "op" gives temporaryCachePath + "/op.mp4".
			return Application.temporaryCachePath + "/" + MovieFileName + MovieEXT;
		}
	}


	//-------------------------------------------------------------
	/// キャッシュをリセット
	//-------------------------------------------------------------
	public static void ResetCache()
	{
		Caching.CleanCache();
	}

	//-------------------------------------------------------------
	/// アセットバンドルがまだキャッシュされていないかチェック
	//-------------------------------------------------------------
	public static int AssetBundleCacheCheck()
	{
		var sd = Net.DBManager.Instance.GetSD( Net.DBManager.SDDef.AssetBundleVer ) as Net.SD_AssetBundleVer;

		// 今回ダウンロードが必要なアセットバンドルの名前
		CacheReqList.Clear();
		// Cache entries are keyed by name plus BaseEXT, while the version comes from the table
		// keyed by the bare name.
		for( var i = 0 ; i < sd.FileCnt ; ++i ){
			var filename = sd.GetFileName( i );
			if( !Caching.IsVersionCached( filename + BaseEXT , sd.GetVersion( filename ) ) )
			{
				CacheReqList.Add( filename );
			}
		}

		// Zero means every listed bundle is already cached at its listed version.
		return CacheReqList.Count;
	}

	//-------------------------------------------------------------
	/// アセットバンドルを使用するための準備
	//-------------------------------------------------------------
	public static Coroutine AssetBundlePrepareStart()
	{
		return Instance.StartCoroutine( AssetBundlePrepare() );
	}

	/************************************************************
	 * ↓各アセットバンドルごとに「ファイル名-ハッシュ値」が紐付きのURLを取得
	 ************************************************************/
	private static IEnumerator AssetBundlePrepare()
	{
		// 接続先URLファイルを取得
		var apiResdl = new Net.ApiResdl();
		var end = false;
		// The callback ignores the result argument; it records the fetch time, used by
		// ErrorHandling's 24-hour check, resets progress, and releases the wait loop.
		apiResdl.RequestAsync( (result, dbBase, userData) =>
		{
			LastUrlGetTime = NetLib.Util.NowTime;
			AssetBundleLoadCnt = 0;
			end = true;
		}
		, null);

		// Polls once per frame until the request's callback sets end.
		for (;!end;)
		{
			yield return null;
		}
		
		int len = apiResdl.returnData.urls.Length;
		string[] fileNames = new string[len];
		string[] urls = new string[len];	// 実際に通信に使用するURL
		for (int i = 0; i < len; i++)
		{
			fileNames[i] = apiResdl.returnData.urls[i].fileName;
			
			// The movie entry gets an empty URL so that it is left out of UrlDic below.
			if (fileNames[i] == (MovieFileName + MovieEXT))
			{
				urls[ i ] = string.Empty;
			}
			else
			{
				// Every other server file name must end in BaseEXT; a name shorter than it makes
				// Substring throw ArgumentOutOfRangeException.
				fileNames[i] = fileNames[i].Substring(0, fileNames[i].Length - BaseEXT.Length);
				urls[ i ] = apiResdl.returnData.urls[i].url;
			}
		}
		
		// Rebuilt on each prepare; Add throws ArgumentException if two server entries reduce to
		// the same name.
		UrlDic = new Dictionary<string, string>();
		for (int i = 0; i < fileNames.Length; i++)
		{
			if (urls[i] != string.Empty)
			{
Debug.Log( $"==OSR fileNames[i]={fileNames[i]}" );
				UrlDic.Add( fileNames[ i ] , urls[ i ] );
			}
		}
	}
	//-------------------------------------------------------------
	/// キャッシュの作成速度を取得（キャッシュチェックからの数 / キャッシュチェック総数の比率）
	//-------------------------------------------------------------
	public static int GetCacheCreateProgress()
	{
		// Avoids dividing by zero before any cache run.
		if( AssetBundleFileNum <= 0 )
			return 0;
		
		// For example, 3 of 8 done gives 0.375 × 100 = 37.5, truncated to 37.
		float fProgressRate = (float)AssetBundleLoadCnt / (float)AssetBundleFileNum;
		fProgressRate *= 100f;
		return (int)fProgressRate;
	}

	//-------------------------------------------------------------
	/// キャッシュの作成（Indexをどこから処理するか, 何個飛ばしで処理するか）
	//-------------------------------------------------------------
	public static Coroutine StartCreateAssetBundleCache()
	{
		return Instance.StartCoroutine( CreateAllAssetBundleCache() );
	}

	private static IEnumerator CreateAllAssetBundleCache()
	{
		AssetBundleFileNum = CacheReqList.Count;

		// Worker k handles indices k, k+5, k+10 and so on (worker 1 gets 1, 6, 11), and each
		// downloads one bundle at a time, so at most five downloads run at once; yielding on all
		// five returns only after the last one ends.
		Coroutine cr0 = Instance.StartCoroutine(CreateCache(0,5));
		Coroutine cr1 = Instance.StartCoroutine(CreateCache(1,5));
		Coroutine cr2 = Instance.StartCoroutine(CreateCache(2,5));
		Coroutine cr3 = Instance.StartCoroutine(CreateCache(3,5));
		Coroutine cr4 = Instance.StartCoroutine(CreateCache(4,5));

		yield return cr0;
		yield return cr1;
		yield return cr2;
		yield return cr3;
		yield return cr4;
	}
	

	private static IEnumerator CreateCache( int baseIndex , int addIndex )
	{
		int i = baseIndex;
		var sd = Net.DBManager.Instance.GetSD( Net.DBManager.SDDef.AssetBundleVer ) as Net.SD_AssetBundleVer;

		// Count is read on every pass, so CacheReqList must not be changed while the workers run.
		while( i < CacheReqList.Count )
		{
			var fileName = CacheReqList[ i ];
			
			// The cache is checked again because the bundle may have been cached since
			// AssetBundleCacheCheck; both branches count the entry, so progress can reach 100.
			if (!Caching.IsVersionCached( fileName + BaseEXT , sd.GetVersion( fileName ) ) )
			{
				yield return Instance.StartCoroutine( LoadAssetForCache( fileName ) );
				AssetBundleLoadCnt++;
			}
			else
			{
				AssetBundleLoadCnt++;
			}

			i += addIndex;
		}
	}

	//--------------------------------------
	/// アセットバンドル読み込み(キャッシュ用)
	//--------------------------------------
	static IEnumerator LoadAssetForCache( string _fileName )
	{
		// Cachingシステムが始動するまで待機
		while(Caching.ready == false)
			yield return null;

		// The URL must already be in UrlDic, so AssetBundlePrepare has to finish before this runs.
		string loadPath = CreateLoadPath( _fileName );

		
		// アセットバンドル読みに出しを、リトライ付きで行う
		for( int retryCnt = 0 ; retryCnt < RetryNum ; retryCnt++  )
		{
		
			// アセットバンドル読みに出し
			using (var www = WWW.LoadFromCacheOrDownload(loadPath, Net.SD_AssetBundleVer.GetVersionS( _fileName ) ) )
			{	
				yield return www;
				
				// エラーチェック
				if( !string.IsNullOrEmpty(www.error) )
				{
					Debug.LogError( "Path:" + loadPath );
					Debug.LogError("WWWダウンロードにエラーがありました:" + www.error );

					// エラーハンドリング
					if( retryCnt >= RetryNum - 1 )
					{
						// With RetryNum 2, a failure at attempt 0 retries as attempt 1, and a
						// failure there shows the dialog; the reset to -1 becomes 0 after the loop
						// increment, which starts two fresh attempts.
						yield return Instance.StartCoroutine( ErrorHandling() );
						retryCnt = -1;	// ここからカウントし直し (continue で 0 になる)
					}
	
					// Leaving through continue still disposes www through the using block.
					continue;

				}
				
				
				// アセットバンドルを表示で使う場合は取ってくる
				AssetBundle	assetBundle = www.assetBundle;

                // A freshly cached movie bundle deletes the old extracted file, so the next
                // LoadAsset writes it again from the new bundle.
                if (_fileName == MovieFileName && System.IO.File.Exists(Application.temporaryCachePath + "/" + MovieFileName + MovieEXT))
                {
                    // 一度取得したので削除しておく
                    System.IO.File.Delete(Application.temporaryCachePath + "/" + MovieFileName + MovieEXT);
                }


				// アセットバンドルの解放
				assetBundle.Unload( false );


	            // Unload(false) releases the bundle but keeps its cache entry, which is all this
	            // pass needs.
	            break;
			}
		}
	}

	//--------------------------------------
	/// アセットバンドルの読み込みを開始
	//--------------------------------------
	public static Coroutine LoadAssetStart( string _assetPath , Action<AssetBundle> _callBack = null , bool _unload=true )
	{
		// With _unload false the callback receives a bundle that stays loaded, and the caller must
		// unload it.
		return Instance.StartCoroutine( LoadAsset( _assetPath , _callBack, _unload ) );
	}

	//--------------------------------------
	/// アセットバンドル読み込み
	//--------------------------------------
	static IEnumerator LoadAsset( string _assetPath , Action<AssetBundle> _callBack , bool _unload=true )
	{
		// Cachingシステムが始動するまで待機
		while(Caching.ready == false)
			yield return null;


		// 有効か調べる
		if( !Net.SD_AssetBundleVer.IsExistS( _assetPath ) )
		{
			// An unregistered name downloads nothing and still calls back, with null, so callbacks
			// must handle null.
			Debug.LogError( "アセットバンドルが登録されていません:"  + _assetPath );
			if( _callBack != null )
			{
				_callBack( null );
			}
			yield break;
		}

		// The name must be in both the version table checked above and UrlDic, or CreateLoadPath
		// throws.
		string loadPath = CreateLoadPath( _assetPath );

		// アセットバンドル読みに出しを、リトライ付きで行う
		for( int retryCnt = 0 ; retryCnt < RetryNum ; retryCnt++  )
		{
		
			// アセットバンドル読みに出し
			using (var www = WWW.LoadFromCacheOrDownload(loadPath, Net.SD_AssetBundleVer.GetVersionS( _assetPath ) ) )
			{	
				yield return www;
				
				// エラーチェック
				if( !string.IsNullOrEmpty(www.error) )
				{
					Debug.LogError( "Path:" + loadPath );
					Debug.LogError("WWWダウンロードにエラーがありました:" + www.error );

					// エラーハンドリング
					if( retryCnt >= RetryNum - 1 )
					{
						// Same retry trace as in LoadAssetForCache: two attempts, the dialog, then
						// two more.
						yield return Instance.StartCoroutine( ErrorHandling() );
						retryCnt = -1;	// ここからカウントし直し (continue で 0 になる)
					}
	
					continue;

				}
				
				
				// アセットバンドルを表示で使う場合は取ってくる
				AssetBundle	assetBundle = www.assetBundle;

                // The movie is extracted only when no file exists yet; the bundle's main asset
                // must be a TextAsset whose bytes are the movie, written to the same path as
                // MoviePath.
                if (_assetPath == MovieFileName && !System.IO.File.Exists(Application.temporaryCachePath + "/" + MovieFileName + MovieEXT))
                {
                    TextAsset txt = assetBundle.mainAsset as TextAsset;
                    // FileMode.Create makes a new file or truncates an existing one.
                    System.IO.FileStream stream = new System.IO.FileStream(Application.temporaryCachePath + "/" + MovieFileName + MovieEXT, System.IO.FileMode.Create);
                    stream.Write(txt.bytes, 0, txt.bytes.Length);
                    stream.Close();
                }


				// コールバック呼び出し
				if( _callBack != null )
				{
					// The callback runs before the unload below, so with _unload true the bundle
					// is only usable inside the callback; Unload(false) leaves objects already
					// loaded from it in place.
					_callBack( assetBundle );
				}

			
				// アセットバンドルの解放
				if( _unload )
				{
					assetBundle.Unload( false );
				}
	            // Leaves the retry loop after the first success.
	            break;
			}
		}

	}

	//------------------------------
	/// エラーハンドリング
	//------------------------------
	static IEnumerator ErrorHandling()
	{
		// The first failing coroutine shows the dialog, and any others wait in the else branch
		// until it clears the flag, then return to retry their own downloads.
		if( !DownLoadError )
		{
			DownLoadError = true;

			bool wait = true;
			// If the URL list is 24 hours old or older, only an OK button is offered and the game
			// returns to the title; otherwise YES continues retrying and NO returns to the title.
			TimeSpan tspan = NetLib.Util.NowTime - LastUrlGetTime;
			if( tspan.TotalHours >= 24 )
			{
				// URLファイルを24時間以上更新してないなら強制的にタイトルからやり直させる
					SystemManager.Instance.gSystemDialog.OpenDialog(
						"Window01" ,
						SystemUIDialog.TYPE.OK ,
						SystemUIDialog.POSITION.NONE,
						"データのダウンロードに失敗しました。\n"+
						"通信環境の良い所でもう一度試してください。",
						"ダウンロードエラー",
						(button) => {
							SceneManager.GoToTitle();	// 強制的にタイトルに戻す
							// Both dialog paths clear wait, so the loop below always ends once a
							// button is pressed.
							wait = false;
						},
					true);
			}
			else
			{
					SystemManager.Instance.gSystemDialog.OpenDialog(
						"Window01" ,
						SystemUIDialog.TYPE.YESNO ,
						SystemUIDialog.POSITION.NONE ,
						"データのダウンロードに失敗しました。\n" +
						"通信環境の良い所でもう一度試してください。\n\n"+
						"リトライしますか？",
						"ダウンロードエラー",
						(button) => {if ( button == SystemUIDialog.BUTTON.YES ) {} else {SceneManager.GoToTitle();} wait = false; },
					true);
			}

			while( wait ){ yield return null; }

			// Releases the coroutines waiting in the else branch.
			DownLoadError = false;
		}
		else
		{
			while( DownLoadError ){ yield return null; }
		}
	}
}
