// Hero growth from the lobby, as a person plays it: skill up, merge, evolution, the hero book and its set rewards.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

public class HeroGrowthTests
{
	// a unit the player has before signing in (the hero chosen at the start comes after these)
	static void AddUnit(GameServer.Server server, long table, long level = 1, long skill = 1)
	{
		// Slots come from NextId, so units added here take the first slots and the chosen hero
		// takes the next one.
		server.player.List("Units").Add(new Dictionary<string, object> { { "MonSlotIdx", (long)server.player.NextId("Units", "MonSlotIdx") },
			{ "MonIdx", table }, { "MonLv", level }, { "MonExp", 0L }, { "SkLv", skill }, { "MonRefCnt", 0L }, { "BrkLmtCnt", 0L },
			{ "AdMonRefR", 0L }, { "EctSellFlg", 0L }, { "GetFlg", 0L } });
		// MonLst holds each table ID once; the book set test adds to it directly to count units as
		// owned.
		if (!server.player.List("MonLst").Contains(table)) server.player.List("MonLst").Add(table);
	}

	static void Run(Action<GameServer.Server> setup, Action<GameServer.Server> play)
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			setup(server);
			Play.ToLobby(server.BaseUrl);
			// The tutorial is played before each test's own steps.
			Play.Do("wait 60");
			Play.Tutorial();
			play(server);
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	// the hero screen as icon pages (its list-type button answers half a second after the screen opens); the lobby's hero
	// button is tapped by its own call
	static void HeroScreenIcons()
	{
		UIManager.instance.botBtn_Unit.SimulateTap();
		Play.WaitFor("ListTypeChangeBtn");
		// The button is tapped again until the list is icons, for up to 5 seconds.
		for (DateTime end = DateTime.Now.AddSeconds(5); DateTime.Now < end && UnitUiManager.listType != UnitListType.IconList; ) Play.Do("wait 5", "tap ListTypeChangeBtn");
		Assert.Equal(UnitListType.IconList, UnitUiManager.listType);
		Play.Do("click");
	}

	// silver cards drawn at the shop with a new player's friend points (the server's draw list gives a squire, a goblin,
	// then a wisp: slots 2, 3, 4), then back to the lobby and the hero screen
	static void DrawThenHeroScreen(int cards)
	{
		Play.Do("tap botBtn_Store");
		Play.WaitFor("BuyButton");
		Play.Do("tap BuyButton");
		for (int i = 0; i < cards; i++)
		{
			// The first card is confirmed with Yes and each later one with Retry. The long wait
			// covers the draw's showing.
			Play.WaitFor(i == 0 ? "btn_Yes" : "RetryButton");
			Play.Do(i == 0 ? "tap btn_Yes" : "tap RetryButton", "wait 200");
		}
		Play.Do("tap OkBtn", "wait 5", "tap MenuOut_Btn", "wait 5");
		HeroScreenIcons();
	}

	// exp bought for the selected hero, times times: each shows the random level-up, which a touch closes
	static void BuyExp(int times)
	{
		for (int i = 0; i < times; i++)
		{
			Confirm("LevelBtn");
			Play.Do("wait 300", "click", "wait 30");
		}
	}

	// a tap on a hero's icon: the first selects the hero, the next hands it to the open bottom panel
	static void TapIcon(int slot)
	{
		foreach (UnitUiObjData o in UnitUiManager.instance.GetUnitListObj())
			if (o.data.unitIndex == slot) { o.IconUiData.GetComponent<tk2dUIItem>().SimulateTap(); EngineHost.Frame(); return; }
		Assert.Fail("no icon of unit " + slot);
	}

	// the message of the popup on top; its OK (or No) closes it
	static string PopupText(string close = "btn_OK")
	{
		Play.WaitFor(close);
		NormalPopControl pop = UnityEngine.Object.FindObjectOfType(typeof(NormalPopControl)) as NormalPopControl;
		string text = pop.infoText.text;
		Play.Do("tap " + close, "wait 5");
		return text;
	}

	static void Confirm(string button)
	{
		Play.WaitFor(button);
		Play.Do("tap " + button, "wait 5");
		Play.WaitFor("btn_Yes");
		Play.Do("tap btn_Yes", "wait 30");
	}

	static Dictionary<string, object> ServerUnit(GameServer.Server server, long slot) { return server.player.FindIn("Units", "MonSlotIdx", slot); }
	static string Gold(long gold) { return gold.ToString("#,0", CultureInfo.InvariantCulture); }

	[Fact]
	public void SkillUpRaisesTheHerosSkillForTheSkillPriceOfItsStar()
	{
		Run(s => { }, server =>
		{
			Play.Do("tap botBtn_Unit");
			Play.WaitFor("BottomMenuTouch[2]");
			Play.Do("tap BottomMenuTouch[2]");
			Confirm("SkillUp_Btn");
			Play.Do("wait 200");
			// the knight (3 stars) at skill level 1: the skill price table's row 1, column of 3 stars
			Assert.Equal(2L, ServerUnit(server, 1)["SkLv"]);
			// The price is 600 gold, so 5000 becomes 4400, as the top bar then shows.
			Assert.Equal(5000L - 600, GameServer.Player.Num(server.player.Info, "Gold"));
			BottomSkillUp panel = UnityEngine.Object.FindObjectOfType(typeof(BottomSkillUp)) as BottomSkillUp;
			Assert.Equal("Lv.02", panel.NowSkillLv_Text.text);
			Assert.Equal("Lv.03", panel.UpSkillLv_Text.text);
			Assert.Equal(Gold(4400), UIManager.instance.topUI.GetComponent<TopUIControl>().GamePoint.text);
		});
	}

	[Fact]
	public void SkillUpStopsAtLevelFiveAndAsksForGoldItLacks()
	{
		// Slot 1 is the added unit already at skill 5; slot 2 is the chosen knight. Only 100 gold
		// is left, below the 600 price.
		Run(s => { AddUnit(s, 625, 1, 5); s.player.Info["Gold"] = 100L; }, server =>
		{
			HeroScreenIcons();
			TapIcon(1);
			Play.Do("tap BottomMenuTouch[2]", "wait 5");
			Assert.Equal(TextData.UnitUI[20], PopupText());
			Assert.False(Play.Active("SkillUp_Btn"));
			TapIcon(2);
			Play.Do("tap BottomMenuTouch[2]", "wait 30");
			Play.WaitFor("SkillUp_Btn");
			Play.Do("tap SkillUp_Btn", "wait 5");
			// The popup asks for the 500 gold missing (600 - 100). "No" closes it without a
			// request.
			Assert.Equal(string.Format(TextData.PopUpText[11], TextData.UserPointText[(int)MoneyType.Game], 600 - 100), PopupText("btn_No"));
			Assert.Equal(1L, ServerUnit(server, 2)["SkLv"]);
			Assert.Equal(100L, GameServer.Player.Num(server.player.Info, "Gold"));
		});
	}

	[Fact]
	public void ThreeGoblinsMergeIntoAHeroOfAHigherStar()
	{
		Run(s => { AddUnit(s, 42); AddUnit(s, 42); AddUnit(s, 42); }, server =>
		{
			HeroScreenIcons();
			TapIcon(1);
			Play.Do("tap BottomMenuTouch[3]", "wait 30");
			Play.WaitFor("SumUnitBtn");
			// Each icon is tapped twice: the first tap selects it and the second hands it to the
			// merge panel.
			TapIcon(2); TapIcon(2); TapIcon(3); TapIcon(3);
			Confirm("SumUnitBtn");
			Play.Do("wait 400");
			// the goblins are gone for their group's sell price (100 each); the new unit is the lowest star above theirs
			for (int slot = 1; slot <= 3; slot++) Assert.Null(ServerUnit(server, slot));
			Dictionary<string, object> made = ServerUnit(server, 5);
			Assert.Equal(631L, made["MonIdx"]);
			// 5000 - 3 × 100 = 4700.
			Assert.Equal(5000L - 300, GameServer.Player.Num(server.player.Info, "Gold"));
			// Only the chosen hero and the merged unit are left.
			Assert.Equal(2, UserMain.instance.get_UnitDataDic().Count);
			UnitSumFreshUI fresh = UnityEngine.Object.FindObjectOfType(typeof(UnitSumFreshUI)) as UnitSumFreshUI;
			Assert.NotNull(fresh);
			Assert.Equal("Lv.1 Squire", fresh.unitName.text);
			Assert.False(fresh.SumFailObj.activeSelf);
		});
	}

	[Fact]
	public void MergeTakesThreeUnitsOfOneStarAndNoneFromTheParty()
	{
		Run(s => { AddUnit(s, 42); AddUnit(s, 42); AddUnit(s, 641); }, server =>
		{
			HeroScreenIcons();
			TapIcon(1);
			Play.Do("tap BottomMenuTouch[3]", "wait 30");
			Play.WaitFor("SumUnitBtn");
			// the chosen hero (slot 4) leads party 1
			TapIcon(4); TapIcon(4);
			Assert.Equal(TextData.UnitUI[12], PopupText());
			Play.Do("tap SumUnitBtn", "wait 5");
			Assert.Equal(TextData.UnitUI[8], PopupText());
			// Two goblins and the archer at slot 3 are not of one star, so the merge is refused.
			TapIcon(2); TapIcon(2); TapIcon(3); TapIcon(3);
			Play.Do("tap SumUnitBtn", "wait 5");
			Assert.Equal(TextData.UnitUI[5], PopupText());
			// The refusals removed no units and cost no gold.
			Assert.Equal(4, server.player.List("Units").Count);
			Assert.Equal(5000L, GameServer.Player.Num(server.player.Info, "Gold"));
		});
	}

	[Fact]
	public void ADrawnSquireRaisedToItsMaxLevelEvolvesIntoAKnight()
	{
		// the first draw's squire (2 stars, max level 20 at 1000 exp): four exp buys (120 gems, the mail's among them), the gift
		Run(s => { }, server =>
		{
			Play.Do("tap btnMail", "wait 5", "tap AllReciveButton", "wait 5", "tap btn_OK", "tap ExitButton", "wait 5");
			DrawThenHeroScreen(1);
			TapIcon(2);
			// Four buys of 250 exp take the squire to its 1000 exp, level 20.
			BuyExp(4);
			Play.WaitFor("btn_OK");
			Play.Do("tap btn_OK", "wait 5");
			Assert.Equal(20L, ServerUnit(server, 2)["MonLv"]);
			Play.Do("tap BottomMenuTouch[0]", "wait 30");
			Confirm("EvolutionBtn");
			Play.Do("wait 400");
			// the squire (2 stars) becomes its table's evolution at level 1, for the star's evolution price
			Assert.Equal(625L, ServerUnit(server, 2)["MonIdx"]);
			Assert.Equal(1L, ServerUnit(server, 2)["MonLv"]);
			// 5000 start, plus 1000 gained along the way, minus the 2000 evolution price, leaves
			// 4000.
			Assert.Equal(5000L + 1000 - 2000, GameServer.Player.Num(server.player.Info, "Gold"));
			Assert.Equal(625, UserMain.instance.get_UnitData(2).tableID);
			GetFreshUnitUI fresh = UnityEngine.Object.FindObjectOfType(typeof(GetFreshUnitUI)) as GetFreshUnitUI;
			Assert.Equal("Lv.1 Knight", fresh.unitName.text);
		});
	}

	[Fact]
	public void EvolutionWaitsForTheMaxLevelAndOnlyUnitsWithAnEvolutionStart()
	{
		// Slot 1 is a squire one level short of its max of 20; slot 2 is the knight.
		Run(s => AddUnit(s, 631, 19), server =>
		{
			HeroScreenIcons();
			TapIcon(2);
			Play.Do("tap BottomMenuTouch[0]", "wait 5");
			// The knight has no evolution start, so the refusal comes before any evolution button.
			Assert.Equal(TextData.PopUpText[17], PopupText());
			TapIcon(1);
			Play.Do("tap BottomMenuTouch[0]", "wait 30");
			Play.WaitFor("EvolutionBtn");
			Play.Do("tap EvolutionBtn", "wait 5");
			// The squire at 19 is refused for level, and neither the unit nor the gold changes.
			Assert.Equal(TextData.PopUpText[13], PopupText());
			Assert.Equal(631L, ServerUnit(server, 1)["MonIdx"]);
			Assert.Equal(5000L, GameServer.Player.Num(server.player.Info, "Gold"));
		});
	}

	[Fact]
	public void TheHeroBookListsEachAttributesUnitsAndMarksTheOnesNotOwned()
	{
		Run(s => { }, server =>
		{
			Play.Do("tap botBtn_Unit");
			Play.WaitFor("unitBookBtn");
			Play.Do("tap unitBookBtn", "wait 30");
			Play.WaitFor("attWaterBtn");
			AssertBookPage(Att.FIRE);
			Play.Do("tap attWaterBtn", "wait 30");
			AssertBookPage(Att.WATER);
			// a tap on an icon shows that unit
			foreach (UnitBookIconObj icon in UnityEngine.Object.FindObjectsOfType(typeof(UnitBookIconObj)))
				if (icon.unitTableID == 641) icon.m_ListItemBtn.SimulateTap();
			Play.Do("wait 5");
			Assert.Equal("Archer", (UnityEngine.Object.FindObjectOfType(typeof(UnitBookUI)) as UnitBookUI).unitNameText.text);
		});
	}

	// one icon for each book unit of the attribute; the ones the player never had are marked off (the chosen knight is owned)
	static void AssertBookPage(Att att)
	{
		List<int> shown = new List<int>();
		foreach (UnitBookIconObj icon in UnityEngine.Object.FindObjectsOfType(typeof(UnitBookIconObj)))
		{
			shown.Add(icon.unitTableID);
			// Only the chosen knight (625) is owned, so every other icon is marked off.
			Assert.Equal(icon.unitTableID != 625, icon.offImg.activeSelf);
		}
		List<int> table = new List<int>();
		foreach (KeyValuePair<int, UnitTableData> pair in TableDataManager.instance.GetUnitDataListTable())
			if (pair.Value.isUnitBookShow && pair.Value.unitAtt == att) table.Add(pair.Key);
		// Both lists are sorted, so icon order on screen does not matter.
		shown.Sort(); table.Sort();
		Assert.NotEmpty(table);
		Assert.Equal(table, shown);
	}

	[Fact]
	public void ABookSetOfFiveOwnedHeroesPaysItsRewardOnce()
	{
		// set 2 names 42, 625, 641, 657, 628 and pays 20 gems; set 1 wants a squire (631) too, so it is not complete
		Run(s => { foreach (long t in new long[] { 42, 641, 657, 628 }) s.player.List("MonLst").Add(t); }, server =>
		{
			// Whichever of the two mission buttons is active is tapped.
			Play.Do(Play.Active("btnMission") ? "tap btnMission" : "tap botBtn_GudORMis");
			Play.WaitFor("TouchListItem[2]");
			Play.Do("tap TouchListItem[2]", "wait 30");
			Play.WaitFor("ReceiveButton");
			Play.Do("tap ReceiveButton", "wait 30");
			Assert.Equal(string.Format(TextData.MissionText[3], TextData.UserPointText[(int)MoneyType.Cash], 20), PopupText());
			Assert.Equal(new List<object> { 2L }, server.player.List("MonBkLst"));
			// 100 gems at start plus the set's 20 makes 120.
			Assert.Equal(120L, GameServer.Player.Num(server.player.Info, "GoBell"));
			Assert.Equal("120", UIManager.instance.topUI.GetComponent<TopUIControl>().CashPoint.text);
			Assert.False(Play.Active("ReceiveButton"));
			Assert.True(UserMain.instance.CheckMonBookComplete(2));
		});
	}

	[Fact]
	public void ADrawnGoblinRaisedToItsMaxLevelBringsTheGiftAndADrawnWispEnchantsTheKnight()
	{
		// the goblin (1 star, max level 10 at 500 exp): two exp buys (30 gems, 250 exp each) take it there
		Run(s => { }, server =>
		{
			// Three draws give slots 2, 3 and 4; slot 3 is the goblin.
			DrawThenHeroScreen(3);
			TapIcon(3);
			BuyExp(2);
			Play.WaitFor("btn_OK");
			UnitMaxLevelGiftUI gift = UnityEngine.Object.FindObjectOfType(typeof(UnitMaxLevelGiftUI)) as UnitMaxLevelGiftUI;
			Assert.Equal(TextData.PopUpText[37], gift.infoText.text);
			MaxLevelUnitIcon row = UnityEngine.Object.FindObjectOfType(typeof(MaxLevelUnitIcon)) as MaxLevelUnitIcon;
			Assert.Equal("Goblin", row.unitNameText.text);
			Assert.Equal("10", row.addCashNumText.text);
			Assert.Equal(10L, ServerUnit(server, 3)["MonLv"]);
			Assert.Equal(new List<object> { 42L }, server.player.List("RwdMonLst"));
			// 100 gems at start, minus 2 × 30 for the exp buys, plus the 10 gift, leaves 50.
			Assert.Equal(100L - 60 + 10, GameServer.Player.Num(server.player.Info, "GoBell"));
			Assert.Equal("50", UIManager.instance.topUI.GetComponent<TopUIControl>().CashPoint.text);
			// the book marks the goblin as raised to its max level
			Assert.Equal(2, UserMain.instance.GetUnitHaveFlag(42));
			Play.Do("tap btn_OK", "wait 5");
			Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(UnitMaxLevelGiftUI)));

			// the wisp, a light unit, is the enchant material of the knight (3 stars, the chosen hero); the enchant takes its price in gold
			TapIcon(1);
			Play.Do("tap BottomMenuTouch[4]", "wait 30");
			// Slot 4 is the drawn wisp, tapped twice to hand it in as material.
			TapIcon(4); TapIcon(4);
			Play.Do("tap RefBotton", "wait 150");
			Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(UnitEnchantResultUI)));
			Assert.Equal(1L, ServerUnit(server, 1)["MonRefCnt"]);
			Assert.Null(ServerUnit(server, 4));
			// The enchant costs 30 gold.
			Assert.Equal(5000L - 30, GameServer.Player.Num(server.player.Info, "Gold"));
		});
	}
}
