// Game server stand-in: JSON to and from plain objects (Dictionary<string,object>, List<object>, long, double, string, bool).
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServer
{
public static class Json
{
	static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
	public static string Write(object value) { return JsonSerializer.Serialize<object>(value, options); }
	public static object Read(string text)
	{
		using (JsonDocument doc = JsonDocument.Parse(text)) return From(doc.RootElement);
	}
	public static object ReadFile(string path) { return Read(File.ReadAllText(path)); }
	static object From(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Dictionary<string, object> d = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = From(p.Value);
				return d;
			case JsonValueKind.Array:
				List<object> l = new List<object>();
				foreach (JsonElement x in e.EnumerateArray()) l.Add(From(x));
				return l;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: long n; return e.TryGetInt64(out n) ? (object)n : e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}
}
}
