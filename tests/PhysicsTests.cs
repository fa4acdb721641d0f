// Kars and the flag through the game's physics: rams and kill credit, falls, overheating, and
// the flag's rest point, pickup and steal.
using UnityEngine;
using Xunit;

[Collection("game")]
public class PhysicsTests
{

	[Fact]
	public void KarRammedByAnotherColourThenExplodedGivesThatColourThePoint()
	{
		Player p = InputTests.TwoKeyboards();
		KarScript kar = CamScript.kars[0], rammer = CamScript.kars[1];
		Assert.NotEqual(kar.colourChoice, rammer.colourChoice);
		// Kar 1 drives at kar 0 across the middle; kar 0 charges its boost the last second before
		// the hit and holds it till it overheats (a heated kar keeps its aggressor's credit).
		p.Type("hold w");
		p.Until(() => (kar.transform.position - rammer.transform.position).magnitude < 25);
		p.Type("hold right shift");
		p.Until(() => kar.lastAggressor == rammer);
		Assert.Equal(kar, rammer.lastAggressor);
		p.Type("release w\nhold s");
		p.Until(() => !kar.gameObject.activeSelf);
		p.Type("release right shift\nrelease s\nadvance 1");
		Assert.Equal(1, rammer.score);
		Assert.Equal(0, kar.score);
		Assert.True(rammer.gameObject.activeSelf);
	}

	[Fact]
	public void KarThatDrivesOffTheEdgeFallsAndExplodes()
	{
		Player p = InputTests.TwoKeyboards();
		KarScript kar = CamScript.kars[0];
		p.Type("hold down");  // kars start facing the middle: backwards is over the nearest edge
		p.Until(() => kar.transform.position.y < 0);
		Assert.False(kar.isGrounded);
		p.Until(() => !kar.gameObject.activeSelf);
		Assert.True(kar.transform.position.y < -25);
		p.Type("release down\nadvance 1");
		Assert.Equal(-1, kar.score);  // no aggressor: a point lost
	}

	[Fact]
	public void KarThatOverheatsExplodes()
	{
		Player p = InputTests.TwoKeyboards();
		KarScript kar = CamScript.kars[0];
		p.Type("hold right shift\nadvance 2");
		Assert.Equal(1, kar.wheelHeat);
		Assert.True(kar.heatFactor > 0);
		p.Until(() => !kar.gameObject.activeSelf, 3);
		Assert.True(kar.transform.position.y > 1);  // exploded on the floor
		Assert.Equal(0, kar.heatFactor);
		p.Type("release right shift\nadvance 1");
		Assert.Equal(-1, kar.score);
	}

	// Klassic with the flag mutator and two keyboards.
	static Player FlagMatch()
	{
		Player p = InputTests.PlayerSelect();
		p.Type("click 1054 40\nadvance 1\nclick 720 560\nadvance 1\nclick 608 40\nadvance 1\nclick 455 258");
		Assert.True(CamScript.mutators[3]);
		InputTests.Play(p);
		return p;
	}

	[Fact]
	public void FlagRestsOnTheFloorUnderTheLevelsFlagHeight()
	{
		Player p = FlagMatch();
		CaptureFlagScript flag = p.cam.captureFlagInstance;
		Assert.Equal(10, p.cam.levelFlagY[CamScript.currentLevelIndex]);
		Assert.Equal(new Vector3(0, 0, 0), CamScript.zeroFlagVec);  // cast down onto the floor's top
		Assert.True(flag.myChild.renderer.enabled);
		Assert.Equal(-0.2f, flag.dropShadowInstance.position.y, 3);
	}

	[Fact]
	public void KarDrivingIntoTheFlagTakesItAndARamStealsIt()
	{
		Player p = FlagMatch();
		CaptureFlagScript flag = p.cam.captureFlagInstance;
		Assert.Equal(-1, flag.followTarget);
		p.Type("hold up");
		p.Until(() => flag.followTarget == 0);
		p.Type("release up\nhold down\nadvance 0.5\nrelease down\nhold w");
		Assert.Equal(0, flag.followTarget);
		p.Until(() => flag.followTarget == 1);
		Assert.True(CamScript.kars[0].justHadTheFlag);
		Assert.Equal(CamScript.kars[1].transform.position, flag.transform.position);
		Assert.Empty(Engine.errors);
	}
}
