// Stand-in for MiniJSON: Json.Deserialize/Serialize with Dictionary<string,object>, List<object>, long, double, string, bool and null; parsing and writing are System.Text.Json's.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		// Text that is not JSON gives null, which the callers check for.
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json)) return Read(doc.RootElement);
			}
			catch (JsonException) { return null; }
		}
		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> d = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = Read(p.Value);
					return d;
				case JsonValueKind.Array:
					List<object> l = new List<object>();
					foreach (JsonElement x in e.EnumerateArray()) l.Add(Read(x));
					return l;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					long n;
					return e.TryGetInt64(out n) ? n : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
		public static string Serialize(object obj)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					Write(w, obj);
				return System.Text.Encoding.UTF8.GetString(ms.ToArray());
			}
		}
		/// <summary>
		/// Here sbyte, ushort, ulong and decimal are written as quoted strings; MiniJSON writes
		/// them as numbers.
		/// </summary>
		static void Write(Utf8JsonWriter w, object o)
		{
			if (o == null) w.WriteNullValue();
			else if (o is string s) w.WriteStringValue(s);
			else if (o is bool b) w.WriteBooleanValue(b);
			else if (o is IDictionary d)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry e in d) { w.WritePropertyName(e.Key.ToString()); Write(w, e.Value); }
				w.WriteEndObject();
			}
			else if (o is IList l)
			{
				w.WriteStartArray();
				foreach (object x in l) Write(w, x);
				w.WriteEndArray();
			}
			else if (o is float f) w.WriteNumberValue(f);
			else if (o is double db) w.WriteNumberValue(db);
			else if (o is int || o is long || o is short || o is byte || o is uint) w.WriteNumberValue(System.Convert.ToInt64(o));
			else w.WriteStringValue(o.ToString());
		}
	}
}
