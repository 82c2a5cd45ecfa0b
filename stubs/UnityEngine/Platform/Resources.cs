// UnityEngine スタンドイン: Resources、TextAsset、AsyncOperation (DESIGN.md「Assets」)。
// TextAsset は src/Assets/Resources/<path>.txt (.json, .bytes) を読む。プレハブはプレハブ表の作り方で一度だけ作る。
// 絵や音などはパスの最後の部分を名前にした空のアセット。読んだものはパスごとに覚えておく (ClearCache で捨てる)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] TextExtensions = { ".txt", ".json", ".bytes" };
		// 型を決めない Load でテクスチャを返すフォルダ (呼び出し側が Texture2D にキャストする)
		static readonly string[] TextureFolders = { "Menu/Icon/" };
		// LoadAll で返す空のアセットの数 (名前は "1", "2", ...: Story.LoadPages がページ番号として読む)
		const int LoadAllCount = 3;

		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		// 型を決めない Load: プレハブ表にあればプレハブ、テキストのファイルがあれば TextAsset、
		// Menu/Icon/ の下は Texture2D、それ以外は空のプレハブ (GameObject)
		public static Object Load(string path)
		{
			return Load(path, UntypedType(path));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			if (type == typeof(Object)) type = UntypedType(path);
			if (typeof(Component).IsAssignableFrom(type)) {
				GameObject prefab = (GameObject)Load(path, typeof(GameObject));
				return prefab.GetComponent(type);
			}
			if (type == typeof(Texture)) type = typeof(Texture2D);
			string key = type.FullName + ":" + path;
			Object cached;
			if (s_Cache.TryGetValue(key, out cached) && cached) return cached;
			Object obj;
			if (type == typeof(GameObject)) obj = EngineHost.BuildPrefab(path, EngineHost.FindPrefab(path));
			else if (type == typeof(TextAsset)) obj = ReadText(path);
			else obj = Blank(type, LastPart(path));
			if (obj != null) s_Cache[key] = obj;
			return obj;
		}

		// フォルダの中身: TextAsset はそのフォルダのテキストのファイル、プレハブとコンポーネントは無し、
		// それ以外 (Sprite など) は "1" から "3" と名付けた空のアセット 3 つ
		public static T[] LoadAll<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(TextAsset)) {
				string dir = EngineHost.ResourcesPath == null ? null : Path.Combine(EngineHost.ResourcesPath, path);
				if (dir == null || !Directory.Exists(dir)) return new T[0];
				return Directory.GetFiles(dir)
					.Where(f => TextExtensions.Contains(Path.GetExtension(f)))
					.Select(f => Path.GetFileNameWithoutExtension(f)).Distinct().OrderBy(n => n, StringComparer.Ordinal)
					.Select(n => (T)Load(path.TrimEnd('/') + "/" + n, typeof(TextAsset))).Where(t => t != null).ToArray();
			}
			if (typeof(T) == typeof(GameObject) || typeof(Component).IsAssignableFrom(typeof(T))) return new T[0];
			var list = new T[LoadAllCount];
			for (int i = 0; i < LoadAllCount; i++) list[i] = (T)Load(path.TrimEnd('/') + "/" + (i + 1), typeof(T));
			return list;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Nothing is freed here, not even the cache; Unity unloads assets no longer
			// referenced.
			return new AsyncOperation();
		}

		// EngineHost.Reset から: 読んだアセットとプレハブを忘れる
		internal static void ClearCache()
		{
			s_Cache.Clear();
		}

		static Type UntypedType(string path)
		{
			if (EngineHost.FindPrefab(path) != null) return typeof(GameObject);
			if (TextFile(path) != null) return typeof(TextAsset);
			if (TextureFolders.Any(f => path.StartsWith(f, StringComparison.Ordinal))) return typeof(Texture2D);
			return typeof(GameObject);
		}

		static string TextFile(string path)
		{
			string root = EngineHost.ResourcesPath;
			if (root == null) return null;
			foreach (string ext in TextExtensions) {
				string file = Path.Combine(root, path + ext);
				if (File.Exists(file)) return file;
			}
			return null;
		}

		// 無いテキストは Unity と同じく null
		static TextAsset ReadText(string path)
		{
			string file = TextFile(path);
			if (file == null) return null;
			var asset = new TextAsset(File.ReadAllBytes(file));
			asset.name = LastPart(path);
			return asset;
		}

		internal static string LastPart(string path)
		{
			return path.Substring(path.LastIndexOf('/') + 1);
		}

		// 空のアセット (Sprite, Texture2D, AudioClip, Material...)。基底の Texture は Texture2D で作る
		internal static Object Blank(Type type, string name)
		{
			if (type == typeof(Texture)) type = typeof(Texture2D);
			var obj = (Object)Activator.CreateInstance(type, true);
			obj.name = name;
			return obj;
		}
	}

	public class TextAsset : Object
	{
		byte[] m_Bytes;

		TextAsset() : this(new byte[0])
		{
		}

		internal TextAsset(byte[] bytes)
		{
			m_Bytes = bytes;
		}

		public byte[] bytes {
			get { return m_Bytes; }
		}

		public string text {
			get { return Utf8(m_Bytes); }
		}

		// UTF-8 (先頭の BOM は除く)。WWW.text も同じ
		internal static string Utf8(byte[] bytes)
		{
			string s = Encoding.UTF8.GetString(bytes);
			return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
		}
	}

	// Resources.UnloadUnusedAssets の結果: いつも終わっている
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone {
			get { return true; }
		}

		public float progress {
			get { return 1f; }
		}
	}
}
