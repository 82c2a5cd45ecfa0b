// ゲームサーバーのスタンドイン: 127.0.0.1 の HTTP (HttpListener)。NetLib のプロトコルを両方向に話す:
// POST <ApiEndPoint><コマンド> の本文 {"prm": base64(AES-CBC-PKCS7(JSON))} を鍵を順に試して解き、同じ鍵で {"prm": ...} を返す
// (prm が平文のオブジェクトなら平文で返す)。GET /ab/<名前>.abard はアセットバンドルのファイル
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	public class Server
	{
		static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public readonly Settings Settings;
		public readonly MasterData Master;
		public readonly UserStore Users;
		public readonly Api Api;
		public readonly int Port;

		HttpListener m_Listener;
		Thread m_Thread;

		// port: 0 なら設定ファイルのポート。settingsPath: 無ければ上へ探す src/Assets/Resources/NetSettings.json。
		// dataPath: ユーザーの記録を置くデータフォルダ (その下の server/)、無ければ UNITY_DATA_PATH か ./savedata。
		// masterPath: マスターデータと規則のフォルダ、無ければ出力先の data/ か上へ探す stubs/GameServer/data
		public Server(int port = 0, string settingsPath = null, string dataPath = null, string masterPath = null)
		{
			Settings = new Settings(settingsPath);
			Master = new MasterData(masterPath);
			Users = new UserStore(dataPath);
			Api = new Api(Master, Users);
			Port = port > 0 ? port : Settings.Port;
		}

		// クライアントの NetEnv.ServerList に入れる URL
		public string BaseUrl {
			get { return "http://127.0.0.1:" + Port + "/"; }
		}

		// サーバーの時計 (答えの tm、ログインの日付、スタミナ)。テストが変えてよい
		public Func<DateTime> Clock {
			get { return Api.Clock; }
			set { Api.Clock = value; }
		}

		public void Start()
		{
			m_Listener = new HttpListener();
			m_Listener.Prefixes.Add(BaseUrl);
			m_Listener.Start();
			m_Thread = new Thread(Loop) { IsBackground = true, Name = "GameServer:" + Port };
			m_Thread.Start();
		}

		public void Stop()
		{
			if (m_Listener == null) return;
			m_Listener.Close();
			m_Thread.Join();
			m_Listener = null;
		}

		// 空いているポート (テストが自分のサーバーを立てるとき)
		public static int FreePort()
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		void Loop()
		{
			while (true) {
				HttpListenerContext ctx;
				try {
					ctx = m_Listener.GetContext();
				} catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) {
					return;
				}
				try {
					Handle(ctx);
				} catch (Exception e) {
					Console.Error.WriteLine("GameServer: " + e);
					try {
						Reply(ctx, 500, "text/plain", Encoding.UTF8.GetBytes("Internal Server Error"));
					} catch (Exception) {
					}
				}
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			HttpListenerRequest request = ctx.Request;
			string path = request.Url.AbsolutePath;
			string api = "/" + Settings.ApiEndPoint;
			if (request.HttpMethod == "POST" && path.StartsWith(api, StringComparison.Ordinal)) {
				string body;
				using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
				int status;
				string answer = Exchange(path.Substring(api.Length), body, "http://" + request.Url.Authority + "/", out status);
				Reply(ctx, status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(answer ?? ""));
				return;
			}
			if (request.HttpMethod == "GET" && path.StartsWith("/ab/", StringComparison.Ordinal)) {
				byte[] bundle = Api.BundleFile(path.Substring(4));
				if (bundle != null) {
					Reply(ctx, 200, "application/octet-stream", bundle);
					return;
				}
			}
			Reply(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("Not Found"));
		}

		static void Reply(HttpListenerContext ctx, int status, string type, byte[] body)
		{
			HttpListenerResponse response = ctx.Response;
			response.StatusCode = status;
			response.ContentType = type;
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
			response.Close();
		}

		// 1 つの API 呼び出し: 本文を解き、Api に答えさせ、同じ形で包む。壊れた本文は 400、知らないコマンドは 404
		string Exchange(string command, string body, string baseUrl, out int status)
		{
			status = 400;
			JsonObject outer;
			try {
				outer = JsonNode.Parse(body) as JsonObject;
			} catch (JsonException) {
				return null;
			}
			if (outer == null) return null;
			JsonNode prm = outer["prm"];
			JsonObject req = prm as JsonObject;
			int key = -1;
			if (prm is JsonValue v && v.TryGetValue(out string text)) {
				byte[] cipher;
				try {
					cipher = Convert.FromBase64String(text);
				} catch (FormatException) {
					return null;
				}
				for (int i = 0; i < Settings.Keys.Length && req == null; i++) {
					req = Decrypt(i, cipher);
					key = i;
				}
			}
			if (req == null) return null;

			JsonObject res = Api.Call(command, req, baseUrl);
			if (res == null) {
				status = 404;
				return null;
			}
			status = 200;
			string json = res.ToJsonString(s_Json);
			var wrap = new JsonObject();
			if (req == prm) wrap["prm"] = JsonNode.Parse(json);
			else wrap["prm"] = Convert.ToBase64String(Encrypt(key, Encoding.UTF8.GetBytes(json)));
			return wrap.ToJsonString(s_Json);
		}

		// 鍵 i で解けて JSON のオブジェクトになれば、それ
		JsonObject Decrypt(int i, byte[] cipher)
		{
			try {
				using (Aes aes = Aes.Create()) {
					aes.Key = Settings.Keys[i];
					byte[] plain = aes.DecryptCbc(cipher, Settings.IVs[i], PaddingMode.PKCS7);
					return JsonNode.Parse(Encoding.UTF8.GetString(plain)) as JsonObject;
				}
			} catch (Exception e) when (e is CryptographicException || e is JsonException || e is ArgumentException) {
				return null;
			}
		}

		byte[] Encrypt(int i, byte[] plain)
		{
			using (Aes aes = Aes.Create()) {
				aes.Key = Settings.Keys[i];
				return aes.EncryptCbc(plain, Settings.IVs[i], PaddingMode.PKCS7);
			}
		}
	}
}
