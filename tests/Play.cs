// A run of the program as a person plays it, for the tests: the example's scene, typed commands, bounded frames.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

public static class Play
{
	/// <summary>
	/// This is shared by every test in the process and never cleared.
	/// </summary>
	public static readonly StringWriter shown = new StringWriter();

	public static int FreePort()
	{
		// Port 0 lets the system pick a free port, and the listener is stopped so the server can
		// take it.
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	public static void Boot(string server)
	{
		// Quit comes first so a previous run's statics don't carry into this boot.
		Quit();
		// Each boot gets a new directory of its own.
		EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "boot-test-" + Guid.NewGuid().ToString("N"));
		// what the game's own restart (Main.restartGame) releases
		TableDataManager.instance.releaseTableData();
		UserMain.instance.releasePlayerData();
		Example.Program.Start(server);
	}

	public static void Do(params string[] lines) { foreach (string line in lines) Example.Program.Command(line, shown); }

	public static bool Active(string name)
	{
		// Matches by name only, on buttons FindObjectsOfType returns.
		foreach (tk2dUIItem item in UnityEngine.Object.FindObjectsOfType(typeof(tk2dUIItem))) if (item.gameObject.name == name) return true;
		return false;
	}

	// runs frames (bounded) until the button is there, and a few more as a person takes to see it
	public static void WaitFor(string name, int frames = 300)
	{
		// At most 300 frames; the assertion then names the button that never showed.
		for (int i = 0; i < frames && !Active(name); i++) EngineHost.Frame();
		Assert.True(Active(name), name + " never showed");
		EngineHost.Run(10);
	}

	// the game's own quit handlers (the engine's, and the title's, which is no behaviour); then what the process's end
	// drops and the game has no member for: MissionManager's counts, which only go up (reflection, its one static field)
	public static void Quit()
	{
		EngineHost.Quit();
		TitleManager.instance.OnApplicationQuit();
		EngineHost.Reset();
		// A private static is found by its name. If it were renamed, GetField would give null and
		// this line would throw.
		typeof(MissionManager).GetField("m_pData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// public statics that a new process starts with
		UnitUiManager.listType = UnitListType.ModelList;
		ShopCashBuyListUI.OpenFlag = false;
		GameData.loseCount = 0;
		GameData.selectBattlePartyIndex = 0;
		// the session the server gave (a new process has none: the prologue starts from its intro battle without one)
		URLData.SessionID = string.Empty;
		// the prologue's intro battle flag (left set when a run stops inside it; it turns the back key off)
		GameData.IntroBattle = false;
		// the raid's (a room once joined keeps its NotBackKey, which holds the back key)
		RaidManager.instance = new RaidManager();
		// GuildManager (not a MonoBehaviour) has its own quit method that nothing calls: the guild, its members and lists
		GuildManager.instance.OnApplicationQuit();
		// FriendManager (not a MonoBehaviour) likewise: its friends and the Kakao invite list it asks the server for only once
		FriendManager.instance.OnApplicationQuit();
	}

	// the button by the example's tap (NAME#N: the Nth active button of that name)
	public static void Tap(GameObject button)
	{
		int n = 0;
		foreach (tk2dUIItem item in UnityEngine.Object.FindObjectsOfType(typeof(tk2dUIItem)))
			if (item.gameObject == button) break; else if (item.gameObject.name == button.name) n++;
		Do("tap " + button.name + "#" + n);
	}

	// the button the tutorial's arrow points at, when it is on screen under the tutorial's touch cover
	public static GameObject Pointed()
	{
		// Null while the cover is off, so callers wait for it.
		if (!TutoManager.instance.TutoPlayCheck() || !TutoManager.instance.TouchColider.activeSelf) return null;
		// The arrow's step is read from TutoArrowUi's private field by reflection.
		TutoData step = (TutoData)typeof(TutoArrowUi).GetField("data", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(TutoManager.instance.TutoArrow);
		return step.touchObj != null && step.touchObj.activeInHierarchy ? step.touchObj : null;
	}

	// follows the tutorial on screen to its end as a new player does: a tap on its talk, a tap on the button its arrow
	// points at (while the button isn't there yet, or a pause holds it, waits); with until, up to its arrow on that button
	public static void Tutorial(string until = null)
	{
		// At most 300 rounds of 10 frames each, then the assertion below.
		for (int i = 0; i < 300 && TutoManager.instance.TutoPlayCheck(); i++)
		{
			GameObject button = Pointed();
			// With until, this returns before tapping and leaves the arrow on that button.
			if (button != null && button.name == until) return;
			if (button != null) Tap(button);
			else if (TutoManager.instance.tutoui.gameObject.activeSelf) Do("click");
			Do("wait 10");
		}
		Assert.False(TutoManager.instance.TutoPlayCheck(), "tutorial never ended");
	}

	// the nickname ToLobby's new player types
	public const string Nickname = "Hana";

	// boot, terms, download notice, sign-in
	public static void SignIn(string server)
	{
		Boot(server);
		WaitFor("SeviceCheckBox");
		Do("tap SeviceCheckBox", "tap PrivacyCheckBox");
		WaitFor("btn_OK");
		Assert.False(Active("LoginButton"));	// the login shows after the download only
		Do("tap btn_OK", "wait 30");
		WaitFor("LoginButton");
		Do("tap LoginButton");
	}

	// sign-in as a new player (the server doesn't know them), the prologue, to the lobby
	public static void ToLobby(string server)
	{
		SignIn(server);
		Prologue();
	}

	// a new player's prologue after the sign-in: talk over the intro battle, talk, the nickname (Nickname), no referrer,
	// talk, the first of the three heroes, talk; back a few frames after the lobby opens
	public static void Prologue()
	{
		// Up to 100 rounds of talk until the nickname popup.
		for (int i = 0; i < 100 && !Active("YesNoButton[0]"); i++) Do("wait 10", "click");
		WaitFor("YesNoButton[0]");
		Do("type InputText " + Nickname, "tap YesNoButton[0]");
		WaitFor("YesNoButton[2]");
		Do("tap YesNoButton[2]");
		for (int i = 0; i < 20 && !Active("unitSelectBtn[0]"); i++) Do("wait 10", "click");
		WaitFor("unitSelectBtn[0]");
		Do("tap unitSelectBtn[0]");
		WaitFor("selectButton");
		Do("tap selectButton");
		WaitFor("btn_Yes");
		Do("tap btn_Yes");
		// Clicks through the last talk until PrologueUI is gone, then waits up to 300 frames for
		// the lobby and 10 more.
		for (int i = 0; i < 20 && UnityEngine.Object.FindObjectOfType(typeof(PrologueUI)) != null; i++) Do("wait 10", "click");
		for (int i = 0; i < 300 && Main.instance.mainState != MainState.Menu; i++) EngineHost.Frame();
		EngineHost.Run(10);
	}
}
