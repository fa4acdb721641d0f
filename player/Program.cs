// The start: builds the scene and runs it from commands typed on standard input (see README).
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		UnityEngine.Engine.log = Console.Error;
		bool demo = Array.IndexOf(args, "--demo") >= 0;
		int p = Array.IndexOf(args, "--prefs");
		var player = new Player(demo, p >= 0 && p + 1 < args.Length ? args[p + 1] : null, Array.IndexOf(args, "--prototype") >= 0);
		player.Advance(0f);
		string line;
		while ((line = Console.ReadLine()) != null && player.Run(line)) { }
	}
}
