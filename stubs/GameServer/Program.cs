// Stand-in for the game's HTTP and socket servers (a game's server is not rebuilt): plain answers that let the client's code run.
using System;
using System.IO;

namespace GameServer
{
public static class Program
{
	public static int Main(string[] args)
	{
		int port;
		if (args.Length < 1 || !int.TryParse(args[0], out port))
		{
			Console.Error.WriteLine("usage: GameServer PORT");
			return 2;
		}
		Server server = GameServerHost.Start(port);
		Console.WriteLine("listening http://127.0.0.1:{0} socket 127.0.0.1:{1}", port, server.SocketPort);
		while (Console.In.ReadLine() != null) { }
		server.Stop();
		return 0;
	}
}

public static class GameServerHost
{
	public static Server Start(int port)
	{
		return new Server(port, Path.Combine(AppContext.BaseDirectory, "GameServerData", "data"));
	}
}
}
