// Game server stand-in: the one in-memory player and the tables, read from data/ at start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace GameServer
{
public class Player
{
	public readonly Dictionary<string, object> State;
	public readonly Dictionary<int, List<object>> Tables = new Dictionary<int, List<object>>();
	public bool Joined;
	public string SessionID = string.Empty;

	public Player(string dataDir)
	{
		State = (Dictionary<string, object>)Json.ReadFile(Path.Combine(dataDir, "player.json"));
		Joined = Info.ContainsKey("NkNm") && !string.IsNullOrEmpty(Info["NkNm"] as string);
		foreach (string f in Directory.GetFiles(Path.Combine(dataDir, "tables"), "*.json"))
		{
			Match m = Regex.Match(Path.GetFileName(f), @"^(\d+)_");
			if (m.Success) Tables[int.Parse(m.Groups[1].Value)] = (List<object>)Json.ReadFile(f);
		}
	}

	public Dictionary<string, object> Info { get { return Dict("UserInfo"); } }
	public Dictionary<string, object> Dict(string key) { return (Dictionary<string, object>)State[key]; }
	public List<object> List(string key)
	{
		object v;
		if (!State.TryGetValue(key, out v) || v == null) State[key] = v = new List<object>();
		return (List<object>)v;
	}
	public long UserID { get { return Convert.ToInt64(State["UserID"]); } }

	public static string Time(DateTime t) { return t.ToString("yyyy-MM-dd HH:mm:ss"); }
	public static long Num(Dictionary<string, object> d, string key)
	{
		object v;
		if (d == null || !d.TryGetValue(key, out v) || v == null) return 0;
		long n;
		return long.TryParse(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture), out n) ? n : (long)Convert.ToDouble(v);
	}
	public static string Str(Dictionary<string, object> d, string key)
	{
		object v;
		return d != null && d.TryGetValue(key, out v) && v != null ? Convert.ToString(v) : string.Empty;
	}

	public Dictionary<string, object> FindIn(string listKey, string idKey, long id)
	{
		foreach (object o in List(listKey))
		{
			Dictionary<string, object> d = o as Dictionary<string, object>;
			if (d != null && Num(d, idKey) == id) return d;
		}
		return null;
	}

	public int NextId(string listKey, string idKey)
	{
		long max = 0;
		foreach (object o in List(listKey)) max = Math.Max(max, Num(o as Dictionary<string, object>, idKey));
		return (int)max + 1;
	}

	public List<object> Table(int id)
	{
		List<object> rows;
		return Tables.TryGetValue(id, out rows) ? rows : new List<object>();
	}

	public long Goods(long itTp)
	{
		object key;
		return Dict("MoneyKeys").TryGetValue(itTp.ToString(), out key) ? Num(Info, (string)key) : 0;
	}

	// A good (money or ticket) of the kind the client's MoneyType names, added to UserInfo.
	public void AddGoods(long itTp, long num)
	{
		Dictionary<string, object> kinds = Dict("MoneyKeys");
		object key;
		if (!kinds.TryGetValue(itTp.ToString(), out key)) return;
		Info[(string)key] = Num(Info, (string)key) + num;
	}
}
}
