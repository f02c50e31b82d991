// `dotnet run --project host [-- SCENE]` loads SCENE (default GameMenu) and plays the lines
// typed on standard input, one frame after each, until the input ends, `quit` or the game quits.
using System;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (!Player.Start(args.Length > 0 ? args[0] : "GameMenu")) return 1;
			string line;
			while ((line = Console.ReadLine()) != null && Player.Run(line)) { }
			return 0;
		}
	}
}
