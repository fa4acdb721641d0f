// Shared by the tests: the game's statics are shared, so every test runs alone, each through its
// own player (a fresh scene) with its own prefs file.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition("game")]
public class GameCollection { }

public static class Game
{
	public static Player Start(bool demo = false, string prefs = null, bool prototype = false)
	{
		Engine.log = TextWriter.Null;
		var p = new Player(demo, prefs ?? Path.GetTempFileName(), prototype);
		p.output = TextWriter.Null;
		p.Advance(0f);
		return p;
	}

	// Runs typed commands, one a line, as the player reads them.
	public static void Type(this Player p, string commands)
	{
		foreach (string line in commands.Split('\n')) p.Run(line);
	}

	// Runs the game a frame at a time until done, for at most the given seconds.
	public static void Until(this Player p, Func<bool> done, float seconds = 60)
	{
		for (int f = 0; f < seconds * 60 && !done(); f++) p.Advance(0f);
		Assert.True(done());
	}

	// Whether the last GUI pass drew this text or this texture.
	public static bool Drawn(string textOrTexture)
	{
		return GUI.drawn.Exists(d => d.text == textOrTexture || d.texture == textOrTexture);
	}
}
