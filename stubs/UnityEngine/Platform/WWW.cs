// UnityEngine スタンドイン: WWW。本物の HTTP (System.Net.Http) を、コンストラクタの中で終わるまで行う。
// 次のフレームの前に isDone になるので、固定刻みのループは毎回同じに進む。file:// はファイルを読む
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly string m_Url;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		Texture2D m_Texture;
		AssetBundle m_AssetBundle;

		public WWW(string url)
		{
			m_Url = url;
			Fetch(null, null);
		}

		// postData があれば POST、無ければ GET。Content-Type は本文の側に付ける
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			Fetch(postData, headers);
		}

		// LoadFromCacheOrDownload: 記録にあれば取りに行かない
		WWW(string url, bool cached)
		{
			m_Url = url;
			if (!cached) Fetch(null, null);
		}

		public string url {
			get { return m_Url; }
		}

		public bool isDone {
			get { return true; }
		}

		public byte[] bytes {
			get { return m_Bytes; }
		}

		public string text {
			get { return TextAsset.Utf8(m_Bytes); }
		}

		// 成功なら null。HTTP の 400 以上は "404 Not Found" の形、つながらなければ例外の文
		public string error {
			get { return m_Error; }
		}

		// 名前は大文字。"STATUS" に "HTTP/1.1 200 OK" の形の状態行
		public Dictionary<string, string> responseHeaders {
			get { return m_Headers; }
		}

		// 中身の無いテクスチャ
		public Texture2D texture {
			get {
				if (m_Texture == null) m_Texture = (Texture2D)Resources.Blank(typeof(Texture2D), "");
				return m_Texture;
			}
		}

		// アセットが空のアセットバンドル。名前は URL の最後の部分 (拡張子と ? 以降を除く)。失敗していれば null
		public AssetBundle assetBundle {
			get {
				if (m_Error != null) return null;
				if (m_AssetBundle == null) m_AssetBundle = new AssetBundle(BundleName(m_Url));
				return m_AssetBundle;
			}
		}

		/// <summary>
		/// Disposing does nothing here; Unity's Dispose aborts a download still running and frees
		/// its data.
		/// </summary>
		public void Dispose()
		{
		}

		// WWW.EscapeURL: UTF-8 の % 表記、空白は '+'
		public static string EscapeURL(string s)
		{
			return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+");
		}

		// 記録 (Caching) にあれば取りに行かない。取れたら url の名前と version を記録する
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			bool cached = Caching.IsVersionCached(url, version);
			var www = new WWW(url, cached);
			if (!cached && www.m_Error == null) Caching.Record(url, version);
			return www;
		}

		// Caching とアセットバンドルの名前: URL の最後の部分から ? と # 以降と拡張子を除いたもの
		internal static string BundleName(string url)
		{
			string s = url ?? "";
			int q = s.IndexOfAny(new[] { '?', '#' });
			if (q >= 0) s = s.Substring(0, q);
			s = s.Substring(s.LastIndexOf('/') + 1);
			int dot = s.IndexOf('.');
			return dot > 0 ? s.Substring(0, dot) : s;
		}

		void Fetch(byte[] postData, Dictionary<string, string> headers)
		{
			if (m_Url != null && m_Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
				ReadFile();
				return;
			}
			try {
				var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, m_Url);
				if (postData != null) request.Content = new ByteArrayContent(postData);
				if (headers != null)
					foreach (var kv in headers) {
						if (kv.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) || kv.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) {
							if (request.Content == null) request.Content = new ByteArrayContent(new byte[0]);
							request.Content.Headers.Remove(kv.Key);
							request.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
						} else {
							request.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
						}
					}
				using (HttpResponseMessage response = s_Client.Send(request)) {
					var body = new MemoryStream();
					using (Stream stream = response.Content.ReadAsStream()) stream.CopyTo(body);
					m_Bytes = body.ToArray();
					int code = (int)response.StatusCode;
					string reason = string.IsNullOrEmpty(response.ReasonPhrase) ? response.StatusCode.ToString() : response.ReasonPhrase;
					m_Headers["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + code + " " + reason;
					foreach (var h in response.Headers.Concat(response.Content.Headers))
						m_Headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					if (code >= 400) m_Error = code + " " + reason;
				}
			} catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException || e is IOException || e is UriFormatException) {
				m_Error = e.Message;
			}
		}

		void ReadFile()
		{
			string path;
			try {
				path = new Uri(m_Url).LocalPath;
			} catch (UriFormatException e) {
				m_Error = e.Message;
				return;
			}
			if (!File.Exists(path)) {
				m_Error = "Couldn't open file " + path;
				return;
			}
			m_Bytes = File.ReadAllBytes(path);
		}
	}
}
