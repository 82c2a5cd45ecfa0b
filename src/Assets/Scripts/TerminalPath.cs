/*
 * Gives the directory used for save files, and on Android looks up the app's files, cache,
 * external files and external cache directories by calling the current activity through Unity's
 * AndroidJavaClass and AndroidJavaObject. Each Android path is fetched once and cached in a static
 * string, where an empty string means it has not been fetched yet. persistentDataPath switches to
 * FilesDir only when the platform is Android and otherwise returns Unity's
 * Application.persistentDataPath.
 */
using UnityEngine;

public class TerminalPath
{
	//Android 専門
	static string _FilesDir = string.Empty;
	static string _CacheDir = string.Empty;
	static string _ExternalFilesDir = string.Empty;
	static string _ExternalCacheDir = string.Empty;
	
	/// <summary>
	/// ユーザーデータ用のパス
	/// AndroidではFilesDirを指す
	/// </summary>
	public static string persistentDataPath
	{
		get
		{
			var path = Application.persistentDataPath;
			if( Application.platform == RuntimePlatform.Android )
			{
				path = FilesDir;
			}
			return path;
		}
	}
	
	
	// AndroidパスはC#からすると変わっていることが多く少し混乱するので
	// C#から安定しているパスをjavaを利用して保存する仕組み
	// GetExtarnalFilesDirなど引数で条件検索可能なメソッドはusing構文の{}で指定して取得
	public static string FilesDir
	{
		get
		{
			// The nested using blocks release the Java references to the player class, the
			// activity and the File object once the canonical path string has been copied out.
			if( _FilesDir.Length <= 0 )
			{
				using( var clsUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer") ) {
					using( var objActivity = clsUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")){
						using( var objFilesDir = objActivity.Call<AndroidJavaObject>("getFilesDir") ) {
							_FilesDir = objFilesDir.Call<string>("getCanonicalPath");
						}
					}
				}
			}
			return _FilesDir;
		}
	}
	
	public static string CacheDir
	{
		get
		{
			if( _CacheDir.Length <= 0 )
			{
				using( var clsUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer") ) {
					using( var objActivity = clsUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")){
						using( var objFilesDir = objActivity.Call<AndroidJavaObject>("getCacheDir") ) {
							_CacheDir = objFilesDir.Call<string>("getCanonicalPath");
						}
					}
				}
			}
			return _CacheDir;
		}
	}

	public static string ExternalFilesDir
	{
		get
		{
			if( _ExternalFilesDir.Length <= 0 )
			{
				using( var clsUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer") ) {
					using( var objActivity = clsUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")){
						// default(string) passes a null type argument, which asks Android for the
						// app's top-level external files directory.
						using( var objFilesDir = objActivity.Call<AndroidJavaObject>("getExternalFilesDir",default(string)) ) {
							// When no external storage is available the field stays empty, so the
							// lookup is repeated on every access and the getter returns an empty
							// string.
							if( objFilesDir != null ) _ExternalFilesDir = objFilesDir.Call<string>("getCanonicalPath");	// 外部ストレージが無ければ null
						}
					}
				}
			}
			return _ExternalFilesDir;
		}
	}
	
	public static string ExternalCacheDir
	{
		get
		{
			if( _ExternalCacheDir.Length <= 0 )
			{
				using( var clsUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer") ) {
					using( var objActivity = clsUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")){
						using( var objFilesDir = objActivity.Call<AndroidJavaObject>("getExternalCacheDir") ) {
							if( objFilesDir != null ) _ExternalCacheDir = objFilesDir.Call<string>("getCanonicalPath");	// 外部ストレージが無ければ null
						}
					}
				}
			}
			return _ExternalCacheDir;
		}
	}
}
