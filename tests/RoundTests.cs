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

	[Fact]
	public void AKlassicMatchWithATimeLimitEndsAtTimeUpNamingTheLeader()
	{
		Player p = Start(Klassic, "", Time30);
		Explode(1, 0);
		p.Type("advance 20");
		// The clock is counted down once a frame: 8.5 s of the 30 are left.
		Assert.InRange(CamScript.timeLimit, 8f, 9f);
		Assert.False(CamScript.roundOver);
		Assert.Equal(1, kars[0].score);
		p.Type("advance 12");
		Assert.Equal(MenuState.Victory, CamScript.mainMenu);
		Assert.Equal(0, CamScript.winnerId);
		Assert.Equal(1, kars[0].roundsWon);
		Assert.True(Game.Drawn("headingTex4") && Game.Drawn("h_win"));   // red wins
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ATieAtTimeUpShowsOvertimeAndTheTieBreakThenTheNextPointWins()
	{
		Player p = Start(Klassic, "", Time30);
		p.Until(() => p.cam.overtime);
		p.Type("advance 0.05");
		Assert.True(Game.Drawn("OVERTIME") && Game.Drawn("h_tiebreak"));
		Explode(0, 1);
		p.Type("advance 1");
		// The point has landed, but nothing is decided while the tie-break banner holds.
		Assert.Equal(1, kars[1].score);
		Assert.True(p.cam.breakTheTie > 0);
		Assert.False(CamScript.roundOver);
		p.Type("advance 1.5");
		Assert.True(CamScript.roundOver);
		Assert.Equal(1, CamScript.winnerId);
		p.Type("advance 4");
		Assert.Equal(MenuState.Victory, CamScript.mainMenu);
		Assert.True(Game.Drawn("headingTex9"));                    // blue wins
	}

	[Fact]
	public void WithALifeLimitTheRoundEndsWhenOneColourIsLeft()
	{
		// "< time limit >" steps on to the life limit; the lives slider at its left end: 1 life.
		Player p = Start(Klassic, "click 600 200", "click 720 320\nadvance 0.2\nclick 721 400");
		Assert.Equal(1, CamScript.victory);
		Assert.Equal(1, kars[2].lives);
		Explode(1, 0);
		p.Type("advance 1");
		Assert.Equal(0, kars[1].lives);
		Assert.False(CamScript.roundOver);               // red and yellow are left
		Explode(2, 0);
		p.Type("advance 0.1");
		Assert.True(CamScript.roundOver);
		Assert.Equal(0, CamScript.winnerId);
		p.Type("advance 4");
		Assert.Equal(MenuState.Victory, CamScript.mainMenu);
	}

	[Fact]
	public void WhenTheLastTwoColoursLoseTheirLastLivesTogetherBothComeBackWithOne()
	{
		// One life each; both kars explode on the same step.
		Player p = Start(Klassic, "", "click 720 320\nadvance 0.2\nclick 721 400");
		Explode(0);
		Explode(1);
		p.Type("advance 0.1");
		Assert.False(CamScript.roundOver);
		Assert.Equal(new[] { 1, 1 }, new[] { kars[0].lives, kars[1].lives });
		Assert.True(Game.Drawn("h_tiebreak"));
		p.Type("advance 4");
		Assert.True(kars[0].gameObject.activeSelf && kars[1].gameObject.activeSelf);
		Explode(1, 0);
		p.Type("advance 0.1");
		Assert.True(CamScript.roundOver);
		Assert.Equal(0, CamScript.winnerId);
	}

	[Fact]
	public void WithAScoreLimitTheRoundEndsAtTheLimitAndATieRaisesIt()
	{
		// Two steps on to the score limit; the score slider at its left end: 1 point.
		Player p = Start(Klassic, "", "click 720 320\nadvance 0.2\nclick 720 320\nadvance 0.2\nclick 721 400");
		Assert.Equal(2, CamScript.victory);
		Assert.Equal(1, CamScript.scoreLimit);
		Explode(0, 1);
		Explode(1, 0);
		p.Type("advance 1");
		Assert.Equal(new[] { 1, 1 }, new[] { kars[0].score, kars[1].score });
		Assert.False(CamScript.roundOver);
		Assert.Equal(2, CamScript.scoreLimit);
		Assert.True(Game.Drawn("h_tiebreak"));
		p.Type("advance 4");
		Explode(1, 0);
		p.Type("advance 1");
		Assert.True(CamScript.roundOver);
		Assert.Equal(0, CamScript.winnerId);
		p.Type("advance 4");
		Assert.Equal(MenuState.Victory, CamScript.mainMenu);
	}

	[Fact]
	public void AShowdownMatchPlaysRoundsToTheChosenCountWithWinByTwo()
	{
		// Two wins are chosen by default; "win by two" is turned on.
		Player p = Start(Showdown, "", "click 720 400");
		Assert.True(p.cam.showdownWinByTwo);
		int[] rounds() => new[] { kars[0].roundsWon, kars[1].roundsWon };
		void Round(int[] explode, int[] won, string heading)
		{
			foreach (int k in explode) Explode(k);
			p.Type("advance 0.1");
			Assert.True(CamScript.roundOver);
			Assert.True(Game.Drawn(heading));
			p.Type("advance 4");
			Assert.Equal(won, rounds());
		}
		Round(new[] { 1 }, new[] { 1, 0 }, "headingTex4");    // the last kar standing wins the round
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		Round(new[] { 0 }, new[] { 1, 1 }, "headingTex9");
		Round(new[] { 0, 1 }, new[] { 1, 1 }, "h_tie");       // none left: a tie, nobody scores
		Round(new[] { 1 }, new[] { 2, 1 }, "headingTex4");    // two wins, but not two ahead
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		Round(new[] { 1 }, new[] { 3, 1 }, "headingTex4");
		Assert.Equal(MenuState.Victory, CamScript.mainMenu);
		Assert.Equal(0, CamScript.winnerId);
	}

	[Fact]
	public void TheVictoryScreensButtonsLeadWhereTheySay()
	{
		// The wins slider at its left end: one win takes the match.
		Player p = Start(Showdown, "", "click 721 320");
		void Win() { Explode(1); p.Type("advance 4"); Assert.Equal(MenuState.Victory, CamScript.mainMenu); }
		Win();
		p.Type("click 720 400\nadvance 5");                  // rematch
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		Assert.Equal(0, kars[0].roundsWon);
		Assert.True(kars[0].gameObject.activeSelf && kars[1].gameObject.activeSelf);
		Win();
		p.Type("click 720 480\nadvance 0.5");                // change game
		Assert.Equal(MenuState.PlayerSelect, CamScript.mainMenu);
		p.Type("click 1278 40\nadvance 5");
		Win();
		p.Type("click 720 720\nadvance 0.5");                // main menu
		Assert.Equal(MenuState.MainMenu, CamScript.mainMenu);
		Assert.Empty(Engine.errors);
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
		p.Until(() => CamScript.timeLimit < 0.5f);
		p.cam.captureFlagInstance.followTarget = 2;   // kar 2 holds the flag at time-up
		p.Type("advance 5");
		Assert.Equal(0, kars[1].score);
		Assert.True(kars[2].score >= 3);              // the 3-point bonus, past the flag's ticks
		Assert.Equal(MenuState.Victory, CamScript.mainMenu);
		Assert.Equal(2, CamScript.winnerId);
	}
}
