// Services (download and image cache, sound, session and network errors) and missions, each through the game's own code.
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test starts from a reset scene and its own empty data folder, so saved settings and
/// unpacked files never pass between tests. The server runs only in tests that start it.
/// </summary>
public class ServiceTests : IDisposable
{
	GameServer.Server server;
	int port;

	public ServiceTests()
	{
		EngineHost.Reset();
		EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "service-tests-" + Guid.NewGuid().ToString("N"));
	}

	// The program's end, as Play.Quit ends it.
	public void Dispose()
	{
		// The server is null in tests that never started one.
		if (server != null) server.Stop();
		Play.Quit();
	}

	// The server in-process (again on the same port after a stop), with URLData's fixed addresses on it as the program sets them.
	void StartServer()
	{
		// The port is chosen once and reused. A restart after Stop then comes back at the address
		// the program was already pointed at.
		if (port == 0) port = Play.FreePort();
		server = GameServer.GameServerHost.Start(port);
		Example.Program.PointAt(server.BaseUrl);
	}

	// Only the scene roots a test needs, with the texts Main.Awake loads.
	static void Roots(params string[] names)
	{
		// Instantiate names a copy with a "(Clone)" suffix. The name is set back so the root
		// answers to its scene name.
		foreach (string name in names) UnityEngine.Object.Instantiate(Resources.Load("Scene/" + name)).name = name;
		// The texts load once, and only when a ResourceManager root exists. Sound-only tests go
		// without them.
		if (TextData.PopUpText.Count == 0 && ResourceManager.instance != null) TextData.LoadTextData(GameData.LocaleCode.ToString());
		// One frame, so the new roots have started before the test uses them.
		EngineHost.Frame();
	}

	/// <summary>
	/// The condition is checked before each frame, so a condition already met costs no frame. The
	/// test fails if it still isn't met after the limit.
	/// </summary>
	static void Until(Func<bool> done, int frames = 300)
	{
		for (int i = 0; i < frames && !done(); i++) EngineHost.Frame();
		Assert.True(done());
	}

	/// <summary>
	/// The first frame lets a popup that just opened show its buttons. Only active objects are
	/// found, and the first with the name is tapped. The frame after the tap runs its handler.
	/// </summary>
	static void Tap(string name)
	{
		EngineHost.Frame();
		foreach (tk2dUIItem item in UnityEngine.Object.FindObjectsOfType(typeof(tk2dUIItem)))
			if (item.gameObject.name == name) { item.SimulateTap(); EngineHost.Frame(); return; }
		Assert.Fail("no active button " + name);
	}

	// The tables and the player's info loaded through the requests and handlers TitleManager uses after sign-in.
	static void SignedIn()
	{
		TableDataManager.instance.releaseTableData();
		int tables = 0;
		for (int i = 1; i <= 21; i++)
			NetManager.instance.getTableData(i, d => { TableDataManager.instance.loadData(Convert.ToInt32(d["TableId"]), d); tables++; });
		bool info = false;
		NetManager.instance.GetUserInfo(d => { UserMain.instance.set_UserData(d); info = true; });
		Until(() => tables == 21 && info);
	}

	static NormalPopControl LastPopup()
	{
		// This throws when no popup is open. Callers wait for one first.
		NormalPopControl[] pops = Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(NormalPopControl)), o => (NormalPopControl)o);
		return pops[pops.Length - 1];
	}

	// the version reply's CDN lists a zip; after the one-time notice it is unpacked where LoadText and the image cache read.
	// Its version is kept: the next start finds nothing new and ends at once.
	[Fact]
	public void ResourceDownloadUnpacksTheCdnZipForLoadTextAndTheImageCache()
	{
		StartServer();
		Roots("ResourceManager", "UIManager", "PopUpManager", "ImageManager", "SoundManager", "TutoManager");
		NetManager.instance.getServerVersion(d => AddFileManager.FileServerUrlLive = AddFileManager.FileServerUrlLiveGALDAVIA = (string)d["CDN"]);
		UIManager.instance.newUIMenu(UI_Type.TitleUI, UI_InfoType.TitleUI);
		// The title screen has picked its file server from the URLs set above.
		Until(() => AddFileManager.FileServerUrl == server.BaseUrl + "/CDN/");
		bool loaded = false;
		ResourceManager.instance.loadMapImageResource(n => loaded = true);
		// The one-time notice must be OK'd before the download starts.
		Until(() => PopUpManager.instance.get_PopNum() == 1);
		Tap("btn_OK");
		Until(() => loaded);
		Assert.Contains("\"Rank\":\"2~10\"", ResourceManager.instance.LoadText("UserBattleGift"));
		// the image cache loads it once for two holders and keeps it until the last lets go
		Texture tip = null;
		ImageManager.instance.loadImage("Tip/0", n => tip = ImageManager.instance.getImage(n));
		ImageManager.instance.loadImage("Tip/0", null);
		Until(() => tip != null);
		ImageManager.instance.releaseImage("Tip/0");
		Assert.True(ImageManager.instance.containImage("Tip/0"));
		ImageManager.instance.releaseImage("Tip/0");
		Assert.False(ImageManager.instance.containImage("Tip/0"));
		// The version was kept, so this run opens no notice and reports the end at once.
		loaded = false;
		ResourceManager.instance.loadMapImageResource(n => loaded = true);
		Until(() => loaded);
		Assert.Equal(0, PopUpManager.instance.get_PopNum());
	}

	// a zip that can't be fetched alerts and never reports the end; an image that isn't there still
	// calls back, with no texture.
	[Fact]
	public void FailedDownloadAlertsAndAMissingImageHasNoTexture()
	{
		StartServer();
		Roots("ResourceManager", "UIManager", "PopUpManager", "ImageManager", "SoundManager", "TutoManager");
		UIManager.instance.newUIMenu(UI_Type.TitleUI, UI_InfoType.TitleUI);
		AddFileManager.FileServerUrlLive = AddFileManager.FileServerUrlLiveGALDAVIA = server.BaseUrl + "/CDN/";
		bool loaded = false;
		ResourceManager.instance.loadMapImageResource(n => loaded = true);
		Until(() => PopUpManager.instance.get_PopNum() == 1);
		// The server goes down after the notice but before OK, so the zip fetch itself fails.
		server.Stop();
		Tap("btn_OK");
		Until(() => PopUpManager.instance.get_PopNum() == 1 && LastPopup().infoText.text == string.Format(TextData.PopUpText[14], TextData.ZeroText, TextData.GlovalText[61]));
		// Thirty more frames show the end is not reported late.
		EngineHost.Run(30);
		Assert.False(loaded);

		string called = null;
		ImageManager.instance.loadImage("Tip/9", n => called = n);
		Until(() => called == "Tip/9");
		Assert.Null(ImageManager.instance.getImage("Tip/9"));
		// a later ask for it tries it again, and is answered too
		called = null;
		ImageManager.instance.loadImage("Tip/9", n => called = n);
		Until(() => called == "Tip/9");
	}

	// sound on by default; the title BGM and a button effect play; the options turn both off and the saved
	// setting holds at the next start.
	[Fact]
	public void SoundPlaysBgmAndEffectsAndKeepsTheOptionsOff()
	{
		Roots("SoundManager");
		SoundManager sound = SoundManager.instance;
		sound.PlayBgm(SoundIndex.BGM_Main);
		Bgm_Control bgm = (Bgm_Control)UnityEngine.Object.FindObjectOfType(typeof(Bgm_Control));
		// The default BGM volume is 0.5.
		Assert.Equal(0.5f, bgm.bgmAudio.volume);
		sound.playFxSound(SoundIndex.menu_button_1);
		Assert.Single(sound.effectList);
		sound.BgmOn(false);
		sound.EffectOn(false);
		Assert.False(bgm.gameObject.activeSelf);
		Assert.Empty(sound.effectList);
		sound.playFxSound(SoundIndex.menu_button_1);
		Assert.Empty(sound.effectList);
		sound.saveSoundSetting();

		// Only the scene is reset. The new SoundManager reads the setting saved above.
		EngineHost.Reset();
		Roots("SoundManager");
		Assert.False(SoundManager.instance.BgSoundOn);
		Assert.False(SoundManager.instance.EffSoundOn);
		SoundManager.instance.PlayBgm(SoundIndex.BGM_Main);
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(Bgm_Control)));
	}

	// server time; a request sent every 420 s while idle (the heartbeat) meets a dead server: the retry popup;
	// with the server back, Yes sends it again and the queue moves on.
	[Fact]
	public void HeartbeatAfterIdleRetriesAfterANetworkError()
	{
		StartServer();
		Roots("ResourceManager", "UIManager", "PopUpManager", "SoundManager", "TutoManager");
		Until(() => NetManager.instance.init);
		TimeManager.instance.GetServerTime();
		EngineHost.Frame();
		Assert.InRange((TimeManager.instance.Now - DateTime.Now).TotalSeconds, -2, 1);
		server.Stop();
		// No popup during the first 419 s of fixed steps. With a 0.02 s step that is 20950 frames.
		// The popup comes within 2 s more.
		EngineHost.Run((int)(419 / EngineHost.FixedStep));
		Assert.Equal(0, PopUpManager.instance.get_PopNum());
		Until(() => PopUpManager.instance.get_PopNum() == 1, (int)(2 / EngineHost.FixedStep));
		Assert.Equal(TextData.PopUpText[58], LastPopup().infoText.text);
		// The server is back on the same port before Yes, so the resend is answered.
		StartServer();
		Tap("btn_Yes");
		Assert.Equal(0, PopUpManager.instance.get_PopNum());
		bool answered = false;
		// A new request answered after the retry shows the queue is not stuck.
		NetManager.instance.getServerTime(d => answered = d.ContainsKey("ServerTime"));
		Until(() => answered);
	}

	// a request that failed and is not retried is dropped; a boot request (GetNotice) then quits the game,
	// any other restarts it from the title.
	[Fact]
	public void RefusedRetryQuitsOnABootRequestAndRestartsOtherwise()
	{
		StartServer();
		Example.Program.Start(server.BaseUrl);
		Until(() => NetManager.instance.init && UnityEngine.Object.FindObjectOfType(typeof(TitleUIControl)) != null);
		EngineHost.Run(30);
		server.Stop();
		NetManager.instance.GetUserInfo(null);
		Until(() => UnityEngine.Object.FindObjectOfType(typeof(NormalPopControl)) != null && LastPopup().infoText.text == TextData.PopUpText[58]);
		// The title is kept so the test can check it gets destroyed. Unity's == treats a destroyed
		// object as null while the reference itself is not, hence Assert.True(title == null).
		TitleUIControl title = (TitleUIControl)UnityEngine.Object.FindObjectOfType(typeof(TitleUIControl));
		StartServer();
		Tap("btn_No");
		Assert.True(title == null);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(TitleUIControl)));
		Assert.False(EngineHost.QuitRequested);
		EngineHost.Run(30);
		server.Stop();
		// GetNotice is the boot request, so refusing its retry quits instead of restarting.
		NetManager.instance.getNotice(null);
		Until(() => UnityEngine.Object.FindObjectOfType(typeof(NormalPopControl)) != null && LastPopup().infoText.text == TextData.PopUpText[58]);
		Tap("btn_No");
		Assert.True(EngineHost.QuitRequested);
	}

	// counts never go down (a lower count from the server is ignored); the level mission counts the player's level.
	[Fact]
	public void MissionCountsNeverGoDownAndTheLevelMissionFollowsThePlayer()
	{
		StartServer();
		Roots("ResourceManager", "UIManager", "PopUpManager", "SoundManager", "TutoManager");
		SignedIn();
		// The local count is raised 5 above the current one before the server's list arrives. The
		// server's lower count must not replace it.
		int high = MissionManager.instance.GetDateMissionCnt(DateMissionType.Stage_Clear) + 5;
		MissionManager.instance.DateMissionCntCheck(DateMissionType.Stage_Clear, high);
		bool listed = false;
		NetManager.instance.SendMissionList((int)EventCodeType.AppearDateMission, d => { MissionManager.instance.SettingMissionAllData((int)EventCodeType.AppearDateMission, d); listed = true; });
		Until(() => listed);
		Assert.Equal(high, MissionManager.instance.GetDateMissionCnt(DateMissionType.Stage_Clear));
		// The value passed is ignored. The count equals the player's level.
		MissionManager.instance.AddMissionCntCheck(MissionType.PlayeLv, 50);
		Assert.Equal(UserMain.instance.playerLv, MissionManager.instance.GetMissionCnt(MissionType.PlayeLv));
	}

	// the same BGM isn't loaded twice, NONE stops it, and only effect numbers (100..1000) play as effects.
	[Fact]
	public void OneBgmAtATimeAndOnlyEffectNumbersPlay()
	{
		Roots("SoundManager");
		SoundManager.instance.PlayBgm(SoundIndex.BGM_Main);
		Bgm_Control bgm = (Bgm_Control)UnityEngine.Object.FindObjectOfType(typeof(Bgm_Control));
		SoundManager.instance.PlayBgm(SoundIndex.BGM_Main);
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(Bgm_Control)));
		Assert.True(bgm != null);
		SoundManager.instance.PlayBgm(SoundIndex.NONE);
		EngineHost.Frame();
		Assert.True(bgm == null);
		SoundManager.instance.playFxSound(SoundIndex.BGM_Map);
		Assert.Empty(SoundManager.instance.effectList);
	}

	// a stage clear counts the daily mission to its goal (the mission badge lights); the mission screen lists it
	// from GetMsnLst with a claim button; the claim (GetMissionReward) pays the reward and the mission leaves the list.
	[Fact]
	public void DailyMissionCountsToItsGoalAndItsRewardIsClaimed()
	{
		StartServer();
		Example.Program.Start(server.BaseUrl);
		Until(() => NetManager.instance.init);
		SignedIn();
		UIManager.instance.addUIMenu(UI_InfoType.MissionList_Mission);
		// From two counts up, the one stage clear below meets the goal.
		Until(() => MissionManager.instance.DateMissionList.ContainsKey(16384) && MissionManager.instance.DateMissionList[16384].MissionCnt >= 2);
		MissionData daily = MissionManager.instance.DateMissionList[16384];
		MissionManager.instance.AddDateMissionCntCheck(DateMissionType.Stage_Clear, 1);
		Assert.True(daily.SuccessCheck);
		// The mission badge is the parent of the bottom mission count text.
		Assert.True(UIManager.instance.BotMissionCountText.transform.parent.gameObject.activeSelf);
		UIMissionList.instance.Init();
		int popups = PopUpManager.instance.get_PopNum();
		Tap("Get_Btn");
		Until(() => PopUpManager.instance.get_PopNum() == popups + 1);
		// 5000 game money to start, plus the 300 reward, gives 5300.
		Assert.Equal(5000 + 300, UserMain.instance.playerPoint(MoneyType.Game));
		Assert.True(daily.ReceiveItemFlag);
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(MissionListItem)));
		Assert.Equal(1L, server.player.FindIn("Missions", "MsnIdx", 16384)["Complete"]);
	}
}
