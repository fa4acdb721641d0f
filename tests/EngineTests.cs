// The engine stand-in, seen through the game's own scripts as the scene wakes and runs.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("game")]
public class EngineTests
{
	[Fact]
	public void CamScriptAwakeBuildsTwentyFourHiddenKarsEachWithItsOwnWheelsAndMaterial()
	{
		Player p = Game.Start();
		var wheels = new HashSet<Transform>();
		var materials = new HashSet<Material>();
		Assert.Equal(24, CamScript.kars.Length);
		foreach (KarScript kar in CamScript.kars)
		{
			Assert.False(kar.gameObject.activeSelf);
			Assert.NotSame(p.cam.kar, kar);
			Assert.Equal(4, kar.wheels.Length);
			foreach (Transform w in kar.wheels) Assert.True(wheels.Add(w));
			Assert.True(materials.Add(kar.renderer.material));
		}
		// Kar 0 and kar 13 are painted in their own colours, 4 and 9, on their own materials.
		Assert.Equal(p.cam.colours[4], CamScript.kars[0].renderer.material.GetColor("_Colour1"));
		Assert.Equal(p.cam.colours[9], CamScript.kars[13].renderer.material.GetColor("_Colour1"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void DelayedDingChangesTheScoreHalfASecondOfGameTimeLaterAndThenDestroysItself()
	{
		Player p = Game.Start();
		CamScript.kars[0].score = 2;
		var ding = (DelayedDingScript)Object.Instantiate(p.cam.kar.delayedDing, Vector3.zero, Quaternion.identity);
		ding.index = 0;
		ding.deltaScore = 3;
		p.Advance(0.45f);
		Assert.Equal(2, CamScript.kars[0].score);
		Assert.True(ding != null);
		p.Advance(0.1f);
		Assert.Equal(5, CamScript.kars[0].score);
		Assert.Equal("5", CamScript.karScoreStrings[0]);
		Assert.True(ding == null);
		// Scaled time: with the game stopped no time passes for the wait.
		ding = (DelayedDingScript)Object.Instantiate(p.cam.kar.delayedDing, Vector3.zero, Quaternion.identity);
		ding.index = 0;
		ding.deltaScore = 1;
		p.Advance(0f);
		Time.timeScale = 0f;
		p.cam.maxTimeScale = 0f;
		p.Advance(1f);
		Assert.Equal(5, CamScript.kars[0].score);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void CaptureFlagAwakeTakesItsLastChildAsTheFlagBeforeItsShadowJoins()
	{
		Player p = Game.Start();
		CaptureFlagScript flag = p.cam.captureFlagInstance;
		var children = new List<Transform>();
		foreach (Transform t in flag.transform) children.Add(t);
		Assert.Equal(-1, flag.followTarget);
		Assert.Same(flag.dropShadowInstance, children[children.Count - 1]);
		Assert.Same(children[children.Count - 2].gameObject, flag.myChild);
		Assert.NotSame(p.cam.captureFlag.myChild, flag.myChild);
	}
}
