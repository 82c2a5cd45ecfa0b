// UnityEngine スタンドイン: Application (URL を開く、シーンの読み込み、機種、保存先のパス)、RuntimePlatform、SystemInfo、Debug
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		// 開いた URL は標準出力に出し、EngineHost.OpenedUrls に残す
		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
			// Nothing is launched here, unlike Unity, which hands the URL to the system.
			EngineHost.OpenedUrls.Add(url);
		}

		// プロジェクトの SceneManager が呼ぶ。読み込みはフレームの終わり (Unity と同じ)
		public static void LoadLevel(string name)
		{
			EngineHost.RequestLoad(name);
		}

		public static int targetFrameRate { get; set; } = -1;

		// ゲームの動く機種: Android
		public static RuntimePlatform platform {
			get { return RuntimePlatform.Android; }
		}

		public static string persistentDataPath {
			get { return EngineHost.DataPath; }
		}

		// Android の getCacheDir と同じ場所
		public static string temporaryCachePath {
			get {
				string p = Path.Combine(EngineHost.DataPath, "cache");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		// src/Assets/StreamingAssets (Resources が見つからなければデータフォルダの StreamingAssets)。作りはしない
		public static string streamingAssetsPath {
			get {
				string res = EngineHost.ResourcesPath;
				return Path.Combine(res != null ? Path.GetDirectoryName(res) : EngineHost.DataPath, "StreamingAssets");
			}
		}
	}

	public enum RuntimePlatform
	{
		Android,
	}

	public static class SystemInfo
	{
		// ゲームの動く機種: Android
		public static string operatingSystem {
			get { return "Android OS 6.0 / API-23"; }
		}
	}

	// src のグローバルな Debug が隠す。UnityEngine.Debug.Log と MonoBehaviour.print はここへ来て、標準エラーに出る (端末のログの代わり)
	public sealed class Debug
	{
		Debug() { }

		// 製品版のビルド
		public static bool isDebugBuild {
			get { return false; }
		}

		public static void Log(object message)
		{
			Console.Error.WriteLine("Log: " + message);
		}
	}
}
