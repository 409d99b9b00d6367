// Lobby tests from the program's start: top bar, menus and back key, mail, options and help, notices and events, tutorial.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test gets its own server and a fresh sign-in through InLobby. Only the statics that
/// Play.Quit resets are put back between tests.
/// </summary>
public class LobbyTests
{
	// boots a server (its player set up first, as a returning player would be), signs in to the lobby, runs the test
	static void InLobby(Action<GameServer.Player> setup, Action<GameServer.Server> test, bool endTutorial = true)
	{
		// FreePort stops its listener before returning, so this server can bind the port it found.
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			// setup runs before the sign-in, so the client loads the changed player at start, as
			// it would a returning player's stored data.
			if (setup != null) setup(server.player);
			Play.ToLobby(server.BaseUrl);
			// the first tutorial starts a moment after the lobby: the new player follows it (its talk, then the party menu and out)
			if (endTutorial) { Play.Do("wait 60"); Play.Tutorial(); }
			test(server);
		}
		finally
		{
			// This runs even when setup or the test throws, so the next test starts from reset
			// statics and a stopped server.
			Play.Quit();
			server.Stop();
		}
	}

	/// <summary>
	/// Reads the server's side of the player, which the client's display is checked against.
	/// </summary>
	static long Num(GameServer.Server server, string key) { return GameServer.Player.Num(server.player.Info, key); }
	/// <summary>
	/// The "#,0" format with invariant culture groups by commas on any machine: 1234567 gives
	/// "1,234,567".
	/// </summary>
	static string Comma(long n) { return n.ToString("#,0", CultureInfo.InvariantCulture); }
	/// <summary>
	/// FindObjectOfType gives null when no popup is open, and then infoText throws. Call this only
	/// after a popup shows.
	/// </summary>
	static string PopupText() { return ((NormalPopControl)UnityEngine.Object.FindObjectOfType(typeof(NormalPopControl))).infoText.text; }

	[Fact]
	public void TheLobbyShowsThePointsAndBadgesAndTheBackKeyGoesBackOneScreenOrAsksToQuit()
	{
		// a free silver gacha ticket lights the shop's "free" mark
		InLobby(p => p.Info["SvBellTk"] = 1L, server =>
		{
			TopUIControl top = UIManager.instance.TopUiCont;
			Assert.Equal(string.Format(TextData.GlovalText[1], Num(server, "UserLv")), top.LvText.text);
			Assert.Equal(Comma(Num(server, "Gold")), top.GamePoint.text);
			Assert.Equal(Comma(Num(server, "GoBell")), top.CashPoint.text);
			// Stamina is compared without grouping, unlike gold and cash.
			Assert.Equal(Num(server, "SwBell").ToString(), top.StaminaPoint.text);
			Assert.True(UIManager.instance.PostCntBackObj.activeSelf);
			Assert.Equal(server.player.List("Posts").Count.ToString(), UIManager.instance.PostCntText.text);
			Assert.Equal(server.player.List("FriendInvites").Count.ToString(), UIManager.instance.FriendInviteCntText.text);

			// a sub menu opens over the lobby; the back key closes it
			Play.Do("tap btnOption", "wait 5");
			// Two bases are open: the lobby and the options screen stacked over it. One base is
			// left after the back key.
			Assert.Equal(2, UIManager.instance.GetBaseLitCount());
			Assert.False(Play.Active("btnMail"));
			Play.Do("key Escape", "wait 5");
			Assert.Equal(1, UIManager.instance.GetBaseLitCount());
			Assert.True(Play.Active("btnMail"));
			// the bottom bar, shown again, marks the shop
			Assert.True(UIManager.instance.shopEvtIcon.gameObject.activeSelf);
			Assert.Equal(UIManager.instance.shopEvtIcon.GetSpriteIdByName("CommonIcon_free"), UIManager.instance.shopEvtIcon.spriteId);
			// the hero screen hides both menus; back on the lobby they are there again
			Play.Do("tap botBtn_Unit");
			Play.WaitFor("MenuOutBtn");
			Assert.False(Play.Active("botBtn_Unit"));
			Play.Do("tap MenuOutBtn", "wait 5");
			Assert.True(Play.Active("botBtn_Unit"));
			Assert.True(Play.Active("btnMail"));

			// a mistyped key or frame count is answered, and the host goes on
			Play.Do("key Escap", "wait x");
			// shown collects everything the host writes during the whole process and is never
			// cleared, so only its end is checked.
			Assert.EndsWith("no key Escap\nnot a number x\n", Play.shown.ToString());
			// on the lobby it asks to quit: the back key again keeps playing, yes quits
			Play.Do("key Escape", "wait 5");
			Assert.Equal(TextData.PopUpText[59], PopupText());
			// A second back key closes the quit popup without quitting.
			Play.Do("key Escape", "wait 5");
			Assert.Equal(0, PopUpManager.instance.get_PopNum());
			Assert.False(EngineHost.QuitRequested);
			// A third back key opens the popup again, and its yes sets QuitRequested.
			Play.Do("key Escape", "wait 5", "tap btn_Yes");
			Assert.True(EngineHost.QuitRequested);
		});
	}

	[Fact]
	public void TheFirstTutorialTalksThenLeadsByItsArrowThroughTheHeroScreensPartyMenuAndHoldsTheBackKey()
	{
		InLobby(null, server =>
		{
			// The tutorial gets at most 120 frames to start. The assertion below reports it if it
			// never did.
			for (int i = 0; i < 120 && !TutoManager.instance.TutoPlayCheck(); i++) EngineHost.Frame();
			Assert.True(TutoManager.instance.TutoPlayCheck());
			TutoUi talk = TutoManager.instance.tutoui;
			Play.Do("wait 3");
			// the line types out; a first tap shows it whole, the next one goes on
			const string line = "Welcome, Lord! Let's set up your party. Tap Heroes.";
			// After 3 frames the line is still typing out, so it differs from the whole text.
			Assert.NotEqual(line, talk.TalkText.text);
			Play.Do("click");
			Assert.Equal(line, talk.TalkText.text);
			Assert.Equal(TextData.GlovalText[15], talk.NickNameText.text);
			// While the tutorial talks, the back key opens no quit popup.
			Play.Do("key Escape", "wait 5");
			Assert.Equal(0, PopUpManager.instance.get_PopNum());
			Play.Do("click", "wait 2");
			Assert.False(talk.gameObject.activeInHierarchy);
			// the arrow points at the hero button; a tap on another button is held by the tutorial's cover
			Assert.Same(UIManager.instance.botBtn_Unit.gameObject, Play.Pointed());
			Play.Do("tap btnMail", "wait 5");
			// The tap on mail is swallowed: only the lobby base is still open.
			Assert.Equal(1, UIManager.instance.GetBaseLitCount());
			// then through the hero screen: its party menu, out of the party, out of the screen
			Play.Do("tap botBtn_Unit", "wait 30");
			Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(UnitUiManager)));
			foreach (string button in new[] { "BottomMenuTouch[5]", "outBtn", "MenuOutBtn" })
			{
				// The arrow is briefly absent between steps. This waits up to 30 rounds of 10
				// frames for it to point again.
				for (int i = 0; i < 30 && Play.Pointed() == null; i++) Play.Do("wait 10");
				Assert.Equal(button, Play.Pointed().name);
				// The tap goes by object, not by name, so a repeated button name still hits the
				// one pointed at.
				Play.Tap(Play.Pointed());
				Play.Do("wait 30");
			}
			Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(UnitUiManager)));
			Play.Do("key Escape", "wait 5");
			Assert.Equal(0, PopUpManager.instance.get_PopNum());
			// This finishes the remaining steps. After that the bottom bar is back and the back
			// key asks to quit again.
			Play.Tutorial();
			Assert.True(Play.Active("botBtn_Unit"));
			Play.Do("key Escape", "wait 5");
			Assert.Equal(TextData.PopUpText[59], PopupText());
		}, false);
	}

	[Fact]
	public void MailGivesOnePostsGiftThenTheRestAndTheBadgeFollows()
	{
		InLobby(null, server =>
		{
			long gold = Num(server, "Gold"), cash = Num(server, "GoBell");
			Play.Do("tap btnMail", "wait 5");
			Assert.Equal(3, UnityEngine.Object.FindObjectsOfType(typeof(PostSubItem)).Length);
			Play.Do("tap ReciveButton", "wait 5");
			Assert.Equal(2, server.player.List("Posts").Count);
			// the gift of the post that left (gold 1000 or cash 100) was added
			bool goldTaken = GameServer.Player.Num((Dictionary<string, object>)server.player.List("Posts")[0], "ItTp") != (long)MoneyType.Game;
			// For example, starting gold 5000 becomes 6000 when the gold post was taken, and cash
			// stays unchanged.
			Assert.Equal(goldTaken ? gold + 1000 : gold, Num(server, "Gold"));
			Assert.Equal(goldTaken ? cash : cash + 100, Num(server, "GoBell"));
			Assert.Equal(Num(server, "Gold"), UserMain.instance.playerPoint(MoneyType.Game));
			Assert.Equal(Num(server, "GoBell"), UserMain.instance.playerPoint(MoneyType.Cash));
			// The badge falls from 3 to 2 with the post.
			Assert.Equal("2", UIManager.instance.PostCntText.text);
			// receive-all takes the other gift; the guild invite stays (the next test)
			Play.Do("tap btn_OK", "tap AllReciveButton", "wait 5", "tap btn_OK");
			// Whichever gift came first, both are now in: gold +1000 and cash +100 over the
			// starting values.
			Assert.Equal(gold + 1000, Num(server, "Gold"));
			Assert.Equal(cash + 100, Num(server, "GoBell"));
			Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(PostSubItem)));
			// The "no mail" mark stays hidden while the invite is left.
			Assert.False(PostMain.instance.PostListNo.activeSelf);
			Assert.Equal("1", UIManager.instance.PostCntText.text);
			Play.Do("tap ExitButton", "wait 5");
			Assert.Equal(Comma(gold + 1000), UIManager.instance.TopUiCont.GamePoint.text);
		});
	}

	[Fact]
	public void AGuildInviteStaysOutOfReceiveAllAndAcceptingItJoinsTheGuildAndItsChat()
	{
		InLobby(null, server =>
		{
			Play.Do("tap btnMail", "wait 5", "tap AllReciveButton", "wait 5", "tap btn_OK");
			// The only post left is the invite, with GbPstIdx 3.
			Assert.Equal(3L, GameServer.Player.Num((Dictionary<string, object>)Assert.Single(server.player.List("Posts")), "GbPstIdx"));
			Assert.Single(UserMain.instance.PostList);
			// nothing left that receive-all takes: it only says so
			Play.Do("tap AllReciveButton", "wait 5");
			Assert.Equal(TextData.PostText[6], PopupText());
			Play.Do("tap btn_OK", "tap ReciveButton", "wait 5");
			// Accepting asks first. The names in the question come from the server's invite.
			Assert.Equal(string.Format(TextData.GuildText[35], "Rudolf", "Dragons"), PopupText());
			Play.Do("tap btn_Yes", "wait 10");
			Assert.Empty(server.player.List("Posts"));
			Assert.Empty(UserMain.instance.PostList);
			Assert.False(UIManager.instance.PostCntBackObj.activeSelf);
			// a member of the invite's guild, with its members (the player among them) and its chat room
			Assert.Equal("Dragons", GuildManager.instance.userGuildData.GudNm);
			Assert.Contains(GuildManager.instance.GuildMemberList, m => m.UserID == server.player.UserID && m.GudIdx == 1);
			Assert.Equal("Dragons", NetSockets.instance.GuildName);
		});
	}

	[Fact]
	public void OptionsSendThePushFlagsOnLeavingButKeepDeviceOnlyTogglesOnTheDevice()
	{
		InLobby(null, server =>
		{
			Play.Do("tap btnOption", "wait 5");
			OptionMain options = (OptionMain)UnityEngine.Object.FindObjectOfType(typeof(OptionMain));
			// Toggle 4 starts off. Its flag reaches the server only on leaving through btn_Exit.
			Assert.False(options.ButtonItem[4].IsOn);
			Play.Do("tap ButtonItem[4]", "tap btn_Exit", "wait 5");
			Assert.Equal(1L, Num(server, "PFlg"));
			Assert.Equal(1, UIManager.instance.GetBaseLitCount());

			// vibration is the device's own: saved there, no request (the server's flags stay as they are)
			server.player.Info["PFlg"] = 0x2DL;
			Play.Do("tap btnOption", "wait 5", "tap ButtonItem[2]", "tap btn_Exit", "wait 5");
			// The toggle is saved on the device only, as 0 after this tap.
			Assert.Equal(0, PlayerPrefs.GetInt("vibration"));
			Assert.Equal(0x2DL, Num(server, "PFlg"));
		});
	}

	[Fact]
	public void LoggingOutForgetsTheSignInAndQuits()
	{
		InLobby(null, server =>
		{
			// The sign-in stored the user id on the device, and logging out removes it.
			Assert.True(PlayerPrefs.HasKey("ISUserIDForPlayerPrefs"));
			Play.Do("tap btnOption", "wait 5", "tap MidButtonItem[2]", "wait 5");
			Assert.Equal(TextData.GlovalText[55], PopupText());
			Play.Do("tap btn_Yes");
			Assert.False(PlayerPrefs.HasKey("ISUserIDForPlayerPrefs"));
			Assert.True(EngineHost.QuitRequested);
		});
	}

	[Fact]
	public void HelpListsBasicAndExpertTipsAndItsArenaButtonWantsLevel10()
	{
		InLobby(null, server =>
		{
			Play.Do("tap btnHelp", "wait 5");
			// The titles are joined in FindObjectsOfType order, which the expected strings rely
			// on.
			Func<string> titles = () => string.Join(",", Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(HelpListItem)), o => ((HelpListItem)o).tipTitleText.text));
			Assert.Equal("Heroes,Arena,Story,Dungeons", titles());
			Play.Do("tap btn_TipExpert", "wait 2");
			Assert.Equal("Parties", titles());
			// The expert tab has no go button.
			Assert.False(Play.Active("btnGoUI"));
			Play.Do("tap btn_Tip", "wait 2", "tap btnGoUI", "wait 5");
			// Below level 10 the arena's go button only opens this popup, and help stays the
			// current base.
			Assert.Equal("The arena opens at level 10.", PopupText());
			Assert.Equal(2, UIManager.instance.GetBaseLitCount());
			Assert.IsType<HelpMain>(UIManager.instance.NowUiBase());
		});
	}

	[Fact]
	public void TheEventMenuShowsTheServersBannersAndATapOpensItsLink()
	{
		InLobby(null, server =>
		{
			// OpenedURLs accumulates, so it is cleared first and only this tap's link is checked.
			Application.OpenedURLs.Clear();
			Play.Do("tap btnEvent", "wait 5");
			Assert.Equal(server.player.List("Banners").Count, UnityEngine.Object.FindObjectsOfType(typeof(EventListItem)).Length);
			Play.Do("tap itemBtn");
			Assert.Equal(new[] { "http://event.example/1" }, Application.OpenedURLs);
			Play.Do("tap backBtn", "wait 5");
			Assert.True(Play.Active("btnMail"));
		});
	}

	[Fact]
	public void AReturningPlayerGetsNoTutorialButEachNoticeOnceAndNotAgainTodayWhenTicked()
	{
		// These are statics. They are set here and put back in finally so other tests see the
		// default close answer "False".
		NativeBinding.WebViews.Clear();
		NativeBinding.WebViewCloseAnswer = "True";
		try
		{
			List<object> notices = new List<object> { new Dictionary<string, object> { { "idx", "7" }, { "today", 1L } }, new Dictionary<string, object> { { "idx", "8" }, { "today", 0L } } };
			// With StgIdx 65 the player counts as returning: no tutorial starts, as asserted
			// below.
			InLobby(p => { p.Info["StgIdx"] = 65L; p.State["Notices"] = notices; }, server =>
			{
				Play.Do("wait 60");
				Assert.False(TutoManager.instance.TutoPlayCheck());
				string url = URLData.WebServerURL + "/Info/GetNotice/popup/";
				Assert.Equal(new[] { url + "7", url + "8" }, NativeBinding.WebViews);
				// the next start the same day: notice 7 was ticked "not today"
				NativeBinding.WebViews.Clear();
				// A new NoticeData given the same list replays the start's notice step on the same
				// day.
				NoticeData next = new NoticeData();
				next.setData(notices);
				next.showNotice();
				Play.Do("wait 5");
				Assert.Equal(new[] { url + "8" }, NativeBinding.WebViews);
			}, false);
		}
		finally { NativeBinding.WebViewCloseAnswer = "False"; }
	}

	[Fact]
	public void AReturningPlayerPicksTheDaysDateCardAndItsRewardGoesToTheMailbox()
	{
		// The shifts give (2 << 14) | (1 << 7) = 32768 + 128 = 32896.
		Dictionary<string, object> date = new Dictionary<string, object> { { "MsnTp", 2L }, { "MsnIdx", (2L << 14) | (1L << 7) }, { "Complete", 0L }, { "ExeCnt", 1L } };
		InLobby(p => { p.Info["StgIdx"] = 65L; p.List("Missions").Add(date); }, server =>
		{
			Play.WaitFor("CardTouch");
			// The screen lays out 12 cards.
			Assert.Equal(12, UnityEngine.Object.FindObjectsOfType(typeof(DateCardItem)).Length);
			// OK waits for the day's number of cards
			Play.Do("tap OkBtn", "wait 5");
			Assert.Equal(0L, GameServer.Player.Num(date, "Complete"));
			Play.Do("tap CardTouch", "tap OkBtn", "wait 5");
			Assert.Equal(1L, GameServer.Player.Num(date, "Complete"));
			// The three starting posts come first, so the reward is appended as the fourth, and
			// the badge reads 4.
			Dictionary<string, object> post = (Dictionary<string, object>)server.player.List("Posts")[3];
			Assert.Equal(new[] { (long)MoneyType.Game, 500L }, new[] { GameServer.Player.Num(post, "ItTp"), GameServer.Player.Num(post, "ItNum") });
			Assert.Equal("4", UIManager.instance.PostCntText.text);
			// the cards turn over, then OK closes
			Play.WaitFor("OkBtn");
			Play.Do("tap OkBtn", "wait 5");
			Assert.Equal(0, PopUpManager.instance.get_PopNum());
		}, false);
	}
}
