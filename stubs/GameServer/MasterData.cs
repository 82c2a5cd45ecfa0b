// ゲームサーバーのスタンドイン: マスターデータ (data/master/*.json、表ごとに 1 ファイル) とサーバーの規則 (data/server.json、data/ng_words.txt)
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class MasterData
	{
		public readonly string Folder;
		// sdver: 表の名前 → 版 ({"表": {"var": 版}})
		public readonly JsonObject Versions;
		// サーバーの規則 (新しいユーザーの値、配布プレゼント、報酬の率...)
		public readonly JsonObject Rules;
		// 名前に含んではいけない語 (大文字小文字を区別しない)
		public readonly string[] NgWords;

		readonly Dictionary<string, string> m_Texts = new Dictionary<string, string>();
		readonly Dictionary<string, JsonNode> m_Tables = new Dictionary<string, JsonNode>();

		public MasterData(string folder)
		{
			Folder = folder ?? Find();
			Versions = JsonNode.Parse(Read("master/sdver.json")).AsObject();
			foreach (var kv in Versions) {
				string text = Read("master/" + kv.Key + ".json");
				m_Texts[kv.Key] = text;
				m_Tables[kv.Key] = JsonNode.Parse(text);
			}
			m_Texts["sdver"] = Read("master/sdver.json");
			Rules = JsonNode.Parse(Read("server.json")).AsObject();
			NgWords = Read("ng_words.txt").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToArray();
		}

		// 出力先の data/、無ければカレントから上へ stubs/GameServer/data を探す
		public static string Find()
		{
			string here = Path.Combine(AppContext.BaseDirectory, "data");
			if (File.Exists(Path.Combine(here, "master/sdver.json"))) return here;
			string found = Settings.FindUpward(Environment.CurrentDirectory, "stubs/GameServer/data");
			if (found != null) return found;
			throw new DirectoryNotFoundException("マスターデータが見つからない: stubs/GameServer/data");
		}

		string Read(string relative)
		{
			string s = File.ReadAllText(Path.Combine(Folder, relative), Encoding.UTF8);
			return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
		}

		public bool Has(string tname)
		{
			return tname != null && m_Texts.ContainsKey(tname);
		}

		// sddl の dt: 表の JSON の UTF-8 を gzip して base64
		public string Download(string tname)
		{
			var ms = new MemoryStream();
			using (var gz = new GZipStream(ms, CompressionLevel.Optimal, true)) {
				byte[] b = Encoding.UTF8.GetBytes(m_Texts[tname]);
				gz.Write(b, 0, b.Length);
			}
			return Convert.ToBase64String(ms.ToArray());
		}

		// 読んだ表 (配列か、payment_jewel はオブジェクト)
		public JsonNode Table(string tname)
		{
			return m_Tables[tname];
		}

		public JsonArray List(string tname)
		{
			return m_Tables[tname].AsArray();
		}
	}
}
