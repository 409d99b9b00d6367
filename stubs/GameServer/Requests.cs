// Game server stand-in: one answer per NetRequest name, the keys the client's reply handler reads, from the one player.
using System;
using System.Collections.Generic;

namespace GameServer
{
public static class Requests
{
	const int OK_Create = 213;
	const long CashItTp = 1;
	const int GuildInvitePost = 100, GuildOutPost = 101;

	static Dictionary<string, object> D(params object[] kv)
	{
		Dictionary<string, object> d = new Dictionary<string, object>();
		for (int i = 0; i + 1 < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
		return d;
	}
	static Dictionary<string, object> Rows(List<object> rows) { return D("Data", rows); }

	public static Dictionary<string, object> Handle(Server server, string name, Dictionary<string, object> f)
	{
		Player p = server.player;
		Dictionary<string, object> info = p.Info;
		string now = Player.Time(DateTime.Now);
		switch (name)
		{
			// boot
			case "GetVersion":
				return D("Version", p.State["Version"], "MktUrl", string.Empty, "CDN", server.BaseUrl + "/CDN/");
			case "GetNotice":
				return D("NoticeCnt", p.List("Notices").Count, "NoticeLst", p.List("Notices"), "CP_ON", 1);
			case "GetReferenceDB":
				return D("TableId", Player.Num(f, "TableId"), "Value", p.Table((int)Player.Num(f, "TableId")));
			case "GetServerTime":
				return D("ServerTime", now);
			case "HeartBeat":
				return D();
			// sign-in and the new player
			case "ChkPlatForm":
				return D("uid", "PV" + p.UserID, "key", Player.Str(f, "Code"), "user_type", 1, "access_token", Guid.NewGuid().ToString("N"));
			case "SetMemberLogin":
			case "SetMemLogin":
			{
				// a player this server doesn't know yet is created here (NetErr.OK_Create)
				int result = p.Joined ? 0 : OK_Create;
				p.Joined = true;
				p.SessionID = Guid.NewGuid().ToString("N");
				return D("ResultCode", result, "UserID", p.UserID, "SessionID", p.SessionID);
			}
			case "SetMemberJoin":
			case "SetMemJoin":
				info["NkNm"] = Player.Str(f, "NickName");
				p.Joined = true;
				return D("ResultCode", 0, "UserID", p.UserID);
			case "SetMemberRecomm":
				return D("ResultCode", Player.Str(f, "RecmNkNm") == Player.Str(info, "NkNm") ? 107 : 205);
			case "SetCharacter":
			{
				int slot = p.NextId("Units", "MonSlotIdx");
				int table = (int)Player.Num(f, "MonIdx");
				p.List("Units").Add(NewUnit(slot, table));
				if (!p.List("MonLst").Contains((long)table)) p.List("MonLst").Add((long)table);
				Dictionary<string, object> party = (Dictionary<string, object>)p.List("Parties")[0];
				party["Mon1Idx"] = (long)slot;
				return D("ResultCode", 0);
			}
			// the player's lists loaded after sign-in
			case "GetArtLst":
				return D("ArtLst", Rows(p.List("Arts")));
			case "GetMonLst":
				return D("MonLst", p.List("Units"));
			case "GetUserInfo":
			{
				info["SwBellatime"] = now;
				info["ActPwatime"] = now;
				Dictionary<string, object> parties = new Dictionary<string, object>();
				foreach (object o in p.List("Parties")) parties[Player.Num((Dictionary<string, object>)o, "MonPtIdx").ToString()] = o;
				return D("UserInfo", info, "PartyLst", parties, "MonLst", p.List("MonLst"), "RwdMonLst", p.List("RwdMonLst"),
					"EventShop", 0, "NewUserRwd", p.State["NewUserRwd"], "RwdMsnLst", p.List("RwdMsnLst"));
			}
			case "FrnLst":
				return D("FrnLst", Rows(p.List("Friends")));
			case "IvtFrnLst":
				return D("IvtLst", Rows(p.List("FriendInvites")));
			case "IvtGameLst":
				return D("IvtGameLst", Rows(new List<object>()));
			case "GetMsnLst":
			{
				List<object> list = new List<object>();
				long kind = Player.Num(f, "MsnTp");
				foreach (object o in p.List("Missions"))
					if (Player.Num((Dictionary<string, object>)o, "MsnTp") == kind) list.Add(o);
				return D("ResultCode", 0, "MsnLst", list);
			}
			case "GetMonBookLst":
				return D("MonBkLst", p.List("MonBkLst"));
			case "GetPostLst":
				return D("PostLst", Posts(p));
			// mail
			case "GetPostRecv":
			{
				Dictionary<string, object> post = p.FindIn("Posts", "GbPstIdx", Player.Num(f, "GbPstIdx"));
				List<object> goods = new List<object>();
				if (post != null)
				{
					p.List("Posts").Remove(post);
					long tp = Player.Num(post, "ItTp");
					p.AddGoods(tp, Player.Num(post, "ItNum"));
					goods.Add(new List<object> { tp, p.Goods(tp) });
				}
				return D("ResultCode", 0, "GoodLst", Rows(goods));
			}
			case "GetPostRecvAll":
				foreach (object o in p.List("Posts").ToArray())
				{
					Dictionary<string, object> post = (Dictionary<string, object>)o;
					long kind = Player.Num(post, "PstPasIdx");
					if (kind == GuildInvitePost || kind == GuildOutPost) continue;
					p.AddGoods(Player.Num(post, "ItTp"), Player.Num(post, "ItNum"));
					p.List("Posts").Remove(post);
				}
				return D("ResultCode", 0);
			// options
			case "SetUserInfo":
				info["PFlg"] = (Player.Num(f, "SPushFlg") != 0 ? 1 : 0) | (Player.Num(f, "UserURLFlg") != 0 ? 4 : 0) | (Player.Num(f, "APushFlg") != 0 ? 8 : 0) | (Player.Num(f, "KakaoMsgFlg") != 0 ? 0x20 : 0);
				return D("ResultCode", 0);
			case "GetBanner":
				return D("ResultCode", 0, "BannerCnt", 0, "BannerLst", new List<object>());
			// heroes
			case "SetParties":
				info["MonPtIdx"] = Player.Num(f, "ChMonPtIdx");
				for (int i = 0; i < 3; i++)
				{
					List<object> set = f.ContainsKey("MonPtIdx" + (i + 1)) ? f["MonPtIdx" + (i + 1)] as List<object> : null;
					if (set == null) continue;
					Dictionary<string, object> party = (Dictionary<string, object>)p.List("Parties")[i];
					party["PtMemIdx"] = set[0];
					for (int m = 1; m < set.Count && m <= 5; m++) party["Mon" + m + "Idx"] = set[m];
				}
				return D("ResultCode", 0);
			case "MonSft":
			{
				Dictionary<string, object> unit = p.FindIn("Units", "MonSlotIdx", Player.Num(f, "MonSlotIdx"));
				if (unit != null) unit["EctSellFlg"] = Player.Num(f, "EctSellFlg");
				return D("ResultCode", 0);
			}
			case "ExtBag":
			{
				bool units = Player.Num(f, "Item") == 1;
				string slots = units ? "MonMaxNum" : "ArtAdNum";
				long price = Math.Min(99, ((units ? Player.Num(info, slots) - 20 : Player.Num(info, slots)) / 5 + 1) * 3);
				info[slots] = Player.Num(info, slots) + 5;
				p.AddGoods(CashItTp, -price);
				return D("ResultCode", 0, "ItTp", CashItTp, "ItNum", p.Goods(CashItTp));
			}
			// items
			case "ChgMonArtLst":
			{
				List<object> slots = f.ContainsKey("ArtSlotLst") ? f["ArtSlotLst"] as List<object> : null;
				List<object> arts = f.ContainsKey("ArtLst") ? f["ArtLst"] as List<object> : null;
				List<object> rows = new List<object>();
				for (int i = 0; slots != null && arts != null && i < slots.Count && i < arts.Count; i++) rows.Add(new List<object> { slots[i], arts[i] });
				Dictionary<string, object> unit = p.FindIn("Units", "MonSlotIdx", Player.Num(f, "MonSlotIdx"));
				if (unit != null) unit["ArtLst"] = rows;
				return D("ResultCode", 0, "ArtLst", Rows(rows));
			}
			// missions
			case "GetMissionReward":
			{
				Dictionary<string, object> m = p.FindIn("Missions", "MsnIdx", Player.Num(f, "MsnIdx"));
				if (m != null) m["Complete"] = 1L;
				foreach (object o in p.Table(12))
				{
					List<object> row = (List<object>)o;
					if (Convert.ToInt64(row[0]) == Player.Num(f, "MsnIdx")) p.AddGoods(Convert.ToInt64(row[2]), Convert.ToInt64(row[3]));
				}
				return D("ResultCode", 0, "PstFlg", 0, "GoBell", info["GoBell"], "SwBell", info["SwBell"], "Gold", info["Gold"], "ActPw", info["ActPw"],
					"SvBell", info["SvBell"], "MonTk", info["MonTk"], "BlkCo", info["BlkCo"]);
			}
			// stages
			case "Adv":
				return D("ResultCode", 0, "ComStgLst", Rows(p.List("StageStars")));
			case "GetDgnLst":
				return D("ResultCode", 0, "BoDgnTk", info["BoDgnTk"], "ComStgLst", Rows(new List<object>()));
			// shop
			case "MonBuyLst":
				return D("ResultCode", 0, "Event_Etime", Player.Time(DateTime.Now.AddDays(1)), "MonBuyLst", Rows(new List<object>()));
			// friends, guild, ranking: this server has one player, so the other players' lists are empty
			case "RecmFrnLst":
				return D("RecmFrnLst", Rows(new List<object>()));
			case "DelFrn":
				p.List("Friends").RemoveAll(o => o is List<object> && Convert.ToInt64(((List<object>)o)[0]) == Player.Num(f, "FrnIdx"));
				return D("Status", 0);
			case "IvtFrnRps":
				p.List("FriendInvites").RemoveAll(o => o is List<object> && Convert.ToInt64(((List<object>)o)[0]) == Player.Num(f, "FrnID"));
				return D("Status", 0);
			case "Enter":
				return D("ResultCode", 0, "ScvWin", 0, "RrtFlg", 0, "WinFlg", 0, "RkSsn", D("FinSec", 86400), "RkGr", string.Empty, "UserInfo", Rows(new List<object>()));
			case "GetGudLst":
				return D("GudLst", new List<object>());
			case "MonFPRkLst":
			case "RnRkLst":
				return D("UpTm", Player.Time(DateTime.Now.AddMinutes(10)), "MyRank", 0, "MonFPRkLst", Rows(new List<object>()));
			default:
				return D();
		}
	}

	static Dictionary<string, object> NewUnit(int slot, int table)
	{
		return D("MonSlotIdx", (long)slot, "MonIdx", (long)table, "MonLv", 1L, "MonExp", 0L, "SkLv", 1L, "MonRefCnt", 0L, "BrkLmtCnt", 0L, "AdMonRefR", 0L, "EctSellFlg", 0L, "GetFlg", 0L);
	}

	static List<object> Posts(Player p)
	{
		foreach (object o in p.List("Posts"))
		{
			Dictionary<string, object> post = (Dictionary<string, object>)o;
			if (Player.Str(post, "ctime").Length == 0) post["ctime"] = Player.Time(DateTime.Now.AddDays(7));
		}
		return p.List("Posts");
	}
}
}
