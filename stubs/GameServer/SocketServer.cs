// Game server stand-in: the socket side of NetSockets (login, chat relay, channel, guild room, card-buy broadcast) on 127.0.0.1,
// in the packet format of the game's NETPACKET: int32 kind, int32 error code, int32 body length, body (little-endian;
// string = int32 byte count + UTF-8). The client reads one packet per receive, so packets to one client go out one at a time.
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
		public int Channel;
	}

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
				Broadcast(x => true, Kind.CHANEL_MESSAGE, Body(1, Str(body, ref at)));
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
		}
	}

	void Broadcast(Predicate<Session> to, Kind kind, byte[] body)
	{
		List<Session> list;
		lock (sessions) list = sessions.FindAll(to);
		foreach (Session x in list) Send(x, kind, 0, body);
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
			Thread.Sleep(30);
		}
	}

	static byte[] Body(params object[] values)
	{
		MemoryStream m = new MemoryStream();
		foreach (object v in values)
		{
			byte[] b = v is string ? Encoding.UTF8.GetBytes((string)v) : null;
			if (b != null) m.Write(BitConverter.GetBytes(b.Length), 0, 4);
			else b = BitConverter.GetBytes(Convert.ToInt32(v));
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
