// Gamble (gameMode 3) played through the menus: the ante, the bids, the target's round, the payout
// and the end of the match. Humans are added with the mouse, so they are keyboard kars 1, 2, 3 in turn.
using System;
using UnityEngine;
using Xunit;

[Collection("game")]
public class GambleTests
{
	// The bid panel's buttons once it has slid in.
	const string Minus = "1005 320", Plus = "1205 320", PlaceBid = "1105 480", Pass = "1105 560", Restart = "1105 720", EndRound = "1105 800";

	// From the title to Gamble's player-select screen (slot 0 holds keyboard kar 0, slot 1 a bot),
	// adding a keyboard player to each slot given.
	static Player Players(params int[] slots)
	{
		Player p = Game.Start();
		p.Type("advance 3\nclick 720 320\nadvance 1\nclick 945 480\nadvance 1\nclick 608 40\nadvance 1");
		foreach (int s in slots) p.Type("click " + (120 + s % 6 * 240) + " " + (s < 6 ? 200 : 600) + "\nadvance 0.2");
		return p;
	}

	static Player Gamble(params int[] slots)
	{
		return Play(Players(slots));
	}

	// Plays Gamble without the bot, which would chase the target, and waits for the first bids.
	static Player Play(Player p)
	{
		p.Type("click 360 200\nclick 1278 40");
		WaitForBids(p);
		return p;
	}

	static void WaitForBids(Player p)
	{
		p.Until(() => CamScript.mainMenu == MenuState.Gambling && !p.cam.gambleResults && p.cam.gambleMenuOffsetFactor == 0, 20);
	}

	// Bids until slot is the target at bid or more and the others have passed: the round starts.
	static void Bid(Player p, int slot, int bid)
	{
		CamScript cam = p.cam;
		for (int n = 0; n < 10 && CamScript.mainMenu == MenuState.Gambling; n++)
		{
			if (cam.gambleBetter == slot)
			{
				p.Type("mousedown " + Plus);
				for (int t = 0; t < 200 && cam.gambleValues[slot] < bid; t++) p.Advance(0.05f);
				p.Type("mouseup " + Plus + "\nadvance 0.5");
			}
			string button = cam.gambleBetter != slot && cam.gambleTarget == slot && cam.targetValue >= bid ? Pass : PlaceBid;
			p.Type("click " + button + "\nclick " + button + "\nadvance 0.3");
		}
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		Assert.Equal(slot, cam.gambleTarget);
	}

	[Fact]
	public void GambleWillNotStartWithFewerThanTwoHumansOrWithTeams()
	{
		Player p = Players();
		p.Type("click 1278 40\nadvance 0.5");
		Assert.Equal(MenuState.PlayerSelect, CamScript.mainMenu);
		Assert.Equal("Two or more human players required for Gamble.", GUI.lastTooltip);
		// Kars of one colour play as a team; Klassic's colour arrows allow it, Gamble's do not.
		p.Type("click 162 40\nadvance 1\nclick 720 320\nadvance 1\nclick 945 320\nadvance 1\nclick 608 40\nadvance 1\nclick 600 200\nadvance 0.2");
		for (int i = 0; i < 4; i++) p.Type("click 656 375");
		Assert.Equal(CamScript.kars[0].colourChoice, CamScript.kars[1].colourChoice);
		p.Type("click 162 40\nadvance 1\nclick 720 320\nadvance 1\nclick 945 480\nadvance 1\nclick 608 40\nadvance 1\nclick 1278 40\nadvance 0.5");
		Assert.Equal(MenuState.PlayerSelect, CamScript.mainMenu);
		Assert.StartsWith("Gamble can't be played in teams", GUI.lastTooltip);
	}

	[Fact]
	public void TheAnteSpinsToAHumanTarget()
	{
		Player p = Players(2);
		p.Type("click 1278 40\nadvance 0.5");
		Assert.Equal(MenuState.Gambling, CamScript.mainMenu);
		Assert.True(p.cam.givingAnte);
		Assert.True(Game.Drawn("h_ante"));
		WaitForBids(p);
		int target = p.cam.gambleTarget;
		Assert.Contains(target, new[] { 0, 2 });   // never the bot in slot 1
		Assert.Equal(2 - target, p.cam.gambleBetter);
		Assert.Equal(5, p.cam.targetValue);        // the default ante
		Assert.Equal("0 (+5)", p.cam.gambleTargetString);
		Assert.True(Game.Drawn("place bid"));
	}

	[Fact]
	public void BidsRiseAndFallWhileHeldAndArePlacedOrPassedOnlyWhenConfirmed()
	{
		Player p = Gamble(2);
		CamScript cam = p.cam;
		int bidder = cam.gambleBetter, target = cam.gambleTarget;
		Assert.Equal(6, cam.gambleValues[bidder]);  // one over the ante
		Assert.False(Game.Drawn("-"));
		p.Type("click " + Plus + "\nadvance 0.6");
		Assert.Equal(7, cam.gambleValues[bidder]);
		p.Type("mousedown " + Plus + "\nadvance 1\nmouseup " + Plus);
		Assert.InRange(cam.gambleValues[bidder], 7 + 5, 7 + 8);  // the repeat speeds up
		p.Type("mousedown " + Minus + "\nadvance 3\nmouseup " + Minus);
		Assert.Equal(6, cam.gambleValues[bidder]);  // and stops at the least bid
		p.Type("click " + Plus + "\nadvance 0.6\nclick " + PlaceBid);
		Assert.True(Game.Drawn("really place bid?"));
		Assert.Equal(target, cam.gambleTarget);
		p.Type("click " + PlaceBid + "\nadvance 0.3");
		Assert.Equal(bidder, cam.gambleTarget);
		Assert.Equal(7, cam.targetValue);
		Assert.Equal(target, cam.gambleBetter);
		p.Type("click " + Pass);
		Assert.True(Game.Drawn("really pass?"));
		Assert.Equal(MenuState.Gambling, CamScript.mainMenu);
		p.Type("click " + Pass + "\nadvance 0.3");
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);  // nobody is left to bid
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void TheRoundRunsForTheBidWithTheMarkerUnderTheTarget()
	{
		Player p = Gamble(2);
		Bid(p, 2, 8);
		int bid = p.cam.targetValue;
		Assert.Equal(bid, CamScript.timeLimit);
		p.Type("advance 4");  // the countdown
		float left = CamScript.timeLimit;
		Assert.True(left < bid);
		p.Type("advance 2");
		Assert.Equal(left - 2, CamScript.timeLimit, 0.05);
		Transform marker = p.cam.dropTarget.transform;
		Assert.True(marker.renderer.enabled);
		Assert.True(Vector3.Distance(CamScript.kars[1].transform.position - new Vector3(0, 4, 0), marker.position) < 0.01f);
		Assert.Contains("dropTarget " + marker.position, p.Screen());
		p.Type("advance " + (CamScript.timeLimit - 0.1f));
		Assert.False(CamScript.roundOver);
		p.Type("advance 0.2");
		Assert.True(CamScript.roundOver);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void SurvivingPaysTheBidPointByPointAndDestructionTakesItAway()
	{
		Player p = Gamble(2);
		KarScript target = CamScript.kars[1];
		Bid(p, 2, 8);
		int bid = p.cam.targetValue;
		p.Type("advance " + (3.5f + bid + 3 + 1.5f));  // countdown, clock, results, half the payout
		Assert.True(Game.Drawn("h_score"));
		Assert.InRange(target.score, 1, bid - 1);
		WaitForBids(p);
		Assert.Equal(bid, target.score);
		Bid(p, 2, 8);
		int second = p.cam.targetValue;
		p.Type("advance 4");
		target.explode();  // as a fall off the level does
		p.Until(() => Game.Drawn("h_denied"), 5);
		WaitForBids(p);
		Assert.Equal(bid - second, target.score);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ReachingTheWinValueEndsTheMatchOnTheVictoryScreen()
	{
		// The winner plays in slot 8, past the slots the match-end checks once stopped at.
		Player p = Gamble(8);
		Bid(p, 8, 20);  // the default win value
		p.Until(() => CamScript.mainMenu == MenuState.Victory, 40);
		Assert.True(CamScript.kars[1].score >= 20);
		Assert.Equal(1, CamScript.winnerId);
		Assert.True(Game.Drawn("h_win"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void WhenTwoKarsReachTheWinValueTogetherTheFirstWinsAlone()
	{
		Player p = Gamble(2);
		CamScript.kars[0].score = CamScript.kars[1].score = 20;
		p.Until(() => CamScript.mainMenu == MenuState.Victory, 10);
		Assert.Equal(0, CamScript.winnerId);
		Assert.Equal(0, CamScript.kars[1].roundsWon);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void TheLastHumanAboveTheLossValueWinsTheMatchFromSlot9()
	{
		Player p = Gamble(9);
		Bid(p, 0, 10);  // -10 is the default loss value
		p.Type("advance 4");
		CamScript.kars[0].explode();
		p.Until(() => CamScript.mainMenu == MenuState.Victory, 20);
		Assert.True(CamScript.kars[0].score <= -10);
		Assert.Equal(1, CamScript.winnerId);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void AfterThePayoutTheBidGoesOnFromSlot11ToSlot0()
	{
		Player p = Players();
		// Gamepad 1 steers its cursor onto slot 11's add button and presses it.
		p.Type("stick 1 1 0\nadvance 1.37\nstick 1 0 1\nadvance 0.75\nstick 1 0 0\nbutton 1 0");
		Assert.Equal(4, CamScript.targetIndices[11]);
		Play(p);
		Bid(p, 11, 6);
		WaitForBids(p);
		Assert.Equal(0, p.cam.gambleBetter);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void RestartAndEndRoundOnTheBidScreen()
	{
		Player p = Gamble(2, 3);
		Bid(p, 2, 6);
		WaitForBids(p);
		Assert.NotEqual(0, CamScript.kars[1].score);
		int passed = p.cam.gambleBetter;
		p.Type("click " + Pass + "\nclick " + Pass + "\nclick " + Restart);
		Assert.True(p.cam.gamblePassed[passed]);
		Assert.True(Game.Drawn("really restart?"));
		p.Type("click " + Restart + "\nadvance 0.2");
		Assert.Equal(0, CamScript.kars[1].score);
		Assert.True(p.cam.givingAnte);
		WaitForBids(p);
		Assert.False(p.cam.gamblePassed[passed]);  // no one passed in the match started again
		p.Type("click " + EndRound);
		Assert.True(Game.Drawn("really end round?"));
		p.Type("click " + EndRound + "\nadvance 0.5");
		Assert.Equal(MenuState.PlayerSelect, CamScript.mainMenu);
		Assert.False(p.cam.thisLevel.activeSelf);
		Assert.Empty(Engine.errors);
	}
}
