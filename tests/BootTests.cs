// From the start, as a person plays it: the game server stand-in in this process, the example's scene and typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void ANewPlayerSignsInAndReachesTheLobbyWithTheServersGoldLevelAndTheirNickname()
	{
		// Each test starts its own server on a free port and stops it in finally, so a failed
		// assert cannot leave a server running into the next test.
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			Play.ToLobby(server.BaseUrl);

			Assert.Equal(MainState.Menu, Main.instance.mainState);
			Assert.Equal(UI_InfoType.Lobby_Menu, UIManager.instance.GetNowUiBaseInfo());
			TopUIControl top = UIManager.instance.topUI.GetComponent<TopUIControl>();
			Assert.True(top.gameObject.activeInHierarchy);
			// The top bar shows gold with invariant thousands grouping, so 10000 reads "10,000"
			// whatever the machine's culture.
			long gold = GameServer.Player.Num(server.player.Info, "Gold"), level = GameServer.Player.Num(server.player.Info, "UserLv");
			Assert.Equal(gold.ToString("#,0", CultureInfo.InvariantCulture), top.GamePoint.text);
			Assert.Equal(string.Format(TextData.GlovalText[1], level), top.LvText.text);
			// the nickname typed in the prologue, on the server and on the top bar
			Assert.Equal(Play.Nickname, server.player.Info["NkNm"]);
			Assert.Equal(Play.Nickname, top.NameText.text);
			// the ad keys of GetVersion: the interstitial and the tutorial's end
			Assert.Equal(server.player.State["AD_Key"], TNKManager.instance.AdPopUpKey);
			Assert.Equal(server.player.State["Tuto_AdKey"], TNKManager.instance.AdTutoKey);
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	[Fact]
	public void WithTheServerDownTheGameShowsItsNetworkErrorPopup()
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			Play.Boot(server.BaseUrl);
			// the boot address answers; then the server goes down before the title's first request
			for (int i = 0; i < 30 && !NetManager.instance.init; i++) EngineHost.Frame();
			Assert.True(NetManager.instance.init);
			// Stopping here makes GetVersion the first request to fail, and the popup names that
			// request and ConnectFail.
			server.Stop();
			Play.WaitFor("btn_OK");
			NormalPopControl popup = UnityEngine.Object.FindObjectOfType(typeof(NormalPopControl)) as NormalPopControl;
			Assert.NotNull(popup);
			Assert.Equal(string.Format(TextData.PopUpText[14], NetRequest.GetVersion, NetResult.ConnectFail), popup.infoText.text);
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}
}
