// Stand-in for the game's HTTP and socket servers: filled by the issue on the start.
namespace GameServer
{
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
}
