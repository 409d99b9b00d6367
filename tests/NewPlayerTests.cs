// A new player from the start: the server doesn't know them (SetMemberLogin NotExistUser), the prologue's talk over the
// intro battle, the nickname (SetMemberJoin) and referrer popups, the hero select (SetCharacter); and the next sign-in.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class NewPlayerTests
{
	/// <summary>
	/// Gives null when there is no such component, so callers check for it or fail on use.
	/// </summary>
	static T Find<T>() where T : Component { return UnityEngine.Object.FindObjectOfType(typeof(T)) as T; }

	/// <summary>
	/// This calls Frame at most frames times. done is checked once more after the loop, so success
	/// on the last frame still counts.
	/// </summary>
	static bool WaitFor(Func<bool> done, int frames = 600)
	{
		for (int i = 0; i < frames && !done(); i++) EngineHost.Frame();
		return done();
	}

	// clicks through the talk until the button shows
	static void TalkTo(string button)
	{
		// Up to 100 rounds of 10 frames and a click, then WaitFor asserts that the button showed.
		for (int i = 0; i < 100 && !Play.Active(button); i++) Play.Do("wait 10", "click");
		Play.WaitFor(button);
	}

	static string Alert() { return Find<NormalPopControl>().infoText.text; }

	[Fact]
	public void ANewPlayerWatchesTheIntroBattleTypesANicknameAndTakesAHero()
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			Play.SignIn(server.BaseUrl);
			// no session: the prologue's intro battle with the three prologue heroes, fought by itself
			Assert.True(WaitFor(() => BattleManager.instance.battleState == BattleState.Battle), "intro battle");
			Assert.True(GameData.IntroBattle);
			// The intro battle runs without a session.
			Assert.Equal(string.Empty, URLData.SessionID);
			Assert.Equal(DefineClass.IntroUnitTableID, UnitManager.instance.heroUnitList.Select(h => h.get_UnitData().tableID));
			TalkTo("YesNoButton[0]");
			Assert.Equal(MainState.Title, Main.instance.mainState);
			Assert.Equal(TextData.TitleText[1], Find<InputPopControl>().InfoText.text);
			// The nickname stays empty until it is sent.
			Assert.Equal(string.Empty, server.player.Info["NkNm"]);

			Play.Do("type InputText Ari", "tap YesNoButton[0]");
			Play.WaitFor("YesNoButton[2]");
			Assert.Equal("Ari", server.player.Info["NkNm"]);
			Play.Do("tap YesNoButton[2]");
			// the talk names the player; then the hero select signs in
			Assert.True(WaitFor(() => Find<TutoUi>() != null && Find<TutoUi>().TalkText.text.StartsWith("Ari")), "named in the talk");
			TalkTo("unitSelectBtn[1]");
			// The session is set by the time the hero select shows.
			Assert.NotEqual(string.Empty, URLData.SessionID);
			Play.Do("tap unitSelectBtn[1]");
			Play.WaitFor("selectButton");
			Play.Do("tap selectButton");
			Play.WaitFor("btn_Yes");
			Assert.Equal(string.Format(TextData.PopUpText[23], "Archer"), Find<NormalPopControl>().infoText.text);
			Play.Do("tap btn_Yes");
			// Up to 20 rounds of talk clicks until the lobby's state.
			for (int i = 0; i < 20 && Main.instance.mainState != MainState.Menu; i++) Play.Do("wait 10", "click");

			Assert.Equal(MainState.Menu, Main.instance.mainState);
			Dictionary<string, object> unit = (Dictionary<string, object>)Assert.Single(server.player.List("Units"));
			// This is the hero behind unitSelectBtn[1].
			Assert.Equal(641L, GameServer.Player.Num(unit, "MonIdx"));
			// the prologue's heroes are gone: the player has the one hero taken, and the name typed
			Assert.Equal(new[] { 641 }, UserMain.instance.get_UnitDataDic().Values.Select(u => u.tableID));
			Assert.Equal("Ari", UserMain.instance.playerNickName);
			Assert.Equal("Ari", UIManager.instance.topUI.GetComponent<TopUIControl>().NameText.text);
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	[Fact]
	public void ANicknameTooShortAndAReferrerThatIsOneselfOrNoOneAreRefusedUntilTheReferrerIsDeclined()
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			Play.SignIn(server.BaseUrl);
			TalkTo("YesNoButton[0]");
			// too short: the client's alert, nothing sent, the popup stays
			Play.Do("type InputText A", "tap YesNoButton[0]");
			Play.WaitFor("btn_OK");
			Assert.Equal(TextData.TitleText[3] + TextData.TitleText[7], Alert());
			Play.Do("tap btn_OK");
			Assert.Equal(string.Empty, server.player.Info["NkNm"]);
			Play.Do("type InputText Ari", "tap YesNoButton[0]");
			Play.WaitFor("YesNoButton[1]");
			// After a valid name, the referrer prompt follows.
			Assert.Equal(TextData.TitleText[9], Find<InputPopControl>().InfoText.text);

			// oneself: refused before sending; no one: the server's 205
			Play.Do("type InputText Ari", "tap YesNoButton[1]");
			Play.WaitFor("btn_OK");
			Assert.Equal(TextData.NetErrText[7], Alert());
			Play.Do("tap btn_OK", "type InputText Nobody", "tap YesNoButton[1]");
			Play.WaitFor("btn_OK");
			Assert.Equal(TextData.NetErrText[4], Alert());
			Play.Do("tap btn_OK");
			Assert.True(Play.Active("YesNoButton[1]"));

			// declining with a name still typed asks first
			Play.Do("tap YesNoButton[2]");
			Play.WaitFor("btn_Yes");
			Assert.Equal(TextData.TitleText[(int)TextValue.FriendCallBackFromNo], Alert());
			Play.Do("tap btn_Yes");
			TalkTo("unitSelectBtn[0]");
			// The refused referrers don't undo the accepted nickname.
			Assert.Equal("Ari", server.player.Info["NkNm"]);
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	[Fact]
	public void ThePlayersNextSignInGoesStraightToTheLobbyWithTheirNameAndHero()
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			// ToLobby registers the player, so the SignIn after it on the same server is a
			// returning sign-in.
			Play.ToLobby(server.BaseUrl);
			Play.SignIn(server.BaseUrl);
			bool prologue = false;
			// prologue records a PrologueUI seen at any frame of the wait, not only at its end.
			Assert.True(WaitFor(() => (prologue |= Find<PrologueUI>() != null) || Main.instance.mainState == MainState.Menu), "lobby");
			Assert.False(prologue);
			Assert.False(GameData.IntroBattle);
			Assert.Equal(Play.Nickname, UIManager.instance.topUI.GetComponent<TopUIControl>().NameText.text);
			Assert.Single(UserMain.instance.get_UnitDataDic());
			Assert.Single(server.player.List("Units"));
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}
}
