// Rounds and matches played through the menus: time, life and score limits in Klassic, Showdown's
// rounds, and the Victory screen. Points are given as the game gives them: a kar explodes with
// lastAggressor set (the aggressor's colour gains a point half a second later), or with none.
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class RoundTests
{
	const string Klassic = "click 945 320", Showdown = "click 945 400";
	const string Time30 = "click 721 400";           // the time slider at its left end: 0:30
	static KarScript[] kars => CamScript.kars;

	// Title > play > the mode; on the players tab the bot in slot 1 becomes keyboard kar 1 (blue)
	// beside kar 0 (red); then the players, rules and mutators steps given, and "play >".
	static Player Start(string mode, string players, string rules, string mutators = "")
	{
		Player p = Game.Start();
		p.Type("advance 3\nclick 720 320\nadvance 1\n" + mode + "\nadvance 1\nclick 608 40\nadvance 0.5\nclick 455 258\nadvance 0.2\n"
			+ players + "\nclick 830 40\nadvance 0.5\n" + rules + "\nadvance 0.2\n" + mutators + "\nadvance 0.2\nclick 1278 40\nadvance 5");
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		return p;
	}

	// kar `from` explodes; with `to` >= 0 that kar was the last to hit it.
	static void Explode(int from, int to = -1)
	{
		kars[from].lastAggressor = to >= 0 ? kars[to] : null;
		kars[from].explode();
	}

	static bool Drew(string what) => GUI.drawn.Any(d => d.texture?.ToString() == what || d.text == what);

	static void Until(Player p, System.Func<bool> done)
	{
		for (int n = 0; n < 1200 && !done(); n++) p.Type("advance 0.05");
		Assert.True(done());
	}

	[Fact]
	public void TwoKarsOfTheLeadingColourWinAtTimeUpInsteadOfGoingToOvertime()
	{
		// Slot 1 turns red beside kar 0 (a shared colour is one side); slot 2 adds yellow kar 2.
		Player p = Start(Klassic, "click 300 375\nclick 300 375\nclick 300 375\nclick 300 375\nclick 300 375\nclick 600 200", Time30);
		Assert.Equal(new[] { 4, 4, 0 }, new[] { kars[0].colourChoice, kars[1].colourChoice, kars[2].colourChoice });
		Explode(2, 0);
		p.Type("advance 40");
		Assert.False(p.cam.overtime);
		Assert.Equal(MenuState.Victory, CamScript.mainMenu);
		Assert.Equal(0, CamScript.winnerId);
	}

	[Fact]
	public void TheTimeUpFlagBonusGoesToTheHolderInPlay()
	{
		// Slot 1 is emptied, refilled (kar 1, yellow), slot 2 added (kar 2, lime), slot 1 emptied
		// again, and kar 2 turned yellow: kar 1, out of play, is the first yellow kar.
		Player p = Start(Klassic, "click 360 200\nadvance 0.2\nclick 360 200\nadvance 0.2\nclick 600 200\nadvance 0.2\nclick 360 200\nadvance 0.2\nclick 540 375",
			Time30, "click 1054 40\nadvance 0.5\nclick 720 560");
		Assert.True(CamScript.mutators[3]);
		Assert.False(kars[1].showScore);
		Assert.Equal(kars[1].colourChoice, kars[2].colourChoice);
		Until(p, () => CamScript.timeLimit < 0.5f);
		p.cam.captureFlagInstance.followTarget = 2;   // kar 2 holds the flag at time-up
		p.Type("advance 5");
		Assert.Equal(0, kars[1].score);
		Assert.True(kars[2].score >= 3);              // the 3-point bonus, past the flag's ticks
		Assert.Equal(MenuState.Victory, CamScript.mainMenu);
		Assert.Equal(2, CamScript.winnerId);
	}
}
