// ゲームサーバーのスタンドイン: ユーザーの記録。uid ごとに 1 つの JSON ファイル (データフォルダの server/<uid>.json)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class UserStore
	{
		static readonly JsonSerializerOptions s_Write = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public readonly string Folder;

		// dataPath: エンジンのスタンドインと同じ (環境変数 UNITY_DATA_PATH、無ければカレントの savedata/)
		public UserStore(string dataPath)
		{
			if (string.IsNullOrEmpty(dataPath)) dataPath = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
			if (string.IsNullOrEmpty(dataPath)) dataPath = "savedata";
			Folder = Path.Combine(Path.GetFullPath(dataPath), "server");
			Directory.CreateDirectory(Folder);
		}

		// uid は数字だけ。無い uid、読めない記録は null
		public JsonObject Load(string uid)
		{
			if (string.IsNullOrEmpty(uid) || !uid.All(char.IsAsciiDigit)) return null;
			string file = Path.Combine(Folder, uid + ".json");
			if (!File.Exists(file)) return null;
			try {
				return JsonNode.Parse(File.ReadAllText(file)) as JsonObject;
			} catch (JsonException) {
				return null;
			}
		}

		public void Save(JsonObject user)
		{
			File.WriteAllText(Path.Combine(Folder, (string)user["uid"] + ".json"), user.ToJsonString(s_Write));
		}

		// 新しい uid: いちばん大きい uid の次 (誰もいなければ first)
		public string NextUid(long first)
		{
			long max = first - 1;
			foreach (string uid in Uids()) max = Math.Max(max, long.Parse(uid));
			return (max + 1).ToString();
		}

		public IEnumerable<JsonObject> All()
		{
			foreach (string uid in Uids()) {
				JsonObject u = Load(uid);
				if (u != null) yield return u;
			}
		}

		IEnumerable<string> Uids()
		{
			return Directory.GetFiles(Folder, "*.json").Select(f => Path.GetFileNameWithoutExtension(f))
				.Where(n => n.Length > 0 && n.Length < 19 && n.All(char.IsAsciiDigit)).OrderBy(n => long.Parse(n));
		}
	}
}
