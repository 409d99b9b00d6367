// Arena (list, records, rank info and rewards; battle, result and rank change), raid result and ranking, from the lobby through the game's own screens.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ArenaRankTests
{
	static T Find<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }

	// the lobby's arena button
	static void ToArena(GameServer.Server server)
	{
		Play.ToLobby(server.BaseUrl);
		Play.WaitFor("btnBattle");
		Play.Do("tap btnBattle");
		EngineHost.Run(10);
	}

	static GameServer.Server Start(long level)
	{
		GameServer.Server server = GameServer.GameServerHost.Start(Play.FreePort());
		server.player.Info["UserLv"] = level;
		return server;
	}

	[Fact]
	public void TheArenaListsRivalsByScoreWithMyRowAndOpensMyRecordsAndTheInfoWithTheRankRewards()
	{
		GameServer.Server server = Start(10);
		try
		{
			ToArena(server);
			Play.WaitFor("BattleStart_Btn");
			List<BattleUserListItem> rows = BattleListUI.instance.GetItemList();
			Assert.Equal(new[] { "Rudolf", "Sven", server.player.Info["NkNm"], "Mira" }, rows.Select(r => r.data.NkNm));
			Assert.Equal(new[] { "1,350", "1,100", "1,000", "900" }, rows.Select(r => r.Score_Text.text));
			Assert.Equal(2, BattleManager.instance.MyRanking);
			Assert.Equal("3 wins 2 losses", rows[2].WinLose_Text.text);
			Assert.Equal("10 / 10", BattleListUI.instance.ActionPoint.text);

			// my row's record button: the battle log, then the seasons' ranks
			Play.Do("tap RecordMove_Btn");
			Play.WaitFor("RankLog_Btn");
			BattleUserListItem[] log = UnityEngine.Object.FindObjectsOfType(typeof(BattleUserListItem)).Cast<BattleUserListItem>().ToArray();
			Assert.Equal(new[] { "-10 " + TextData.BattleText[4], "+25 " + TextData.BattleText[4] }, log.Select(l => l.Score_Text.text));
			Play.Do("tap RankLog_Btn", "wait 10");
			BattleRankLogUI[] seasons = UnityEngine.Object.FindObjectsOfType(typeof(BattleRankLogUI)).Cast<BattleRankLogUI>().ToArray();
			Assert.Equal(new[] { string.Format(TextData.BattleText[1], 5, 42), string.Format(TextData.BattleText[1], 4, 17) }, seasons.Select(s => s.Info_Text.text));
			Play.Do("tap MenuOut_Btn", "wait 10");

			Play.WaitFor("BattleInfo_Btn");
			Play.Do("tap BattleInfo_Btn", "wait 10");
			Assert.StartsWith("Arena", Find<RankInfoPopUp>().rankInfoText.text);
			// its rewards: a box a rank of UserBattleGift, with a row a place range (places, black coins, gold bells)
			Play.Do("tap giftInfoBtn", "wait 10");
			RankGiftParentItem[] ranks = UnityEngine.Object.FindObjectsOfType(typeof(RankGiftParentItem)).Cast<RankGiftParentItem>().ToArray();
			Assert.Equal(new[] { TextData.RankText[1], TextData.RankText[2], TextData.RankText[3] }, ranks.Select(r => r.rankText.text));
			RankGiftItem[] rewards = UnityEngine.Object.FindObjectsOfType(typeof(RankGiftItem)).Cast<RankGiftItem>().ToArray();
			Assert.Equal(new[] { "1 300 100", "2~10 200 50", "11~100 100 20" }, rewards.Select(r => r.rankText.text + " " + r.blackCoinText.text + " " + r.goldBellText.text));
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	[Fact]
	public void AnArenaBattleIsFoughtToItsEndAndTheResultIsSentAndShownAndTheListHasTheNewScoreAndMyRiseInPlace()
	{
		GameServer.Server server = Start(10);
		// Sven's score just above mine: the win passes him
		((List<object>)server.player.List("ArenaRivals")[1])[4] = 1020L;
		try
		{
			ToArena(server);
			Play.WaitFor("BattleStart_Btn");
			Play.Do("tap BattleStart_Btn");
			Assert.Equal(9L, GameServer.Player.Num(server.player.Info, "ActPw"));
			for (int i = 0; i < 600 && BattleManager.instance.battleState != BattleState.UserBattle; i++) EngineHost.Frame();
			Assert.Equal(BattleState.UserBattle, BattleManager.instance.battleState);
			UserBattleUI ui = Find<UserBattleUI>();
			Assert.Equal("Sven", ui.enemyInfo.userNick.text);
			Assert.Equal(2, UnitManager.instance.monUnitList.Count);

			// the fight itself does not come to its end here: the rival's heroes are struck down through the game's damage call,
			// and the battle's own end check ends it
			foreach (UnitController mon in UnitManager.instance.monUnitList.ToArray()) mon.set_Damage(new DamageData(999999, Att.NONE, false, null));
			Play.WaitFor("outBtn");
			Assert.Equal(BattleState.UserBattleWin, BattleManager.instance.battleState);
			Dictionary<string, object> arena = server.player.Dict("Arena");
			Assert.Equal(1030L, GameServer.Player.Num(arena, "Rn"));
			Assert.Equal(4L, GameServer.Player.Num(arena, "Wins"));
			Assert.Equal(5L, GameServer.Player.Num(server.player.Info, "BlkCo"));
			Assert.Equal("30 points", Find<UserBattleWinUI>().totalAddScoreText.text);
			Assert.Equal("x5", Find<UserBattleWinUI>().addBlackCoinNumText.text);

			Play.Do("tap outBtn");
			Play.WaitFor("BattleStart_Btn");
			BattleUserListItem me = BattleListUI.instance.GetItemList().Single(r => r.data.UserID == UserMain.instance.UserID);
			Assert.Equal("1,030", me.Score_Text.text);
			Assert.Equal(1, BattleManager.instance.Victories);
			// my place changed (third to second): the rank change popup shows the rise
			Assert.Equal(1, BattleManager.instance.MyRanking);
			Assert.True(Find<RankingChangePopControl>().upObj.activeSelf);
			Assert.False(Find<RankingChangePopControl>().downObj.activeSelf);
			Play.Do("tap btn_OK", "wait 10");
			Assert.Null(Find<RankingChangePopControl>());
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	// the ranking screen's list rows, top down
	static string[] Names()
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(RankingListItem)).Cast<RankingListItem>().Where(r => r.transform.parent == Find<RankMainUI>().ListParent)
			.OrderByDescending(r => r.transform.localPosition.y).Select(r => r.userName.text).ToArray();
	}

	[Fact]
	public void TheRankingShowsTheTotalListWithMyRankAndEachClassTabItsOwnRowsFetchedOnce()
	{
		GameServer.Server server = Start(10);
		try
		{
			Play.ToLobby(server.BaseUrl);
			// the ranking button shows in the KR build only (TopUIControl.Start hides it in this GALDAVIA build): the screen is
			// opened with the button's own call
			UIManager.instance.newUIMenu(UI_Type.MenuUI, UI_InfoType.MonFPRankUI, SoundIndex.menu_button_1);
			Play.WaitFor("RankBtnList[1]");
			Assert.Equal(new[] { "Rudolf", "Sven", "Mira", "Taro" }, Names());
			RankingListItem mine = Find<RankMainUI>().MyRankTrans.GetComponentInChildren<RankingListItem>();
			Assert.Equal("5", mine.listNumTxt.text);

			Play.Do("tap RankBtnList[1]", "wait 10");
			Assert.Equal(new[] { "Rudolf" }, Names());
			RankingListItem a = Find<RankingListItem>();
			Assert.Equal("1350", a.userScoreText.text);
			Assert.Equal(string.Format(TextData.BattleText[25], 20, 8), a.userWinLoseText.text);
			Play.Do("tap RankBtnList[3]", "wait 10");
			Assert.Equal(new[] { "Mira", "Taro" }, Names());

			// the lists are kept until the server's next update time: the server's rows changing meanwhile are not fetched
			server.player.List("Rankings").RemoveAt(0);
			Play.Do("tap RankBtnList[0]", "wait 10");
			Assert.Equal(new[] { "Rudolf", "Sven", "Mira", "Taro" }, Names());
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}

	[Fact]
	public void ALossSendsTheLossTakesThePointsOffEndsTheStreakAndTheListShowsIt()
	{
		GameServer.Server server = Start(10);
		server.player.Dict("Arena")["ScvWin"] = 2L;
		try
		{
			ToArena(server);
			Play.WaitFor("BattleStart_Btn");
			Assert.Equal(2, BattleManager.instance.Victories);
			Play.Do("tap BattleStart_Btn");
			for (int i = 0; i < 600 && BattleManager.instance.battleState != BattleState.UserBattle; i++) EngineHost.Frame();
			foreach (UnitController hero in UnitManager.instance.heroUnitList.ToArray()) hero.set_Damage(new DamageData(999999, Att.NONE, false, null));
			Play.WaitFor("outBtn");
			Assert.Equal(BattleState.UserBattleLose, BattleManager.instance.battleState);
			Assert.NotNull(Find<UserBattleLoseUI>());
			Dictionary<string, object> arena = server.player.Dict("Arena");
			Assert.Equal(990L, GameServer.Player.Num(arena, "Rn"));
			Assert.Equal(3L, GameServer.Player.Num(arena, "Loses"));
			Assert.Equal(0L, GameServer.Player.Num(server.player.Info, "BlkCo"));

			Play.Do("tap outBtn");
			Play.WaitFor("BattleStart_Btn");
			Assert.Equal(0, BattleManager.instance.Victories);
			Assert.Equal("990", BattleListUI.instance.GetItemList().Single(r => r.data.UserID == UserMain.instance.UserID).Score_Text.text);
		}
		finally
		{
			Play.Quit();
			server.Stop();
		}
	}
}
