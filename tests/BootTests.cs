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
	static readonly StringWriter shown = new StringWriter();

	static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	static void Boot(string server)
	{
		Quit();
		EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "boot-test-" + Guid.NewGuid().ToString("N"));
		// what the game's own restart (Main.restartGame) releases
		TableDataManager.instance.releaseTableData();
		UserMain.instance.releasePlayerData();
		Example.Program.Start(server);
	}

	static void Do(params string[] lines) { foreach (string line in lines) Example.Program.Command(line, shown); }

	static bool Active(string name)
	{
		foreach (tk2dUIItem item in UnityEngine.Object.FindObjectsOfType(typeof(tk2dUIItem))) if (item.gameObject.name == name) return true;
		return false;
	}

	// runs frames (bounded) until the button is there, and a few more as a person takes to see it
	static void WaitFor(string name, int frames = 300)
	{
		for (int i = 0; i < frames && !Active(name); i++) EngineHost.Frame();
		Assert.True(Active(name), name + " never showed");
		EngineHost.Run(10);
	}

	// the game's own quit handlers (the engine's, and the title's, which is no behaviour)
	static void Quit()
	{
		EngineHost.Quit();
		TitleManager.instance.OnApplicationQuit();
		EngineHost.Reset();
	}

	[Fact]
	public void ANewPlayerSignsInAndReachesTheLobbyWithTheServersGoldAndLevel()
	{
		GameServer.Server server = GameServer.GameServerHost.Start(FreePort());
		try
		{
			Boot(server.BaseUrl);
			WaitFor("SeviceCheckBox");
			Do("tap SeviceCheckBox", "tap PrivacyCheckBox");
			WaitFor("btn_OK");
			Do("tap btn_OK", "wait 30");
			WaitFor("LoginButton");
			Do("tap LoginButton");
			for (int i = 0; i < 20 && !Active("unitSelectBtn[0]"); i++) Do("wait 10", "click");
			WaitFor("unitSelectBtn[0]");
			Do("tap unitSelectBtn[0]", "wait 30", "tap selectButton");
			WaitFor("btn_Yes");
			Do("tap btn_Yes");
			for (int i = 0; i < 20 && Main.instance.mainState != MainState.Menu; i++) Do("wait 10", "click");

			Assert.Equal(MainState.Menu, Main.instance.mainState);
			Assert.Equal(UI_InfoType.Lobby_Menu, UIManager.instance.GetNowUiBaseInfo());
			TopUIControl top = UIManager.instance.topUI.GetComponent<TopUIControl>();
			Assert.True(top.gameObject.activeInHierarchy);
			long gold = GameServer.Player.Num(server.player.Info, "Gold"), level = GameServer.Player.Num(server.player.Info, "UserLv");
			Assert.Equal(gold.ToString("#,0", CultureInfo.InvariantCulture), top.GamePoint.text);
			Assert.Equal(string.Format(TextData.GlovalText[1], level), top.LvText.text);
		}
		finally
		{
			Quit();
			server.Stop();
		}
	}

	[Fact]
	public void WithTheServerDownTheGameShowsItsNetworkErrorPopup()
	{
		GameServer.Server server = GameServer.GameServerHost.Start(FreePort());
		try
		{
			Boot(server.BaseUrl);
			// the boot address answers; then the server goes down before the title's first request
			for (int i = 0; i < 30 && !NetManager.instance.init; i++) EngineHost.Frame();
			Assert.True(NetManager.instance.init);
			server.Stop();
			WaitFor("btn_OK");
			NormalPopControl popup = UnityEngine.Object.FindObjectOfType(typeof(NormalPopControl)) as NormalPopControl;
			Assert.NotNull(popup);
			Assert.Equal(string.Format(TextData.PopUpText[14], NetRequest.GetVersion, NetResult.ConnectFail), popup.infoText.text);
		}
		finally
		{
			Quit();
			server.Stop();
		}
	}
}
