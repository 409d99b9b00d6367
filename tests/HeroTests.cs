// The hero screen from the lobby, as a person uses it: list and sort, unit info, party, level-up, enchant, break limit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts its own server on a free port and quits the game in its finally, so no test
/// sees another's player data or open screens.
/// </summary>
public class HeroTests
{
	const int Goblin = 42, Archer = 641, Wisp = 16, HeroKnight = 628;	// table ids: star 1; star 3; a star-1 light unit (an enchant material); star 5

	// a unit the player owns on the server (the keys GetMonLst answers)
	static Dictionary<string, object> Unit(long slot, long table, long level = 1)
	{
		// A unit as the server lists it: every counter starts at zero and the level defaults to 1,
		// so a test sets only what it checks.
		return new Dictionary<string, object> { { "MonSlotIdx", slot }, { "MonIdx", table }, { "MonLv", level }, { "MonExp", 0L }, { "SkLv", 1L },
			{ "MonRefCnt", 0L }, { "BrkLmtCnt", 0L }, { "AdMonRefR", 0L }, { "EctSellFlg", 0L }, { "GetFlg", 0L } };
	}

	// the server with these units besides the new player's hero (its slot comes after theirs), the lobby, the hero button
	static GameServer.Server Start(params Dictionary<string, object>[] units)
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		// The caller only gets the server back on success, so a failure on the way to the hero
		// screen has to stop it here before the exception goes on.
		try
		{
			// The units go in before the lobby loads, so the client's first unit list already
			// holds them.
			server.player.List("Units").AddRange(units);
			Play.ToLobby(server.BaseUrl);
			Play.Do("tap botBtn_Unit");
			Play.WaitFor("ListTypeChangeBtn");
			return server;
		}
		catch { Finish(server); throw; }
	}

	static Dictionary<string, object> ServerUnit(GameServer.Server server, long slot) { return server.player.FindIn("Units", "MonSlotIdx", slot); }

	// the list switched to icon pages (the button ignores a second touch within half a second)
	static void IconPages()
	{
		// 600 ms is over the button's half-second guard, counted from whatever touch came before.
		Thread.Sleep(600);
		Play.Do("tap ListTypeChangeBtn", "wait 5");
		Assert.Equal(UnitListType.IconList, UnitUiManager.listType);
	}

	// that unit's icon in the list's icon pages, tapped
	static void TapIcon(int slot)
	{
		// Only icons under the icon list's parent count; icons without unit data are skipped.
		foreach (UnitIconObj icon in UnityEngine.Object.FindObjectsOfType(typeof(UnitIconObj)))
			if (icon.unitdata != null && icon.unitdata.unitIndex == slot && icon.transform.parent == UnitUiManager.instance.IconListParent)
			{
				icon.GetComponent<tk2dUIItem>().SimulateTap();
				EngineHost.Run(5);
				return;
			}
		Assert.Fail("no icon for unit " + slot);
	}

	static string Alert()
	{
		Play.WaitFor("btn_OK");
		string text = ((NormalPopControl)UnityEngine.Object.FindObjectOfType(typeof(NormalPopControl))).infoText.text;
		Play.Do("tap btn_OK", "wait 5");
		return text;
	}

	static void Finish(GameServer.Server server)
	{
		// listType is static and outlives the game, so it goes back to the 3D list; IconPages
		// expects one tap to reach IconList.
		UnitUiManager.listType = UnitListType.ModelList;
		Play.Quit();
		server.Stop();
	}

	[Fact]
	public void TheHeroListSortsByLevelAndOpensAUnitsInfo()
	{
		GameServer.Server server = Start(Unit(101, Goblin, 3), Unit(102, Archer, 2));
		try
		{
			UnitUiManager ui = UnitUiManager.instance;
			int hero = (int)GameServer.Player.Num((Dictionary<string, object>)server.player.List("Parties")[0], "Mon1Idx");
			// The count of 3 is the new player's hero plus the two units added.
			Assert.Equal(string.Format(TextData.ShopText[23], 3, UserMain.instance.maxInventoryNum), ui.UnitCountText.text);
			// the party's hero first and selected, then the higher level; the level sort button turns the order
			Assert.Equal(new[] { hero, 101, 102 }, ui.GetUnitListObj().ConvertAll(o => o.data.unitIndex).ToArray());
			Assert.Equal(UserMain.instance.get_UnitData(hero).unitName, ui.SelectUnitName.text);
			Play.Do("tap SortButton[0]", "wait 5");
			Assert.Equal(new[] { hero, 102, 101 }, ui.GetUnitListObj().ConvertAll(o => o.data.unitIndex).ToArray());
			// Two taps on the second sort button bring back the order of the first list.
			Play.Do("tap SortButton[1]", "wait 5", "tap SortButton[1]", "wait 5");
			Assert.Equal(new[] { hero, 101, 102 }, ui.GetUnitListObj().ConvertAll(o => o.data.unitIndex).ToArray());

			IconPages();
			TapIcon(102);
			Assert.Equal("Archer", ui.SelectUnitName.text);
			Assert.Equal("Lv.2", ui.Level_Text.text);
			// A second tap on the icon already selected opens its info popup instead of selecting
			// again.
			TapIcon(102);
			Play.WaitFor("closeBtn");
			UnitInfoPopup info = (UnitInfoPopup)UnityEngine.Object.FindObjectOfType(typeof(UnitInfoPopup));
			UnitData archer = UserMain.instance.get_UnitData(102);
			Assert.Equal("Archer", info.unitInfoWindow.GetComponentInChildren<UnitShowWindow>().nameText.text);
			Assert.Equal(archer.maxHp.ToString(), info.unitStatInfoWindow.unitInfoStatTextArr[1].text);
			Assert.Equal("Arrow Rain", info.unitSkillInfoWindow.skillNameText.text);
			Play.Do("tap closeBtn", "wait 5");
			Assert.False(Play.Active("closeBtn"));
			// the goblin chosen on the icon pages stays chosen in the 3D list, whose scroll is moved to it; the icons go
			TapIcon(101);
			// Another pause for the change button's guard, since it was last touched on the way
			// into the icon pages.
			Thread.Sleep(600);
			Play.Do("tap ListTypeChangeBtn", "wait 60");
			Assert.Equal(UserMain.instance.get_UnitData(101).unitName, ui.SelectUnitName.text);
			Assert.False(Play.Active("UnitPrefab(Clone)"));
		}
		finally { Finish(server); }
	}

	[Fact]
	public void APartyEditIsSentToTheServerWhenTheMenuCloses()
	{
		GameServer.Server server = Start(Unit(101, Goblin));
		try
		{
			IconPages();
			TapIcon(101);
			Play.Do("tap BottomMenuTouch[5]", "wait 30");
			TapIcon(101);
			Assert.True(UserMain.instance.isPartyUnit(101));
			Play.Do("tap outBtn", "wait 10");
			Dictionary<string, object> party = (Dictionary<string, object>)server.player.List("Parties")[0];
			Assert.Equal(101, GameServer.Player.Num(party, "Mon2Idx"));
		}
		finally { Finish(server); }
	}

	[Fact]
	public void BuyingExpLevelsTheUnitUpAndShowsTheRandomLevelUp()
	{
		GameServer.Server server = Start();
		try
		{
			long cash = GameServer.Player.Num(server.player.Info, "GoBell");
			UnitData hero = UnitUiManager.instance.SelectUnitData;
			Play.Do("tap LevelBtn");
			Play.WaitFor("btn_Yes");
			Play.Do("tap btn_Yes", "wait 5");
			RandLevelUpUI game = (RandLevelUpUI)UnityEngine.Object.FindObjectOfType(typeof(RandLevelUpUI));
			Assert.NotNull(game);
			Dictionary<string, object> unit = ServerUnit(server, hero.unitIndex);
			// The server holds the end state at once: 30 cash paid, level 2 with 250 exp, while
			// the gauge still starts at Lv.1.
			Assert.Equal(cash - 30, GameServer.Player.Num(server.player.Info, "GoBell"));
			Assert.Equal(new long[] { 2, 250 }, new[] { GameServer.Player.Num(unit, "MonLv"), GameServer.Player.Num(unit, "MonExp") });
			Assert.Equal("+250xp", game.GetTotalExpText.text);
			Assert.Equal("Lv.1", game.Level_Text.text);
			// the gauge runs up through the level gained
			Play.Do("wait 200");
			Assert.Equal("Lv.2", game.Level_Text.text);
			// Of the 250 exp, 50 are left in level 2's 200 once the level is gained.
			Assert.Equal("50/200", game.Exp_Text.text);
			Play.Do("click", "wait 10");
			Assert.NotNull(UnitUiManager.instance);
			Assert.Equal("Lv.2", UnitUiManager.instance.Level_Text.text);
		}
		finally { Finish(server); }
	}
	[Fact]
	public void EnchantingUsesUpTheMaterialAndShowsTheResult()
	{
		GameServer.Server server = Start(Unit(101, Goblin), Unit(104, Wisp));
		try
		{
			IconPages();
			TapIcon(101);
			UnitData goblin = UnitUiManager.instance.SelectUnitData;
			string before = goblin.GetInfoText();
			Play.Do("tap BottomMenuTouch[4]", "wait 30");
			BottomEnchant enchant = (BottomEnchant)UnityEngine.Object.FindObjectOfType(typeof(BottomEnchant));
			TapIcon(104);
			Play.Do("tap RefSelectBtn");
			// The chance shown is 100% before anything is sent.
			Assert.Equal(string.Format(TextData.ShopText[22], 100), enchant.PercentText.text);
			Play.Do("tap RefBotton", "wait 150");
			UnitEnchantResultUI result = (UnitEnchantResultUI)UnityEngine.Object.FindObjectOfType(typeof(UnitEnchantResultUI));
			Assert.NotNull(result);
			Assert.Equal(1, GameServer.Player.Num(ServerUnit(server, 101), "MonRefCnt"));
			// The material goes from both the server's list and the client's units.
			Assert.Null(ServerUnit(server, 104));
			Assert.Equal(1, goblin.reinforce);
			Assert.Null(UserMain.instance.get_UnitData(104));
			Assert.Equal(before, result.unitOldAttInfo.text);
			Assert.Equal(goblin.GetInfoText(), result.unitAttInfo.text);
		}
		finally { Finish(server); }
	}

	[Fact]
	public void BreakingTheLimitWithATwinRaisesTheMaxLevel()
	{
		GameServer.Server server = Start(Unit(102, Archer), Unit(105, Archer), Unit(101, Goblin));
		try
		{
			IconPages();
			TapIcon(102);
			Play.Do("tap BottomMenuTouch[1]", "wait 30");
			// only units of the same group and star stay in the list
			Assert.Equal(new[] { true, true, false }, new[] { 102, 105, 101 }.Select(i => UnitUiManager.instance.GetUnitObj(i).IsActive).ToArray());
			TapIcon(105);
			TapIcon(105);
			Play.Do("tap MaxUpBtn");
			Play.WaitFor("btn_Yes");
			Play.Do("tap btn_Yes", "wait 5");
			Assert.Equal(1, GameServer.Player.Num(ServerUnit(server, 102), "BrkLmtCnt"));
			Assert.Null(ServerUnit(server, 105));
			// the price shown: the group's sell price for a first break limit
			Assert.Equal(5000 - 100, GameServer.Player.Num(server.player.Info, "Gold"));
			Play.Do("wait 300");
			UnitBrkLimResultUI result = (UnitBrkLimResultUI)UnityEngine.Object.FindObjectOfType(typeof(UnitBrkLimResultUI));
			Assert.NotNull(result);
			Assert.Equal("30", result.OldMaxLevel_Text.text);
			Assert.Equal("40", result.NewMaxLevel_Text.text);
		}
		finally { Finish(server); }
	}
	[Fact]
	public void TheHeroMenusRefuseWhatTheirRulesForbid()
	{
		Dictionary<string, object> knight = Unit(107, HeroKnight);
		// One enchant already done, so the next one is its second.
		knight["MonRefCnt"] = 1L;
		// Level 10 puts the goblin at its star's max level.
		GameServer.Server server = Start(Unit(102, Archer), Unit(104, Wisp), Unit(106, Goblin, 10), knight);
		try
		{
			IconPages();
			// level-up of a unit at its star's max level
			TapIcon(106);
			Play.Do("tap LevelBtn");
			Assert.Equal(TextData.UnitUI[29], Alert());
			// break limit without a second unit of the same group and star
			TapIcon(102);
			Play.Do("tap BottomMenuTouch[1]");
			Assert.Equal(TextData.UnitUI[9], Alert());
			// a second enchant of a star-5 unit with a star-1 material: no chance, no request
			TapIcon(107);
			Play.Do("tap BottomMenuTouch[4]", "wait 30");
			TapIcon(104);
			Play.Do("tap RefSelectBtn", "tap RefBotton");
			Assert.Equal(TextData.UnitUI[11], Alert());
			// The material is still on the server: the refusal came before any request.
			Assert.NotNull(ServerUnit(server, 104));
			Play.Do("tap outBtn", "wait 30");
			// the party's only member can't leave it
			int hero = (int)GameServer.Player.Num((Dictionary<string, object>)server.player.List("Parties")[0], "Mon1Idx");
			TapIcon(hero);
			Play.Do("tap BottomMenuTouch[5]", "wait 30");
			TapIcon(hero);
			Assert.Equal(TextData.UnitUI[10], Alert());
			Assert.True(UserMain.instance.isPartyUnit(hero));
		}
		finally { Finish(server); }
	}
	[Fact]
	public void InTheKoreanBuildLevelUpFeedsMaterialUnitsToTheHero()
	{
		GameServer.Server server = Start(Unit(101, Goblin), Unit(104, Wisp), Unit(105, Wisp));
		try
		{
			// LocaleCode is static; the finally sets it back to GALDAVIA for later tests.
			GameData.LocaleCode = LOCALCODE.KR;
			long gold = GameServer.Player.Num(server.player.Info, "Gold");
			IconPages();
			TapIcon(101);
			Play.Do("tap LevelBtn", "wait 30");
			BottomLevelUp menu = (BottomLevelUp)UnityEngine.Object.FindObjectOfType(typeof(BottomLevelUp));
			foreach (int m in new[] { 104, 105 }) { TapIcon(m); TapIcon(m); }
			// two star-1 materials: the star table's exp and price for each
			Assert.Equal(string.Format(TextData.UnitText2[0], 100), menu.GetExp_Text.text);
			Assert.Equal("200", menu.Price_Text.text);
			Play.Do("tap RefBotton", "wait 5");
			// 100 exp from level 1 ends at level 2 with an exp of 100.
			Assert.Equal(new long[] { 2, 100 }, new[] { GameServer.Player.Num(ServerUnit(server, 101), "MonLv"), GameServer.Player.Num(ServerUnit(server, 101), "MonExp") });
			Assert.Equal(gold - 200, GameServer.Player.Num(server.player.Info, "Gold"));
			Assert.Null(ServerUnit(server, 104));
			Assert.Null(UserMain.instance.get_UnitData(105));
			RandLevelUpUI game = (RandLevelUpUI)UnityEngine.Object.FindObjectOfType(typeof(RandLevelUpUI));
			Assert.Equal("+100xp", game.GetTotalExpText.text);
		}
		finally { GameData.LocaleCode = LOCALCODE.GALDAVIA; Finish(server); }
	}
}
