// The host's part: filled by the issue on the start.
namespace Example
{
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
}
