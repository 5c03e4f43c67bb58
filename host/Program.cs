// The start: plays the Unity player's part for the game's scripts.
namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			return 0;
		}
	}
}
