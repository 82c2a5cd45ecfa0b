// ゲームサーバーのスタンドイン: 通信の設定 (クライアントと同じ src/Assets/Resources/NetSettings.json) を読む
using System;
using System.IO;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class Settings
	{
		public const string RelativePath = "src/Assets/Resources/NetSettings.json";

		public readonly string Path;
		// 設定ファイルの接続先 (server_list の先頭) のポート
		public readonly int Port;
		// API の URL のパス ("api/" なら http://127.0.0.1:PORT/api/login)
		public readonly string ApiEndPoint;
		// AES の鍵と IV (NetEnv の API_AES_KEYNUM 組。2 つに分けて書かれたものを繋げる)
		public readonly byte[][] Keys;
		public readonly byte[][] IVs;

		public Settings(string path)
		{
			Path = path ?? Find();
			JsonObject o = JsonNode.Parse(File.ReadAllText(Path)).AsObject();
			Port = new Uri((string)o["server_list"][0]).Port;
			ApiEndPoint = (string)o["api_end_point"];
			JsonArray k0 = o["aes_key_0"].AsArray(), k1 = o["aes_key_1"].AsArray();
			JsonArray v0 = o["aes_iv_0"].AsArray(), v1 = o["aes_iv_1"].AsArray();
			Keys = new byte[k0.Count][];
			IVs = new byte[k0.Count][];
			for (int i = 0; i < k0.Count; i++) {
				Keys[i] = Encoding.UTF8.GetBytes((string)k0[i] + (string)k1[i]);
				IVs[i] = Encoding.UTF8.GetBytes((string)v0[i] + (string)v1[i]);
			}
		}

		// カレントのフォルダ (無ければこのアセンブリの置き場所) から上へ src/Assets/Resources/NetSettings.json を探す
		public static string Find()
		{
			foreach (string start in new[] { Environment.CurrentDirectory, AppContext.BaseDirectory }) {
				string found = FindUpward(start, RelativePath);
				if (found != null) return found;
			}
			throw new FileNotFoundException("設定ファイルが見つからない: " + RelativePath);
		}

		internal static string FindUpward(string start, string relative)
		{
			for (string d = start; d != null; d = System.IO.Path.GetDirectoryName(d)) {
				string p = System.IO.Path.Combine(d, relative);
				if (File.Exists(p) || Directory.Exists(p)) return p;
			}
			return null;
		}
	}
}
