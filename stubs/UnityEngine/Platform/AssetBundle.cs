// UnityEngine スタンドイン: AssetBundle (中身はすべて空のアセット) と Caching (取ったバンドルの名前と版をデータフォルダに記録)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		// mainAsset を GameObject にするバンドル名の頭 (BackgroundBase が背景の層のプレハブとして読む)。
		// プレハブ表にバンドル名が登録されていればそちらが先。ほかの呼び出し側はみな Texture2D にキャストする
		static readonly string[] PrefabPrefixes = { "DISTANT_", "MIDDLE_", "NEAR_", "ROAD_" };

		readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();
		Object m_MainAsset;

		internal AssetBundle(string name)
		{
			this.name = name;
		}

		// プレハブ表にある名前か背景の層の名前なら空のプレハブ (GameObject)、ほかは空の Texture2D。名前はバンドルの名前
		public Object mainAsset {
			get {
				if (!m_MainAsset) {
					Func<GameObject> builder = EngineHost.FindPrefab(name);
					if (builder != null || PrefabPrefixes.Any(p => name.StartsWith(p, StringComparison.Ordinal)))
						m_MainAsset = EngineHost.BuildPrefab(name, builder);
					else
						m_MainAsset = Resources.Blank(typeof(Texture2D), name);
				}
				return m_MainAsset;
			}
		}

		// Unity 4 の形 (CardManager が呼ぶ)。type の空のアセット (Texture は Texture2D)、GameObject は空のプレハブ
		public Object Load(string name, Type type)
		{
			// A name the bundle never held still yields a new blank asset here, where Unity's Load
			// returns null.
			string key = type.FullName + ":" + name;
			Object obj;
			if (m_Loaded.TryGetValue(key, out obj) && obj) return obj;
			obj = type == typeof(GameObject) ? EngineHost.BuildPrefab(name, EngineHost.FindPrefab(name)) : Resources.Blank(type, name);
			m_Loaded[key] = obj;
			return obj;
		}

		// true なら読み出したアセットも壊す
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) {
				foreach (Object obj in m_Loaded.Values) DestroyImmediate(obj);
				if (m_MainAsset) DestroyImmediate(m_MainAsset);
			}
			m_Loaded.Clear();
			m_MainAsset = null;
		}
	}

	public static class Caching
	{
		const string FileName = "Caching.txt";
		static HashSet<string> s_Records;
		static string s_Folder;

		public static bool ready {
			get { return true; }
		}

		/// <summary>
		/// A value set here limits nothing; in Unity it caps the disk space the cache may use.
		/// </summary>
		public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;

		// url はバンドルの名前 (URL の最後の部分、拡張子を除く) で比べる: src は URL の代わりにファイル名を渡す
		public static bool IsVersionCached(string url, int version)
		{
			return Records.Contains(Key(url, version));
		}

		// 記録を忘れる
		public static bool CleanCache()
		{
			Records.Clear();
			Write();
			return true;
		}

		internal static void Record(string url, int version)
		{
			if (Records.Add(Key(url, version))) Write();
		}

		static string Key(string url, int version)
		{
			return WWW.BundleName(url) + "\t" + version;
		}

		// 初めて使うとき、またはデータフォルダが変わったときにファイルから読む
		static HashSet<string> Records {
			get {
				string folder = EngineHost.DataPath;
				if (s_Records != null && s_Folder == folder) return s_Records;
				s_Folder = folder;
				string file = Path.Combine(folder, FileName);
				s_Records = new HashSet<string>(File.Exists(file) ? File.ReadAllLines(file).Where(l => l.Length > 0) : new string[0]);
				return s_Records;
			}
		}

		static void Write()
		{
			HashSet<string> records = Records;
			File.WriteAllLines(Path.Combine(s_Folder, FileName), records.OrderBy(r => r, StringComparer.Ordinal));
		}
	}
}
