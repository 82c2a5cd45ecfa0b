// UnityEngine スタンドイン: PlayerPrefs。データフォルダの PlayerPrefs.json に置き、次の実行でも読める
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.json";
		static Dictionary<string, int> s_Values;
		static string s_Folder;

		// 初めて使うとき、またはデータフォルダが変わったときにファイルから読む
		static Dictionary<string, int> Values {
			get {
				string folder = EngineHost.DataPath;
				if (s_Values != null && s_Folder == folder) return s_Values;
				s_Folder = folder;
				s_Values = new Dictionary<string, int>();
				string file = Path.Combine(folder, FileName);
				if (File.Exists(file)) {
					try {
						s_Values = JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(file)) ?? s_Values;
					} catch (JsonException) {
						// 壊れたファイルは空として扱う
					}
				}
				return s_Values;
			}
		}

		public static int GetInt(string key)
		{
			int v;
			return Values.TryGetValue(key, out v) ? v : 0;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			// Every SetInt writes the file at once; Unity keeps changes in memory until Save or
			// quit.
			Save();
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key)) Save();
		}

		public static void Save()
		{
			string json = JsonSerializer.Serialize(Values);
			File.WriteAllText(Path.Combine(s_Folder, FileName), json);
		}
	}
}
