// Friends and guild, from the program's start through the game's own screens and buttons.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests
{
	/// <summary>
	/// Returns the first live object of type T, or null when there is none; the constraint is
	/// UnityEngine.Object, so any engine object can be looked up, not only components.
	/// </summary>
	static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType(typeof(T)) as T; }
	/// <summary>
	/// Finds the first row of the player's server-side list whose column col equals v, comparing
	/// both as strings so that an int argument matches a stored long (3 against 3L); returns null
	/// when no row matches.
	/// </summary>
	static List<object> Row(GameServer.Server s, string list, int col, object v)
	{
		return s.player.List(list).Cast<List<object>>().FirstOrDefault(r => Convert.ToString(r[col]) == Convert.ToString(v));
	}

	[Fact]
	public void AFriendIsDeletedAndInvitesAreAcceptedOrDeclinedOnTheFriendScreen()
	{
		// Each test starts its own server on a fresh port, and the finally block always runs
		// Play.Quit and then stops the server, so the next test starts from clean statics and an
		// unused port.
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			// Signs in as a new player and plays the prologue, so the player arrives in the lobby
			// named Play.Nickname with one hero.
			Play.ToLobby(server.BaseUrl);
			Play.Do("tap botBtn_Friend");
			Play.WaitFor("btn_cut");
			FriendMyWindow my = Find<FriendMyWindow>();
			// The player starts with one friend, so the count text is built from 1 and the
			// player's friend limit.
			Assert.Equal(string.Format(TextData.FriendText[27], 1, UserMain.instance.MaxFriendNum), my.friendNumText.text);
			Play.Do("tap btn_cut");
			Play.WaitFor("btn_Yes");
			// The wait gives the delete request time to come back before the server list and the
			// screen are checked.
			Play.Do("tap btn_Yes", "wait 10");
			Assert.Empty(server.player.List("Friends"));
			Assert.False(Play.Active("btn_cut"));
			Assert.Equal(string.Format(TextData.FriendText[27], 0, UserMain.instance.MaxFriendNum), my.friendNumText.text);

			Play.Do("tap FriendBtn[2]");
			Play.WaitFor("btn_yes");
			Play.Do("tap btn_yes", "wait 10");
			// Accepting puts the inviter on the server's friend list; column 3 of a friend row
			// holds the nickname.
			Assert.NotNull(Row(server, "Friends", 3, "Mira"));
			// Declining the other invite empties the server's invite list and leaves Mira as the
			// only friend.
			Play.Do("tap btn_no", "wait 10");
			Assert.Empty(server.player.List("FriendInvites"));
			Assert.Single(server.player.List("Friends"));
			Assert.True(Find<FriendReciveWindow>().notFriendInvite.activeSelf);

			Play.Do("tap FriendBtn[3]");
			Play.WaitFor("btn_cut");
			Assert.Contains(UnityEngine.Object.FindObjectsOfType(typeof(FriendListItem)).Cast<FriendListItem>(), i => i.userName.text == "Mira");
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	[Fact]
	public void AFriendsInfoShowsTheFriendTheirPartiesAndAHerosDetail()
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			Play.ToLobby(server.BaseUrl);
			Play.Do("tap botBtn_Friend");
			Play.WaitFor("btn_info");
			Play.Do("tap btn_info");
			Play.WaitFor("MenuOutBtn");
			FriendHeroInfoUI info = Find<FriendHeroInfoUI>();
			Assert.Equal("Rudolf", info.userNickName.text);
			Assert.Equal("3200", info.userTotalBattlePoint.text);
			Assert.Equal(3, FriendManager.instance.get_FriendUnitDataDic().Count);
			// The second party holds one hero, table 657, in its first slot; the second slot is
			// empty.
			Play.Do("tap PartySelectBtn[1]", "wait 5");
			Assert.Equal(657, info.m_pBotPartyView.UnitList[0].unitdata.tableID);
			Assert.Null(info.m_pBotPartyView.UnitList[1].unitdata);
			Play.Do("tap infoBtn");
			Play.WaitFor("closeBtn");
			// The detail opened from infoBtn is that of hero 625, shown under the name Knight.
			Assert.Equal(625, FriendManager.instance.selectUnitData.tableID);
			Assert.Equal("Knight", Find<UnitShowWindow>().nameText.text);
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	[Fact]
	public void AHeartGoesToAFriendOnceAndAFoundPlayerIsInvited()
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			Play.ToLobby(server.BaseUrl);
			Play.Do("tap botBtn_Friend");
			Play.WaitFor("btn_gift");
			Play.Do("tap btn_gift", "wait 5");
			FriendListItem row = UnityEngine.Object.FindObjectsOfType(typeof(FriendListItem)).Cast<FriendListItem>().First(i => i.userName.text == "Rudolf");
			// Column 9 of a friend row holds the next time a heart can be sent; right after
			// sending it lies more than 11 hours ahead.
			Assert.True(DateTime.Parse((string)Row(server, "Friends", 3, "Rudolf")[9]) > DateTime.Now.AddHours(11));
			Assert.False(row.giftTxtSprite.activeSelf);
			Assert.True(row.giftTime.gameObject.activeSelf);
			// The server's date is moved into the past, but the client still shows its timer for
			// Rudolf.
			Row(server, "Friends", 3, "Rudolf")[9] = "2026-01-01 00:00:00";
			Play.Do("tap btn_gift", "wait 5");
			// The second tap leaves the server's date as it was set above, so no second heart was
			// sent.
			Assert.Equal("2026-01-01 00:00:00", Row(server, "Friends", 3, "Rudolf")[9]);

			// the recommended players are those not yet friends nor asking to be; a search finds one by nickname and invites them
			Play.Do("tap FriendBtn[1]", "wait 5");
			Assert.Equal(new[] { "Lena", "Oskar", "Sven" }, FriendManager.instance.recmFriendList.Select(d => d.nickName));
			Play.Do("type InputText Sven", "tap btn_search", "wait 5");
			Assert.Equal(new[] { "Sven" }, UnityEngine.Object.FindObjectsOfType(typeof(FriendListItem)).Cast<FriendListItem>().Select(i => i.userName.text));
			Play.Do("tap btn_invite", "wait 5");
			// SentInvites holds the invited player's user id, 2004 for Sven.
			Assert.Equal(new object[] { 2004L }, server.player.List("SentInvites"));
			Assert.False(Play.Active("btn_invite"));
			// the list asked again leaves out the player invited
			Play.Do("tap FriendBtn[1]", "wait 5");
			Assert.Equal(new[] { "Lena", "Oskar" }, FriendManager.instance.recmFriendList.Select(d => d.nickName));
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	[Fact]
	public void FriendsAreRankedByBattlePointAndEqualPointsShareARank()
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			List<object> friends = server.player.List("Friends");
			// Adds three friends with 16 columns each; column 3 is the nickname and column 8 the
			// battle point, and Ann and Cy tie at 90000.
			foreach (object[] f in new[] { new object[] { 8L, 2005L, "Ann", 90000L }, new object[] { 9L, 2006L, "Bo", 95000L }, new object[] { 10L, 2007L, "Cy", 90000L } })
				friends.Add(new List<object> { f[0], f[1], "", f[2], 5L, 625L, 1L, 1L, f[3], "2026-01-01 00:00:00", "2026-01-01 00:00:00", 0L, 0L, "", 0L, "2026-12-01 10:00:00" });
			Play.ToLobby(server.BaseUrl);
			Play.Do("tap botBtn_Friend");
			Play.WaitFor("btn_cut");
			// ToDictionary would throw if two rows showed the same name, so every shown name must
			// be unique.
			Dictionary<string, string> rank = UnityEngine.Object.FindObjectsOfType(typeof(FriendListItem)).Cast<FriendListItem>().ToDictionary(i => i.userName.text, i => i.listNumTxt.text);
			Assert.Equal("1", rank["Bo"]);
			Assert.Equal("2", rank["Ann"]);
			Assert.Equal("2", rank["Cy"]);
			// The tie for second place takes up ranks 2 and 3, so the next friend is ranked 4 and
			// the player, last, is ranked 5.
			Assert.Equal("4", rank["Rudolf"]);
			Assert.Equal("5", rank[UserMain.instance.playerNickName]);
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	[Fact]
	public void AnAnswerTheServerRefusesKeepsTheInviteAndSearchingForOneselfOrNoOneFindsNothing()
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			server.player.Info["NkNm"] = "Hero";
			Play.ToLobby(server.BaseUrl);
			Play.Do("tap botBtn_Friend", "wait 5", "tap FriendBtn[2]");
			Play.WaitFor("btn_yes");
			// The invite is removed only on the server, after the client has already listed it.
			server.player.List("FriendInvites").RemoveAt(0);  // Mira's invite is gone on the server
			Play.Do("tap btn_yes", "wait 5");
			Assert.Contains("Wrong user.", Find<NormalPopControl>().infoText.text);
			Assert.Single(server.player.List("Friends"));
			// After the refusal the client still holds both invites it listed.
			Assert.Equal(2, FriendManager.instance.get_ReciveFriendList().Count);
			Play.Do("tap btn_OK");

			Play.Do("tap FriendBtn[1]", "wait 5", "type InputText " + UserMain.instance.playerNickName, "tap btn_search", "wait 5");
			// A search for the player's own name is refused by the client with its own text; a
			// name that matches no one gets the server's error text.
			Assert.Equal(TextData.FriendText[49], Find<NormalPopControl>().infoText.text);
			Play.Do("tap btn_OK", "type InputText Nobody", "tap btn_search", "wait 5");
			Assert.Contains("Wrong user.", Find<NormalPopControl>().infoText.text);
			Play.Do("tap btn_OK");
			// the recommended list stays: Mira, whose invite is gone, Lena, Oskar and Sven
			Assert.Equal(4, UnityEngine.Object.FindObjectsOfType(typeof(FriendListItem)).Length);
			Assert.Empty(server.player.List("SentInvites"));
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	[Fact]
	public void AFriendWithoutABattlePointShowsTheSumOfTheirLeadingPartysHeroes()
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			// Column 8, the battle point, is set to zero, so the info screen shows 3000, the sum
			// of the leading party's heroes, instead of 3200.
			Row(server, "Friends", 3, "Rudolf")[8] = 0L;
			Play.ToLobby(server.BaseUrl);
			Play.Do("tap botBtn_Friend");
			Play.WaitFor("btn_info");
			Play.Do("tap btn_info");
			Play.WaitFor("MenuOutBtn");
			Assert.Equal("3000", Find<FriendHeroInfoUI>().userTotalBattlePoint.text);
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}
}
