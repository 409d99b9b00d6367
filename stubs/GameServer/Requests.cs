// Game server stand-in: one answer per NetRequest name, the keys the client's reply handler reads, from the one player.
using System;
using System.Collections.Generic;

namespace GameServer
{
public static class Requests
{
	const int NotExistUser = 106;
	const long ActPwItTp = 4, BlkCoItTp = 14;
	const long CashItTp = 1, FriendItTp = 5, UnitTicketItTp = 6, SilverTicketItTp = 21;
	const int GuildInvitePost = 100, GuildOutPost = 101;
	const long BossTicketItTp = 17, ContinuePrice = 10, OneMorePrice = 10;
	const int NoUser = 105;
	const long GoldItTp = 3;
	const int NoUnit = 1;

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
				return D("Version", p.State["Version"], "MktUrl", string.Empty, "CDN", server.BaseUrl + "/CDN/", "AD_Key", p.State["AD_Key"], "Tuto_AdKey", p.State["Tuto_AdKey"]);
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
				// a player this server doesn't know yet joins first (NetErr.NotExistUser: the prologue's SetMemberJoin)
				if (!p.Joined) return D("ResultCode", NotExistUser);
				p.SessionID = Guid.NewGuid().ToString("N");
				return D("ResultCode", 0, "UserID", p.UserID, "SessionID", p.SessionID, "Day20Rwd", p.State["Day20Rwd"]);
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
				Dictionary<string, object> user = D("UserInfo", info, "PartyLst", parties, "MonLst", p.List("MonLst"), "RwdMonLst", p.List("RwdMonLst"),
					"EventShop", p.State["EventShop"], "NewUserRwd", p.State["NewUserRwd"], "RwdMsnLst", p.List("RwdMsnLst"));
				// the player's guild, while in one
				Dictionary<string, object> guild = MyGuild(p);
				if (guild != null) user["GudInfo"] = GudInfo(guild);
				return user;
			}
			case "GetEvtShopImg":
				return D("EvtShopImgLst", Rows(p.List("EvtShopImgs")));
			case "FrnLst":
				return D("FrnLst", Rows(p.List("Friends")));
			case "IvtFrnLst":
				return D("IvtLst", Rows(p.List("FriendInvites")));
			case "IvtGameLst":
				return D("IvtGameLst", Rows(p.List("KakaoInvites")));
			case "InviteGame":
			{
				// Kakao friends invited to the game: each kept with its time; the player's invite count goes up by them
				List<object> ids = (List<object>)f["KaKaoLst"];
				foreach (object id in ids) p.List("KakaoInvites").Add(new List<object> { (long)p.List("KakaoInvites").Count + 1, Convert.ToString(id), now });
				info["IvtGame"] = Player.Num(info, "IvtGame") + ids.Count;
				return D("IvtGame", info["IvtGame"]);
			}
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
				return D("ResultCode", 0, "PostLst", Posts(p));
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
			// the item list of a kind (ItTp 128: the rewards of the daily date cards)
			case "GetItLst":
				return D("ItLst", Rows(p.List("ItLst" + Player.Num(f, "ItTp"))));
			case "GetBanner":
			{
				// the lobby's event banners: image (a download of this server) and link
				List<object> banners = new List<object>();
				foreach (object o in p.List("Banners"))
					banners.Add(D("ImgURL", server.BaseUrl + "/CDN/" + Player.Str((Dictionary<string, object>)o, "Img"), "Link", Player.Str((Dictionary<string, object>)o, "Link")));
				return D("ResultCode", 0, "BannerCnt", banners.Count, "BannerLst", banners);
			}
			// a guild-invite post answered (Accept 0 yes, 1 no): the post leaves; yes joins the post's guild (none while in one)
			case "InviteAccept":
			{
				Dictionary<string, object> post = p.FindIn("Posts", "GbPstIdx", Player.Num(f, "GbPstIdx"));
				if (post != null) p.List("Posts").Remove(post);
				if (Player.Num(f, "Accept") != 0) return D("ResultCode", 0, "GudInfo", null);
				if (MyGuild(p) != null) return D("ResultCode", InGuild);
				Dictionary<string, object> g = p.List("Guilds").Find(o => Player.Str((Dictionary<string, object>)o, "GudNm") == Player.Str(post, "GudNm")) as Dictionary<string, object>;
				if (g == null) return D("ResultCode", NoGuild);
				Members(g).Add(NewMember(p, Player.Num(g, "GudIdx")));
				return D("ResultCode", 0, "GudInfo", GudInfo(g));
			}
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
			case "BuyMonExp":
			{
				// exp bought for a unit with cash: the price the client shows is paid, a fixed amount of exp added, the level the exp table gives
				Dictionary<string, object> unit = p.FindIn("Units", "MonSlotIdx", Player.Num(f, "MonSlotIdx"));
				const long price = 30, bought = 250;
				p.AddGoods(CashItTp, -price);
				unit["MonExp"] = Player.Num(unit, "MonExp") + bought;
				long gift = MaxLevelGift(p, unit, LevelOf(p, Player.Num(unit, "MonIdx"), Player.Num(unit, "MonExp")));
				return D("ResultCode", 0, "GoBell", Player.Num(info, "GoBell") - gift, "MonLv", unit["MonLv"], "MonExp", unit["MonExp"], "AdGoBell", gift, "AdMonExp", bought);
			}
			case "MonExpUp":
			{
				// exp for a unit from material units: the materials used up, the exp and price their stars give (star table) added and paid
				Dictionary<string, object> unit = p.FindIn("Units", "MonSlotIdx", Player.Num(f, "MonSlotIdx"));
				foreach (object id in (List<object>)f["MtrMonSlotLst"])
				{
					Dictionary<string, object> mat = p.FindIn("Units", "MonSlotIdx", Convert.ToInt64(id));
					List<object> star = TableRow(p, 5, Star(p, Player.Num(mat, "MonIdx")));
					unit["MonExp"] = Player.Num(unit, "MonExp") + Convert.ToInt64(star[9]);
					p.AddGoods(GoldItTp, -Convert.ToInt64(star[10]));
					p.List("Units").Remove(mat);
				}
				long gift = MaxLevelGift(p, unit, LevelOf(p, Player.Num(unit, "MonIdx"), Player.Num(unit, "MonExp")));
				return D("ResultCode", 0, "GoBell", Player.Num(info, "GoBell") - gift, "Gold", info["Gold"], "AdGoBell", gift, "MonLv", unit["MonLv"], "MonExp", unit["MonExp"], "DbFlg", 0);
			}
			case "MonRef":
			{
				// enchant: the material unit is used up, the price paid (the group's sell price x 0.3 a step, as the client shows it)
				// and the unit's enchant count goes up (this stand-in's enchants succeed)
				Dictionary<string, object> unit = p.FindIn("Units", "MonSlotIdx", Player.Num(f, "MonSlotIdx"));
				p.List("Units").Remove(p.FindIn("Units", "MonSlotIdx", Player.Num(f, "RefMtrMonSlotIdx")));
				p.AddGoods(GoldItTp, -(long)(SellPrice(p, Player.Num(unit, "MonIdx")) * ((Player.Num(unit, "MonRefCnt") + 1) * 0.3f)));
				unit["MonRefCnt"] = Player.Num(unit, "MonRefCnt") + 1;
				return D("ResultCode", 0, "ItNum", info["Gold"], "RefFlg", 1, "AdMonRefR", unit["AdMonRefR"], "ArtLst", Rows(new List<object>()));
			}
			case "BrkLmt":
			{
				// break limit: the material unit is used up, the price paid (the group's sell price a step) and the unit's break-limit count goes up
				Dictionary<string, object> unit = p.FindIn("Units", "MonSlotIdx", Player.Num(f, "MonSlotIdx"));
				p.List("Units").Remove(p.FindIn("Units", "MonSlotIdx", Player.Num(f, "MtrMonSlotIdx")));
				p.AddGoods(GoldItTp, -SellPrice(p, Player.Num(unit, "MonIdx")) * (Player.Num(unit, "BrkLmtCnt") + 1));
				unit["BrkLmtCnt"] = Player.Num(unit, "BrkLmtCnt") + 1;
				return D("ResultCode", 0, "Gold", info["Gold"], "BrkLmtCnt", unit["BrkLmtCnt"], "ArtLst", Rows(new List<object>()));
			}
			case "MonSft":
			{
				Dictionary<string, object> unit = p.FindIn("Units", "MonSlotIdx", Player.Num(f, "MonSlotIdx"));
				if (unit != null) unit["EctSellFlg"] = Player.Num(f, "EctSellFlg");
				return D("ResultCode", 0);
			}
			// hero growth: skill up, merge, evolution (priced from the tables as the client shows them), book rewards
			case "MonSkLvUp":
			{
				Dictionary<string, object> unit = p.FindIn("Units", "MonSlotIdx", Player.Num(f, "MonSlotIdx"));
				if (unit == null) return D("ResultCode", NoUnit);
				long sk = Player.Num(unit, "SkLv");
				p.AddGoods(GoldItTp, -Convert.ToInt64(((List<object>)p.Table(8)[(int)sk])[(int)Star(p, Player.Num(unit, "MonIdx"))]));
				unit["SkLv"] = sk + 1;
				return D("ResultCode", 0, "Gold", info["Gold"]);
			}
			case "MonSnts":
			{
				// the three units go; one unit of the lowest star above theirs (else of theirs) comes
				List<object> slots = f["MonSlotLst"] as List<object>;
				long star = 0, price = 0;
				foreach (object s in slots)
				{
					Dictionary<string, object> unit = p.FindIn("Units", "MonSlotIdx", Convert.ToInt64(s));
					if (unit == null) return D("ResultCode", NoUnit);
					star = Star(p, Player.Num(unit, "MonIdx"));
					price += SellPrice(p, Player.Num(unit, "MonIdx"));
				}
				long made = 0, madeStar = long.MaxValue;
				foreach (object o in p.Table(2))
				{
					List<object> row = (List<object>)o;
					long id = Convert.ToInt64(row[0]), st = Convert.ToInt64(row[5]);
					if ((id >> 11) == 0 && st > star && st < madeStar) { made = id; madeStar = st; }
				}
				if (made == 0) made = Convert.ToInt64(((List<object>)p.Table(2).Find(o => Convert.ToInt64(((List<object>)o)[5]) == star))[0]);
				foreach (object s in slots) p.List("Units").Remove(p.FindIn("Units", "MonSlotIdx", Convert.ToInt64(s)));
				p.AddGoods(GoldItTp, -price);
				int slot = p.NextId("Units", "MonSlotIdx");
				p.List("Units").Add(NewUnit(slot, (int)made));
				if (!p.List("MonLst").Contains(made)) p.List("MonLst").Add(made);
				return D("ResultCode", 0, "Gold", info["Gold"], "MonSlotIdx", slot, "MonIdx", made, "ArtLst", Rows(new List<object>()));
			}
			case "MonEv":
			{
				// the unit becomes its table's evolution; the star's evolution rows name the units used up (one of each, not in a party)
				Dictionary<string, object> unit = p.FindIn("Units", "MonSlotIdx", Player.Num(f, "MonSlotIdx"));
				if (unit == null) return D("ResultCode", NoUnit);
				List<object> row = UnitRow(p, Player.Num(unit, "MonIdx")), starRow = TableRow(p, 5, Convert.ToInt64(row[5])), used = new List<object>();
				for (int i = 3; i < 8; i++)
				{
					if (Convert.ToInt64(starRow[i]) <= 0) continue;
					long need = Convert.ToInt64(TableRow(p, 15, Convert.ToInt64(starRow[i]))[Convert.ToInt32(row[6])]);
					Dictionary<string, object> m = p.List("Units").Find(o => Player.Num((Dictionary<string, object>)o, "MonIdx") == need && o != unit
						&& !used.Contains(Player.Num((Dictionary<string, object>)o, "MonSlotIdx")) && !InParty(p, Player.Num((Dictionary<string, object>)o, "MonSlotIdx"))) as Dictionary<string, object>;
					if (m == null) return D("ResultCode", NoUnit);
					used.Add(Player.Num(m, "MonSlotIdx"));
				}
				foreach (object s in used) p.List("Units").Remove(p.FindIn("Units", "MonSlotIdx", (long)s));
				p.AddGoods(GoldItTp, -Convert.ToInt64(starRow[2]));
				long next = Convert.ToInt64(row[14]);
				unit["MonIdx"] = next; unit["MonLv"] = 1L; unit["MonExp"] = 0L;
				if (!p.List("MonLst").Contains(next)) p.List("MonLst").Add(next);
				return D("ResultCode", 0, "ItTp", GoldItTp, "ItNum", info["Gold"], "MonIdx", next, "MonLv", 1, "MonExp", 0, "MtrMonLst", used);
			}
			case "GetMonBookReward":
			{
				List<object> set = TableRow(p, 13, Player.Num(f, "MonBkIdx"));
				if (set == null || p.List("MonBkLst").Contains(Player.Num(f, "MonBkIdx"))) return D("ResultCode", NoUnit);
				p.List("MonBkLst").Add(Player.Num(f, "MonBkIdx"));
				p.AddGoods(Convert.ToInt64(set[6]), Convert.ToInt64(set[7]));
				return D("ResultCode", 0);
			}
			case "ChgMonBkIdx":
				info["MonBkIdx"] = Player.Num(f, "MonBkIdx");
				return D("ResultCode", 0);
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
				// the unit's six slots as sent (ArtSlotLst: a bag art's idx, 0 for one it wears; ArtLst: table ids): bag arts move onto
				// the unit, worn arts not kept go back to the bag under their idx, listed in the answer as (idx, table id)
				List<object> idxs = (List<object>)f["ArtSlotLst"], tables = (List<object>)f["ArtLst"];
				Dictionary<string, object> unit = p.FindIn("Units", "MonSlotIdx", Player.Num(f, "MonSlotIdx"));
				List<object> worn = unit.ContainsKey("ArtLst") ? new List<object>((List<object>)unit["ArtLst"]) : new List<object>(), wearing = new List<object>();
				for (int i = 0; i < 6 && i < idxs.Count; i++)
				{
					long idx = Convert.ToInt64(idxs[i]), table = Convert.ToInt64(tables[i]);
					object art = idx > 0 ? BagArt(p, idx) : worn.Find(o => Player.Num((Dictionary<string, object>)o, "ArtIdx") == table && table != 0);
					if (art == null) continue;
					if (idx > 0) { p.List("Arts").Remove(art); art = WornArt((List<object>)art); } else worn.Remove(art);
					wearing.Add(art);
				}
				List<object> back = new List<object>();
				foreach (Dictionary<string, object> art in worn)
				{
					p.List("Arts").Add(BagRow(art));
					back.Add(new List<object> { art["ArtSlotIdx"], art["ArtIdx"] });
				}
				unit["ArtLst"] = wearing;
				return D("ResultCode", 0, "ArtLst", Rows(back));
			}
			case "ArtRef":
			{
				// an upgrade of a bag art (MonSlotIdx 0): the price the client shows is paid (sell price x the next level) and the
				// material used up; it succeeds at the chance the client shows (upgrade table: star, next level; the material's star,
				// grade and level), the art's level going up
				List<object> art = BagArt(p, Player.Num(f, "ArtSlotIdx")), mat = BagArt(p, Player.Num(f, "MtrArtSlotIdx"));
				if (art == null || mat == null || art == mat) return D("ResultCode", NoArt);
				long level = Convert.ToInt64(art[4]), price = ArtPrice(p, art) * (level + 1), star = Convert.ToInt64(art[1]) % 16;
				if (p.Goods(GoldItTp) < price) return D("ResultCode", NoGold);
				List<object> rate = p.Table(18).Find(o => Convert.ToInt64(((List<object>)o)[0]) == star && Convert.ToInt64(((List<object>)o)[1]) == level + 1) as List<object>;
				long chance = ((rate == null ? 0 : Convert.ToInt64(rate[2])) + (Convert.ToInt64(mat[1]) % 16 - star) * 800 + Convert.ToInt64(mat[2]) * 200 + Convert.ToInt64(mat[4]) * 100) / 100;
				bool success = Random.Shared.Next(100) < chance;
				p.List("Arts").Remove(mat);
				p.AddGoods(GoldItTp, -price);
				if (success) art[4] = level + 1;
				return D("ResultCode", 0, "ItTp", GoldItTp, "ItNum", p.Goods(GoldItTp), "ArtRefFlg", success ? 1 : 0, "ArtRef", art[4]);
			}
			case "ArtSnts":
			{
				// a composite: the three bag arts go and their sell prices are paid; one art comes, of their kind (raid or not), the first
				// table row of the lowest star above theirs (else of theirs), of their best grade
				List<object> used = new List<object>();
				long price = 0, star = 0, grade = 0;
				foreach (object s in (List<object>)f["ArtSlotLst"])
				{
					List<object> art = BagArt(p, Convert.ToInt64(s));
					if (art == null || used.Contains(art)) return D("ResultCode", NoArt);
					used.Add(art);
					price += ArtPrice(p, art);
					star = Math.Max(star, Convert.ToInt64(art[1]) % 16);
					grade = Math.Max(grade, Convert.ToInt64(art[2]));
				}
				if (p.Goods(GoldItTp) < price) return D("ResultCode", NoGold);
				bool raid = Convert.ToInt64(((List<object>)used[0])[1]) % 32 > 16;
				long made = 0, madeRank = long.MaxValue;
				foreach (object o in p.Table(17))
				{
					long id = Convert.ToInt64(((List<object>)o)[0]), rank = id % 16 > star ? id % 16 : long.MaxValue;
					if ((id % 32 > 16) == raid && id % 16 >= star && (made == 0 || rank < madeRank)) { made = id; madeRank = rank; }
				}
				// made before the used arts go, so its index is past theirs too (the client's bag tells its icons apart by index)
				List<object> row = NewArt(p, made, grade);
				foreach (object art in used) p.List("Arts").Remove(art);
				p.AddGoods(GoldItTp, -price);
				return D("ResultCode", 0, "ItTp", GoldItTp, "ItNum", p.Goods(GoldItTp), "ArtLst", Rows(new List<object> { row }));
			}
			case "SaleItem":
			{
				// a sale (Item 1: units, 2: bag arts; ItemIdx "idx,idx"): each pays 30% of its sell price as the client shows it (a unit's
				// +5% a level of enchant and of break limit); a sold unit's worn arts go back to the bag, listed as ArtLst rows
				bool units = Player.Num(f, "Item") == 1;
				List<object> sold = new List<object>(), back = new List<object>();
				long gold = 0;
				foreach (string s in Player.Str(f, "ItemIdx").Split(','))
				{
					object item = units ? p.FindIn("Units", "MonSlotIdx", Convert.ToInt64(s)) : BagArt(p, Convert.ToInt64(s));
					if (item == null) return D("ResultCode", units ? NoUnit : NoArt);
					sold.Add(item);
					if (!units) { gold += (long)Math.Ceiling(ArtPrice(p, (List<object>)item) * 0.3f); continue; }
					Dictionary<string, object> unit = (Dictionary<string, object>)item;
					float sell = SellPrice(p, Player.Num(unit, "MonIdx"));
					gold += (long)((sell + sell / 20f * Player.Num(unit, "MonRefCnt") + sell / 20f * Player.Num(unit, "BrkLmtCnt")) * 0.30f);
					if (unit.ContainsKey("ArtLst")) foreach (object worn in (List<object>)unit["ArtLst"]) back.Add(BagRow((Dictionary<string, object>)worn));
				}
				foreach (object item in sold) p.List(units ? "Units" : "Arts").Remove(item);
				p.List("Arts").AddRange(back);
				p.AddGoods(GoldItTp, gold);
				return D("ResultCode", 0, "ItTp", GoldItTp, "ItNum", p.Goods(GoldItTp), "ArtLst", Rows(back));
			}
			// missions
			case "GetMissionReward":
			{
				Dictionary<string, object> m = p.FindIn("Missions", "MsnIdx", Player.Num(f, "MsnIdx"));
				if (m != null) m["Complete"] = 1L;
				// the daily date cards (MsnTp 2): as many card rewards as the mission's count go to the mailbox, listed "ItTp_ItNum,..."
				if (m != null && Player.Num(m, "MsnTp") == 2)
				{
					List<string> items = new List<string>();
					foreach (object o in p.List("ItLst128").GetRange(0, (int)Math.Min(Player.Num(m, "ExeCnt"), p.List("ItLst128").Count)))
					{
						List<object> row = (List<object>)o;
						p.List("Posts").Add(D("GbPstIdx", (long)p.NextId("Posts", "GbPstIdx"), "SndNkNm", "GM", "GudNm", string.Empty, "PstPasIdx", 1L, "ItTp", row[0], "ItNum", row[1], "ctime", string.Empty));
						items.Add(row[0] + "_" + row[1]);
					}
					return D("ResultCode", 0, "ItInfoLst", string.Join(",", items));
				}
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
			case "StgStart":
			{
				// the stage's entry cost in the good the player entered with (a boss ticket, or the stage's stamina), and its waves
				long stage = Player.Num(f, "StgIdx"), itTp = Player.Num(f, "ItTp");
				List<object> row = p.Table(11).Find(r => Convert.ToInt64(((List<object>)r)[0]) == stage) as List<object>;
				if (row != null) p.AddGoods(itTp, itTp == BossTicketItTp ? -1 : -(Convert.ToInt64(row[2]) + (stage >> 13 == 0 ? Player.Num(f, "StgMd") - 1 : 0)));
				p.State["PlayStage"] = stage;
				p.State["PlayMode"] = Player.Num(f, "StgMd");
				Dictionary<string, object> waves = p.Dict("StageWaves");
				Dictionary<string, object> bosses = p.Dict("StageBosses");
				return D("ResultCode", 0, "Status", 0, "UserInfo", info, "BossMon", bosses.ContainsKey(stage.ToString()) ? bosses[stage.ToString()] : D("MonIdx", 0), "GoMon", 0,
					"WvLst", Rows(waves.ContainsKey(stage.ToString()) ? (List<object>)waves[stage.ToString()] : new List<object>()));
			}
			case "StgEnd":
			{
				// a cleared stage: the player's progress, its stars (the highest mode it was cleared in), the stage's exp and the level it
				// reaches (USERLV: level, total exp), the gold its waves' monsters dropped (the boss's drops are its cards); the first clear
				// of a normal stage in a mode pays that mode's gold bells (AdGoBell, as the stage's mode list shows them)
				long stage = Player.Num(f, "StgIdx"), mode = Player.Num(p.State, "PlayMode");
				List<object> row = p.Table(11).Find(r => Convert.ToInt64(((List<object>)r)[0]) == stage) as List<object>;
				info["AdGoBell"] = 0L;
				p.State["StageGifts"] = 0L;
				if (Player.Num(f, "StgClr") == 1)
				{
					if (stage >> 13 == 0 && stage > Player.Num(info, "StgIdx")) info["StgIdx"] = stage;
					List<object> stars = p.List("StageStars").Find(o => Convert.ToInt64(((List<object>)o)[0]) == stage) as List<object>;
					if (stage >> 13 == 0 && (stars == null || Convert.ToInt64(stars[1]) < mode)) p.AddGoods(CashItTp, (long)(info["AdGoBell"] = StageModeClearGoBell[mode - 1]));
					if (stars == null) p.List("StageStars").Add(new List<object> { stage, mode });
					else stars[1] = Math.Max(Convert.ToInt64(stars[1]), mode);
					if (row != null) info["UserExp"] = Player.Num(info, "UserExp") + Convert.ToInt64(row[5]);
					foreach (object o in p.Table(9))
						if (Convert.ToInt64(((List<object>)o)[1]) <= Player.Num(info, "UserExp")) info["UserLv"] = Math.Max(Player.Num(info, "UserLv"), Convert.ToInt64(((List<object>)o)[0]));
					object boss;
					long bossIdx = p.Dict("StageBosses").TryGetValue(stage.ToString(), out boss) ? Player.Num((Dictionary<string, object>)boss, "MonIdx") : 0;
					foreach (object o in StageData(p, "StageWaves", stage))
						if (Convert.ToInt64(((List<object>)o)[0]) != bossIdx) p.AddGoods(GoldItTp, Convert.ToInt64(((List<object>)o)[5]));
				}
				p.State.Remove("PlayStage");
				p.State["BossRwds"] = new List<object>();
				if (Player.Num(f, "StgClr") != 1) return D("ResultCode", 0, "UserInfo", info);
				// the party's heroes get the stage's exp and the level the exp table gives: a row each (slot, table id, exp, level, three
				// exp bonus flags, the max-level gift)
				List<object> heroes = new List<object>();
				Dictionary<string, object> party = p.FindIn("Parties", "MonPtIdx", Player.Num(f, "MonPtIdx"));
				for (int m = 1; m <= 5 && row != null; m++)
				{
					Dictionary<string, object> unit = p.FindIn("Units", "MonSlotIdx", Player.Num(party, "Mon" + m + "Idx"));
					if (unit == null) continue;
					unit["MonExp"] = Player.Num(unit, "MonExp") + Convert.ToInt64(row[5]);
					long gift = MaxLevelGift(p, unit, LevelOf(p, Player.Num(unit, "MonIdx"), Player.Num(unit, "MonExp")));
					p.State["StageGifts"] = Player.Num(p.State, "StageGifts") + gift;
					heroes.Add(new List<object> { unit["MonSlotIdx"], unit["MonIdx"], unit["MonExp"], unit["MonLv"], 0L, 0L, 0L, gift });
				}
				// a cleared stage's dropped heroes and items (data), and a boss stage's card: the first of its boss drops, paid at ComStgRwd
				Dictionary<string, object> end = D("ResultCode", 0, "UserInfo", LessGifts(p, info), "MonLst", Rows(heroes), "DrMonLst", Rows(DropUnits(p, StageData(p, "StageUnitDrops", stage))),
					"DrArtLst", Rows(DropArts(p, StageData(p, "StageArtDrops", stage))));
				if (StageData(p, "BossDrops", stage).Count > 0) p.List("BossRwds").Add(end["BossDr"] = new Dictionary<string, object>((Dictionary<string, object>)StageData(p, "BossDrops", stage)[0]));
				return end;
			}
			case "StgCtn":
				p.AddGoods(CashItTp, -ContinuePrice);
				return D("ResultCode", 0, "GoBell", info["GoBell"]);
			case "ComStgRwd":
			{
				// the boss cards the player kept, times the dice's multiple: gold, or heroes listed as dropped
				List<object> heroes = new List<object>();
				foreach (Dictionary<string, object> card in p.List("BossRwds"))
				{
					long mul = card.ContainsKey("Mul") ? Player.Num(card, "Mul") : 1;
					info["Gold"] = Player.Num(info, "Gold") + Player.Num(card, "DrGo") * mul;
					foreach (string key in new[] { "DrMonIdx", "DrMonMtrIdx" })
						for (long i = 0; Player.Num(card, key) > 0 && i < mul; i++) heroes.Add(card[key]);
				}
				p.State.Remove("BossRwds");
				Dictionary<string, object> shown = LessGifts(p, info);
				p.State.Remove("StageGifts");
				return D("ResultCode", 0, "UserInfo", shown, "DrMonLst", Rows(DropUnits(p, heroes)));
			}
			case "RdCho":
			{
				// the dice: the next colour of the server's draw list; the last boss card doubles on the player's colour, else is lost
				List<object> draws = p.List("RdChoDraws"), cards = p.List("BossRwds");
				string drawn = Convert.ToString(draws[0]);
				draws.RemoveAt(0);
				info["RdChoList"] = drawn + "_" + Player.Str(info, "RdChoList");
				Dictionary<string, object> card = (Dictionary<string, object>)cards[cards.Count - 1];
				bool win = Player.Str(f, "BlueORRead") == drawn;
				card["Mul"] = win ? (card.ContainsKey("Mul") ? Player.Num(card, "Mul") : 1) * 2 : 0;
				return D("ResultCode", 0, "UserInfo", info, "BossMon", D("DrGo", win ? Player.Num(card, "DrGo") : 0, "DrArt", "0",
					"DrMonIdx", (win ? Player.Num(card, "DrMonIdx") : 0).ToString(), "DrMonMtrIdx", (win ? Player.Num(card, "DrMonMtrIdx") : 0).ToString()));
			}
			case "OneMoreRwd":
			{
				// one more boss card for cash: the stage's next boss drop, paid with the others at ComStgRwd
				p.AddGoods(CashItTp, -OneMorePrice);
				List<object> cards = p.List("BossRwds");
				Dictionary<string, object> card = new Dictionary<string, object>((Dictionary<string, object>)StageData(p, "BossDrops", Player.Num(f, "StgIdx"))[cards.Count]);
				cards.Add(card);
				return D("ResultCode", 0, "UserInfo", info, "BossDr", card);
			}
			case "GetDgnLst":
				return D("ResultCode", 0, "BoDgnTk", info["BoDgnTk"], "ComStgLst", Rows(p.List("Dungeons")));
			// shop
			case "DrawItem":
			{
				// a draw: the price in the kind paid (a ticket 1, else 30), a hero from the server's draw list
				long tp = Player.Num(f, "ItTp");
				p.AddGoods(tp, tp == SilverTicketItTp || tp == UnitTicketItTp ? -1 : -30);
				List<object> pool = p.List("DrawMons");
				int slot = p.NextId("Units", "MonSlotIdx");
				long table = Convert.ToInt64(pool[slot % pool.Count]);
				Dictionary<string, object> unit = NewUnit(slot, (int)table);
				p.List("Units").Add(unit);
				if (!p.List("MonLst").Contains(table)) p.List("MonLst").Add(table);
				return D("ResultCode", 0, "ItTp", tp, "ItNum", p.Goods(tp), "DwMonCnt", info["DwMonCnt"], "GetItem", unit);
			}
			case "Draw10Mon":
			{
				// the premium draw: 300 cash for 11 heroes from the draw list (MonLst rows: slot, table id, level, skill level)
				p.AddGoods(CashItTp, -300);
				List<object> pool = p.List("DrawMons"), rows = new List<object>();
				for (int i = 0; i < 11; i++)
				{
					int slot = p.NextId("Units", "MonSlotIdx");
					long table = Convert.ToInt64(pool[slot % pool.Count]);
					p.List("Units").Add(NewUnit(slot, (int)table));
					if (!p.List("MonLst").Contains(table)) p.List("MonLst").Add(table);
					rows.Add(new List<object> { (long)slot, table, 1L, 1L });
				}
				return D("ResultCode", 0, "GoBell", info["GoBell"], "DwMonCnt", info["DwMonCnt"], "MonLst", Rows(rows));
			}
			case "BuyItem":
			{
				// a shop row (SHOP table: Index, type, num, Cash, GoldBell, BaseCount, BonusCount, Count, ...): its GoldBell paid, its Count of its type given
				List<object> row = p.Table(10).Find(o => Convert.ToInt64(((List<object>)o)[0]) == Player.Num(f, "ItTp_ItIdx")) as List<object>;
				if (row == null) return D("ResultCode", 1);
				long type = Convert.ToInt64(row[1]), count = Convert.ToInt64(row[7]);
				p.AddGoods(CashItTp, -Convert.ToInt64(row[4]));
				p.AddGoods(type, count);
				return D("ResultCode", 0, "ItTp", type, "Charge", count, "GoBell", info["GoBell"], "SwBell", info["SwBell"], "Gold", info["Gold"], "ActPw", info["ActPw"],
					"MonTk", info["MonTk"], "ArtTk", info["ArtTk"], "BlkCo", info["BlkCo"]);
			}
			case "BuySwBell":
			{
				// stamina bought for 10 cash (the client's price): filled to the level's most (USERLV: level, exp, most stamina, ...)
				List<object> lv = p.Table(9).Find(o => Convert.ToInt64(((List<object>)o)[0]) == Player.Num(info, "UserLv")) as List<object>;
				p.AddGoods(CashItTp, -10);
				info["SwBell"] = Math.Max(Player.Num(info, "SwBell"), Convert.ToInt64(lv[2]));
				return D("ResultCode", 0, "GoBell", info["GoBell"], "SwBell", info["SwBell"]);
			}
			case "MonBuyLst":
				return D("ResultCode", 0, "Event_Etime", Player.Time(DateTime.Now.AddDays(1)), "MonBuyLst", Rows(p.List("MonBuyLst")));
			case "MonBuy":
			{
				// a hero of the sale list (MonIdx, Gold, GoBell, SwBell, BlkCo prices) for its price in the kind paid
				long tp = Player.Num(f, "ItTp"), table = Player.Num(f, "MonIdx");
				List<object> row = p.List("MonBuyLst").Find(o => Convert.ToInt64(((List<object>)o)[0]) == table) as List<object>;
				if (row == null) return D("ResultCode", 1);
				int column = tp == BlkCoItTp ? 4 : tp == CashItTp ? 2 : tp == FriendItTp ? 3 : 1;
				p.AddGoods(tp, -Convert.ToInt64(row[column]));
				Dictionary<string, object> unit = NewUnit(p.NextId("Units", "MonSlotIdx"), (int)table);
				p.List("Units").Add(unit);
				if (!p.List("MonLst").Contains(table)) p.List("MonLst").Add(table);
				return D("ResultCode", 0, "ItTp", tp, "ItNum", p.Goods(tp), "GetItem", unit);
			}
			// friends, guild, ranking: this server has one player, so the other players' lists are empty
			case "RecmFrnLst":
			{
				// the other players (data rows) who are not friends yet nor have asked to be or been asked: [FrnID, NkNm, FrnLv, MonIdx, MonLv, SkLv, MonFP]
				List<object> rows = new List<object>();
				foreach (object o in p.List("Players"))
				{
					Dictionary<string, object> u = (Dictionary<string, object>)o;
					bool asked = p.List("FriendInvites").Exists(i => Convert.ToInt64(((List<object>)i)[0]) == Player.Num(u, "UserID"))
						|| p.List("SentInvites").Contains(Player.Num(u, "UserID"));
					if (FriendRow(p, Player.Num(u, "UserID")) == null && !asked) rows.Add(PlayerRow(u));
				}
				return D("RecmFrnLst", Rows(rows));
			}
			case "FrnSearch":
			{
				Dictionary<string, object> u = p.List("Players").Find(o => Player.Str((Dictionary<string, object>)o, "NkNm") == Player.Str(f, "NkNm")) as Dictionary<string, object>;
				if (u == null) return D("Status", NoUser);
				return D("Status", 0, "FrnID", u["UserID"], "FrnNkNm", u["NkNm"], "FrnLv", u["UserLv"], "MonIdx", u["MonIdx"], "MonLv", u["MonLv"], "SkLv", u["SkLv"], "MonFP", u["MonFP"]);
			}
			case "IvtFrnMem":
			{
				// a friend request to a player by id (FrnID), or to a Kakao friend who plays (KaKaoID, "0" when by id): the
				// request is kept under that id; one to a Kakao friend may be followed by a Kakao message (KaKaoMsgFlg)
				string kakao = Player.Str(f, "KaKaoID");
				bool byKakao = kakao.Length > 0 && kakao != "0";
				p.List("SentInvites").Add(byKakao ? (object)kakao : Player.Num(f, "FrnID"));
				return D("Status", 0, "KaKaoMsgFlg", byKakao ? 1 : 0);
			}
			case "GetMonParties":
			{
				// another player's parties: rows [MonPtIdx, MonIdx, MonLv, SkLv, MonRefCnt, BrkLmtCnt, -, -, leader, MonFP]
				Dictionary<string, object> u = p.List("Players").Find(o => Player.Num((Dictionary<string, object>)o, "UserID") == Player.Num(f, "PtnID")) as Dictionary<string, object>;
				if (u == null) return D("ResultCode", NoUser);
				return D("ResultCode", 0, "MonMainPtIdx", Player.Num(u, "MonMainPtIdx"), "MonLst", Rows(u.ContainsKey("MonLst") ? (List<object>)u["MonLst"] : new List<object>()));
			}
			case "FrnPresent":
			{
				// a heart to a friend: the friend's next gift time is 12 hours on
				List<object> row = p.List("Friends").Find(o => Convert.ToInt64(((List<object>)o)[0]) == Player.Num(f, "FrnIdx")) as List<object>;
				if (row != null) row[9] = Player.Time(DateTime.Now.AddHours(12));
				return D("Status", 0, "SwBell", info["SwBell"]);
			}
			case "DelFrn":
				p.List("Friends").RemoveAll(o => o is List<object> && Convert.ToInt64(((List<object>)o)[0]) == Player.Num(f, "FrnIdx"));
				return D("Status", 0);
			case "IvtFrnRps":
			{
				// RpsFlg 1 accepts (the inviter becomes a friend), 2 declines
				List<object> ivt = p.List("FriendInvites").Find(o => Convert.ToInt64(((List<object>)o)[0]) == Player.Num(f, "FrnID")) as List<object>;
				if (ivt == null) return D("Status", NoUser);
				p.List("FriendInvites").Remove(ivt);
				if (Player.Num(f, "RpsFlg") != 1) return D("Status", 0);
				long frnIdx = 1;
				foreach (object o in p.List("Friends")) frnIdx = Math.Max(frnIdx, Convert.ToInt64(((List<object>)o)[0]) + 1);
				string past = Player.Time(DateTime.Now.AddDays(-1));
				p.List("Friends").Add(new List<object> { frnIdx, ivt[0], "", ivt[1], ivt[2], ivt[3], ivt[4], ivt[5], ivt[6], past, past, 0L, 0L, "", 0L, now });
				return D("Status", 0, "FrnIdx", frnIdx, "KakaoID", "", "KaKaoMsgFlg", 0, "GiftAftCallTm", past, "MonAftCallTm", past, "LastTm", now);
			}
			// arena: the player's record ("Arena") and the rivals' rows [UserID, NkNm, UserLv, GuildName, Rn, Wins, Loses, UserURL]
			case "Enter":
			{
				Dictionary<string, object> a = p.Dict("Arena");
				List<object> users = new List<object>(p.List("ArenaRivals"));
				users.Add(new List<object> { p.UserID, info["NkNm"], info["UserLv"], "", a["Rn"], a["Wins"], a["Loses"], "" });
				return D("ResultCode", 0, "ScvWin", a["ScvWin"], "RrtFlg", a["RrtFlg"], "WinFlg", a["WinFlg"], "RkSsn", D("FinSec", a["FinSec"]), "RkGr", a["RkGr"], "UserInfo", Rows(users));
			}
			case "RkStart":
			{
				// the rival in Arena.PtnID; a battle costs one action point
				Dictionary<string, object> a = p.Dict("Arena");
				List<object> rival = p.List("ArenaRivals").Find(o => Convert.ToInt64(((List<object>)o)[0]) == Player.Num(a, "PtnID")) as List<object>;
				p.AddGoods(ActPwItTp, -1);
				return D("ResultCode", 0, "UserInfo", D("ScvWin", a["ScvWin"], "PtnID", rival[0], "PtnRn", rival[4], "PtnNkNm", rival[1], "PtnURL", rival[7], "PtnLv", rival[2],
					"WinAdRn", a["WinAdRn"], "LoseRn", a["LoseRn"], "ActPw", info["ActPw"]), "MonLst", Rows((List<object>)p.Dict("ArenaParties")[rival[0].ToString()]));
			}
			case "RkEnd":
			{
				// WinFlg 1: the win's points, a win and black coins; else the loss's points off and the streak ended
				Dictionary<string, object> a = p.Dict("Arena");
				bool win = Player.Num(f, "WinFlg") == 1;
				long add = win ? Player.Num(a, "WinAdRn") : -Player.Num(a, "LoseRn"), coins = win ? Player.Num(a, "AdBlkCo") : 0;
				a["Rn"] = Player.Num(a, "Rn") + add;
				a[win ? "Wins" : "Loses"] = Player.Num(a, win ? "Wins" : "Loses") + 1;
				a["ScvWin"] = win ? Player.Num(a, "ScvWin") + 1 : 0;
				p.AddGoods(BlkCoItTp, coins);
				return D("ResultCode", 0, "AdRn", add, "AdScvRn", 0, "AdBlkCo", coins);
			}
			case "RkHIs":
				return D("ResultCode", 0, "RkHis", Rows(p.List("ArenaHistory")));
			case "RkNt":
				return D("ResultCode", 0, "UserRkLst", Rows(p.List("ArenaSeasons")));
			// guilds ("Guilds": each with its "Members" rows); the player's guild is the one listing the player
			case "GetGudLst":
				return D("GudLst", p.List("Guilds").FindAll(o => Player.Num((Dictionary<string, object>)o, "SctFlg") == 0).ConvertAll(o => (object)GudInfo((Dictionary<string, object>)o)));
			case "GudMemJoin":
			{
				Dictionary<string, object> g = p.FindIn("Guilds", "GudIdx", Player.Num(f, "GudIdx"));
				if (g == null) return D("ResultCode", NoGuild);
				Members(g).Add(NewMember(p, Player.Num(g, "GudIdx")));
				return D("ResultCode", 0, "GudInfo", GudInfo(g));
			}
			case "CreateGud":
			{
				if (p.List("Guilds").Exists(o => Player.Str((Dictionary<string, object>)o, "GudNm") == Player.Str(f, "GudNm"))) return D("ResultCode", GudNmTaken);
				Dictionary<string, object> g = D("GudIdx", (long)p.NextId("Guilds", "GudIdx"), "GudNm", Player.Str(f, "GudNm"), "GudDec", Player.Str(f, "GudDec"),
					"GudURL", Player.Str(f, "GudURL"), "UserID", p.UserID, "SctFlg", 0L, "Members", new List<object>());
				Members(g).Add(NewMember(p, Player.Num(g, "GudIdx")));
				p.List("Guilds").Add(g);
				p.AddGoods(GoldItTp, -GuildMakeGold);
				return D("ResultCode", 0, "GudInfo", GudInfo(g), "Gold", p.Goods(GoldItTp));
			}
			case "GetGudMembers":
				return D("ResultCode", 0, "GudMemLst", MyGuild(p) == null ? new List<object>() : Members(MyGuild(p)));
			case "ChkGudLogin":
			case "GudLogin":
			{
				// attendance (GudLogin): the player's row marked and its activity points; the check answers whether it's done
				Dictionary<string, object> g = MyGuild(p), me = g == null ? null : Member(g, "UserID", p.UserID);
				if (me == null) return D("ResultCode", NoGuild);
				if (name == "GudLogin" && Player.Num(me, "GudLogin") == 0) { me["GudLogin"] = 1L; me["GudAP"] = Player.Num(me, "GudAP") + GuildLoginPoint; }
				Dictionary<string, object> r = D("ResultCode", 0, "GudLoginCnt", Members(g).FindAll(o => Player.Num((Dictionary<string, object>)o, "GudLogin") == 1).Count, "RwdMsnIdx", 0, "NextRwdSwBell", 0);
				if (name == "ChkGudLogin") r["LoginFlg"] = Player.Num(me, "GudLogin");
				return r;
			}
			case "Present":
			{
				Dictionary<string, object> m = MyGuild(p) == null ? null : Member(MyGuild(p), "GudMemIdx", Player.Num(f, "GudMemIdx"));
				if (m == null) return D("ResultCode", NoUser);
				if (DateTime.Parse(Player.Str(m, "ActPwGiftAftCallTm")) > DateTime.Now) return D("ResultCode", GiftNotYet);
				m["ActPwGiftAftCallTm"] = Player.Time(DateTime.Now.AddHours(GuildGiftCoolHour));
				return D("ResultCode", 0);
			}
			case "SetGud":
			{
				Dictionary<string, object> g = MyGuild(p);
				if (g == null) return D("ResultCode", NoGuild);
				g["GudDec"] = Player.Str(f, "GudDec");
				g["SctFlg"] = Player.Num(f, "SctFlg");
				g["GudURL"] = Player.Str(f, "GudURL");
				return D("ResultCode", 0);
			}
			case "InviteGudMem":
			{
				Dictionary<string, object> u = p.List("Players").Find(o => Player.Str((Dictionary<string, object>)o, "NkNm") == Player.Str(f, "NkNm")) as Dictionary<string, object>;
				if (u == null) return D("ResultCode", NoNick);
				if (p.List("Guilds").Exists(o => Member((Dictionary<string, object>)o, "UserID", Player.Num(u, "UserID")) != null)) return D("ResultCode", InGuild);
				p.List("SentGuildInvites").Add(Player.Num(u, "UserID"));
				return D("ResultCode", 0);
			}
			case "GudForceMemOut":
			case "GudMemOut":
			{
				Dictionary<string, object> g = MyGuild(p);
				Dictionary<string, object> m = g == null ? null : name == "GudMemOut" ? Member(g, "UserID", p.UserID) : Member(g, "GudMemIdx", Player.Num(f, "GudMemIdx"));
				if (m == null) return D("ResultCode", NoUser);
				Members(g).Remove(m);
				return D("ResultCode", 0);
			}
			case "GetGudRkLst":
			{
				// rows: rank, guild, points, last week's rank, name, mark, best rank, most members; the player's guild's own row
				List<object> rows = p.List("Guilds").ConvertAll(o =>
				{
					Dictionary<string, object> g = (Dictionary<string, object>)o;
					return (object)new List<object> { Player.Num(g, "GudAPRk"), g["GudIdx"], Player.Num(g, "Rn"), Player.Num(g, "OldGudAPRk"), g["GudNm"], Player.Str(g, "GudURL"), Player.Num(g, "BtGudAPRk"), Player.Num(g, "MaxMemNum") };
				});
				Dictionary<string, object> mine = MyGuild(p);
				List<object> my = mine == null ? new List<object>() : new List<object> { new List<object> { mine["GudIdx"], Player.Num(mine, "GudAPRk"), Player.Num(mine, "Rn"), Player.Num(mine, "OldGudAPRk") } };
				return D("ResultCode", 0, "GudRkLst", Rows(rows), "GudRkInfo", Rows(my), "RwdTm", p.State["GuildRwdTm"]);
			}
			// rankings: the total list's rows "Rankings", the A/B/C lists' rows "ClassRankings" of the class RkCls asks
			case "MonFPRkLst":
				return D("UpTm", Player.Time(DateTime.Now.AddMinutes(10)), "MyRank", p.Dict("Arena")["MyRank"], "MonFPRkLst", Rows(p.List("Rankings")));
			case "RnRkLst":
				return D("UpTm", Player.Time(DateTime.Now.AddMinutes(10)), "MyRank", 0,
					"MonFPRkLst", Rows(p.List("ClassRankings").FindAll(o => Convert.ToInt64(((List<object>)o)[0]) == Player.Num(f, "RkCls"))));
			default:
				return D();
		}
	}

	// a stage's row in a player-data map keyed by stage (boss drops, dropped heroes)
	static List<object> StageData(Player p, string key, long stage)
	{
		object v;
		return p.State.TryGetValue(key, out v) && ((Dictionary<string, object>)v).TryGetValue(stage.ToString(), out v) ? (List<object>)v : new List<object>();
	}
	// heroes the player gets from a stage: new units, as the answer's rows (slot, table id)
	static List<object> DropUnits(Player p, List<object> tables)
	{
		List<object> rows = new List<object>();
		foreach (object t in tables)
		{
			int slot = p.NextId("Units", "MonSlotIdx");
			p.List("Units").Add(NewUnit(slot, Convert.ToInt32(t)));
			if (!p.List("MonLst").Contains(Convert.ToInt64(t))) p.List("MonLst").Add(Convert.ToInt64(t));
			rows.Add(new List<object> { (long)slot, Convert.ToInt64(t) });
		}
		return rows;
	}
	// items the player gets from a stage: new bag arts of those table ids (grade 0), as the answer's rows
	static List<object> DropArts(Player p, List<object> tables)
	{
		List<object> rows = new List<object>();
		foreach (object t in tables) rows.Add(NewArt(p, Convert.ToInt64(t), 0L));
		return rows;
	}
	// a new art in the bag: that table id and grade, options and upgrade 0, the next index
	static List<object> NewArt(Player p, long table, long grade)
	{
		List<object> art = new List<object> { NextArtIdx(p), table, grade, 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L };
		p.List("Arts").Add(art);
		return art;
	}
	// the first-clear gold bells of a stage's modes, as the client shows them (DefineClass.StageLevelClearGoBell)
	static readonly long[] StageModeClearGoBell = { 1, 2, 3, 4 };
	// the player's info as a cleared stage's replies show it: the gold bells before the stage's max-level gifts, which the clear
	// screen adds itself (UnitMaxLevelGiftUI)
	static Dictionary<string, object> LessGifts(Player p, Dictionary<string, object> info)
	{
		Dictionary<string, object> shown = new Dictionary<string, object>(info);
		shown["GoBell"] = Player.Num(info, "GoBell") - Player.Num(p.State, "StageGifts");
		return shown;
	}
	const long GuildMakeGold = 50000, GuildLoginPoint = 50, GuildGiftCoolHour = 24;
	const int NoGuild = 105, NoNick = 107, InGuild = 801, GudNmTaken = 802, GiftNotYet = 813;
	static List<object> Members(Dictionary<string, object> g) { return (List<object>)g["Members"]; }
	static Dictionary<string, object> Member(Dictionary<string, object> g, string key, long v)
	{
		return Members(g).Find(o => Player.Num((Dictionary<string, object>)o, key) == v) as Dictionary<string, object>;
	}
	static Dictionary<string, object> MyGuild(Player p)
	{
		return p.List("Guilds").Find(o => Member((Dictionary<string, object>)o, "UserID", p.UserID) != null) as Dictionary<string, object>;
	}
	// a guild as the client reads it (GuildData): its fields and member count
	static Dictionary<string, object> GudInfo(Dictionary<string, object> g)
	{
		Dictionary<string, object> d = new Dictionary<string, object>(g);
		d.Remove("Members");
		d["GudMemNum"] = Members(g).Count;
		return d;
	}
	// the player as a new member row of a guild (GuildMemberData): level, leading hero, no points, gifts and attendance open
	static Dictionary<string, object> NewMember(Player p, long gudIdx)
	{
		long idx = 0;
		foreach (object g in p.List("Guilds")) foreach (object m in Members((Dictionary<string, object>)g)) idx = Math.Max(idx, Player.Num((Dictionary<string, object>)m, "GudMemIdx"));
		List<object> units = p.List("Units");
		Dictionary<string, object> lead = units.Count > 0 ? (Dictionary<string, object>)units[0] : null;
		string now = Player.Time(DateTime.Now);
		return D("GudMemIdx", idx + 1, "GudIdx", gudIdx, "UserID", p.UserID, "NkNm", Player.Str(p.Info, "NkNm"), "GudAP", 0L, "MemLv", Player.Num(p.Info, "UserLv"), "MonIdx", Player.Num(lead, "MonIdx"),
			"MonLv", Player.Num(lead, "MonLv"), "MonFP", 0L, "MemURL", string.Empty, "ActPwGiftAftCallTm", now, "PlayTm", now, "GudLogin", 0L);
	}

	static List<object> FriendRow(Player p, long userID)
	{
		return p.List("Friends").Find(o => Convert.ToInt64(((List<object>)o)[1]) == userID) as List<object>;
	}
	static List<object> PlayerRow(Dictionary<string, object> u)
	{
		return new List<object> { u["UserID"], u["NkNm"], u["UserLv"], u["MonIdx"], u["MonLv"], u["SkLv"], u["MonFP"] };
	}

	// a table's row by its first column (unit table 2, group 1, star 5, evolution 15, set 13)
	static List<object> TableRow(Player p, int table, long id)
	{
		return p.Table(table).Find(o => Convert.ToInt64(((List<object>)o)[0]) == id) as List<object>;
	}
	static List<object> UnitRow(Player p, long table) { return TableRow(p, 2, table); }
	static long Star(Player p, long table) { return Convert.ToInt64(UnitRow(p, table)[5]); }
	// the sell price of a unit's group (group table 1), the base of the growth prices
	static long SellPrice(Player p, long table) { return Convert.ToInt64(TableRow(p, 1, Convert.ToInt64(UnitRow(p, table)[1]))[7]); }
	static bool InParty(Player p, long slot)
	{
		foreach (object o in p.List("Parties"))
			for (int m = 1; m <= 5; m++) if (Player.Num((Dictionary<string, object>)o, "Mon" + m + "Idx") == slot) return true;
		return false;
	}
	// the highest level of the exp table (rows: rare-high flag, level, total exp per star) whose total exp the unit has
	static long LevelOf(Player p, long table, long exp)
	{
		long star = Star(p, table), level = 1;
		foreach (object o in p.Table(4))
		{
			List<object> row = (List<object>)o;
			bool high = Convert.ToInt64(row[0]) != 0;
			int col = (int)(high ? star - 5 : star - 1) + 2;
			if (high == star >= 5 && col < row.Count && Convert.ToInt64(row[col]) <= exp) level = Math.Max(level, Convert.ToInt64(row[1]));
		}
		return level;
	}

	// the bag's arts (rows as WornArt reads them): one by its idx, its table's sell price, the next idx (over the bag and the worn)
	const int NoArt = 1, NoGold = 2;
	static List<object> BagArt(Player p, long idx)
	{
		return p.List("Arts").Find(o => Convert.ToInt64(((List<object>)o)[0]) == idx) as List<object>;
	}
	static long ArtPrice(Player p, List<object> art) { return Convert.ToInt64(TableRow(p, 17, Convert.ToInt64(art[1]))[4]); }
	static long NextArtIdx(Player p)
	{
		long idx = 0;
		foreach (object o in p.List("Arts")) idx = Math.Max(idx, Convert.ToInt64(((List<object>)o)[0]));
		foreach (object u in p.List("Units"))
			if (((Dictionary<string, object>)u).ContainsKey("ArtLst"))
				foreach (object a in (List<object>)((Dictionary<string, object>)u)["ArtLst"]) idx = Math.Max(idx, Player.Num((Dictionary<string, object>)a, "ArtSlotIdx"));
		return idx + 1;
	}
	// a unit's ArtLst entry as a bag art row
	static List<object> BagRow(Dictionary<string, object> art)
	{
		List<object> row = new List<object> { art["ArtSlotIdx"], art["ArtIdx"], art["ArtCls"], art["ArtOptNum"], art["ArtRef"], art["AdAbt"] };
		for (int o = 0; o < 5; o++) row.Add(art["ArtOpt" + o + "Val"]);
		return row;
	}

	// a bag art row (idx, table id, grade, option count, upgrade, added ability, 5 option values) as the unit's ArtLst entry
	static Dictionary<string, object> WornArt(List<object> r)
	{
		Dictionary<string, object> art = D("ArtSlotIdx", r[0], "ArtIdx", r[1], "ArtCls", r[2], "ArtOptNum", r[3], "ArtRef", r[4], "AdAbt", r[5]);
		for (int o = 0; o < 5; o++) art["ArtOpt" + o + "Val"] = r[6 + o];
		return art;
	}

	// a unit's new level, up to its max level; reaching its max level (star table, +10 a break limit) the first time for its table pays the max-level gift
	// (gems, RwdMonLst): the reply's GoBell is the balance before it, as the client adds the gift itself (UnitMaxLevelGiftUI)
	const long MaxLevelGiftGems = 10;
	static long MaxLevelGift(Player p, Dictionary<string, object> unit, long level)
	{
		long table = Player.Num(unit, "MonIdx"), max = Convert.ToInt64(TableRow(p, 5, Star(p, table))[1]) + Player.Num(unit, "BrkLmtCnt") * 10;
		bool reached = Player.Num(unit, "MonLv") < max && level >= max && !p.List("RwdMonLst").Contains(table);
		unit["MonLv"] = Math.Min(level, max);
		if (!reached) return 0;
		p.List("RwdMonLst").Add(table);
		p.AddGoods(CashItTp, MaxLevelGiftGems);
		return MaxLevelGiftGems;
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
			if (Player.Str(post, "ctime").Length == 0) post["ctime"] = Player.Time(DateTime.Now);
		}
		return p.List("Posts");
	}
}
}
