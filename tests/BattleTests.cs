// Battle: damage applied through a monster's components lowers its HP by the damage less its defence (at least 1)
// and kills it at zero; the dead unit leaves the battle and its body goes back to the pool.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
	// a frame of the battle: the engine's, then the monsters' as BattleManager runs them
	static void Step()
	{
		EngineHost.Frame();
		UnitManager.instance.Update_Monster();
	}

	[Fact]
	public void DamageLessDefenceLowersHpAndKillsAtZero()
	{
		EngineHost.Reset();
		TableDataManager.instance.releaseTableData();
		var server = new GameServer.Player(Path.Combine(EngineHost.ResourcesRoot, "../../../stubs/GameServer/data"));
		foreach (var table in server.Tables.OrderBy(t => t.Key))
			TableDataManager.instance.loadData(table.Key, new Dictionary<string, object> { { "Value", table.Value } });
		// the program's scene, pointed at this machine (no server listens there: the battle needs none)
		Example.Program.Start("http://127.0.0.1:" + Play.FreePort());
		UserMain.instance.set_IntroUserData();
		UserMain.instance.optionData.LowOption = true;
		EngineHost.Frame();
		UIManager.instance.newUIMenu(UI_Type.GameUI, UI_InfoType.InGameUI);
		UnitManager.instance.init_UnitManager();

		// the goblin (table row 42) wearing the Bronze Ring (equipment row 65: defence 10); its body is its unit bundle's main asset
		UnitData data = new UnitData(1, 42);
		data.setEquipmentItem(EquipmentType.Ring, new EquipmentData(65));
		data.reset_UnitData();
		Assert.Equal(10, data.defence);
		UnitPoolData body = new UnitPoolData(42);
		body.obj = (GameObject)Object.Instantiate(Resources.Load(body.assetID.ToString()));
		UnitPoolManager.instance.unitList.Add(body);
		UnitController mon = UnitManager.instance.make_MonUnit(data, Vector3.zero, new Vector3(0f, 0f, -100f));
		Step();
		Assert.Equal(AIState.IDLE, mon.get_AIState());

		int hp = data.hp;
		mon.set_Damage(new DamageData(100, Att.NONE, false, null));
		Assert.Equal(hp - 90, data.hp);
		mon.set_Damage(new DamageData(5, Att.NONE, false, null));
		Assert.Equal(hp - 91, data.hp);
		Assert.True(mon.check_UnitLive());

		mon.set_Damage(new DamageData(data.hp + 10, Att.NONE, false, null));
		Assert.Equal(0, data.hp);
		Assert.False(mon.check_UnitLive());
		Assert.Equal(AIState.DIE, mon.get_AIState());

		for (int i = 0; i < 120 && UnitManager.instance.monUnitList.Contains(mon); i++)
			Step();
		Assert.DoesNotContain(mon, UnitManager.instance.monUnitList);
		Assert.False(body.isUse);
	}

	// a new player's second stage from the world map, after the lobby's first tutorial, with no friend's help: its goblins are
	// too strong for the first hero
	static GameServer.Server ToSecondStage(int party = 0)
	{
		GameServer.Server server = StageTests.Start();
		Play.ToLobby(server.BaseUrl);
		Play.Do("wait 60");
		Play.Tutorial();
		StageTests.FromLobby("btnWorldMap");
		Assert.True(StageTests.WaitFor(() => StageTests.Find<StageObj>(s => s.stageIndex.text == "2") != null), "world map");
		EngineHost.Run(5);
		StageTests.Find<StageObj>(s => s.stageIndex.text == "2").selectItem.SimulateTap();
		Play.WaitFor("enterBtn");
		Play.Do("tap partyBtn[" + party + "]", "wait 10", "tap enterBtn");
		Play.WaitFor("startBtn");
		Play.Do("tap startBtn");
		Assert.True(StageTests.WaitFor(() => BattleManager.instance.battleState == BattleState.Battle, 600), "battle");
		return server;
	}

	// the lost stage's continue popup: no, and the world map
	static void NoContinueToMap()
	{
		Play.WaitFor("noBtn", 3000);
		Play.Do("tap noBtn");
		Assert.True(StageTests.WaitFor(() => StageTests.Find<NewWorldMapUI>() != null, 600), "map");
	}

	[Fact]
	public void TheLordsSkillHitsEveryGoblinOnTheField()
	{
		GameServer.Server server = ToSecondStage();
		try
		{
			// the stage's first three goblins come together; the lord's skill, cast by no unit, holds the battle for its camera,
			// then reaches each of them at once (the heroes' own blows and skills come later)
			Assert.True(StageTests.WaitFor(() => UnitManager.instance.monUnitList.Count >= 3, 600), "goblins");
			Dictionary<UnitController, float> hp = UnitManager.instance.monUnitList.ToDictionary(m => m, m => m.get_UnitData(UnitDataType.Hp));
			Play.Do("tap mainUnitSkillButton");
			Assert.Equal(BattleState.RunMainCharSkill, BattleManager.instance.battleState);
			Assert.True(StageTests.WaitFor(() => BattleManager.instance.battleState == BattleState.Battle), "skill run");
			EngineHost.Run(2);
			foreach (KeyValuePair<UnitController, float> goblin in hp)
				Assert.True(goblin.Key.get_UnitData(UnitDataType.Hp) < goblin.Value, "goblin not hit");
		}
		finally
		{
			StageTests.Leave();
			server.Stop();
		}
	}

	// the second party, left empty, can be picked for a stage: its lord's skill averages no heroes' attack and the battle goes on to its end
	[Fact]
	public void TheLordsSkillOfAnEmptyPartyEndsAndTheBattleGoesOn()
	{
		GameServer.Server server = ToSecondStage(1);
		try
		{
			Assert.Equal(1, GameData.selectBattlePartyIndex);
			Play.Do("tap mainUnitSkillButton");
			Assert.False(Play.Active("mainUnitSkillButton"));
			Assert.True(StageTests.WaitFor(() => BattleManager.instance.battleState != BattleState.RunMainCharSkill, 60), "skill run");
			// with no hero the stage is lost; the battle's end lets go of the goblins' unit asset as often as their pool loaded it
			NoContinueToMap();
			Assert.Null(AssetManager.instance.getAssetPrefab("42"));
		}
		finally
		{
			StageTests.Leave();
			server.Stop();
		}
	}

	[Fact]
	public void ALostStageShowsItsTipOnceOnTheMapAndItsYesGoesToTheTipsScreen()
	{
		GameServer.Server server = ToSecondStage();
		try
		{
			// the hero falls; no continue: StgEnd, the world map, and the first defeat's tip (the cube: the item screen)
			Play.WaitFor("noBtn", 3000);
			Play.Do("tap noBtn");
			Assert.True(StageTests.WaitFor(() => StageTests.Find<NewWorldMapUI>() != null && StageTests.Find<TipPopUpControl>() != null, 600), "tip on the map");
			EngineHost.Run(30);
			Assert.Equal(1, PopUpManager.instance.get_PopNum());
			Assert.Equal(TipPopupType.Cube, StageTests.Find<TipPopUpControl>().tipType);
			Play.WaitFor("btn_Yes");
			Play.Do("tap btn_Yes", "wait 30");
			Assert.Equal(0, PopUpManager.instance.get_PopNum());
			Assert.Equal(UI_InfoType.Item_Main, UIManager.instance.GetNowUiBaseInfo());
			// the back key leaves the item screen again
			Play.Do("key Escape", "wait 30");
			Assert.NotEqual(UI_InfoType.Item_Main, UIManager.instance.GetNowUiBaseInfo());
		}
		finally
		{
			StageTests.Leave();
			server.Stop();
		}
	}

	[Fact]
	public void TheBackKeyAsksToLeaveTheBattleAgainAfterNo()
	{
		GameServer.Server server = ToSecondStage();
		try
		{
			// "Leave the battle?": no, and the battle goes on; the next back key asks again
			Play.Do("key Escape", "wait 5");
			Assert.Equal(TextData.PopUpText[18], StageTests.Find<NormalPopControl>().infoText.text);
			Play.Do("tap btn_No", "wait 5");
			Assert.Equal(0, PopUpManager.instance.get_PopNum());
			Play.Do("key Escape", "wait 5");
			Assert.Equal(TextData.PopUpText[18], StageTests.Find<NormalPopControl>().infoText.text);
		}
		finally
		{
			StageTests.Leave();
			server.Stop();
		}
	}

	[Fact]
	public void AHerosSkillWhoseTargetDiesDuringItLeavesTheBattleRunningToItsEnd()
	{
		GameServer.Server server = ToSecondStage();
		try
		{
			// the hero's goblin falls during the hero's blow; the hero's skill, tapped then, still holds it when its body leaves
			UnitController hero = UnitManager.instance.heroUnitList[0];
			Assert.True(StageTests.WaitFor(() => hero.get_AIState() == AIState.ATTACK && hero.check_AvailableSkill(), 600), "attack");
			UnitController goblin = (UnitController)hero.get_TargetUnit();
			goblin.set_Damage(new DamageData((int)goblin.get_UnitData(UnitDataType.Hp) + 10, Att.NONE, false, null));
			Play.Do("wait 20", "tap SkillBtn");
			Assert.Equal(AIState.SKILL, hero.get_AIState());
			Assert.True(StageTests.WaitFor(() => !UnitManager.instance.monUnitList.Contains(goblin)), "goblin gone");
			// the hero takes its next goblin, and the battle goes on to its end: the hero falls
			NoContinueToMap();
		}
		finally
		{
			StageTests.Leave();
			server.Stop();
		}
	}
}
