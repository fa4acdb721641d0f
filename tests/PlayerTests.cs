// The start: the README's example session typed into the player, and the game's own quit.
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests in one xUnit collection never run in parallel, so both tests can share the static state
/// that they read after Game.Start: CamScript, Engine.errors and GUI.drawn.
/// </summary>
[Collection("game")]
public class PlayerTests
{
	[Fact]
	public void TheReadmeSessionGoesFromTheTitleIntoAKlassicMatchAndPrintsIt()
	{
		Player p = Game.Start();
		var screen = new StringWriter();
		p.output = screen;
		// Commands are separated by newlines. The advance steps between clicks give the title and
		// each following menu time to appear before the next click lands on it.
		p.Type("advance 3\nclick 720 320\nadvance 1\nclick 945 320\nadvance 1\nclick 608 40\nadvance 1\nclick 1278 40\nadvance 7");
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		Assert.Equal((int)GameMode.Classic, CamScript.gameMode);
		Vector3 start = CamScript.kars[0].transform.position;
		p.Type("hold up\nadvance 2\nrelease up\nprint");
		// Holding up for two seconds must carry kar 0 more than 2 units from where the match
		// started, which shows input reaches the kar.
		Assert.True((CamScript.kars[0].transform.position - start).magnitude > 2f);
		string printed = screen.ToString();
		Assert.Contains("menu Playing", printed);
		Assert.Contains("kar 0 ", printed);
		// The print output must list kar 13 as well as kar 0, so a Classic match here holds at
		// least fourteen kars.
		Assert.Contains("kar 13 ", printed);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void QuitTwiceOnTheTitleEndsThePlayer()
	{
		Player p = Game.Start();
		p.Advance(3f);
		// Run returns true while the player goes on. The first quit click only brings up a
		// confirmation that GUI.drawn records.
		Assert.True(p.Run("click 720 800"));
		Assert.Contains(GUI.drawn, d => d.text == "really quit?");
		// The second click confirms the quit and ends the player, and any further command also
		// gets false.
		Assert.False(p.Run("click 720 800"));
		Assert.False(p.Run("end"));
	}
}
