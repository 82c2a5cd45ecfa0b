// MiniJSON のスタンドイン: Json.Deserialize / Serialize。読み書きは System.Text.Json に任せる。
// 読んだ値は Dictionary<string,object>、List<object>、long、double、string、bool、null
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		// 正しくない JSON には null を返す
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try {
				// MiniJSON と同じく最初の値だけを読み、後ろは見ない
				var reader = new Utf8JsonReader(Encoding.UTF8.GetBytes(json));
				using (JsonDocument doc = JsonDocument.ParseValue(ref reader)) return ToObject(doc.RootElement);
			} catch (JsonException) {
				return null;
			}
		}

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				var dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = ToObject(p.Value);
				return dict;
			case JsonValueKind.Array:
				var list = new List<object>();
				foreach (JsonElement x in e.EnumerateArray()) list.Add(ToObject(x));
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				long l;
				if (e.TryGetInt64(out l)) return l;
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			var stream = new MemoryStream();
			using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				Write(w, obj);
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		/// <summary>
		/// An enum is written as its number here, where MiniJSON writes its name as a string. A
		/// float is widened to double, so 0.1f comes out as 0.10000000149011612 instead of
		/// MiniJSON's 0.1.
		/// </summary>
		static void Write(Utf8JsonWriter w, object v)
		{
			if (v == null) w.WriteNullValue();
			else if (v is string s) w.WriteStringValue(s);
			else if (v is bool b) w.WriteBooleanValue(b);
			else if (v is IDictionary d) {
				w.WriteStartObject();
				foreach (DictionaryEntry kv in d) {
					w.WritePropertyName(kv.Key.ToString());
					Write(w, kv.Value);
				}
				w.WriteEndObject();
			} else if (v is IEnumerable list) {
				w.WriteStartArray();
				foreach (object x in list) Write(w, x);
				w.WriteEndArray();
			} else if (v is float || v is double || v is decimal) w.WriteNumberValue(System.Convert.ToDouble(v));
			else if (v is char c) w.WriteStringValue(c.ToString());
			else if (v is System.Enum) w.WriteNumberValue(System.Convert.ToInt64(v));
			else if (v is System.IConvertible) w.WriteNumberValue(System.Convert.ToInt64(v));
			else w.WriteStringValue(v.ToString());
		}
	}
}
