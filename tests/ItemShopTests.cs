// Items and the shop, from the program's start through the game's own screens and the server stand-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

public class ItemShopTests
{
	// a new player in the lobby (the player's server data set first, when given), then the test's steps
	static void FromLobby(Action<GameServer.Server> steps, Action<GameServer.Player> player = null)
	{
		// Each test gets its own server on a free port, so no player data carries over between
		// tests, and the finally block quits the client and stops the server even when an
		// assertion fails.
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		try
		{
			// The player callback edits the server's data before the client connects, so the lobby
			// loads already seeing, for example, 300 cash or a hero limit of 1.
			if (player != null) player(server.player);
			// Set here, before the lobby opens, because the field is static and keeps whatever
			// value an earlier test in the same process left.
			ShopCashBuyListUI.OpenFlag = false;	// the shop list's static flag, false in a new process as at the program's start
			Play.ToLobby(server.BaseUrl);
			// Gives the lobby time to settle before the test's own taps begin.
			Play.Do("wait 30");
			steps(server);
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	/// <summary>
	/// Reads one numeric field of the server player's Info as a long, such as Gold, GoBell, SvBell
	/// or SwBell.
	/// </summary>
	static long Info(GameServer.Server server, string key) { return GameServer.Player.Num(server.player.Info, key); }

	// the n-th active button of that name (the shop's cards and rows repeat their buttons' names)
	static void TapNth(string name, int n)
	{
		// n counts down only on name matches and is compared before the decrement.
		// TapNth("BuyButton2", 1) therefore skips the first match (1 is not 0, n becomes 0) and
		// taps the second. The order is the one FindObjectsOfType returns, and too few matches
		// fail the test.
		foreach (tk2dUIItem item in UnityEngine.Object.FindObjectsOfType(typeof(tk2dUIItem)))
			if (item.gameObject.name == name && n-- == 0) { item.SimulateTap(); return; }
		Assert.Fail("no button " + name);
	}

	/// <summary>
	/// Neither waits for the popup nor closes it, so callers call WaitFor first, and the popup
	/// stays open for their next tap.
	/// </summary>
	static string PopupText()
	{
		NormalPopControl popup = UnityEngine.Object.FindObjectOfType(typeof(NormalPopControl)) as NormalPopControl;
		Assert.NotNull(popup);
		return popup.infoText.text;
	}

	/// <summary>
	/// Counts every tk2dUIItem with that name, so a test can tell how many rows a shop list shows.
	/// </summary>
	static int Count(string name)
	{
		int n = 0;
		foreach (tk2dUIItem item in UnityEngine.Object.FindObjectsOfType(typeof(tk2dUIItem))) if (item.gameObject.name == name) n++;
		return n;
	}

	[Fact]
	public void TheSilverCardDrawsAHeroForThirtyFriendPointsAndShowsIt()
	{
		FromLobby(server =>
		{
			Play.Do("tap botBtn_Store");
			Play.WaitFor("BuyButton");
			TapNth("BuyButton", 0);
			Play.WaitFor("btn_Yes");
			// The confirm names the friend-point currency and the card's price of 30 before
			// anything is sent.
			Assert.Equal(string.Format(TextData.ShopText[8], TextData.UserPointText[(int)MoneyType.Friend], 30), PopupText());
			Play.Do("tap btn_Yes", "wait 30");

			// 100 friend points less the card's 30 leaves 70. The server now holds two units: the
			// new player's hero and the drawn one.
			Assert.Equal(70, Info(server, "SvBell"));
			Assert.Equal(2, server.player.List("Units").Count);
			Assert.Equal(UI_InfoType.SHOP_CARD_EFFECT, UIManager.instance.NowUiBase().uiInfoType);
			// The drawn unit becomes the selected unit, and the card effect screen shows its level
			// and name.
			Assert.Equal(631, GameData.selectUnitData.tableID);
			Assert.Equal(2, UserMain.instance.get_UnitDataDic().Count);
			Assert.Equal(70, UserMain.instance.playerPoint(MoneyType.Friend));
			ShopCardEffect shown = UnityEngine.Object.FindObjectOfType(typeof(ShopCardEffect)) as ShopCardEffect;
			Assert.Equal(GameData.selectUnitData.UnitUiLevelName, shown.unitName.text);
		});
	}

	[Fact]
	public void ThePremiumDrawTakesThreeHundredCashForElevenHeroes()
	{
		FromLobby(server =>
		{
			Play.Do("tap botBtn_Store");
			Play.WaitFor("BuyButton2");
			// The second BuyButton2 is the gold card's 10+1 draw. 300 cash less 300 leaves 0, and
			// the hero plus 11 drawn units make 12.
			TapNth("BuyButton2", 1);
			Play.WaitFor("btn_Yes");
			Play.Do("tap btn_Yes", "wait 30");

			Assert.Equal(0, Info(server, "GoBell"));
			Assert.Equal(12, server.player.List("Units").Count);
			Assert.Equal(12, UserMain.instance.get_UnitDataDic().Count);
			Assert.Equal(0, UserMain.instance.playerPoint(MoneyType.Cash));
			Assert.Equal(UI_InfoType.SHOP_PRIMIUM_EFFECT, UIManager.instance.NowUiBase().uiInfoType);
			// DrawMons holds longs, so each drawn table id is cast to long before the lookup.
			Assert.All(GameData.PrimiumUnitData, u => Assert.Contains((long)u.tableID, server.player.List("DrawMons")));
		}, player => player.Info["GoBell"] = 300L);
	}

	[Fact]
	public void ThePremiumDrawWithTooLittleCashSendsNothingAndOffersTheCashShop()
	{
		FromLobby(server =>
		{
			Play.Do("tap botBtn_Store");
			Play.WaitFor("BuyButton2");
			TapNth("BuyButton2", 1);	// the gold card's 10+1 draw: 300 cash, the player has 100
			Play.WaitFor("btn_Yes");
			// The shortfall shown is the price minus the cash held: 300 - 100 = 200.
			Assert.Equal(string.Format(TextData.PopUpText[11], TextData.UserPointText[(int)MoneyType.Cash], 200), PopupText());
			Assert.Equal(100, Info(server, "GoBell"));
			// Only the new player's hero is there, since no draw request reached the server.
			Assert.Single(server.player.List("Units"));
			// Yes on the shortfall popup leads to the cash shop instead of a purchase.
			Play.Do("tap btn_Yes", "wait 10");
			Assert.Equal(UI_InfoType.CashBuy_Shop, UIManager.instance.NowUiBase().uiInfoType);
			// the shop's gold button: the gold list
			Play.Do("tap GoldBuy_Btn", "wait 10");
			Assert.Equal(ShopCashBuyListUI.ShopListKind.GOLD, ((ShopCashBuyListUI)UIManager.instance.NowUiBase()).Kind);
		});
	}

	[Fact]
	public void AFullHeroInventoryStopsADrawBeforeTheServer()
	{
		FromLobby(server =>
		{
			Play.Do("tap botBtn_Store");
			Play.WaitFor("BuyButton");
			TapNth("BuyButton", 0);
			Play.WaitFor("btn_Yes");
			// With MonMaxNum at 1 and the hero already owned, the client refuses before sending,
			// so the friend points stay at 100.
			Assert.Equal(TextData.PopUpText[15], PopupText());
			Assert.Equal(100, Info(server, "SvBell"));
			Assert.Single(server.player.List("Units"));
		}, player => player.Info["MonMaxNum"] = 1L);
	}

	[Fact]
	public void AHeroOnSaleIsBoughtForItsGoldPriceAndShownAsNew()
	{
		FromLobby(server =>
		{
			Play.Do("tap botBtn_Store");
			Play.WaitFor("UnitBuy_Btn");
			Play.Do("tap UnitBuy_Btn");
			Play.WaitFor("BuyBtn");
			UnitBuyListUI list = UnityEngine.Object.FindObjectOfType(typeof(UnitBuyListUI)) as UnitBuyListUI;
			// The 3000 gold price is taken from the starting 5000, leaving 2000, and the client's
			// point count matches the server's.
			Assert.Equal("3000", list.PriceText.text);
			Play.Do("tap BuyBtn");
			Play.WaitFor("btn_Yes");
			Play.Do("tap btn_Yes", "wait 30");

			Assert.Equal(2000, Info(server, "Gold"));
			Assert.NotNull(server.player.FindIn("Units", "MonIdx", 657));
			Assert.Equal(2000, UserMain.instance.playerPoint(MoneyType.Game));
			Assert.Equal(UI_InfoType.Unit_InfoFresh, UIManager.instance.NowUiBase().uiInfoType);
			Assert.Equal(657, GameData.selectUnitData.tableID);
		});
	}

	[Fact]
	public void TheGoldShopSellsGoldForCashAndTheTopBarShowsBoth()
	{
		FromLobby(server =>
		{
			Play.Do("tap CashButton[0]");
			Play.WaitFor("BuyButton");
			// The gold list has a single row, whose price is 10 of the player's 100 cash.
			Assert.Equal(1, Count("BuyButton"));
			Play.Do("tap BuyButton");
			Play.WaitFor("btn_Yes");
			Play.Do("tap btn_Yes", "wait 10");

			Assert.Equal(15000, Info(server, "Gold"));
			Assert.Equal(90, Info(server, "GoBell"));
			Assert.Equal(string.Format(TextData.ShopText[13], TextData.UserPointText[(int)MoneyType.Game], 10000), PopupText());
			TopUIControl top = UIManager.instance.topUI.GetComponent<TopUIControl>();
			// InvariantCulture fixes the group separator, so 15000 is compared as "15,000" on any
			// machine.
			Assert.Equal(15000L.ToString("#,0", CultureInfo.InvariantCulture), top.GamePoint.text);
			Assert.Equal("90", top.CashPoint.text);
		});
	}

	[Fact]
	public void TheSoldOutStaminaRowRefillsStaminaForTenCash()
	{
		FromLobby(server =>
		{
			Play.Do("tap CashButton[1]");
			Play.WaitFor("BuyButton");
			// Ten cash comes off the 100, and stamina goes from the 10 set below to 30 on both
			// server and client.
			TapNth("BuyButton", 1);	// the second stamina row, of none left: the 10-cash refill instead
			Play.WaitFor("btn_Yes");
			Assert.Equal(string.Format(TextData.PopUpText[10], 100), PopupText());
			Play.Do("tap btn_Yes", "wait 10");

			Assert.Equal(30, Info(server, "SwBell"));
			Assert.Equal(90, Info(server, "GoBell"));
			Assert.Equal(30, UserMain.instance.playerPoint(MoneyType.Stamina));
			Assert.Equal(TextData.ShopText[18], PopupText());
		}, player => player.Info["SwBell"] = 10L);
	}

	[Fact]
	public void ACashPurchaseTheStoreLeavesUnpaidIsNotGranted()
	{
		FromLobby(server =>
		{
			Play.Do("tap CashButton[2]");
			Play.WaitFor("BuyButton");
			Assert.Equal(1, Count("BuyButton"));	// ads are off in this build: no offerwall row, only the cash goods
			Play.Do("tap BuyButton");
			Play.WaitFor("btn_Yes");
			Play.Do("tap btn_Yes", "wait 10");

			// The purchase ends without payment, so no cash is granted and the client shows its
			// cancel message, compared here as the literal text.
			Assert.False(InAppManager.instance.runInApp);
			Assert.Equal(100, Info(server, "GoBell"));
			Assert.Equal(100, UserMain.instance.playerPoint(MoneyType.Cash));
			Assert.Equal("구매가 취소 되었습니다.", PopupText());
		});
	}

	[Fact]
	public void WithAdsOnTheOfferwallRowHoldsTapsUntilTheAdListCloses()
	{
		FromLobby(server =>
		{
			// Turning TNK_ON on adds a second row. Input is off right after the tap and back on
			// after two waits, and no cash is spent.
			TNKManager.instance.TNK_ON = true;	// as the builds that show ads
			Play.Do("tap CashButton[2]");
			Play.WaitFor("BuyButton");
			Assert.Equal(2, Count("BuyButton"));
			TapNth("BuyButton", 0);
			Assert.False(tk2dUIManager.Instance.InputEnabled);
			Play.Do("wait 2");
			Assert.True(tk2dUIManager.Instance.InputEnabled);
			Assert.Equal(100, Info(server, "GoBell"));
		});
	}

	// the hero screen's equip button, then the ring slot of the first hero and the bag's ring (art idx 1, table 33)
	static ItemSetUI EquipScreenOnTheRingSlot()
	{
		Play.Do("tap botBtn_Unit");
		Play.WaitFor("ItemMenuMoveBtn");
		Play.Do("tap ItemMenuMoveBtn");
		Play.WaitFor("actionBtn");
		ItemSetUI ui = UnityEngine.Object.FindObjectOfType(typeof(ItemSetUI)) as ItemSetUI;
		// Taps the ring slot's icon directly, by EquipmentType.Ring as the index into the hero's
		// item icons.
		ui.unitInfoWindow.itemIconObjArr[(int)EquipmentType.Ring].m_ListItemBtn.SimulateTap();
		Play.Do("wait 2");
		return ui;
	}

	/// <summary>
	/// Returns the first unit of the client's dictionary, or null when it is empty. A new player
	/// owns only the hero.
	/// </summary>
	static UnitData Hero() { foreach (UnitData u in UserMain.instance.get_UnitDataDic().Values) return u; return null; }

	/// <summary>
	/// ArtLst is read from the server's first unit, and a missing key counts as nothing worn.
	/// </summary>
	static List<object> Worn(GameServer.Server server)
	{
		Dictionary<string, object> unit = (Dictionary<string, object>)server.player.List("Units")[0];
		return unit.ContainsKey("ArtLst") ? (List<object>)unit["ArtLst"] : new List<object>();
	}

	[Fact]
	public void ARingPutOnAHeroIsSavedToTheServerWhenTheEquipScreenCloses()
	{
		FromLobby(server =>
		{
			ItemSetUI ui = EquipScreenOnTheRingSlot();
			// Picks the bag's art with idx 1, which the action button then puts on the hero.
			ui.itemSetInvenWindow.get_EnchantIcon(1).m_ListItemBtn.SimulateTap();
			Play.Do("wait 2", "tap actionBtn", "wait 2");
			Assert.Equal(33, Hero().slotData[(int)EquipmentType.Ring].tableID);
			Assert.Empty(Worn(server));	// saved on leaving, not before
			Play.Do("tap outBtn", "wait 20");

			// After leaving the screen, the hero wears one art of table 33. The ring is gone from
			// both the server's Arts and the client's bag.
			Assert.Equal(33L, GameServer.Player.Num((Dictionary<string, object>)Assert.Single(Worn(server)), "ArtIdx"));
			Assert.Empty(server.player.List("Arts"));
			Assert.Empty(UserMain.instance.get_EquipmentDataList());
			Assert.Equal(UI_InfoType.Unit_Main, UIManager.instance.NowUiBase().uiInfoType);
		}, player => player.Info["StgIdx"] = 1L);	// past the first stage: no tutorial over the screens
	}

	[Fact]
	public void ARingTakenOffGoesBackToTheBagUnderItsIndexFromTheServer()
	{
		FromLobby(server =>
		{
			ItemSetUI ui = EquipScreenOnTheRingSlot();
			ui.itemSetInvenWindow.get_EnchantIcon(1).m_ListItemBtn.SimulateTap();
			Play.Do("wait 2", "tap actionBtn", "wait 2", "tap outBtn", "wait 20");
			EquipScreenOnTheRingSlot();
			Play.Do("tap actionBtn", "wait 2");
			Assert.Null(Hero().slotData[(int)EquipmentType.Ring]);
			Assert.True(Assert.Single(UserMain.instance.get_EquipmentDataList()).idx < 0);	// back in the bag, its index not known yet
			Play.Do("tap outBtn", "wait 20");

			Assert.Empty(Worn(server));
			// The server hands the ring back under idx 1, which then replaces the client's
			// negative placeholder.
			Assert.Equal(1L, Convert.ToInt64(((List<object>)Assert.Single(server.player.List("Arts")))[0]));
			EquipmentData ring = Assert.Single(UserMain.instance.get_EquipmentDataList());
			Assert.Equal(1, ring.idx);
			Assert.Equal(33, ring.tableID);
		}, player => player.Info["StgIdx"] = 1L);
	}

	// the item screen on a bag of seven arts (idx 1-7: table 33, star 1, sell price 100), past the first stage: no tutorial over it
	static void ItemScreen(Action<GameServer.Server> steps)
	{
		FromLobby(server =>
		{
			Play.Do("tap botBtn_Main");
			Play.WaitFor("modeBtn[0]");
			steps(server);
		}, player =>
		{
			player.Info["StgIdx"] = 1L;
			// The list is cleared first so the bag holds exactly these seven. Each row is idx,
			// table 33, then zeros. The upgrade test reads the fifth element as the upgrade count.
			player.List("Arts").Clear();
			for (long i = 1; i <= 7; i++) player.List("Arts").Add(new List<object> { i, 33L, 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L });
		});
	}

	// the bag's icon of that art, tapped
	static void TapArt(params int[] idxs)
	{
		ItemUI ui = UnityEngine.Object.FindObjectOfType(typeof(ItemUI)) as ItemUI;
		// Each idx is looked up in the client's equipment data and its bag icon tapped in turn,
		// selecting it for the current mode.
		foreach (int idx in idxs) ui.itemInvenWindow.get_ItemIcon(UserMain.instance.get_EquipmentData(idx)).m_ListItemBtn.SimulateTap();
		Play.Do("wait 2");
	}

	/// <summary>
	/// Reduces the server's arts to their idx values, the first element of each row.
	/// </summary>
	static List<long> Arts(GameServer.Server server) { return server.player.List("Arts").ConvertAll(a => Convert.ToInt64(((List<object>)a)[0])); }

	[Fact]
	public void TheItemScreenUpgradesCompositesAndSellsThroughTheServer()
	{
		ItemScreen(server =>
		{
			Play.Do("tap modeBtn[0]");	// upgrade: art 1 with art 2 (a sure +1: star 1, level 1 at 100%), 100 gold
			TapArt(1, 2);
			Play.Do("tap upgradeBtn", "wait 5");
			// Art 1's fifth element becomes 1, and the client's RefCnt agrees.
			Assert.Equal(1L, Convert.ToInt64(((List<object>)server.player.List("Arts")[0])[4]));
			Assert.Equal(1, UserMain.instance.get_EquipmentData(1).RefCnt);

			Play.Do("tap modeBtn[1]");	// composite: arts 3-5 for 300 gold make art 8, shown on the result screen
			TapArt(3, 4, 5);
			Play.Do("tap compositeBtn", "wait 5");
			Assert.Equal(UI_InfoType.Item_GetResultUI, UIManager.instance.NowUiBase().uiInfoType);
			Assert.Equal(8, GameData.selectEquipment.idx);
			Play.Do("tap okBtn", "wait 5");

			Play.Do("tap modeBtn[3]");	// sale: arts 6 and 7 for 30% of their price each, rounded up as the client's float makes it (31)
			TapArt(6, 7);
			Play.Do("tap sellBtn");
			Play.WaitFor("btn_Yes");
			Assert.Equal("62", (UnityEngine.Object.FindObjectOfType(typeof(NormalPopControl)) as NormalPopControl).pointText.text);
			Play.Do("tap btn_Yes", "wait 5");

			// Art 2 went into the upgrade, 3 to 5 into the composite and 6 and 7 were sold,
			// leaving arts 1 and 8.
			Assert.Equal(new List<long> { 1, 8 }, Arts(server));
			Assert.Equal(new[] { 1, 8 }, UserMain.instance.get_EquipmentDataList().ConvertAll(e => e.idx));
			// 5000 - 100 - 300 + 62 = 4662, which the top bar shows with a group separator.
			Assert.Equal(5000 - 100 - 300 + 62, Info(server, "Gold"));
			Assert.Equal(4662L.ToString("#,0", CultureInfo.InvariantCulture), UIManager.instance.topUI.GetComponent<TopUIControl>().GamePoint.text);
			// The bag now counts its two remaining arts.
			Assert.Equal("2/50", (UnityEngine.Object.FindObjectOfType(typeof(ItemUI)) as ItemUI).itemInvenWindow.itemSlotNumText.text);
		});
	}

	[Fact]
	public void ACompositeOfTheBagsLastArtsShowsItsNewArtInTheBag()
	{
		ItemScreen(server =>
		{
			// arts 5-7 make a new art: the bag shows it with the four left
			Play.Do("tap modeBtn[1]");
			// Arts 1 to 4 remain and the new art joins them, so the bag counts 5.
			TapArt(5, 6, 7);
			Play.Do("tap compositeBtn", "wait 5", "tap okBtn", "wait 5");
			ItemUI ui = UnityEngine.Object.FindObjectOfType(typeof(ItemUI)) as ItemUI;
			Assert.NotNull(ui.itemInvenWindow.get_ItemIcon(GameData.selectEquipment));
			Assert.Equal("5/50", ui.itemInvenWindow.itemSlotNumText.text);
		});
	}

	[Fact]
	public void AnUpgradeWithNothingChosenAlertsAndSendsNothing()
	{
		ItemScreen(server =>
		{
			Play.Do("tap modeBtn[0]", "tap upgradeBtn");
			Play.WaitFor("btn_OK");
			// With nothing chosen, no request is made, so gold stays at 5000 and all seven arts
			// remain.
			Assert.Equal(TextData.EquipmentText[0], PopupText());
			Assert.Equal(5000, Info(server, "Gold"));
			Assert.Equal(7, Arts(server).Count);
		});
	}
}
