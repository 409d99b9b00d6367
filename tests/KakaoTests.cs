// The Korean build from the start: Kakao and guest sign-in, the Kakao invite tab, the KR-only lobby popups.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class KakaoTests
{
	/// <summary>
	/// Friend fixture written to disk by Start. The signed-in user ("me") is 88001. There are five
	/// Kakao friends, and 88005 among them has supportedDevice false. One app friend, 88004, is
	/// listed separately under appFriends.
	/// </summary>
	const string Friends = "{\"me\": {\"userid\": \"88001\", \"nickname\": \"Minji\", \"profileImageUrl\": \"\"}, \"friends\": [" +
		"{\"userid\": \"88002\", \"nickname\": \"Jisoo\"}, {\"userid\": \"88003\", \"nickname\": \"Hana\"}, {\"userid\": \"88005\", \"nickname\": \"Minho\", \"supportedDevice\": false}, " +
		"{\"userid\": \"88006\", \"nickname\": \"Yuna\"}, {\"userid\": \"88007\", \"nickname\": \"Seojun\"}], " +
		"\"appFriends\": [{\"userid\": \"88004\", \"nickname\": \"Dohyun\"}]}";

	/// <summary>
	/// Sets shared static state for a Korean-locale run. It writes the fixture to a new temp file
	/// named with a GUID, so each call gets its own file, and points KakaoFriends at it. It then
	/// switches the locale to KR and starts the game server on a free port. Every test pairs this
	/// with Finish in a finally block, because these statics outlive the test.
	/// </summary>
	static GameServer.Server Start()
	{
		string file = Path.Combine(Path.GetTempPath(), "kakao-friends-" + System.Guid.NewGuid().ToString("N") + ".json");
		File.WriteAllText(file, Friends);
		KakaoFriends.FriendsFile = file;
		GameData.LocaleCode = LOCALCODE.KR;
		return GameServer.GameServerHost.Start(Play.FreePort());
	}

	/// <summary>
	/// Undoes Start. It quits the played client before stopping the server that client talks to. It
	/// then restores the GALDAVIA locale and clears the friends file and any injected sign-in
	/// error, so the next test starts from the defaults.
	/// </summary>
	static void Finish(GameServer.Server server)
	{
		Play.Quit();
		server.Stop();
		GameData.LocaleCode = LOCALCODE.GALDAVIA;
		KakaoFriends.FriendsFile = null;
		KakaoSDK.LoginError = null;
	}

	[Fact]
	public void AKoreanPlayerSignsInWithKakaoAndReachesTheLobbyUnderTheKakaoIdWithTheirGuild()
	{
		GameServer.Server server = Start();
		try
		{
			// a member of the Owls on the server: the Korean build takes its guild from the sign-in's user info
			List<object> owls = (List<object>)((Dictionary<string, object>)server.player.List("Guilds")[1])["Members"];
			// Copies the first member record of the guild at index 1 (the Owls, per the comment
			// above). It sets the copy's member index to 5 and its UserID to the server's player,
			// so this player shows up as one of that guild's members.
			owls.Add(new Dictionary<string, object>((Dictionary<string, object>)owls[0]) { ["GudMemIdx"] = 5L, ["UserID"] = server.player.UserID });
			Play.ToLobby(server.BaseUrl);
			Assert.Equal("Owls", GuildManager.instance.userGuildData.GudNm);
			Assert.Equal(MainState.Menu, Main.instance.mainState);
			Assert.Equal(UI_InfoType.Lobby_Menu, UIManager.instance.GetNowUiBaseInfo());
			// PlatformUserID is the "me" userid from the fixture, not the server's own UserID.
			Assert.Equal("88001", UserMain.instance.PlatformUserID);
			Assert.False(UserMain.instance.GuestUser);
			// a Kakao member has agreed to the terms for good
			Assert.Equal(1, PlayerPrefs.GetInt("GA"));
		}
		finally { Finish(server); }
	}

	/// <summary>
	/// Returns the first live object of type T. When there is none, FindObjectOfType gives null and
	/// the cast keeps it null, which is what the Assert.Null checks for closed popups rely on.
	/// </summary>
	static T Find<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }
	/// <summary>
	/// Reads the info text of the current NormalPopControl. It throws if no such popup is open.
	/// </summary>
	static string PopupText() { return Find<NormalPopControl>().infoText.text; }
	// the invite tab's shown rows, in order
	static List<InviteFriendListItem> Rows() { return Find<FriendInviteListGroub>().listItemList.FindAll(i => i.gameObject.activeSelf); }
	/// <summary>
	/// Taps the row's list button, then runs two engine frames so the selection mark and the
	/// window's counters are updated before anything is asserted.
	/// </summary>
	static void Select(InviteFriendListItem row) { row.listBtn.SimulateTap(); EngineHost.Run(2); }

	[Fact]
	public void TheInviteTabListsTheKakaoFriendsAndAnInviteSendsTheMessageAndCountsIt()
	{
		GameServer.Server server = Start();
		try
		{
			Play.ToLobby(server.BaseUrl);
			// Uses the same opening as the locked-invite test: 60 frames of lobby, one click, the
			// friend button, then 5 frames for the tab to fill.
			Play.Do("wait 60", "click", "wait 2", "tap botBtn_Friend", "wait 5");
			// the app friend who isn't a game friend first (a game user: asked by a friend request), then the Kakao friends
			Assert.Equal(new[] { "Dohyun", "Jisoo", "Hana", "Minho", "Yuna", "Seojun" }, Rows().ConvertAll(i => i.m_userName.text));
			// Only the app friend's row shows its own invite button. Kakao friends are selected
			// instead and sent together through kakaoInviteBtn.
			Assert.Equal(new[] { true, false, false, false, false, false }, Rows().ConvertAll(i => i.inviteBtn.gameObject.activeSelf));
			Select(Rows()[1]);
			Assert.True(Rows()[1].selectSprite.gameObject.activeSelf);
			// nowInviteText counts the selected rows: 1 after selecting row 1 (88002).
			Assert.Equal("1", Find<FriednInviteWindow>().nowInviteText.text);
			Play.Do("tap kakaoInviteBtn", "wait 2");
			Assert.Equal(string.Format(TextData.FriendText[2], "Jisoo"), PopupText());
			Play.Do("tap btn_Yes", "wait 10");
			// The server stores each Kakao invite as a list whose element 1 is the friend's
			// userid, and raises IvtGame by one. The window's total then reads 1.
			Assert.Equal("88002", Convert.ToString(((List<object>)server.player.List("KakaoInvites")[0])[1]));
			Assert.Equal(1L, GameServer.Player.Num(server.player.Info, "IvtGame"));
			Assert.Equal(TextData.FriendText[18], PopupText());
			Assert.Equal("1", Find<FriednInviteWindow>().totalInviteText.text);
			// the app friend who plays gets a friend request under the Kakao id, which offers a Kakao message
			Play.Do("tap btn_OK", "wait 2", "tap inviteBtn", "wait 2", "tap btn_Yes", "wait 10");
			// The friend request goes to 88004, the app friend's Kakao id.
			Assert.Equal(new object[] { "88004" }, server.player.List("SentInvites"));
			Assert.Equal(string.Format(TextData.FriendText[58], "Dohyun"), PopupText());
		}
		finally { Finish(server); }
	}

	[Fact]
	public void ARecentInviteIsLockedAndLastAndASelectionStopsAtUnsupportedPhonesAndTheTiersLimit()
	{
		GameServer.Server server = Start();
		try
		{
			// 3 invited of the first tier's 5; Hana invited 3 days ago
			server.player.Info["IvtGame"] = 3L;
			server.player.List("KakaoInvites").Add(new List<object> { 1L, "88003", GameServer.Player.Time(DateTime.Now.AddDays(-3)) });
			Play.ToLobby(server.BaseUrl);
			Play.Do("wait 60", "click", "wait 2", "tap botBtn_Friend", "wait 5");
			// The recently invited 88003 moves from second place to last; the other rows keep
			// fixture order.
			Assert.Equal(new[] { "Dohyun", "Jisoo", "Minho", "Yuna", "Seojun", "Hana" }, Rows().ConvertAll(i => i.m_userName.text));
			InviteFriendListItem hana = Rows()[5];
			// The locked row shows FriendText[4] in place of an invite.
			Assert.True(hana.m_lockObj.activeSelf);
			Assert.Equal(TextData.FriendText[4], hana.m_inviteCom.text);
			FriednInviteWindow tab = Find<FriednInviteWindow>();
			Assert.Equal("2", tab.maxInviteText.text);
			// Row 2 is 88005, whose supportedDevice is false. Tapping it only brings up
			// FriendText[63]; the last assertion shows the row stays unselected.
			Select(Rows()[2]);
			Assert.Equal(TextData.FriendText[63], PopupText());
			Play.Do("tap btn_OK", "wait 2");
			Select(Rows()[1]);
			Select(Rows()[3]);
			Assert.Equal("2", tab.nowInviteText.text);
			// Rows 1 and 3 already fill the limit of 2, so a third selection is refused with
			// FriendText[1]. Only rows 1 and 3 end up selected.
			Select(Rows()[4]);
			Assert.Equal(TextData.FriendText[1], PopupText());
			Assert.Equal(new[] { false, true, false, true, false, false }, Rows().ConvertAll(i => i.selectSprite.gameObject.activeSelf));
		}
		finally { Finish(server); }
	}

	[Fact]
	public void ACancelledKakaoSignInLeavesTheTitleWaitingWithItsButtons()
	{
		GameServer.Server server = Start();
		try
		{
			// Set before boot, so the Kakao sign-in fails with this message. Finish clears it.
			KakaoSDK.LoginError = "cancelled";
			Play.Boot(server.BaseUrl);
			Play.WaitFor("SeviceCheckBox");
			Play.Do("tap SeviceCheckBox", "tap PrivacyCheckBox");
			Play.WaitFor("btn_OK");
			Play.Do("tap btn_OK", "wait 30");
			Play.WaitFor("LoginButton");
			Play.Do("tap LoginButton", "wait 30");
			Assert.Equal(TITLESTATE.Login, TitleManager.instance.state);
			Assert.True(Play.Active("LoginButton") && Play.Active("GuestButton"));
			// After the failed sign-in the title stays in Login with both buttons shown and no
			// valid Kakao session.
			Assert.False(KakaoManager.instance.IskakaoValid());
		}
		finally { Finish(server); }
	}

	[Fact]
	public void AGuestSignsInUnderThisPhonesIdKeptToMoveToAKakaoAccountLater()
	{
		GameServer.Server server = Start();
		try
		{
			Play.Boot(server.BaseUrl);
			Play.WaitFor("SeviceCheckBox");
			Play.Do("tap SeviceCheckBox", "tap PrivacyCheckBox");
			Play.WaitFor("btn_OK");
			Play.Do("tap btn_OK", "wait 30");
			Play.WaitFor("GuestButton");
			Play.Do("tap GuestButton");
			Play.Prologue();
			Assert.Equal(UI_InfoType.Lobby_Menu, UIManager.instance.GetNowUiBaseInfo());
			Assert.True(UserMain.instance.GuestUser);
			// A guest's platform id is the device's unique identifier, which is also stored under
			// KakaoManager.ChangeKey.
			Assert.Equal(SystemInfo.deviceUniqueIdentifier, UserMain.instance.PlatformUserID);
			Assert.Equal(SystemInfo.deviceUniqueIdentifier, PlayerPrefs.GetString(KakaoManager.ChangeKey));
			// a guest's agreement isn't kept: the terms come again next time
			Assert.Equal(0, PlayerPrefs.GetInt("GA"));
		}
		finally { Finish(server); }
	}

	[Fact]
	public void AReturningKoreanPlayerWithNewPlayerRewardDaysGetsTheDailyRewardPopupOverTheDateCards()
	{
		GameServer.Server server = Start();
		try
		{
			GameServer.Player p = server.player;
			p.Info["StgIdx"] = 65L;
			// MsnIdx packs 2 shifted left by 14 bits plus 1 shifted by 7: 2·16384 + 1·128 = 32896.
			// The lobby date-card test uses the same mission record.
			p.List("Missions").Add(new Dictionary<string, object> { { "MsnTp", 2L }, { "MsnIdx", (2L << 14) | (1L << 7) }, { "Complete", 0L }, { "ExeCnt", 1L } });
			// With NewUserRwd at 2, the daily popup's first two of five check marks show.
			p.State["NewUserRwd"] = 2L;
			p.List("RwdMsnLst").Add(129L);
			// GoBell is read before sign-in. Taking the daily reward adds 10 to it.
			long cash = GameServer.Player.Num(p.Info, "GoBell");
			Play.ToLobby(server.BaseUrl);
			Play.WaitFor("OkButton");
			Assert.NotNull(Find<DateConControl>());
			DayDayEventPopUp days = Find<DayDayEventPopUp>();
			Assert.Equal(new[] { true, true, false, false, false }, Array.ConvertAll(days.checkObjArr, o => o.activeSelf));
			// the banner can't be fetched here: its error shows over the popup
			Play.Do("tap btn_OK", "wait 2", "tap OkButton", "wait 10");
			Assert.Equal(cash + 10, GameServer.Player.Num(p.Info, "GoBell"));
			Assert.Null(Find<DayDayEventPopUp>());
			Assert.NotNull(Find<DateConControl>());
		}
		finally { Finish(server); }
	}

	[Fact]
	public void ADay20RewardPlayerGetsTheBannerThenTheEventShopOfferWhoseUnpaidPurchaseGivesNothing()
	{
		GameServer.Server server = Start();
		try
		{
			GameServer.Player p = server.player;
			p.Info["StgIdx"] = 65L;
			p.List("Missions").Add(new Dictionary<string, object> { { "MsnTp", 2L }, { "MsnIdx", (2L << 14) | (1L << 7) }, { "Complete", 0L }, { "ExeCnt", 1L } });
			p.State["Day20Rwd"] = 1L;
			p.State["EventShop"] = 1L;
			// The image entry points at a file served by the test server itself.
			p.List("EvtShopImgs").Add(new List<object> { 1L, server.BaseUrl + "/CDN/FileList.txt" });
			long cash = GameServer.Player.Num(p.Info, "GoBell");
			Play.ToLobby(server.BaseUrl);
			Play.WaitFor("OkButton");
			// the day-20 banner over the date cards; the event shop's offer comes when they close
			Assert.NotNull(Find<ImgURLPopUp>());
			Assert.NotNull(Find<DateConControl>());
			// OkButton closes only the banner. PopupClose then closes the date cards, after which
			// the event shop offer appears with Buy_Button and NoButton.
			Play.Do("tap OkButton", "wait 2");
			Assert.Null(Find<ImgURLPopUp>());
			Play.Do("tap PopupClose", "wait 5");
			Assert.Null(Find<DateConControl>());
			Assert.True(Play.Active("Buy_Button") && Play.Active("NoButton"));
			// the store answers unpaid: nothing is bought, the offer stays
			Play.Do("tap Buy_Button", "wait 10");
			// The store answers unpaid, so GoBell stays at its starting value on both the server
			// and the client, the offer stays open, and EventShopIndex remains 1.
			Assert.Equal(cash, GameServer.Player.Num(p.Info, "GoBell"));
			Assert.Equal(cash, UserMain.instance.playerPoint(MoneyType.Cash));
			Assert.True(Play.Active("btn_OK") && Find<EventBuyPopup>() != null);
			Assert.Equal(1, UserMain.instance.EventShopIndex);
		}
		finally { Finish(server); }
	}
}
