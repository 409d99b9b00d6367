// Raid result: the socket server ends the raid (boss down: won; every hero down: lost), the banner, after a win the boss
// cards (a tap picks one; they turn to the members' items), the result screen with the members by damage and the boss item
// each got (StgEnd's drop, relayed through the room by the item pick).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using static SocketTests;

/// <summary>
/// xUnit makes a new instance for each test, so each test gets its own server, data path and
/// RaidManager. Dispose closes the socket and stops the server.
/// </summary>
public class RaidResultTests : IDisposable
{
	GameServer.Server server;

	public RaidResultTests()
	{
		EngineHost.Reset();
		EngineHost.DataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "raid-result-tests-" + Guid.NewGuid().ToString("N"));
		server = GameServer.GameServerHost.Start(Play.FreePort());
		SocketData.ServerIp = "127.0.0.1";
		RaidManager.instance = new RaidManager();
		Example.Program.Start(server.BaseUrl);
	}

	public void Dispose()
	{
		if (NetSockets.instance != null) NetSockets.instance.NetClose();
		server.Stop();
	}

	// Tester and Friend in a room of the raid stage, fighting its boss
	static OtherPlayer ToRaidBattle()
	{
		SignIn("Tester", 20);
		Connect("Tester");
		OpenRaidRoomMaker();
		Find<RaidRoomMakerUI>().FastJoinBtn.SimulateTap();
		Assert.True(WaitFor(() => RaidRoomUI.instance != null && RaidRoomUI.instance.NickName_Text[0].text == "Tester"), "room");
		OtherPlayer other = new OtherPlayer("Friend");
		// Friend joins with the room's stage index, easy level and its leader block.
		other.Send(NETKIND.RAID_ROOMJOIN, RaidManager.instance.stgData.idx, (byte)LEVEL.EASY, (byte)UnitJob.NORMAL, LeaderBlock());
		Assert.True(WaitFor(() => RaidManager.instance.ConnectCount == 2), "second member");
		RaidBattle();
		// Zeroed before loading ends, so the damage counted is only what the test sets below.
		BattleManager.instance.myDamage = 0;
		NetSockets.instance.SendLoadingEnd();
		other.Send(NETKIND.RAID_LOADEND, new byte[128]);
		Assert.True(WaitFor(() => RaidManager.instance.roomState == RoomState.GAME_PLAY), "start");
		return other;
	}

	// frames of the battle as Main runs them in its RaidBattle state (which the map's load sets; the battle here is set up without it)
	static bool BattleUntil(Func<bool> done)
	{
		// Each of at most 600 rounds sleeps 10 ms, giving socket replies real time to arrive
		// between frames.
		for (int i = 0; i < 600 && !done(); i++)
		{
			EngineHost.Frame();
			BattleManager.instance.Update_BattleManager();
			Thread.Sleep(10);
		}
		return done();
	}

	static List<RaidUserResultUI> Rows()
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(RaidUserResultUI)).Cast<RaidUserResultUI>().Where(r => r.gameObject.activeInHierarchy).ToList();
	}

	static byte[] ItemBlock(ItemType type, int value)
	{
		// One type byte plus a four-byte value: size is 5 after both writes.
		byte[] data = new byte[5];
		int size = 0;
		NETPACKET.InPutByte(data, ref size, (byte)type);
		NETPACKET.InPutByte(data, ref size, value);
		return NETPACKET.ArrayCopyLenthAdd(data, size);
	}

	// the members' damage takes the boss to 0: won; StgEnd's boss drop (a hero, the player's at ComStgRwd) goes to the room; the
	// card screen: the player taps card 0, Friend picks card 1 with its own item, the cards turn to the items; then the result lists
	// both by damage with their items; out to the rooms
	[Fact]
	public void RaidWonPicksCardsThenShowsMembersByDamageAndTheirItems()
	{
		using OtherPlayer other = ToRaidBattle();
		int units = server.player.List("Units").Count;
		// Together with Friend's 60000 below, the room has dealt 100000.
		BattleManager.instance.myDamage = 40000;	// what Tester's hero has dealt
		other.Send(NETKIND.GAME_DATA, HeroPacket(300, Vector3.zero), 60000, 0, 0);
		Assert.True(WaitFor(() => RaidManager.instance.roomState == RoomState.GAME_END), "result");
		Assert.Equal(RaidResult.WIN, RaidManager.instance.result);
		Assert.True(BattleUntil(() => Find<RaidBattleResultClear>() != null), "clear banner");
		Assert.True(BattleUntil(() => Find<RaidResultCardOpenUI>() != null), "card screen");
		Assert.Null(Find<RaidBattleResultClear>());
		Assert.True(WaitFor(() => RaidManager.instance.RoomUser[0].GetItem != null), "drop in the room");
		RaidCardOpenItem[] cards = Find<RaidResultCardOpenUI>().m_GiftCardItem;
		Play.WaitFor("m_ListItemBtn");
		Play.Do("tap m_ListItemBtn#0");
		// Each member's slot holds the card index plus one: card 0 gives 1, card 1 gives 2, and 0
		// means no pick yet.
		Assert.True(WaitFor(() => RaidManager.instance.ChoiceArray[0] == 1), "the player's pick");
		other.Send(NETKIND.RAID_GETITEM, ItemBlock(ItemType.Gold, 700), 1);
		Assert.True(WaitFor(() => RaidManager.instance.RoomUser[1].GetItem != null && RaidManager.instance.ChoiceArray[1] == 2), "Friend's pick");
		Assert.Equal(new byte[] { 1, 2, 0, 0, 0 }, RaidManager.instance.ChoiceArray);
		// The cards count as turned when their angles are back at zero.
		Assert.True(WaitFor(() => cards[1].transform.localEulerAngles == Vector3.zero), "cards turned");
		Assert.Single(cards[0].m_GetListItem.unitTrans.Cast<Transform>());
		Assert.Equal("700", cards[1].m_GoldNumText.text);
		Assert.True(WaitFor(() => Find<RaidResultUI>() != null), "result screen");
		Assert.Null(Find<RaidResultCardOpenUI>());

		RaidResultUI result = Find<RaidResultUI>();
		Assert.Equal(result.ResultSprite.GetSpriteIdByName("BossRaid_Text_08"), result.ResultSprite.spriteId);
		// Rows are sorted top first. Friend's 60000 is ranked above Tester's 40000.
		List<RaidUserResultUI> rows = Rows().OrderByDescending(r => r.transform.localPosition.y).ToList();
		Assert.Equal(new[] { "Friend", "Tester" }, rows.Select(r => r.NickName.text));
		Assert.Equal(new[] { string.Format(TextData.RaidText[7], 60000), string.Format(TextData.RaidText[7], 40000) }, rows.Select(r => r.DmgText.text));
		// One frame lets the item texts fill.
		EngineHost.Frame();
		Assert.Equal("700", rows[0].ItemText.text);
		Assert.Equal(628, RaidManager.instance.RoomUser[0].GetItem.itemValue);
		Assert.Single(rows[1].ItemParent.Cast<Transform>());
		Assert.True(WaitFor(() => UserMain.instance.UnitHaveCheck(628)), "hero got");
		List<object> had = server.player.List("Units");
		Assert.Equal(units + 1, had.Count);
		// The new hero is appended, so it is the last unit.
		Assert.Equal(628L, ((Dictionary<string, object>)had[^1])["MonIdx"]);

		result.OutBtn.SimulateTap();
		Assert.True(WaitFor(() => Find<RaidRoomMakerUI>() != null), "rooms");
		Assert.Equal(MainState.Menu, Main.instance.mainState);
	}

	// every member's hero down before the boss: lost; the defeat banner, then the result, and no boss item
	[Fact]
	public void RaidLostWhenEveryHeroIsDown()
	{
		using OtherPlayer other = ToRaidBattle();
		int units = server.player.List("Units").Count;
		var mine = UnitManager.instance.get_RaidHero(0);
		Assert.True(BattleUntil(() => mine.check_UnitLive()), "hero in battle");
		// Damage 100 over the hero's Hp takes it down.
		mine.set_Damage(new DamageData((int)mine.get_UnitData(UnitDataType.Hp) + 100, Att.NONE, false, null));
		// Friend reports its hero at hp 0, so every hero is down.
		other.Send(NETKIND.GAME_DATA, HeroPacket(0, Vector3.zero), 500, 0, 0);
		Assert.True(WaitFor(() => RaidManager.instance.roomState == RoomState.GAME_END), "result");
		Assert.Equal(RaidResult.LOSE, RaidManager.instance.result);
		Assert.True(BattleUntil(() => Find<RaidBattleResultLose>() != null), "defeat banner");
		Assert.True(BattleUntil(() => Find<RaidResultUI>() != null), "result screen");
		RaidResultUI result = Find<RaidResultUI>();
		Assert.Equal(result.ResultSprite.GetSpriteIdByName("BossRaid_Text_07"), result.ResultSprite.spriteId);
		Assert.Equal(new[] { "Friend", "Tester" }, Rows().OrderByDescending(r => r.transform.localPosition.y).Select(r => r.NickName.text));
		// 30 frames give any drop time to arrive; on a loss none comes.
		EngineHost.Run(30);
		Assert.Null(RaidManager.instance.RoomUser[0].GetItem);
		Assert.Equal(units, server.player.List("Units").Count);
	}
}
