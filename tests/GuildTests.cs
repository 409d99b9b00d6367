// Guild, from the program's start through the game's own screens and buttons.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GuildTests
{
	/// <summary>
	/// Returns null when no object of type T is loaded; `All` returns every loaded one, in no order
	/// the tests rely on.
	/// </summary>
	static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType(typeof(T)) as T; }
	static IEnumerable<T> All<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>(); }
	/// <summary>
	/// Throws a NullReferenceException when no NormalPopControl is shown, so callers read it only
	/// after a WaitFor or a "wait".
	/// </summary>
	static string Popup() { return Find<NormalPopControl>().infoText.text; }
	/// <summary>
	/// Matches GudNm exactly and returns null for an unknown name, so Members and Member throw on a
	/// guild the server doesn't hold.
	/// </summary>
	static Dictionary<string, object> Guild(GameServer.Server s, string name)
	{
		return s.player.List("Guilds").Cast<Dictionary<string, object>>().FirstOrDefault(g => (string)g["GudNm"] == name);
	}
	/// <summary>
	/// A cast, not a copy: adding to or removing from this list changes the server's own record, as
	/// the full-guild and kick tests do.
	/// </summary>
	static List<object> Members(GameServer.Server s, string guild) { return (List<object>)Guild(s, guild)["Members"]; }
	/// <summary>
	/// UserID is read through GameServer.Player.Num; the result is null when that user isn't in the
	/// guild.
	/// </summary>
	static Dictionary<string, object> Member(GameServer.Server s, string guild, long userID)
	{
		return Members(s, guild).Cast<Dictionary<string, object>>().FirstOrDefault(m => GameServer.Player.Num(m, "UserID") == userID);
	}

	// the lobby's guild button (btnGuild): without a guild, the joinable list (GetGudLst) first, then the screen
	static void OpenGuild()
	{
		Play.WaitFor("btnGuild");
		Play.Do("tap btnGuild");
		// btnMakeGuild belongs to the no-guild screen, so OpenGuild only fits a player who has no
		// guild yet.
		Play.WaitFor("btnMakeGuild");
	}

	/// <summary>
	/// Only rows with an active join button count, so guilds shown without it don't appear.
	/// </summary>
	static string[] Listed() { return All<GuildListItem>().Where(i => i.btnGuildJoin.gameObject.activeInHierarchy).Select(i => i.guildNameText.text).ToArray(); }

	// joins the first guild listed (Dragons)
	static void JoinFirst()
	{
		Play.Do("tap btnGuildJoin");
		Play.WaitFor("btn_Yes");
		// The join's result popup stays open; each caller taps btn_OK before going on.
		Play.Do("tap btn_Yes", "wait 10");
	}

	// a member (here by the mail's invite, the third post) gets the members tab from the lobby's guild button
	[Fact]
	public void AfterAMailInviteTheLobbysGuildButtonOpensTheMembers()
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			Play.ToLobby(server.BaseUrl);
			Play.Do("tap btnMail", "wait 5", "tap ReciveButton#2");
			Play.WaitFor("btn_Yes");
			Play.Do("tap btn_Yes", "wait 10", "tap ExitButton", "wait 5", "tap btnGuild");
			Play.WaitFor("btnAttendance");
			// With btnMakeGuild hidden, the no-guild list wasn't opened: the invite made the
			// player a member.
			Assert.False(Play.Active("btnMakeGuild"));
			Assert.Contains(All<GuildMemberListItem>(), r => r.userName.text == UserMain.instance.playerNickName);
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	[Fact]
	public void APlayerJoinsAPublicGuildFromTheListAndItsChatRoom()
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			Play.ToLobby(server.BaseUrl);
			OpenGuild();
			// The order of the array matters: Dragons comes before Owls in the starting data.
			Assert.Equal(new[] { "Dragons", "Owls" }, Listed());
			JoinFirst();
			// The join shows in three places: the server's member list, GuildManager's guild and
			// the chat socket's guild name.
			Assert.NotNull(Member(server, "Dragons", server.player.UserID));
			Assert.Equal(string.Format(TextData.GuildText[28], "Dragons"), Popup());
			Assert.Equal("Dragons", GuildManager.instance.userGuildData.GudNm);
			Assert.Equal("Dragons", NetSockets.instance.GuildName);
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	[Fact]
	public void TheMembersTabListsTheGuildByPointsAndTakesAttendanceAndAGift()
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			Play.ToLobby(server.BaseUrl);
			OpenGuild();
			JoinFirst();
			Play.Do("tap btn_OK", "tap GuildBtn[0]");
			Play.WaitFor("btnAttendance");
			// Rows are sorted by their list number parsed as an int, so the check below follows
			// the shown rank and not the scene's order.
			GuildMemberListItem[] rows = All<GuildMemberListItem>().OrderBy(r => int.Parse(r.listNumText.text)).ToArray();
			Assert.Equal(new[] { "Rudolf", "Taro", UserMain.instance.playerNickName }, rows.Select(r => r.userName.text));
			Assert.Equal(string.Format(TextData.GuildText[44], 3), Find<GuildMemberWindow>().GuildMemCountText.text);
			Assert.Equal(string.Format(TextData.GuildText[43], 1), Find<GuildMemberWindow>().GetComponentInChildren<GuildListItem>().GuildJoinCount.text);

			// After the tap the server's record for the player holds GudLogin 1 and GudAP 50, and
			// the same row objects read earlier show the new points.
			Play.Do("tap btnAttendance", "wait 5");
			Assert.Equal(TextData.GuildText[40], Popup());
			Dictionary<string, object> me = Member(server, "Dragons", server.player.UserID);
			Assert.Equal(1L, GameServer.Player.Num(me, "GudLogin"));
			Assert.Equal(50L, GameServer.Player.Num(me, "GudAP"));
			Assert.Equal(string.Format(TextData.BattleText[2], 50), rows[2].guildPointText.text);
			Play.Do("tap btn_OK");

			// a gift to the first member shown (Rudolf); the button is then grey and a second tap sends nothing
			Play.Do("tap btnGift", "wait 5");
			// The member record with UserID 2001.
			Dictionary<string, object> rudolf = Member(server, "Dragons", 2001);
			string sent = (string)rudolf["ActPwGiftAftCallTm"];
			// The gift sets a next-call time over 23 hours ahead; DateTime.Parse reads it in the
			// current culture.
			Assert.True(DateTime.Parse(sent) > DateTime.Now.AddHours(23));
			Assert.False(rows[0].giftTxtSprite.activeSelf);
			// The server's value is overwritten with a marker: if the second tap sent a request
			// the server would write a new time, so an unchanged marker proves nothing was sent.
			rudolf["ActPwGiftAftCallTm"] = "2026-01-01 00:00:00";
			Play.Do("tap btnGift", "wait 5");
			Assert.Equal("2026-01-01 00:00:00", rudolf["ActPwGiftAftCallTm"]);
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	[Fact]
	public void LeavingTheGuildAfterItsConfirmLeavesItsChatRoomAndClosesTheMembersTab()
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			Play.ToLobby(server.BaseUrl);
			OpenGuild();
			JoinFirst();
			Play.Do("tap btn_OK", "tap GuildBtn[0]");
			Play.WaitFor("btnGuildOut");
			Play.Do("tap btnGuildOut");
			Play.WaitFor("btn_No");
			Assert.Equal(TextData.GuildText[27], Popup());
			// "No" keeps the membership on the server; only the second confirm, answered yes,
			// removes it.
			Play.Do("tap btn_No", "wait 5");
			Assert.NotNull(Member(server, "Dragons", server.player.UserID));
			Play.Do("tap btnGuildOut", "tap btn_Yes", "wait 10");
			Assert.Null(Member(server, "Dragons", server.player.UserID));
			Assert.Equal(TextData.GuildText[29], Popup());
			Assert.Null(GuildManager.instance.userGuildData);
			// Leaving clears both GuildManager's guild and the chat socket's guild name.
			Assert.Equal(string.Empty, NetSockets.instance.GuildName);
			Play.Do("tap btn_OK");
			// btnGuildJoin active again shows the screen fell back to the joinable list, where the
			// members tab answers with GuildText[5].
			Assert.True(Play.Active("btnGuildJoin"));
			Play.Do("tap GuildBtn[0]", "wait 5");
			Assert.Equal(TextData.GuildText[5], Popup());
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	// private and full guilds aren't listed; below level 20 no guild is made; a member can neither join another guild nor create one
	[Fact]
	public void OnlyPublicGuildsWithRoomAreListedAndAMemberJoinsNoOther()
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			List<object> owls = Members(server, "Owls");
			Dictionary<string, object> kai = (Dictionary<string, object>)owls[0];
			// Owls is filled up to MaxGuildMember with copies of its first member, each with its
			// own GudMemIdx and a UserID of 3000 plus its index, before sign-in so the list
			// request already sees it full.
			for (int i = owls.Count; i < GuildManager.MaxGuildMember; i++) owls.Add(new Dictionary<string, object>(kai) { ["GudMemIdx"] = 100L + i, ["UserID"] = 3000L + i });
			Play.ToLobby(server.BaseUrl);
			OpenGuild();
			Assert.Equal(new[] { "Dragons" }, Listed());
			// The stub player is below level 20, so making a guild gives GuildText[17] and no
			// confirm button.
			Play.Do("tap btnMakeGuild", "wait 5");
			Assert.Equal(TextData.GuildText[17], Popup());
			Assert.False(Play.Active("btn_Yes"));

			Play.Do("tap btn_OK");
			JoinFirst();
			// Once a member, both joining and making a guild answer GuildText[23], and exactly one
			// guild on the server holds the player.
			Play.Do("tap btn_OK", "tap btnGuildJoin", "wait 5");
			Assert.Equal(TextData.GuildText[23], Popup());
			Play.Do("tap btn_OK", "tap btnMakeGuild", "wait 5");
			Assert.Equal(TextData.GuildText[23], Popup());
			Assert.Single(server.player.List("Guilds").Cast<Dictionary<string, object>>(), g => Member(server, (string)g["GudNm"], server.player.UserID) != null);
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	// a level-20 player (with that level's exp) with the gold a guild costs and some over, from the lobby's guild button to the
	// new guild's name popup
	static void ToGuildName(GameServer.Server server)
	{
		server.player.Info["UserLv"] = 20;
		server.player.Info["UserExp"] = 47500;
		// A guild costs 50000 gold here: 60000 - 50000 leaves the 10000 the creation test checks.
		server.player.Info["Gold"] = 60000;
		Play.ToLobby(server.BaseUrl);
		OpenGuild();
		Play.Do("tap btnMakeGuild");
		Play.WaitFor("btn_Yes");
		Play.Do("tap btn_Yes");
		// YesNoButton[1] confirms the name popup; YesNoButton[2] cancels it.
		Play.WaitFor("YesNoButton[1]");
	}

	static void CreateLions() { Play.Do("type InputText Lions", "tap YesNoButton[1]", "wait 10"); }

	[Fact]
	public void AGuildIsCreatedForFiftyThousandGoldAndOpensItsManageWindow()
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			ToGuildName(server);
			CreateLions();
			Dictionary<string, object> lions = Guild(server, "Lions");
			Assert.Equal(server.player.UserID, GameServer.Player.Num(lions, "UserID"));
			Assert.NotNull(Member(server, "Lions", server.player.UserID));
			Assert.Equal(10000L, GameServer.Player.Num(server.player.Info, "Gold"));
			// The top bar shows the gold with a thousands separator: 10000 becomes "10,000".
			Assert.Equal("10,000", UIManager.instance.topUI.GetComponent<TopUIControl>().GamePoint.text);
			Assert.Equal(TextData.GuildText[19], Popup());
			Assert.True(GuildManager.instance.isGuildLeader);
			Assert.Equal("Lions", NetSockets.instance.GuildName);
			Play.Do("tap btn_OK");
			Assert.True(Play.Active("btnEditMent"));
			// A new guild shows GuildText[18] as its description.
			Assert.Equal(TextData.GuildText[18], Find<GuildManageWindow>().guildMent.text);
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	// a name of under 3 bytes, over 12 or with a sign is refused before any request; a guild's name by the server
	[Fact]
	public void AGuildNameIsCheckedBeforeItIsCreated()
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			ToGuildName(server);
			// "Ab" is 2 bytes, under 3; "Lionhearted13" is 13, over 12; "Lions!" holds a sign. The
			// two length refusals join two text entries.
			foreach (string[] c in new[] { new[] { "Ab", TextData.GuildText[10] + TextData.GuildText[11] }, new[] { "Lionhearted13", TextData.GuildText[12] + TextData.GuildText[11] }, new[] { "Lions!", TextData.GuildText[13] } })
			{
				Play.Do("type InputText " + c[0], "tap YesNoButton[1]", "wait 5");
				Assert.Equal(c[1], Popup());
				Play.Do("tap btn_OK");
			}
			Play.Do("type InputText Dragons", "tap YesNoButton[1]", "wait 5");
			// This refusal text comes from the server, not from the game's text tables.
			Assert.Equal("That guild name is taken.", Popup());
			Play.Do("tap btn_OK", "tap YesNoButton[2]", "wait 5");
			// After the cancel the server still holds its three guilds and all 60000 gold: no
			// guild was made and nothing was charged.
			Assert.Equal(3, server.player.List("Guilds").Count);
			Assert.Equal(60000L, GameServer.Player.Num(server.player.Info, "Gold"));
			Assert.Null(GuildManager.instance.userGuildData);
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	// the leader's description and public switch go to the server (SetGud) as the manage window closes
	[Fact]
	public void TheLeaderEditsTheDescriptionAndMakesTheGuildPrivate()
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			ToGuildName(server);
			CreateLions();
			Play.Do("tap btn_OK", "tap btnEditMent");
			Play.WaitFor("YesNoButton[1]");
			Play.Do("type InputText We roar", "tap YesNoButton[1]", "wait 5");
			Assert.Equal("We roar", Find<GuildManageWindow>().guildMent.text);
			Play.Do("tap btnPublic", "wait 5");
			// Right after the tap the server's SctFlg still holds its created value; it changes
			// only once GuildBtn[3] closes the window.
			Assert.Equal(0L, GameServer.Player.Num(Guild(server, "Lions"), "SctFlg"));
			// the marks: a new guild (one member, no rank yet) may use none
			Play.Do("tap btnMarkChange", "wait 5");
			// A new guild's mark list has two items, and UseBtn stays hidden.
			Assert.Equal(2, All<GuildMarkListItem>().Count());
			Assert.False(Play.Active("UseBtn"));
			Play.Do("tap GuildBtn[3]", "wait 10");
			Assert.False(Play.Active("btnEditMent"));
			Assert.Equal("We roar", Guild(server, "Lions")["GudDec"]);
			Assert.Equal(1L, GameServer.Player.Num(Guild(server, "Lions"), "SctFlg"));
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	// a description over 24 bytes is refused; an invite answers for oneself, an unknown name, a player with a guild and one without
	[Fact]
	public void ALongDescriptionIsRefusedAndInvitesAnswerByWhoIsAsked()
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			// The nickname is set before sign-in so the self-invite case has a known name.
			server.player.Info["NkNm"] = "Hero";
			ToGuildName(server);
			CreateLions();
			Play.Do("tap btn_OK", "tap btnEditMent");
			Play.WaitFor("YesNoButton[1]");
			// "A description far too long" is 26 bytes, over 24; cancelling keeps GuildText[18].
			Play.Do("type InputText A description far too long", "tap YesNoButton[1]", "wait 5");
			Assert.Equal(TextData.GuildText[22], Popup());
			Play.Do("tap btn_OK", "tap YesNoButton[2]", "wait 5");
			Assert.Equal(TextData.GuildText[18], Find<GuildManageWindow>().guildMent.text);

			Play.Do("tap btnInvite");
			Play.WaitFor("YesNoButton[1]");
			// Own name, an unknown name, Taro who is in the Dragons, and Mira who has no guild:
			// only the last sends an invite.
			string[][] cases = { new[] { UserMain.instance.playerNickName, TextData.FriendText[49] }, new[] { "Nobody", TextData.GuildText[32] },
				new[] { "Taro", string.Format(TextData.GuildText[33], "Taro") }, new[] { "Mira", string.Format(TextData.GuildText[31], "Mira") } };
			foreach (string[] c in cases)
			{
				Play.Do("type InputText " + c[0], "tap YesNoButton[1]", "wait 5");
				Assert.Equal(c[1], Popup());
				Play.Do("tap btn_OK");
			}
			// SentGuildInvites holds one UserID, so the three refused cases sent nothing.
			Assert.Equal(new object[] { 2002L }, server.player.List("SentGuildInvites"));
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	// kicking asks first: "no" keeps the member, "yes" removes them on the server and from the list
	[Fact]
	public void TheLeaderKicksAMemberOnlyAfterTheConfirm()
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			ToGuildName(server);
			CreateLions();
			// meanwhile Taro left the Dragons for the Lions
			Dictionary<string, object> taro = Member(server, "Dragons", 2003);
			Members(server, "Dragons").Remove(taro);
			Members(server, "Lions").Add(taro);
			Play.Do("tap btn_OK", "tap GuildBtn[0]");
			Play.WaitFor("bnt_GuildManage");
			Play.Do("tap bnt_GuildManage");
			Play.WaitFor("btnMemCut");
			Play.Do("tap btnMemCut");
			Play.WaitFor("btnCutMem");
			Play.Do("tap btnCutMem");
			Play.WaitFor("btn_No");
			Assert.Equal(string.Format(TextData.GuildText[34], "Taro"), Popup());
			Play.Do("tap btn_No", "wait 5");
			// After "no" the Lions still have both members; after "yes" one is left and the kick
			// button is gone.
			Assert.Equal(2, Members(server, "Lions").Count);
			Play.Do("tap btnCutMem", "tap btn_Yes", "wait 10");
			Assert.Single(Members(server, "Lions"));
			Assert.False(Play.Active("btnCutMem"));
			Assert.Equal(string.Format(TextData.GuildText[37], 1, 50), Find<GuildManageWindow>().guildMemCntText.text);
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	// the next start of a guild's leader: the sign-in's guild (GudInfo) opens the members tab and the guild's room; the
	// manage window's member list (to kick) hides its buttons
	[Fact]
	public void APlayerWhoseSignInAnswerHoldsAGuildOpensTheMembersTabByBtnGuild()
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			ToGuildName(server);
			CreateLions();
			// Signing in again against the same server, which still holds the Lions, so the
			// sign-in answer carries the guild.
			Play.SignIn(server.BaseUrl);
			Play.WaitFor("btnGuild", 600);
			Assert.Equal("Lions", NetSockets.instance.GuildName);
			Play.Do("tap btnGuild");
			Play.WaitFor("btnAttendance");
			Assert.False(Play.Active("btnMakeGuild"));
			Assert.Contains(All<GuildMemberListItem>(), r => r.userName.text == Play.Nickname);
			Play.Do("tap bnt_GuildManage");
			Play.WaitFor("btnMemCut");
			Play.Do("tap btnMemCut", "wait 10");
			Assert.True(Find<GuildManageWindow>().memListPanel.activeSelf);
			// Play.Active is the predicate: none of the four leader buttons may be active while
			// the member list is open.
			Assert.DoesNotContain(new[] { "btnEditMent", "btnPublic", "btnInvite", "btnMarkChange" }, Play.Active);
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	[Fact]
	public void TheRankingListsGuildsByPointsWithLastWeeksRankAndTheInfoPopup()
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			Play.ToLobby(server.BaseUrl);
			OpenGuild();
			JoinFirst();
			Play.Do("tap btn_OK", "tap GuildBtn[1]");
			Play.WaitFor("btn_GuildRankInfo");
			GuildRankingWindow window = Find<GuildRankingWindow>();
			GuildListItem[] rows = window.listTrans.GetComponentsInChildren<GuildListItem>();
			// Rows are ordered by their list-number text; Owls has no last week's rank and shows
			// GlovalText[61] instead.
			Assert.Equal(new[] { "1 Dragons 2", "2 Wolves 1", "3 Owls " + TextData.GlovalText[61] },
				rows.OrderBy(r => r.listNumText.text).Select(r => r.listNumText.text + " " + r.guildNameText.text + " " + r.lastWeekRankText.text));
			Assert.Equal(string.Format(TextData.BattleText[2], 5200), rows.First(r => r.guildNameText.text == "Dragons").guildTotalPointText.text);
			GuildListItem mine = window.myGuildTrans.GetComponentInChildren<GuildListItem>();
			Assert.Equal("Dragons", mine.guildNameText.text);
			Assert.Equal("1", mine.listNumText.text);

			// the list is kept for 30 minutes: back on the tab, no new request
			Guild(server, "Owls")["Rn"] = 9999L;
			Play.Do("tap GuildBtn[0]", "wait 5", "tap GuildBtn[1]", "wait 5");
			Assert.Equal("Dragons", GuildManager.instance.GuildRankingList[0].GudNm);

			Play.Do("tap btn_GuildRankInfo");
			Play.WaitFor("outBtn");
			// The info popup's text is checked only for its opening words.
			Assert.StartsWith("Guild ranking", Find<GuildRankInfoPopControl>().rankInfoText.text);
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}
}
