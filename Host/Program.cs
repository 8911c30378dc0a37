// The host: plays Unity's part for the game, reading commands from standard input (see Player).
using System;
using System.IO;

namespace Host
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".lexigo");
			string store = null;
			int seed = 0;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
				case "--data": data = args[i + 1]; break;
				case "--store": store = args[i + 1]; break;
				case "--seed": seed = int.Parse(args[i + 1]); break;
				}
			}
			Player.Start(data, seed, store);
			string line;
			while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
				Console.Write(Player.Run(line));
		}
	}
}
