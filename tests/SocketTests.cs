// Chat and raid rooms over NetSockets against the server stand-in's socket side.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class SocketTests : IDisposable
{
	GameServer.Server server;

	public SocketTests()
	{
		EngineHost.Reset();
		EngineHost.DataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "socket-tests-" + Guid.NewGuid().ToString("N"));
		server = GameServer.GameServerHost.Start(Play.FreePort());
		RaidManager.instance = new RaidManager();
		Example.Program.Start(server.BaseUrl);
	}

	public void Dispose()
	{
		if (NetSockets.instance != null) NetSockets.instance.NetClose();
		server.Stop();
	}

	internal static bool WaitFor(Func<bool> done, int frames = 200)
	{
		for (int i = 0; i < frames; i++)
		{
			if (done()) return true;
			EngineHost.Frame();
			Thread.Sleep(10);
		}
		return done();
	}

	internal static void Connect(string nick)
	{
		NetSockets.instance.ConnectServer("id-" + nick, nick);
		Assert.True(WaitFor(() => NetSockets.instance.ChanelData.Contains("Channel 1")), "no login answer");
	}

	// the title's sign-in as its reply handlers take it: tables, new player with one hero, hero list, user info
	// (the heroes' level raised in the reply so the leader meets the raid's level cut)
	internal static void SignIn(string nick, int heroLevel)
	{
		int tables = 0, steps = 0;
		TableDataManager.instance.releaseTableData();
		UserMain.instance.releasePlayerData();
		for (int i = 1; i <= 21; i++) NetManager.instance.getTableData(i, d => { TableDataManager.instance.loadData(Convert.ToInt32(d["TableId"]), d); tables++; });
		Assert.True(WaitFor(() => tables == 21), "tables");
		NetManager.instance.registerReq(nick, d => steps++);
		Assert.True(WaitFor(() => steps == 1), "join");
		NetManager.instance.sendSelectUnit(625, d => steps++);
		Assert.True(WaitFor(() => steps == 2), "hero");
		NetManager.instance.GetUserInfoMonList(d =>
		{
			foreach (object o in (List<object>)d["MonLst"]) ((Dictionary<string, object>)o)["MonLv"] = (long)heroLevel;
			UserMain.instance.set_UnitData(d);
			steps++;
		});
		Assert.True(WaitFor(() => steps == 3), "hero list");
		NetManager.instance.GetUserInfo(d => { UserMain.instance.set_UserData(d); steps++; });
		Assert.True(WaitFor(() => steps == 4), "user info");
	}

	// a second player on its own connection, writing and reading packets with the game's NETPACKET
	internal class OtherPlayer : IDisposable
	{
		TcpClient client = new TcpClient();
		NetworkStream stream;
		public readonly string Nick;

		public OtherPlayer(string nick)
		{
			Nick = nick;
			client.Connect(IPAddress.Loopback, SocketData.ServerPort);
			stream = client.GetStream();
			new Thread(ReadLoop) { IsBackground = true }.Start();
			Send(NETKIND.LOGIN, "id-" + nick, 0, nick, string.Empty, 0, URLData.GAME_VERSION, 77);
			Assert.True(WaitFor(() => Take(NETKIND.LOGIN) != null), "other's login");
		}

		public void Send(NETKIND kind, params object[] values)
		{
			byte[] body = new byte[1024];
			int size = 0;
			foreach (object v in values)
			{
				if (v is string) NETPACKET.InPutByte(body, ref size, (string)v);
				else if (v is byte) NETPACKET.InPutByte(body, ref size, (byte)v);
				else if (v is bool) NETPACKET.InPutByte(body, ref size, (bool)v);
				else if (v is byte[]) NETPACKET.InPutByte(body, ref size, (byte[])v);
				else NETPACKET.InPutByte(body, ref size, (int)v);
			}
			byte[] data = new NETPACKET { Kind = kind, Message = NETPACKET.ArrayCopy(body, size) }.SendData();
			stream.Write(data, 0, data.Length);
		}

		// packets are read on a thread of their own, so the game's frames go on meanwhile
		void ReadLoop()
		{
			try
			{
				while (true)
				{
					byte[] header = ReadBytes(NETPACKET.HeaderSize);
					int length = BitConverter.ToInt32(header, 8);
					byte[] all = new byte[header.Length + length];
					header.CopyTo(all, 0);
					ReadBytes(length).CopyTo(all, header.Length);
					NETPACKET p = new NETPACKET();
					p.SetData(all);
					lock (got) got.Add(p);
				}
			}
			catch (Exception) { }
		}
		readonly List<NETPACKET> got = new List<NETPACKET>();

		// the first packet of the kind received so far (taken out), or null
		public NETPACKET Take(NETKIND kind)
		{
			lock (got)
			{
				NETPACKET p = got.Find(x => x.Kind == kind);
				got.Remove(p);
				return p;
			}
		}

		byte[] ReadBytes(int n)
		{
			byte[] b = new byte[n];
			for (int at = 0; at < n; )
			{
				int r = stream.Read(b, at, n - at);
				if (r <= 0) throw new System.IO.EndOfStreamException();
				at += r;
			}
			return b;
		}

		public void Dispose() { client.Close(); }
	}

	// the leader block NetSockets sends on joining (int32 length + UnitData.GetByteInfo)
	internal static byte[] LeaderBlock()
	{
		byte[] data = new byte[512];
		int size = 0;
		UserMain.instance.GetLeaderData().GetByteInfo(data, ref size);
		return NETPACKET.ArrayCopyLenthAdd(data, size);
	}

	internal static T Find<T>() where T : Component { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }

	[Fact]
	public void ChatLineTypedInTheWindowComesBackIntoItsList()
	{
		Connect("Tester");
		ChattingUIControl chat = Main.instance.chattingUI;
		chat.hideAll(true);
		EngineHost.Frame();
		chat.OpenButton.SimulateTap();
		chat.SendButton.SimulateTap();
		EngineHost.Frame();
		InputPopControl input = Find<InputPopControl>();
		input.InputText.text = "hello raid";
		input.YesNoButton[1].SimulateTap();
		Assert.True(WaitFor(() => NetSockets.instance.ChanelData.Contains("Tester : hello raid")));
		Assert.Contains("Tester : hello raid", chat.ChatText.text);
	}

	[Fact]
	public void RaidRoomMadeFromTheRaidScreensShowsItsMemberAndIsLeft()
	{
		SignIn("Tester", 20);
		Connect(UserMain.instance.playerNickName);
		OpenRaidRoomMaker();
		Find<RaidRoomMakerUI>().RoomMakerBtn.SimulateTap();
		Assert.True(WaitFor(() => RaidRoomUI.instance != null && RaidRoomUI.instance.NickName_Text[0].text == "Tester"), "room");
		Assert.Equal(RoomState.SECRET_ROOM, RaidManager.instance.roomState);
		Assert.Equal(625, RaidManager.instance.RoomUser[0].unit.tableID);
		Assert.True(RaidRoomUI.instance.InviteButton.gameObject.activeSelf);
		RaidRoomUI.instance.OutBtn.SimulateTap();
		Assert.True(WaitFor(() => Find<RaidRoomUI>() == null), "out");
		Assert.NotNull(Find<RaidRoomMakerUI>());
	}

	// the title's last step, the lobby (after SignIn's), then its raid button, a boss and the easy level
	internal static void OpenRaidRoomMaker()
	{
		Main.instance.set_State(MainState.Menu);
		EngineHost.Frame();
		Play.Do("tap btnRaid");
		EngineHost.Frame();
		Find<RaidBossUiItem>().SelectItem.SimulateTap();
		EngineHost.Frame();
		Find<RaidRoomMakerUI>().TouchLevel[0].SimulateTap();
	}

	// a hero's sync packet as RaidPacketData writes it: hp, position, rotation, animation, AI state
	internal static byte[] HeroPacket(int hp, Vector3 pos)
	{
		byte[] data = new byte[64];
		int size = 4;
		NETPACKET.InPutByte(data, ref size, hp);
		NETPACKET.InPutByte(data, ref size, pos);
		NETPACKET.InPutByte(data, ref size, Vector3.zero);
		NETPACKET.InPutByte(data, ref size, (int)AniState.IDLE);
		NETPACKET.InPutByte(data, ref size, (int)AIState.IDLE);
		int at = 0;
		NETPACKET.InPutByte(data, ref at, size - 4);
		return NETPACKET.ArrayCopy(data, size);
	}

	// the raid battle as BattleManager sets it up once the map is in: game UI, the members' heroes and the boss
	internal static void RaidBattle()
	{
		UIManager.instance.newUIMenu(UI_Type.GameUI, UI_InfoType.InGameUI);
		UnitManager.instance.init_UnitManager();
		RaidUserData[] users = RaidManager.instance.RoomUser;
		foreach (int table in new[] { users[0].unit.tableID, users[1].unit.tableID, RaidManager.instance.BossTableID })
		{
			UnitPoolData body = new UnitPoolData(table);
			body.obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(body.assetID.ToString()));
			UnitPoolManager.instance.unitList.Add(body);
		}
		UnitManager.instance.make_RaidUnit(0, users[0].unit, new Vector3(-100f, 0f, 0f));
		UnitManager.instance.make_RaidUnit(1, users[1].unit, new Vector3(100f, 0f, 0f));
		UnitData boss = new UnitData(0, RaidManager.instance.BossTableID, 1, 1);
		boss.reset_BossData(RaidManager.instance.BossMaxHp);
		UnitManager.instance.make_RaidBossUnit(boss, Vector3.zero);
		BattleManager.instance.set_BattleState(BattleState.RaidBattle);
	}

	// a player from the lobby: the raid screens by taps, a quick join the second member fills, the room's countdown, the map
	// and the units loaded by the game; then the battle runs: boss and heroes made, game data relayed through the room; the
	// time runs out
	[Fact]
	public void RaidGameDataIsRelayedThroughTheRoomInBattle()
	{
		try
		{
			Play.ToLobby(server.BaseUrl);
			// the leader grown past the easy level's cut, on the server and as a level-up answer sets it in the game
			foreach (Dictionary<string, object> u in server.player.List("Units")) u["MonLv"] = 20L;
			UserMain.instance.GetLeaderData().set_UnitExp(20, 0);
			Assert.True(WaitFor(() => NetSockets.instance.ChanelData.Count > 0), "socket");
			Play.Do("tap btnRaid");
			Play.WaitFor("SelectItem");
			Play.Do("tap SelectItem");
			Play.WaitFor("TouchLevel[0]");
			Play.Do("tap TouchLevel[0]", "tap FastJoinBtn");
			Assert.True(WaitFor(() => RaidRoomUI.instance != null && RaidRoomUI.instance.NickName_Text[0].text == Play.Nickname), "room");
			using OtherPlayer other = new OtherPlayer("Friend");
			other.Send(NETKIND.RAID_ROOMJOIN, RaidManager.instance.stgData.idx, (byte)LEVEL.EASY, (byte)UnitJob.NORMAL, LeaderBlock());
			Assert.True(WaitFor(() => RaidManager.instance.ConnectCount == 2), "second member");
			Assert.True(WaitFor(() => UnitManager.instance.monUnitList.Count == 1, 600), "battle loaded");
			Assert.Equal(2, UnitManager.instance.heroUnitList.Count);
			Assert.Equal(RaidManager.instance.BossTableID, UnitManager.instance.monUnitList[0].get_UnitTable().tableID);
			other.Send(NETKIND.RAID_LOADEND, new byte[128]);
			Assert.True(WaitFor(() => RaidManager.instance.roomState == RoomState.GAME_PLAY && BattleManager.instance.battleState == BattleState.RaidBattle), "start");

			// the player's hero as the room gets it, the player (first in the room) being the room master
			NETPACKET got = null;
			Assert.True(WaitFor(() => (got = other.Take(NETKIND.GAME_DATA)) != null), "game data");
			int count = 0, at = 0;
			bool master = true;
			got.OutPutVariable(ref count);
			got.OutPutVariable(ref master);
			Assert.Equal(2, count);
			Assert.False(master);
			byte[] skip = new byte[1 + 4 + 5];
			got.OutPutVariable(ref skip);
			int bossLength = 0, heroLength = 0;
			got.OutPutVariable(ref bossLength);
			byte[] boss = new byte[bossLength];
			got.OutPutVariable(ref boss);
			bool exist = false;
			got.OutPutVariable(ref exist);
			Assert.True(exist);
			got.OutPutVariable(ref heroLength);
			byte[] hero = new byte[heroLength];
			got.OutPutVariable(ref hero);
			RaidPacketData mine = new RaidPacketData(hero, ref at);
			Assert.Equal(UnitManager.instance.get_RaidHero(0).get_UnitData(UnitDataType.Hp), (float)mine.currentHp);
			// back in the player's battle too, where the other's hero, with no data sent yet, stays up
			Assert.True(WaitFor(() => BattleManager.instance.bRoomMaster), "game data back");
			Assert.True(UnitManager.instance.get_RaidHero(1).check_UnitLive());

			// the other's hero and damage come back through the room into this battle
			other.Send(NETKIND.GAME_DATA, HeroPacket(321, new Vector3(50f, 0f, 0f)), 500, 0, 0);
			Assert.True(WaitFor(() => UnitManager.instance.get_RaidHero(1).get_UnitData(UnitDataType.Hp) == 321f), "hero sync");
			Assert.True(WaitFor(() => UnitManager.instance.monUnitList[0].get_UnitData(UnitDataType.Hp) == RaidManager.instance.BossMaxHp - 500), "boss hp");
			// the raid's time runs out: the boss's time-over skill brings the player's hero down
			BattleManager.instance.raidRunTime = 90f;
			Assert.True(WaitFor(() => !UnitManager.instance.get_RaidHero(0).check_UnitLive(), 300), "time over");
			BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
		}
		finally { Play.Quit(); }
	}

	// each chat kind lands in its own list: whispers and guild lines in the channel list too, the notice in the notice line,
	// card-buy broadcasts (only over 3 stars, except cube upgrades) in the channel list
	[Fact]
	public void ChatKindsReachTheirListsTheNoticeAndTheTabs()
	{
		Connect("Tester");
		ChattingUIControl chat = Main.instance.chattingUI;
		chat.hideAll(true);
		EngineHost.Frame();
		chat.OpenButton.SimulateTap();
		NetSockets net = NetSockets.instance;
		net.SendSecretMessage("Tester", "psst");
		net.SendGuildJoin("Knights");
		net.ChattingMessageSend(NETKIND.GUILD_MESSAGE, "guild hello");
		net.AllUserMessageSend("maintenance at noon");
		net.CardBuyMessageSend(GatchaKIND.MONSTER_GOLD_BELL, 3, "Three Star");
		net.CardBuyMessageSend(GatchaKIND.CUBE_UP, 1, "Cube");
		net.CardBuyMessageSend(GatchaKIND.MONSTER_BLACK_COIN, 5, "Five Star");
		Assert.True(WaitFor(() => net.ChanelData.Contains("Tester : Five Star")), "card-buy broadcast");
		Assert.Equal(new[] { "Channel 1", "Tester : psst", "Tester : guild hello", "Tester : maintenance at noon", "Tester : Cube", "Tester : Five Star" }, net.ChanelData);
		Assert.Equal(new[] { "Tester : psst" }, net.SceretData);
		Assert.Equal(new[] { "Tester : guild hello" }, net.GuildData);
		Assert.Equal("Tester : maintenance at noon", chat.NoticeText.text);
		chat.TabButton[(int)ChattingKind.SecretTalk].SimulateTap();
		Assert.Equal("Tester : psst\n", chat.ChatText.text);
		chat.TabButton[2].SimulateTap();
		Assert.Equal("Tester : guild hello\n", chat.ChatText.text);
	}

	// a secret room: inviting a name nobody has answers with the server's message; the invited friend joins;
	// opening the full room for recruits starts the countdown, which locks the input and then loads the raid battle
	[Fact]
	public void RaidRoomInviteRecruitAndStart()
	{
		SignIn("Tester", 20);
		Connect("Tester");
		using OtherPlayer other = new OtherPlayer("Friend");
		OpenRaidRoomMaker();
		Find<RaidRoomMakerUI>().RoomMakerBtn.SimulateTap();
		Assert.True(WaitFor(() => RaidRoomUI.instance != null && RaidRoomUI.instance.NickName_Text[0].text == "Tester"), "room");
		RaidRoomUI room = RaidRoomUI.instance;

		foreach (string nick in new[] { "Nobody", "Friend" })
		{
			room.InviteButton.SimulateTap();
			InputPopControl input = Find<InputPopControl>();
			input.InputText.text = nick;
			input.YesNoButton[1].SimulateTap();
		}
		Assert.True(WaitFor(() => Find<NormalPopControl>() != null), "no such player");
		Assert.Equal("Nobody", Find<NormalPopControl>().infoText.text);
		NETPACKET invite = null;
		Assert.True(WaitFor(() => (invite = other.Take(NETKIND.ROOM_INVITE_FRIEND)) != null), "invite");
		byte level = 9;
		int stage = 0, at = 5;
		string from = string.Empty;
		invite.OutPutVariable(ref level);
		invite.OutPutVariable(ref stage);
		NETPACKET.OutPutVariable(invite.Message, ref at, ref from);
		Assert.Equal((byte)LEVEL.EASY, level);
		Assert.Equal(RaidManager.instance.stgData.idx, stage);
		Assert.Equal("Tester", from);
		other.Send(NETKIND.RAID_INVITE_RESULT, true, (byte)UnitJob.NORMAL, LeaderBlock());
		Assert.True(WaitFor(() => room.NickName_Text[1].text == "Friend"), "friend joined");
		Assert.Equal(RoomState.SECRET_ROOM, RaidManager.instance.roomState);
		Assert.Equal(0f, room.StartDelayTimer);

		room.SecretRoomStateBtn.SimulateTap();
		EngineHost.Frame();
		NormalPopControl ask = null;
		foreach (NormalPopControl p in UnityEngine.Object.FindObjectsOfType(typeof(NormalPopControl))) if (p.infoText.text == TextData.RaidText[9]) ask = p;
		ask.btn_Yes.SimulateTap();
		Assert.True(WaitFor(() => RaidManager.instance.roomState == RoomState.LOAD_WAIT && room.StartDelayTimer > 0f), "recruit");
		Assert.False(tk2dUIManager.Instance.InputEnabled);
		Assert.False(room.InviteButton.gameObject.activeSelf);
		EngineHost.Run(160);
		Assert.True(tk2dUIManager.Instance.InputEnabled);
		Assert.Equal(MainState.LoadRaidBattle, Main.instance.mainState);
		Assert.Equal(new[] { "Tester", "Friend" }, Array.ConvertAll(BattleManager.instance.raidUserData, u => u == null ? null : u.NickName)[..2]);
	}

	// an invitation the player can't take is declined with its reason, which the server hands to the inviter:
	// a leader below the level's cut, or a player outside the menus
	[Theory]
	[InlineData(1, 13)]
	[InlineData(20, 12)]
	public void RaidInviteThatCantBeTakenIsDeclinedWithItsReason(int heroLevel, int reason)
	{
		SignIn("Tester", heroLevel);
		Connect("Tester");
		using OtherPlayer other = new OtherPlayer("Friend");
		other.Send(NETKIND.RAID_SCERET_ROOMCREATE, 24641, (byte)LEVEL.EASY, (byte)UnitJob.NORMAL, LeaderBlock());
		Assert.True(WaitFor(() => other.Take(NETKIND.MATCH_SET_USER) != null), "other's room");
		other.Send(NETKIND.ROOM_INVITE_FRIEND, "Tester");
		NETPACKET answer = null;
		Assert.True(WaitFor(() => (answer = other.Take(NETKIND.NONE)) != null), "declined");
		Assert.Equal(101, answer.ErrorCode);
		Assert.Equal(string.Format(TextData.RaidText[reason], "Tester"), answer.GetMessage());
		Assert.Equal(24641, RaidManager.instance.stgData.idx);
		Assert.Null(RaidRoomUI.instance);
	}

	// a server whose stream brings several packets in one receive and the last of them over two: each reaches its list whole
	[Fact]
	public void PacketsJoinedOrSplitByTheStreamArriveWhole()
	{
		server.Stop();
		TcpListener listener = new TcpListener(IPAddress.Loopback, SocketData.ServerPort);
		listener.Start();
		try
		{
			NetSockets.instance.ConnectServer("id-Tester", "Tester");
			using TcpClient client = listener.AcceptTcpClient();
			byte[] stream = new byte[0];
			foreach (var (kind, text) in new[] { (NETKIND.LOGIN, "Channel 1"), (NETKIND.CHANEL_MESSAGE, "Rudolf : hi"), (NETKIND.CHANEL_MESSAGE, "Rudolf : bye") })
			{
				byte[] body = new byte[64];
				int size = 0;
				NETPACKET.InPutByte(body, ref size, 1);
				NETPACKET.InPutByte(body, ref size, text);
				stream = [.. stream, .. new NETPACKET { Kind = kind, Message = NETPACKET.ArrayCopy(body, size) }.SendData()];
			}
			client.GetStream().Write(stream, 0, stream.Length - 5);
			Assert.True(WaitFor(() => NetSockets.instance.ChanelData.Contains("Rudolf : hi")), "joined packets");
			client.GetStream().Write(stream, stream.Length - 5, 5);
			Assert.True(WaitFor(() => NetSockets.instance.ChanelData.Contains("Rudolf : bye")), "split packet");
			Assert.Equal(new[] { "Channel 1", "Rudolf : hi", "Rudolf : bye" }, NetSockets.instance.ChanelData);
		}
		finally { listener.Stop(); }
	}

	// the packet read from a receive: its header's kind, error and length, the body only that long however big the buffer
	[Fact]
	public void PacketReadFromAReceiveBufferTakesTheHeadersLength()
	{
		byte[] body = new byte[32];
		int size = 0;
		NETPACKET.InPutByte(body, ref size, 3);
		NETPACKET.InPutByte(body, ref size, "채널 3");
		NETPACKET sent = new NETPACKET { Kind = NETKIND.CHANEL_MOVE, ErrorCode = 101, Message = NETPACKET.ArrayCopy(body, size) };
		byte[] receive = new byte[1024];
		sent.SendData().CopyTo(receive, 0);
		NETPACKET got = new NETPACKET();
		got.SetData(receive);
		Assert.Equal(NETKIND.CHANEL_MOVE, got.Kind);
		Assert.Equal(101, got.ErrorCode);
		Assert.Equal(sent.Message, got.Message);
		int channel = 0, at = 4;
		got.OutPutVariable(ref channel);
		Assert.Equal(3, channel);
		string text = string.Empty;
		NETPACKET.OutPutVariable(got.Message, ref at, ref text);
		Assert.Equal("채널 3", text);

		byte[] cut = NETPACKET.ArrayCopy(sent.SendData(), NETPACKET.HeaderSize + 6);
		got.SetData(cut);
		Assert.Equal(6, got.Message.Length);
	}
}
