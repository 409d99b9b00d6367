// Game server stand-in: the socket side of NetSockets (login, chat relay, channel, guild room, card-buy broadcast, raid rooms
// with their game-data relay, result and item pick) on 127.0.0.1,
// in the packet format of the game's NETPACKET: int32 kind, int32 error code, int32 body length, body (little-endian;
// string = int32 byte count + UTF-8).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
// The values of the game's NETKIND (NetworkingScripts/NetSocketDefine.cs), in its order.
public enum Kind
{
	NONE, LOGIN, SUSPEND, RESUME, ALLMESSAGESEND, CHANEL_MESSAGE, GUILD_MESSAGE, USER_SECRET_TALK, CON_CHECK, CHANEL_MOVE,
	CONNECTLIST_COUNT, DEBUG_LOG, GAME_EXIT, MATCH_SET_USER, ROOM_OUT, GAME_START, GAME_DATA, RAID_CON_USERCOUNT,
	ROOM_INVITE_FRIEND, RAID_RESULT, RAID_GETITEM, BUYCARD_MESSAGE, GUILD_OUT, GUILD_JOIN, GUILD_FORCE_MEMOUT, RAID_LOADEND,
	ROOM_STATE_RECRUIT, RAID_INVITE_RESULT, RAID_ROOMJOIN, RAID_SCERET_ROOMCREATE,
}

public class SocketServer
{
	class Session
	{
		public TcpClient Client;
		public NetworkStream Stream;
		public string UserID = string.Empty, Nick = string.Empty, Guild = string.Empty;
		public int Channel, RaidID;
		public Room Room, Invited;
		public byte[] Unit = new byte[0], GameData;
		public int Damage, Card = -1;
		public bool Loaded;
		public byte[] Item;
	}

	// A raid room: members in their slots, the room state (RoomState: 0 open, 1 secret, 2 playing, 3 ended), the boss it fights
	// and, after it, the reward cards (RaidManager.ChoiceArray: each card's picker, slot + 1, or 0).
	class Room
	{
		public int Stage;
		public byte Level, State;
		public Session[] Slots = new Session[RoomMax];
		public byte[] Cards = new byte[5];
	}
	const int RoomMax = 2, BossTableID = 42, BossMaxHp = 100000, MapTableID = 105;
	const byte OpenRoom = 0, SecretRoom = 1, Playing = 2, Ended = 3;
	readonly List<Room> rooms = new List<Room>();

	readonly TcpListener listener;
	readonly List<Session> sessions = new List<Session>();
	public readonly int Port;

	public SocketServer(int port)
	{
		Port = port;
		try
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			new Thread(Loop) { IsBackground = true, Name = "GameServer socket" }.Start();
		}
		catch (SocketException e)
		{
			Console.Error.WriteLine("socket port {0}: {1}", port, e.Message);
			listener = null;
		}
	}

	public void Stop()
	{
		if (listener != null) listener.Stop();
		lock (sessions) foreach (Session s in sessions) s.Client.Close();
	}

	void Loop()
	{
		while (true)
		{
			TcpClient c;
			try { c = listener.AcceptTcpClient(); }
			catch (Exception) { return; }
			c.NoDelay = true;
			Session s = new Session { Client = c, Stream = c.GetStream() };
			lock (sessions) sessions.Add(s);
			new Thread(() => Run(s)) { IsBackground = true, Name = "GameServer session" }.Start();
		}
	}

	void Run(Session s)
	{
		byte[] header = new byte[12];
		try
		{
			while (ReadFull(s.Stream, header))
			{
				int at = 0;
				Kind kind = (Kind)Int(header, ref at);
				Int(header, ref at);
				byte[] body = new byte[Math.Max(0, Int(header, ref at))];
				if (!ReadFull(s.Stream, body)) break;
				Answer(s, kind, body);
			}
		}
		catch (Exception) { }
		lock (rooms) Leave(s);
		lock (sessions) sessions.Remove(s);
		s.Client.Close();
	}

	void Answer(Session s, Kind kind, byte[] body)
	{
		int at = 0;
		switch (kind)
		{
			case Kind.LOGIN:
				s.UserID = Str(body, ref at);
				Int(body, ref at);
				s.Nick = Str(body, ref at);
				s.Guild = Str(body, ref at);
				s.Channel = Math.Max(1, Int(body, ref at));
				Int(body, ref at);
				s.RaidID = Int(body, ref at);
				Send(s, Kind.LOGIN, 0, Body(s.Channel, string.Format("Channel {0}", s.Channel)));
				break;
			case Kind.CON_CHECK:
			case Kind.SUSPEND:
			case Kind.RESUME:
				Send(s, kind, 0, new byte[0]);
				break;
			case Kind.CHANEL_MOVE:
				s.Channel = Int(body, ref at);
				Send(s, Kind.CHANEL_MOVE, 0, Body(s.Channel, string.Format("Channel {0}", s.Channel)));
				break;
			case Kind.ALLMESSAGESEND:
				Broadcast(x => true, Kind.ALLMESSAGESEND, Body(1, s.Nick + " : " + Str(body, ref at)));
				break;
			case Kind.CHANEL_MESSAGE:
				Broadcast(x => x.Channel == s.Channel, Kind.CHANEL_MESSAGE, Body(1, s.Nick + " : " + Str(body, ref at)));
				break;
			case Kind.GUILD_MESSAGE:
				if (s.Guild.Length > 0) Broadcast(x => x.Guild == s.Guild, Kind.GUILD_MESSAGE, Body(1, s.Nick + " : " + Str(body, ref at)));
				break;
			case Kind.USER_SECRET_TALK:
			{
				string to = Str(body, ref at);
				byte[] msg = Body(s.Nick + " : " + Str(body, ref at));
				Broadcast(x => x.Nick == to || x == s, Kind.USER_SECRET_TALK, msg);
				break;
			}
			case Kind.BUYCARD_MESSAGE:
				Int(body, ref at);
				Int(body, ref at);
				Broadcast(x => true, Kind.BUYCARD_MESSAGE, Body(1, s.Nick + " : " + Str(body, ref at)));
				break;
			case Kind.GUILD_JOIN:
				s.Guild = Str(body, ref at);
				break;
			case Kind.GUILD_OUT:
				s.Guild = string.Empty;
				break;
			case Kind.CONNECTLIST_COUNT:
			{
				int count;
				lock (sessions) count = sessions.Count;
				List<object> values = new List<object> { 1, count };
				for (int i = 0; i < 24; i++) values.Add(i == DateTime.Now.Hour ? count : 0);
				Send(s, kind, 0, Body(values.ToArray()));
				break;
			}
			default:
				lock (rooms) Raid(s, kind, body);
				break;
		}
	}

	void Raid(Session s, Kind kind, byte[] body)
	{
		int at = 0;
		Room r = s.Room;
		switch (kind)
		{
			case Kind.RAID_ROOMJOIN:
			case Kind.RAID_SCERET_ROOMCREATE:
			{
				int stage = Int(body, ref at);
				byte level = body[at++];
				Leave(s);
				r = null;
				if (kind == Kind.RAID_ROOMJOIN)
					r = rooms.Find(x => x.State == OpenRoom && x.Stage == stage && x.Level == level && Array.IndexOf(x.Slots, null) >= 0);
				if (r == null)
				{
					r = new Room { Stage = stage, Level = level, State = kind == Kind.RAID_ROOMJOIN ? OpenRoom : SecretRoom };
					rooms.Add(r);
				}
				Join(s, r, body, at);
				break;
			}
			case Kind.ROOM_STATE_RECRUIT:
				if (r == null) break;
				r.State = OpenRoom;
				SendRoom(r);
				break;
			case Kind.ROOM_INVITE_FRIEND:
			{
				if (r == null) break;
				string nick = Str(body, ref at);
				Session to;
				lock (sessions) to = sessions.Find(x => x.Nick == nick && x.Room == null);
				if (to == null) { Send(s, Kind.NONE, 101, Body(nick)); break; }
				to.Invited = r;
				Send(to, kind, 0, Body(r.Level, r.Stage, s.Nick, s.Nick + " : raid " + r.Stage));
				break;
			}
			case Kind.RAID_INVITE_RESULT:
			{
				Room invited = s.Invited;
				s.Invited = null;
				if (body[at++] != 0)
				{
					if (invited != null && rooms.Contains(invited) && Array.IndexOf(invited.Slots, null) >= 0) Join(s, invited, body, at);
					break;
				}
				string nick = Str(body, ref at);
				byte[] msg = Body(Str(body, ref at));
				Broadcast(x => x.Nick == nick, Kind.NONE, msg, 101);
				break;
			}
			case Kind.ROOM_OUT:
				Leave(s);
				Send(s, kind, 0, new byte[0]);
				break;
			case Kind.RAID_CON_USERCOUNT:
			{
				int stage = Int(body, ref at);
				int[] count = new int[3];
				foreach (Room x in rooms)
					if (x.Stage == stage && x.Level < count.Length) foreach (Session m in x.Slots) if (m != null) count[x.Level]++;
				Send(s, kind, 0, Body(count[0], count[1], count[2]));
				break;
			}
			case Kind.RAID_LOADEND:
				if (r == null) break;
				s.Loaded = true;
				if (Array.TrueForAll(r.Slots, m => m == null || m.Loaded))
				{
					r.State = Playing;
					foreach (Session m in r.Slots) if (m != null) Send(m, Kind.GAME_START, 0, new byte[0]);
				}
				break;
			case Kind.GAME_DATA:
			{
				if (r == null || r.State == Ended) break;
				// the client's body: int32 length + hero packet, int32 its damage, float, int32 length + boss packet; relayed to each
				// member as RaidManager.ReceiveGameData reads it: room size, master flag, target, boss hp (its max less the members'
				// damage), 5 skill counts, the master's boss packet, each slot's last hero packet (a member who has sent none yet: an
				// empty one; no member: none, which the client reads as a member gone, its hero down)
				int heroLength = Int(body, ref at);
				s.GameData = Part(body, at - 4, 4 + heroLength);
				at += heroLength;
				s.Damage = Int(body, ref at);
				at += 4;
				int master = Array.FindIndex(r.Slots, m => m != null);
				int damage = 0;
				foreach (Session m in r.Slots) if (m != null) damage += m.Damage;
				byte[] boss = r.Slots[master] == s ? Part(body, at, body.Length - at) : new byte[4];
				foreach (Session to in r.Slots)
				{
					if (to == null) continue;
					MemoryStream m = new MemoryStream();
					m.Write(Body(RoomMax, to == r.Slots[master] ? (byte)1 : (byte)0, (byte)0, Math.Max(0, BossMaxHp - damage), new byte[5]));
					m.Write(boss);
					foreach (Session x in r.Slots) m.Write(x == null ? new byte[] { 0 } : Body((byte)1, x.GameData ?? new byte[4]));
					Send(to, kind, 0, m.ToArray());
				}
				// the raid ends won when the members' damage takes the boss's hp to 0, lost when every member's hero is down (its
				// packet's hp, after the length, at 0): RAID_RESULT as NetSockets.ReceiveRaidResult reads it: won, room size, each slot's damage
				bool down = Array.TrueForAll(r.Slots, m => m == null || (m.GameData != null && BitConverter.ToInt32(m.GameData, 4) <= 0));
				if (damage < BossMaxHp && !down) break;
				r.State = Ended;
				MemoryStream result = new MemoryStream();
				result.Write(Body(damage >= BossMaxHp ? (byte)1 : (byte)0, RoomMax));
				foreach (Session x in r.Slots) result.Write(x == null ? new byte[] { 0 } : Body((byte)1, x.Damage));
				foreach (Session to in r.Slots) if (to != null) Send(to, Kind.RAID_RESULT, 0, result.ToArray());
				break;
			}
			case Kind.RAID_GETITEM:
			{
				// the member's boss item (int32 length + item type byte, int32 value) and the card it picks (-1 none): a free card
				// becomes its; answered to the room as NetSockets.ReceiveGetItem reads it: room size, each slot's card and item, the cards
				if (r == null) break;
				int length = Int(body, ref at);
				s.Item = Part(body, at, length);
				at += length;
				int card = Int(body, ref at);
				if (s.Card < 0 && card >= 0 && card < r.Cards.Length && r.Cards[card] == 0)
				{
					s.Card = card;
					r.Cards[card] = (byte)(Array.IndexOf(r.Slots, s) + 1);
				}
				MemoryStream m = new MemoryStream();
				m.Write(Body(RoomMax));
				foreach (Session x in r.Slots)
					m.Write(x == null ? new byte[] { 0 } : x.Item == null ? Body((byte)1, (byte)x.Card, 0) : Body((byte)1, (byte)x.Card, 1, x.Item));
				m.Write(r.Cards);
				foreach (Session to in r.Slots) if (to != null) Send(to, kind, 0, m.ToArray());
				break;
			}
		}
	}

	void Join(Session s, Room r, byte[] body, int at)
	{
		at++;	// the leader's job
		s.Unit = Part(body, at, body.Length - at);
		s.Room = r;
		s.Loaded = false;
		s.GameData = null;
		s.Damage = 0;
		s.Card = -1;
		s.Item = null;
		r.Slots[Array.IndexOf(r.Slots, null)] = s;
		SendRoom(r);
	}

	void Leave(Session s)
	{
		Room r = s.Room;
		if (r == null) return;
		s.Room = null;
		r.Slots[Array.IndexOf(r.Slots, s)] = null;
		if (Array.TrueForAll(r.Slots, m => m == null)) rooms.Remove(r);
		else SendRoom(r);
	}

	// MATCH_SET_USER as RaidManager.SetRoomUser reads it: room size, state, boss, map, 5 boss skills, the slots
	void SendRoom(Room r)
	{
		MemoryStream m = new MemoryStream();
		int count = Array.FindAll(r.Slots, x => x != null).Length;
		m.Write(Body(RoomMax, r.State, BossTableID, BossMaxHp, MapTableID, 0, 0, 0, 0, 0, RoomMax, count));
		foreach (Session x in r.Slots) m.Write(x == null ? new byte[] { 0 } : Body((byte)1, x.RaidID, x.Nick, x.Unit));
		byte[] data = m.ToArray();
		foreach (Session x in r.Slots) if (x != null) Send(x, Kind.MATCH_SET_USER, 0, data);
	}

	static byte[] Part(byte[] d, int at, int length)
	{
		byte[] v = new byte[Math.Max(0, Math.Min(length, d.Length - at))];
		Array.Copy(d, at, v, 0, v.Length);
		return v;
	}

	void Broadcast(Predicate<Session> to, Kind kind, byte[] body, int error = 0)
	{
		List<Session> list;
		lock (sessions) list = sessions.FindAll(to);
		foreach (Session x in list) Send(x, kind, error, body);
	}

	static void Send(Session s, Kind kind, int error, byte[] body)
	{
		byte[] data = new byte[12 + body.Length];
		int at = 0;
		Put(data, ref at, (int)kind);
		Put(data, ref at, error);
		Put(data, ref at, body.Length);
		Array.Copy(body, 0, data, at, body.Length);
		lock (s)
		{
			try { s.Stream.Write(data, 0, data.Length); }
			catch (Exception) { return; }
		}
	}

	static byte[] Body(params object[] values)
	{
		MemoryStream m = new MemoryStream();
		foreach (object v in values)
		{
			byte[] b = v is string ? Encoding.UTF8.GetBytes((string)v) : v as byte[];
			if (v is string) m.Write(BitConverter.GetBytes(b.Length), 0, 4);
			else if (v is byte) b = new byte[] { (byte)v };
			else if (b == null) b = BitConverter.GetBytes(Convert.ToInt32(v));
			m.Write(b, 0, b.Length);
		}
		return m.ToArray();
	}

	static void Put(byte[] d, ref int at, int v) { BitConverter.GetBytes(v).CopyTo(d, at); at += 4; }
	static int Int(byte[] d, ref int at) { if (at + 4 > d.Length) return 0; int v = BitConverter.ToInt32(d, at); at += 4; return v; }
	static string Str(byte[] d, ref int at)
	{
		int n = Math.Min(Math.Max(0, Int(d, ref at)), d.Length - at);
		string v = Encoding.UTF8.GetString(d, at, n);
		at += n;
		return v;
	}
	static bool ReadFull(Stream s, byte[] buf)
	{
		int got = 0;
		while (got < buf.Length)
		{
			int n = s.Read(buf, got, buf.Length - got);
			if (n <= 0) return false;
			got += n;
		}
		return true;
	}
}
}
