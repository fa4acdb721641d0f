// A delayed score change through the frame loop's scaled time and destroys.
using UnityEngine;
using Xunit;

[Collection("game")]
public class EngineTests
{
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
}
