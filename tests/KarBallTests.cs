// KarBall through the menus: the ball and its goals, the flag carried into a goal, the limits that
// end a match; the battle ball's kar in Klassic; the boost flash.
using UnityEngine;
using Xunit;

[Collection("game")]
public class KarBallTests
{
	// The title's "play", then "kar ball" or "klassic".
	const string KarBall = "advance 3\nclick 720 320\nadvance 1\nclick 945 560\nadvance 1\n";
	const string Klassic = "advance 3\nclick 720 320\nadvance 1\nclick 945 320\nadvance 1\n";
	// The rules tab: its first row switches time limit to score limit; dragging the slider to
	// the left picks the lowest limit (0:30, or 1 point).
	const string Rules = "click 831 40\nadvance 1\n";
	const string ScoreLimit = "click 720 320\nadvance 1\n";
	const string Lowest = "mousedown 807 400\nmove 600 400\nmouseup 600 400\n";
	// The mutators tab; the third row is "flag" in KarBall and "battle ball" in Klassic.
	const string Mutators = "click 1054 40\nadvance 1\n";
	const string ThirdMutator = "click 720 480\nadvance 1\n";

	// On the players tab a WASD kar joins (chill in KarBall) and the bot leaves, so only the keys
	// drive; then "play >" and the countdown. In KarBall heat (kar 0, arrows) starts at x = -72
	// and chill (kar 1, WASD) at x = 72, each facing the middle.
	static Player Play(string setup)
	{
		Player p = Game.Start();
		p.Type(setup + "click 608 40\nadvance 1\nclick 600 200\nadvance 1\nclick 360 200\nadvance 1\nclick 1278 40\nadvance 4");
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		return p;
	}

	[Fact]
	public void PushingTheBallIntoTheChillGoalScoresForHeatThenPlayKicksOffAgain()
	{
		Player p = Play(KarBall);
		BallScript ball = CamScript.ballInstance;
		Assert.True(ball.gameObject.activeSelf);
		Assert.True(CamScript.chillGoalPos.x < -60 && CamScript.heatGoalPos.x > 60);
		p.Type("advance 4");
		Assert.True(CamScript.ballActive > 0);  // held up while the ball falls in from 100 m
		Assert.True(ball.transform.position.y > 0);

		// Heat drives through the middle and carries the ball on into the goal at +x.
		p.Type("hold up\nadvance 7\nrelease up");
		Assert.Equal(1, CamScript.heatScore);
		Assert.Equal(0, CamScript.chillScore);
		Assert.True(CamScript.celebratingGoal);
		Assert.False(CamScript.chillScored);

		p.Type("advance 4");
		Assert.False(CamScript.celebratingGoal);
		Assert.Equal(1, CamScript.heatScore);  // the ball left in the goal scored once
		Assert.Equal(-72f, CamScript.kars[0].transform.position.x, 0);
		Assert.True(ball.gameObject.activeSelf && ball.transform.position.y > 50);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void OnBottleneckTheBotPlaysABallLyingBesideAWallAndChillScores()
	{
		Player p = Game.Start();
		p.Type(KarBall + "click 608 40\nadvance 1\nclick 1278 40\nadvance 8");  // keyboard 1 (heat, idle) and a bot
		Assert.Equal("Bottleneck(Clone)", p.cam.thisLevel.name);
		BallScript ball = CamScript.ballInstance;
		ball.transform.position = new Vector3(-0.5f, 3, 17);  // beside the end of the upper middle wall
		ball.rigidbody.velocity = Vector3.zero;
		p.Until(() => CamScript.chillScore == 1, 40);
		Assert.Equal(0, CamScript.heatScore);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void WithTheFlagThereIsNoBallAndChillCarriesTheFlagIntoTheHeatGoal()
	{
		Player p = Play(KarBall + Mutators + ThirdMutator);
		Assert.True(CamScript.mutators[(int)MutatorChoice.CTF]);
		p.Type("advance 1\nhold w\nadvance 4");
		Assert.Equal(1, p.cam.captureFlagInstance.followTarget);
		Assert.False(CamScript.ballInstance.gameObject.activeSelf);
		p.Type("advance 3\nrelease w");
		Assert.Equal(1, CamScript.chillScore);
		Assert.Equal(0, CamScript.heatScore);
		Assert.True(CamScript.chillScored && CamScript.celebratingGoal);
		Assert.False(CamScript.kars[1].gameObject.activeSelf);  // the carrier blew up in the goal
		Assert.False(CamScript.ballInstance.gameObject.activeSelf);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void AtTimeUpATieGoesToOvertimeAndTheNextGoalEndsTheMatch()
	{
		Player p = Play(KarBall + Rules + Lowest);
		p.Type("advance 31");
		Assert.True(p.cam.overtime);
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		p.Type("hold up\nadvance 7\nrelease up\nadvance 4");
		Assert.Equal(MenuState.Victory, CamScript.mainMenu);
		Assert.Equal(1, CamScript.heatRoundsWon);
		Assert.Equal(0, CamScript.chillRoundsWon);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ReachingTheScoreLimitEndsTheMatchAndTheBallLeavesWithTheLevel()
	{
		Player p = Play(KarBall + Rules + ScoreLimit + Lowest);
		Assert.Equal(2, CamScript.victory);
		p.Type("hold up\nadvance 7\nrelease up\nadvance 4");
		Assert.Equal(MenuState.Victory, CamScript.mainMenu);
		Assert.Equal(1, CamScript.heatRoundsWon);
		Assert.False(p.cam.thisLevel.activeSelf);
		Assert.False(CamScript.ballInstance.gameObject.activeSelf);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void TheLastKarToTouchTheBattleBallIsSelectedUntilItComesBack()
	{
		Player p = Play(Klassic + Mutators + ThirdMutator);
		KarScript k0 = CamScript.kars[0], k1 = CamScript.kars[1];
		float mass = k0.rigidbody.mass;
		Assert.True(CamScript.ballInstance.isHeavy);
		p.Type("advance 5\nhold up");
		for (int i = 0; i < 60 && !k0.selected; i++) p.Type("advance 0.1");
		p.Type("release up\nadvance 0.1");
		Assert.True(k0.selected);
		Assert.False(k1.selected);
		Assert.Equal(mass + 0.75f, k0.rigidbody.mass);

		// Knocked off the floor: the kar keeps it until the ball comes back.
		CamScript.ballInstance.transform.position = new Vector3(70, -5, 0);
		p.Type("advance 9");
		Assert.True(k0.selected);
		p.Type("advance 4");
		Assert.False(k0.selected || k1.selected);
		Assert.True(CamScript.ballInstance.transform.position.y > 50);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ABoostLightsTheFlashFacingTheCameraAndItFades()
	{
		Player p = Play(KarBall);
		BoostScript flash = CamScript.kars[0].boostFlashInst;
		Assert.False(flash.renderer.enabled);
		p.Type("advance 1\nhold left shift\nadvance 0.5\nrelease left shift");
		Assert.True(flash.renderer.enabled);
		Assert.InRange(flash.intensity, 4f, 7f);
		Vector3 toCamera = (p.cam.transform.position - flash.transform.position).normalized;
		Assert.True(Vector3.Dot(flash.transform.forward, toCamera) > 0.999f);
		p.Type("advance 0.5");
		Assert.False(flash.renderer.enabled);
		Assert.Equal(0f, flash.intensity);
		Assert.Empty(Engine.errors);
	}
}
