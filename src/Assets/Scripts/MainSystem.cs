/*
 * A persistent singleton holding app-wide constants (versions, frame rate, reference screen size)
 * and the detected platform. Awake sets the target frame rate, detects the platform and loads the
 * network settings, in that order. Static helpers run coroutines on this instance for callers
 * without a MonoBehaviour, and OnApplicationQuit aborts a worker thread stored in g_cThread.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading;


//----------------------------------------------------------------------
/// システム管理クラス
//----------------------------------------------------------------------
public class MainSystem : MonoBehaviour {

	/******************************************************
	 * アプリのバージョン情報
	 ******************************************************/
	public const string APP_VERSION = "1.4.0"; // ユーザ向けバージョン

	// ここにビルドバージョンを定数で書いておくと、接続先サーバーを自動で切り替える事が出来る
	// 派生アプリバージョンも 1からカウント
	public const int APP_SERVER_VERSION = 1400; // サーバー向けバージョン
	
	public bool	IS_DEMO = false;

	// ゲーム内で通信に使用するサーバーのデフォルトタイプ 
	public const int DefaultServerType = 3;

	// フレームレート
	public const int FRAME_RATE = 60;
	
	// 画面サイズ
	public const float WIDTH = 960.0f;
	/// <summary>
	/// The reference height that GetScreenScale divides by.
	/// </summary>
	public const float HEIGHT = 640.0f;
	
	// アスペクト比（16:9 = 1.777f, 4:3 = 1.333f, 3:2 = 1.5f）
	public const float ASPECT_RATIO = 1.5f;

	/// <summary>
	/// Any code may store a worker thread here; OnApplicationQuit aborts it.
	/// </summary>
	public static System.Threading.Thread g_cThread = null;
	
    void OnApplicationQuit() {
        if (g_cThread != null) { // スレッドのインスタンスが存在すれば
            // スレッドを強制終了
            // Abortメソッドで強制終了
            g_cThread.Abort();
        }
        //警告Assertを除けるようにインスタンスを初期化

        _instance = null;
    }
    


	// プラットフォーム
	private static Platform _platform;
	/// <summary>
	/// Set in Awake; before that it holds the enum's default value.
	/// </summary>
	public static Platform Platform {
		get{
			return _platform;
		}
	}

	// インスタンス
	private static MainSystem _instance;
	/// <summary>
	/// Found lazily by scene search and throws if none exists, unlike SetCoroutine, which uses
	/// _instance directly.
	/// </summary>
	public static MainSystem Instance
	{
		get
		{
            if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(MainSystem)) as MainSystem;

	            if (_instance == null)
	                throw new System.Exception("MainSystemオブジェクトがシーン中に存在しません");
             }
			return _instance;
		}
	}
	
	//-----------------------------------------
	/// 初期化
	//-----------------------------------------
	void Awake()
	{
		// A duplicate destroys itself so the first instance, kept across scene loads, stays the
		// singleton.
		if (_instance != null)
		{
			Destroy(this.gameObject);
			return;
		}
		
		_instance = this;
		DontDestroyOnLoad(this.gameObject);
	
		Application.targetFrameRate = FRAME_RATE;	// フレームレート設定
		
		// プラットフォームの確認
		_platform = GetCurrentPlatform();
		NetLib.NetEnv.LoadSettings();	// 通信の設定 (接続先、AESキー、バージョン)
	}
		
	//-----------------------------------------
	/// 開始
	//-----------------------------------------
	IEnumerator Start()
	{
        yield break;
	}

	/*
	 * 更新
	 */
	void Update(){}
	void LateUpdate(){}
	
	/*
	 * 有効時
	 */
	void OnEnable(){}
	
	/*
	 * 無効時
	 */
	void OnDisable(){}
    
    void OnDestroy(){
		// Only the real singleton clears the field, so destroying a duplicate in Awake leaves the
		// first one registered.
		if (_instance == this) _instance = null;
	} 
	
	/*
	 * UnityPro利用中か取得する
	 */
	public static bool IsUnityPro()
	{
        return true;
	}

	/*
	 * 動作機種の判定
	 */
	Platform GetCurrentPlatform()
	{
		string _sysinfo = SystemInfo.operatingSystem;
		// Checked in this order, and an unmatched system string falls back to Windows; for
		// example, a string containing both "Mac" and "Android" gives Mac.
		if( _sysinfo.Contains("Windows"))	return Platform.Windows;
		else if(_sysinfo.Contains("iPhone")) return Platform.iPhone;
		else if(_sysinfo.Contains("Mac")) return Platform.Mac;
		else if(_sysinfo.Contains("Android")) return Platform.Android;
		return Platform.Windows;
	}

	/*
	 * 画面の倍率を取得
	 */
	public float GetScreenScale()
	{
		// Screen.height is converted to float for the division; for example, 1280 / 640 = 2.0.
		return Screen.height / HEIGHT;
	}

	//-----------------------------------------
	/// コルーチン
	//-----------------------------------------
	public static Coroutine SetCoroutine(System.Collections.IEnumerator _routine)
	{
		// Uses _instance directly, so this throws before Awake or after OnDestroy.
		return _instance.StartCoroutine(_routine);
	}
	
	//-----------------------------------------
	/// コルーチン（停止）
	//-----------------------------------------
	public static void StopCoroutineWithName(string _name)
	{
		_instance.StopCoroutine(_name);
	}
	public static void StopCoroutineAll()
	{
		_instance.StopAllCoroutines();
	}
}
