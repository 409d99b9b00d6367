// Stages from the lobby: the world map and stage entry (StgStart), its second world, daily dungeons (GetDgnLst), a story battle with the hero's skill to its end, its clear (StgEnd, ComStgRwd) or defeat (StgCtn); a boss stage: its card pick, one more card (OneMoreRwd), the dice (RdCho), the new heroes it dropped; the one-hand option's battle screen.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StageTests
{
	/// <summary>
	/// Returns the first component of type T that pick accepts, or every T when pick is null, and
	/// null when none matches. Unity's FindObjectsOfType skips inactive objects, so a hidden screen
	/// counts as absent.
	/// </summary>
	internal static T Find<T>(Func<T, bool> pick = null) where T : Component
	{
		foreach (T c in UnityEngine.Object.FindObjectsOfType(typeof(T))) if (pick == null || pick(c)) return c;
		return null;
	}

	/// <summary>
	/// Advances one engine frame per failed check, for at most frames frames. The last check comes
	/// after the loop, so a condition met on the final frame still counts. False means the wait ran
	/// out.
	/// </summary>
	internal static bool WaitFor(Func<bool> done, int frames = 300)
	{
		for (int i = 0; i < frames && !done(); i++) EngineHost.Frame();
		return done();
	}

	// a fresh program's stage mode (raid tests leave theirs behind), and at the end what the game's own restart
	// (Main.restartGame) also releases: the world map flags
	internal static GameServer.Server Start()
	{
		GameData.SelectStageMode = 1;
		return GameServer.GameServerHost.Start(Play.FreePort());
	}

	internal static void Leave()
	{
		Play.Quit();
		GameData.bWorldMap = GameData.bMoveWorld = false;
	}

	// the lobby's button to the world map or the daily dungeons
	internal static void FromLobby(string button)
	{
		Play.WaitFor(button);
		Play.Do("tap " + button);
	}

	[Fact]
	public void AStageFromTheWorldMapIsEnteredWithAFriendsHelpFoughtToItsEndAndCleared()
	{
		GameServer.Server server = Start();
		// Leave and Stop run even when an assert throws, so the next test gets a fresh program
		// with the world map flags cleared.
		try
		{
			Play.ToLobby(server.BaseUrl);
			FromLobby("btnWorldMap");
			Assert.True(WaitFor(() => Find<StageObj>(s => s.stageIndex.text == "1") != null), "world map");
			// A few frames for the map to settle before its spots are read or tapped.
			EngineHost.Run(5);
			// the friend whose last cleared stage is 1-3 stands at its spot
			Assert.Equal("Rudolf", Find<StageObj>(s => s.stageIndex.text == "3").GetComponentInChildren<WorlMapFriendUnitListItem>().m_userName.text);
			Find<StageObj>(s => s.stageIndex.text == "1").selectItem.SimulateTap();
			Play.WaitFor("enterBtn");
			DungeonEnterUI enter = Find<DungeonEnterUI>();
			// The stage's table index, not its map label "1". The server records the same index as
			// PlayStage.
			Assert.Equal(65, GameData.SelectStage);
			Assert.Equal("1-1 1-1", enter.stageName.text);
			Assert.Equal("5", enter.enterStaminaText.text);
			// Read before the start so the charge can be checked. Entering only shows the cost of
			// 5; the start takes it.
			long stamina = GameServer.Player.Num(server.player.Info, "SwBell");
			Play.Do("tap enterBtn");
			Play.WaitFor("startBtn");
			Assert.StartsWith("Rudolf", Find<SelectHelpUnitUI>().helpText[0].text);
			Play.Do("tap helpBtn[0]", "tap startBtn");
			Assert.True(WaitFor(() => Main.instance.mainState != MainState.Menu), "stage start");
			Assert.Equal(stamina - 5, GameServer.Player.Num(server.player.Info, "SwBell"));
			Assert.Equal(65L, server.player.State["PlayStage"]);
			Assert.Equal(stamina - 5, UserMain.instance.playerPoint(MoneyType.Stamina));
			Assert.Equal(2, StageManager.instance.get_WaveList().Count);
			Assert.True(WaitFor(() => BattleManager.instance.battleState == BattleState.Battle), "battle");
			// the first stage's tutorial: its talk, the heroes fight a moment, then it holds the battle and points at the hero's
			// skill button; the tap uses the skill: its name shows over the hero, its target loses the skill's damage
			UnitController hero = UnitManager.instance.heroUnitList[0];
			for (int i = 0; i < 100 && Play.Pointed() == null; i++) Play.Do(TutoManager.instance.tutoui.gameObject.activeSelf ? "click" : "wait 10");
			Assert.Equal("SkillBtn", Play.Pointed().name);
			Assert.True(hero.get_TargetUnit() != null && hero.get_TargetUnit().get_UnitData(UnitDataType.Hp) < hero.get_TargetUnit().get_UnitData(UnitDataType.MaxHp), "goblin hit");
			// Held before the tap, since the hero's target may change once the skill fires.
			ComponentController goblin = hero.get_TargetUnit();
			float goblinHp = goblin.get_UnitData(UnitDataType.Hp);
			Play.Do("tap SkillBtn", "wait 5");
			Assert.False(TutoManager.instance.TutoPlayCheck());
			Assert.NotNull(Find<SkillTextEffect>());
			// (the battle goes on with the tap: a blow may land with the skill)
			Assert.InRange(goblin.get_UnitData(UnitDataType.Hp), 0f, goblinHp - hero.get_UnitData(UnitDataType.SkillDamage));
			// the friend's knight is called into the battle from its button
			int heroes = UnitManager.instance.heroUnitList.Count;
			Play.Do("tap friendButton");
			// Exactly one more hero, the friend's knight.
			Assert.True(WaitFor(() => UnitManager.instance.heroUnitList.Count == heroes + 1), "friend called");
			// the battle: the goblins come, the hero fights them, the last falls; the clear screen sends StgEnd and ComStgRwd
			long gold = GameServer.Player.Num(server.player.Info, "Gold"), cash = GameServer.Player.Num(server.player.Info, "GoBell");
			// 3000 frames leave room for the whole battle and the clear screen's requests.
			Play.WaitFor("m_OkBtn", 3000);
			Assert.Equal(BattleResult.Win, BattleManager.instance.battleResult);
			Assert.Equal(65L, GameServer.Player.Num(server.player.Info, "StgIdx"));
			Assert.Contains(server.player.List("StageStars"), o => Convert.ToInt64(((List<object>)o)[0]) == 65);
			Assert.Equal(50L, GameServer.Player.Num(server.player.Info, "UserExp"));
			Assert.Equal(65, UserMain.instance.currentStage);
			// the two goblins' gold (20 each) is paid with the clear; 50 of the 250 exp to level 2
			Assert.Equal(gold + 40, GameServer.Player.Num(server.player.Info, "Gold"));
			Assert.Equal(gold + 40, UserMain.instance.playerPoint(MoneyType.Game));
			// the party's knight gets the stage's exp too (StgEnd's MonLst), and the stage dropped a sword into the bag (DrArtLst)
			Dictionary<string, object> knight = (Dictionary<string, object>)server.player.List("Units")[0];
			Assert.Equal(50L, GameServer.Player.Num(knight, "MonExp"));
			Assert.Equal(50, UserMain.instance.get_UnitData((int)GameServer.Player.Num(knight, "MonSlotIdx")).exp);
			// Counts every bag entry of item 33, not just the one this clear added.
			Assert.Equal(2, server.player.List("Arts").FindAll(a => Convert.ToInt64(((List<object>)a)[1]) == 33).Count);
			Assert.Contains(GameData.getItemList, i => i.itemType == ItemType.Enchant && i.itemValue == 33);
			// The OK button's scale reaches one when the clear screen's show animation ends. The
			// texts below are read after that.
			Assert.True(WaitFor(() => Find<KakaoStageClearUI>().m_OkBtn.transform.localScale == Vector3.one), "OK shown");
			Assert.Equal(string.Format(TextData.GlovalText[9], 20), Find<KakaoStageClearUI>().playerIistItem.expText.text);
			Assert.Contains(UnityEngine.Object.FindObjectsOfType(typeof(StageClearUnitListItem)), o => ((StageClearUnitListItem)o).m_pUnitData != null
				&& ((StageClearUnitListItem)o).GetExpText.text == string.Format(TextData.GlovalText[29], 50));
			// the first clear in this mode pays its gold bells: the reward popup shows, and its OK starts the next tutorial (4)
			Assert.Equal(cash + 1, GameServer.Player.Num(server.player.Info, "GoBell"));
			Assert.Equal(cash + 1, UserMain.instance.playerPoint(MoneyType.Cash));
			Assert.Equal(TextData.PopUpText[29], Find<StageClearRewardPopUp>().infoText.text);
			Play.Do("tap btn_OK");
			// The popup's OK has started the next tutorial.
			Assert.True(TutoManager.instance.TutoPlayCheck());
			// the tutorial: a hero drawn with its ticket (its arrow waits on the question's yes, answered after 9 s), and put into the party
			Play.Tutorial("btn_Yes");
			Assert.NotNull(Find<NormalPopControl>());
			// 270 frames is the question's 9 s at 30 frames a second.
			EngineHost.Run(270);
			Play.Tutorial();
			// The knight plus the hero drawn with the ticket, both now in the first party.
			Assert.Equal(2, server.player.List("Units").Count);
			Assert.Equal(2, UserMain.instance.userPartyDataArr[0].GetPartyUnitCount());
			Assert.Equal(MainState.Menu, Main.instance.mainState);
		}
		finally
		{
			Leave();
			server.Stop();
		}
	}

	[Fact]
	public void TheOpenDailyDungeonIsEnteredFromTheListAndTheClosedOneSaysSo()
	{
		GameServer.Server server = Start();
		try
		{
			Play.ToLobby(server.BaseUrl);
			FromLobby("btnDungeon");
			Assert.True(WaitFor(() => Find<DayDungeonListItem>() != null), "dungeon list");
			Assert.Equal(1, UserMain.instance.FreeDayDungeonJoin);
			// the closed one (no weekday) answers with the closed notice
			Find<DayDungeonListItem>(d => d.stageNameText.text == "Night Cave").itemBtn.SimulateTap();
			Play.WaitFor("btn_OK");
			Assert.Equal(TextData.PopUpText[32], Find<NormalPopControl>().infoText.text);
			Play.Do("tap btn_OK");
			// the open one: its enter popup, then the start charges the dungeon's stamina
			Find<DayDungeonListItem>(d => d.stageNameText.text == "Gold Cave").itemBtn.SimulateTap();
			Play.WaitFor("enterBtn");
			// The dungeon's table index, the same value the server records as PlayStage below.
			Assert.Equal(8257, GameData.SelectStage);
			Assert.Equal(DungeonType.Daily, GameData.SelectDungeonType);
			long stamina = GameServer.Player.Num(server.player.Info, "SwBell");
			Play.Do("tap enterBtn");
			Play.WaitFor("startBtn");
			Play.Do("tap startBtn");
			Assert.True(WaitFor(() => Main.instance.mainState != MainState.Menu), "dungeon start");
			Assert.Equal(8257L, server.player.State["PlayStage"]);
			// The dungeon's 6 stamina against the world stage's 5.
			Assert.Equal(stamina - 6, GameServer.Player.Num(server.player.Info, "SwBell"));
			// a fight: its goblins come in waves
			Assert.Equal(5, StageManager.instance.get_WaveList().Count);
			// Up to 600 frames for the first wave's goblins to appear.
			Assert.True(WaitFor(() => UnitManager.instance.monUnitList.Count > 0, 600), "goblins");
		}
		finally
		{
			Leave();
			server.Stop();
		}
	}

	[Fact]
	public void ALostStageIsContinuedForCashOnceThenEndsUnclearedOnTheMap()
	{
		GameServer.Server server = Start();
		try
		{
			Play.ToLobby(server.BaseUrl);
			FromLobby("btnWorldMap");
			Assert.True(WaitFor(() => Find<StageObj>(s => s.stageIndex.text == "2") != null), "world map");
			EngineHost.Run(5);
			Find<StageObj>(s => s.stageIndex.text == "2").selectItem.SimulateTap();
			Play.WaitFor("enterBtn");
			Play.Do("tap enterBtn");
			Play.WaitFor("startBtn");
			Play.Do("tap startBtn");
			// the goblins of this stage are too strong: the hero falls, the defeat offers one continue for cash
			Play.WaitFor("noBtn", 3000);
			Assert.Equal(BattleResult.Lose, BattleManager.instance.battleResult);
			// the hero a fallen goblin dropped is listed as what the defeat would lose
			Assert.NotNull(Find<StageRewardListItem>().unitTrans.GetComponentInChildren<UnitIconObj>());
			long cash = GameServer.Player.Num(server.player.Info, "GoBell");
			// Accepts the continue for 10 cash. The closing popup marks the battle resumed.
			Play.Do("tap okBtn");
			Assert.True(WaitFor(() => Find<BattleContinuePopUp>() == null), "continued");
			Assert.Equal(cash - 10, GameServer.Player.Num(server.player.Info, "GoBell"));
			Assert.Equal(cash - 10, UserMain.instance.playerPoint(MoneyType.Cash));
			// the second defeat ends the stage uncleared (StgEnd) and goes back to the world map
			Assert.True(WaitFor(() => Find<NewWorldMapUI>() != null, 3000), "back to the world map");
			// The uncleared StgEnd drops PlayStage without recording a clear: no stage index and
			// no stars.
			Assert.False(server.player.State.ContainsKey("PlayStage"));
			Assert.Equal(0L, GameServer.Player.Num(server.player.Info, "StgIdx"));
			Assert.Empty(server.player.List("StageStars"));
		}
		finally
		{
			Leave();
			server.Stop();
		}
	}

	[Fact]
	public void TheWorldMapIgnoresAStagePastTheNextOneAndTooLittleStaminaStartsNothing()
	{
		GameServer.Server server = Start();
		try
		{
			// Set on the server before login so the client loads 3 stamina.
			server.player.Info["SwBell"] = 3L;
			Play.ToLobby(server.BaseUrl);
			FromLobby("btnWorldMap");
			Assert.True(WaitFor(() => Find<StageObj>(s => s.stageIndex.text == "3") != null), "world map");
			EngineHost.Run(5);
			// a new player may play the first two stages only
			Find<StageObj>(s => s.stageIndex.text == "3").selectItem.SimulateTap();
			// Ten frames give the tap time to act. No enter screen opens for stage 3.
			EngineHost.Run(10);
			Assert.Null(Find<DungeonEnterUI>());
			// the first stage costs 5 stamina: with 3 the enter button opens the point popup, not the help-unit choice
			Find<StageObj>(s => s.stageIndex.text == "1").selectItem.SimulateTap();
			Play.WaitFor("enterBtn");
			Play.Do("tap enterBtn", "wait 10");
			// 5 needed minus 3 held gives "(2 more)".
			Assert.EndsWith("(2 more)", Find<NormalPopControl>().infoText.text);
			Assert.Null(Find<SelectHelpUnitUI>());
			// Nothing was started or charged on the server.
			Assert.False(server.player.State.ContainsKey("PlayStage"));
			Assert.Equal(3L, GameServer.Player.Num(server.player.Info, "SwBell"));
		}
		finally
		{
			Leave();
			server.Stop();
		}
	}

	[Fact]
	public void TheWorldMapTurnsToTheSecondWorldAndItsBackButtonGoesToTheLobby()
	{
		GameServer.Server server = Start();
		try
		{
			Play.ToLobby(server.BaseUrl);
			FromLobby("btnWorldMap");
			Play.WaitFor("rightBtn");
			Play.Do("tap rightBtn", "wait 10");
			// the second world's one stage (2-1, the table's 129)
			Assert.Equal("Second World", Find<NewWorldMapUI>().worldNameText.text);
			Assert.Equal(2, NewWorldMapManager.instance.worldObj.WorldIndex);
			// Spot labels restart in each world, so 2-1 shows as "1" and is the only spot.
			Assert.Equal(new[] { "1" }, Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(StageObj)), o => ((StageObj)o).stageIndex.text));
			Play.Do("tap backBtn", "wait 10");
			Assert.Equal(UI_InfoType.Lobby_Menu, UIManager.instance.GetNowUiBaseInfo());
			Assert.Null(Find<NewWorldMapUI>());
		}
		finally
		{
			Leave();
			server.Stop();
		}
	}

	// a stage of the map started with the first helper offered (each is lent once), called into the battle when there is one
	internal static void StartStage(string n)
	{
		EnterStage(n);
		// a new player's first stages each hold a tutorial (the skill buttons)
		Play.Do("wait 30");
		// Plays through the stage's tutorial so the battle can go on.
		Play.Tutorial();
		// friendUnitData is null when no helper joined, and then there is no friend button to tap.
		if (GameData.friendUnitData != null) Play.Do("wait 10", "tap friendButton");
	}

	// the stage's spot on the world map, its entry, a friend's help, to the battle
	static void EnterStage(string n)
	{
		Assert.True(WaitFor(() => Find<StageObj>(s => s.stageIndex.text == n) != null), "world map");
		EngineHost.Run(5);
		Find<StageObj>(s => s.stageIndex.text == n).selectItem.SimulateTap();
		Play.WaitFor("enterBtn");
		Play.Do("tap enterBtn");
		Play.WaitFor("startBtn");
		Play.Do("tap helpBtn[0]", "tap startBtn");
		Assert.True(WaitFor(() => BattleManager.instance.battleState == BattleState.Battle, 600), "battle " + n);
	}

	// a new player clears 1-1 to 1-4 in turn (the level rises with 1-4's exp, 260 of 250) and fights the boss stage 1-5
	// alone, as the three players who lend their heroes have each lent one today: to its card pick after its goblin king falls
	static void ToBossCards(GameServer.Server server)
	{
		Play.ToLobby(server.BaseUrl);
		FromLobby("btnWorldMap");
		// In turn, as each first clear opens the next spot.
		foreach (string n in new[] { "1", "2", "3", "4" })
		{
			StartStage(n);
			Play.WaitFor("m_OkBtn", 3000);
			Assert.Equal(BattleResult.Win, BattleManager.instance.battleResult);
			Assert.True(WaitFor(() => Find<KakaoStageClearUI>().m_OkBtn.transform.localScale == Vector3.one), "OK shown");
			// each first clear's reward popup; the first's OK starts the draw tutorial (4), which ends in the lobby
			Play.Tap(Find<StageClearRewardPopUp>().btn_OK.gameObject);
			// 1-4 brings the exp past the 250 for level 2, and its level-up popup follows the
			// reward popup.
			if (n == "4")
			{
				Assert.Equal(2L, GameServer.Player.Num(server.player.Info, "UserLv"));
				Assert.Equal(string.Format(TextData.GlovalText[19], 2), Find<LevelUpPopContorl>().titleText.text);
				Play.Do("tap btn_OK");
				Assert.Equal(2, UserMain.instance.playerLv);
			}
			// Stage 1's clear leads into the draw tutorial, which ends in the lobby. The map is
			// opened again from there.
			if (n != "1") Play.Do("tap m_OkBtn");
			else
			{
				Play.Tutorial();
				FromLobby("btnWorldMap");
			}
		}
		// No helper is left to lend, so StartStage taps no friend button.
		StartStage("5");
		// the cards wait for a pick when their hint shows
		Assert.True(WaitFor(() => Find<BattleResultBonusUI>() != null && Find<BattleResultBonusUI>().infoText.gameObject.activeSelf, 4000), "boss cards");
	}

	[Fact]
	public void TheBossCardPickedAfterABossStageAndOneMoreForCashArePaidOnTheServer()
	{
		GameServer.Server server = Start();
		try
		{
			ToBossCards(server);
			// the goblin king dropped its three cards (gold, a hero, a material); the server's pick (gold) is the one opened
			Assert.Equal(new[] { ItemType.Gold, ItemType.Unit, ItemType.Unit }, GameData.selectItemList.ConvertAll(i => i.itemType).ToArray());
			BattleResultBonusUI ui = Find<BattleResultBonusUI>();
			// The server decides what a card holds. The tapped spot opens with the server's pick,
			// so the gold card in slot 0 ends at the x where slot 1 was.
			float tapped = ui.m_GiftCardItem[1].pos.x;
			ui.m_GiftCardItem[1].m_ListItemBtn.SimulateTap();
			Play.WaitFor("m_ComBtn", 600);
			Assert.Equal(tapped, ui.m_GiftCardItem[0].pos.x);
			Assert.Equal("300", ui.m_GiftCardItem[0].m_GoldNumText.text);
			// one more for 10 cash: the gold is taken, the cards are mixed again and the server's next pick (the material) opens
			long cash = GameServer.Player.Num(server.player.Info, "GoBell"), gold = GameServer.Player.Num(server.player.Info, "Gold");
			Play.Do("tap m_OneMoreBtn");
			Assert.True(WaitFor(() => ui.infoText.gameObject.activeSelf, 600), "cards again");
			Assert.Equal(cash - 10, GameServer.Player.Num(server.player.Info, "GoBell"));
			Assert.Equal(cash - 10, UserMain.instance.playerPoint(MoneyType.Cash));
			ui.m_GiftCardItem[2].m_ListItemBtn.SimulateTap();
			Play.WaitFor("m_ComBtn", 600);
			// One more is offered once per stage.
			Assert.False(Play.Active("m_OneMoreBtn"));
			// take it: ComStgRwd pays both cards, and the clear screen follows
			Play.Do("tap m_ComBtn");
			Play.WaitFor("m_OkBtn", 600);
			// Only the gold card's 300. The second pick is the material hero (16). Both are paid
			// on the take, not on the pick.
			Assert.Equal(gold + 300, GameServer.Player.Num(server.player.Info, "Gold"));
			Assert.Contains(server.player.List("Units"), u => GameServer.Player.Num((Dictionary<string, object>)u, "MonIdx") == 16);
			Assert.Equal(gold + 300, UserMain.instance.playerPoint(MoneyType.Game));
			// the boss stage's first clear: its reward popup's OK starts the item tutorial (9), which equips the bag's first item
			int bag = server.player.List("Arts").Count;
			Assert.True(WaitFor(() => Find<KakaoStageClearUI>().m_OkBtn.transform.localScale == Vector3.one), "OK shown");
			Play.Tap(Find<StageClearRewardPopUp>().btn_OK.gameObject);
			Play.Tutorial();
			Assert.Equal(bag - 1, server.player.List("Arts").Count);
		}
		finally
		{
			Leave();
			server.Stop();
		}
	}

	// the first boss card picked, then the dice opened on it; the server's gold before the bet
	static long ToDice(GameServer.Server server)
	{
		ToBossCards(server);
		Find<BattleResultBonusUI>().m_GiftCardItem[0].m_ListItemBtn.SimulateTap();
		Play.WaitFor("m_DiceBtn", 600);
		// Read before the bet, after the first pick, which is not paid until ComStgRwd.
		long gold = GameServer.Player.Num(server.player.Info, "Gold");
		Play.Do("tap m_DiceBtn");
		return gold;
	}

	[Fact]
	public void TheDiceOnTheBossCardDoublesItOnAWinAndThePickIsPaidTwice()
	{
		GameServer.Server server = Start();
		try
		{
			// the dice: the server draws blue (RdCho), the player said blue: the gold card is worth twice
			long gold = ToDice(server);
			Play.WaitFor("blueBtn");
			// Forty frames for the dice screen to take taps.
			Play.Do("wait 40", "tap blueBtn");
			Assert.True(WaitFor(() => Find<BattleResultBonusDice>().currentItem.multiplyNumText.gameObject.activeSelf, 600), "won");
			Assert.Equal(string.Format(TextData.GlovalText[10], 2), Find<BattleResultBonusDice>().currentItem.multiplyNumText.text);
			Assert.Equal(new List<int> { 2, 3, 3, 3, 3, 3 }, GameData.recentlyCardList);
			// enough: back to the cards, the doubled gold is taken; no second dice; ComStgRwd pays it
			Play.Do("wait 40", "tap stopBtn");
			Assert.True(WaitFor(() => !Play.Active("m_DiceBtn"), 600), "back to the cards");
			Play.Do("wait 10", "tap m_ComBtn");
			Play.WaitFor("m_OkBtn", 600);
			// The 300 gold card, doubled: 600.
			Assert.Equal(gold + 600, GameServer.Player.Num(server.player.Info, "Gold"));
			Assert.Equal(gold + 600, UserMain.instance.playerPoint(MoneyType.Game));
		}
		finally
		{
			Leave();
			server.Stop();
		}
	}

	[Fact]
	public void ALostDiceLosesTheBossCardAndNothingOfItIsPaid()
	{
		GameServer.Server server = Start();
		try
		{
			// red against the server's blue: the card burns on the cards screen, only the take button is left
			long gold = ToDice(server);
			BattleResultBonusUI ui = Find<BattleResultBonusUI>();
			Play.WaitFor("redBtn");
			Play.Do("wait 40", "tap redBtn");
			// Unity's == reports a destroyed component as null, which is how the burnt card shows
			// here.
			Assert.True(WaitFor(() => ui.m_GiftCardItem[0] == null && Play.Active("m_ComBtn") && !Play.Active("m_DiceBtn"), 600), "card lost");
			Assert.Equal(DiceState.Lose, GameData.bDiceState);
			Play.Do("wait 10", "tap m_ComBtn");
			Play.WaitFor("m_OkBtn", 600);
			// The lost card pays nothing.
			Assert.Equal(gold, GameServer.Player.Num(server.player.Info, "Gold"));
			// The battle's own gold alone. With the gold card kept it reads x350, that is 50 +
			// 300.
			Assert.Equal("x50", Find<KakaoStageClearUI>().m_getGoldNumText.text);
		}
		finally
		{
			Leave();
			server.Stop();
		}
	}

	[Fact]
	public void AHeroDroppedInTheStageIsShownAsNewAfterTheClearThenTheMapFollows()
	{
		GameServer.Server server = Start();
		try
		{
			ToBossCards(server);
			Find<BattleResultBonusUI>().m_GiftCardItem[0].m_ListItemBtn.SimulateTap();
			Play.WaitFor("m_ComBtn", 600);
			Play.Do("tap m_ComBtn");
			Play.WaitFor("m_OkBtn", 600);
			// the stage dropped a mage (StgEnd's DrMonLst): the player's first, so the clear lists it and OK shows it as new
			Assert.Contains(server.player.List("Units"), u => GameServer.Player.Num((Dictionary<string, object>)u, "MonIdx") == 657);
			Assert.Contains(GameData.getItemList, i => i.itemType == ItemType.Unit && i.itemValue == 657);
			// the goblin's dropped gold and box were gathered at the battle's end (BattleResultGetItem), with the gold card
			Assert.Equal("x350", Find<KakaoStageClearUI>().m_getGoldNumText.text);
			Assert.Contains(BattleManager.instance.inGameGetItemList, i => i.itemType == ItemType.Unit && i.itemValue == 657);
			Assert.True(WaitFor(() => Find<KakaoStageClearUI>().m_OkBtn.transform.localScale == Vector3.one), "OK shown");
			Play.Do("tap m_OkBtn");
			Assert.True(WaitFor(() => Find<GetFreshUnitUI>() != null), "new hero shown");
			Assert.Equal("Lv.1 Mage", Find<GetFreshUnitUI>().unitName.text);
			// Forty frames for the new hero screen to take the click that closes it.
			Play.Do("wait 40", "click");
			Assert.True(WaitFor(() => Find<NewWorldMapUI>() != null), "back to the world map");
			Assert.Null(Find<GetFreshUnitUI>());
			// The list is emptied once its heroes have been shown.
			Assert.Empty(BattleManager.instance.newUnitList);
		}
		finally
		{
			Leave();
			server.Stop();
		}
	}

	[Fact]
	public void WithTheOneHandOptionStage1_1IsFoughtOnTheOneHandScreenAndItsSkillButtonWorks()
	{
		GameServer.Server server = Start();
		try
		{
			Play.ToLobby(server.BaseUrl);
			Play.WaitFor("btnOption");
			// The option screen's toggle, then its exit. The next line checks that the option
			// took.
			Play.Do("tap btnOption", "wait 5", "tap ButtonItem[9]", "tap btn_Exit", "wait 5");
			Assert.True(UserMain.instance.optionData.OneHandUI);
			FromLobby("btnWorldMap");
			// EnterStage, not StartStage, so the tutorial stays unplayed and its arrow can be
			// checked below.
			EnterStage("1");
			InGameUI ui = Find<InGameUI>();
			// the one-hand screen and rows: the hero, the level 1 party's two open spots, its two spots locked by level
			Assert.Equal("InGameUI_OneHand(Clone)", ui.name);
			Assert.Equal("InGameOneHandUnitIconObj(Clone)0", ui.listItems[0].name);
			Assert.Equal(2, UnityEngine.Object.FindObjectsOfType(typeof(EmptyUnitListItem)).Length);
			Assert.StartsWith("EmptyOneHandUnitListItem", Find<EmptyUnitListItem>().name);
			// The spot ending in "3" is one of the two locked until a higher level.
			PartyLockListItem locked = Find<PartyLockListItem>(l => l.name.EndsWith("3"));
			Assert.StartsWith("PartyLockOneHandListItem", locked.name);
			Assert.Equal(locked.imgSp.GetSpriteIdByName("Hero_Slot_Lv5lock"), locked.imgSp.spriteId);
			// the tutorial's arrow points at the hero's skill button in its one-hand row; the tap uses the skill
			for (int i = 0; i < 100 && Play.Pointed() == null; i++) Play.Do(TutoManager.instance.tutoui.gameObject.activeSelf ? "click" : "wait 10");
			Assert.Same(ui.listItems[0].SkillBtn.gameObject, Play.Pointed());
			Play.Do("tap SkillBtn", "wait 5");
			Assert.NotNull(Find<SkillTextEffect>());
		}
		finally
		{
			Leave();
			server.Stop();
		}
	}
}
