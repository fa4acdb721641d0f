// The menus, settings and pause, played through the player from the title screen with the mouse
// and with a gamepad cursor (the stick moves it, any button presses what it is over).
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class MenuTests
{
	// A fresh player on the title screen, once its buttons take presses.
	static Player Title(bool demo = false, string prefs = null)
	{
		Player p = Game.Start(demo, prefs);
		p.Type("advance 2.5");
		return p;
	}

	// The middle of the nth thing of the last GUI pass with this text (or texture name).
	static Vector2 At(string text, int nth = 0)
	{
		var all = GUI.drawn.Where(d => !d.clipped && (d.text == text || d.texture == text)).ToList();
		Assert.True(all.Count > nth, "not on screen: " + text);
		return all[nth].rect.center;
	}

	static void Click(Player p, Vector2 at) { p.Type(FormattableString.Invariant($"click {at.x} {at.y}\nadvance 0.1")); }

	static void Press(Player p, string text, int nth = 0) { Click(p, At(text, nth)); }

	// Steers gamepad pad's cursor with the stick onto the point, then presses button 3 there.
	static void PadPress(Player p, int pad, Vector2 at)
	{
		for (int f = 0; f < 600; f++)
		{
			Vector2 d = at - p.cam.cursorPosition[pad - 1];
			if (d.magnitude < 4 && p.cam.cursorActivated[pad - 1]) break;
			// Screen y grows downwards; the stick's y is up.
			float x = Mathf.Sign(d.x) * (0.2f + 0.8f * Mathf.Min(1, Mathf.Abs(d.x) / 20));
			float y = -Mathf.Sign(d.y) * (0.2f + 0.8f * Mathf.Min(1, Mathf.Abs(d.y) / 20));
			p.Type(FormattableString.Invariant($"stick {pad} {x} {y}\nadvance 0.0167"));
		}
		Assert.True((at - p.cam.cursorPosition[pad - 1]).magnitude < 4, "the cursor did not get there");
		p.Type($"stick {pad} 0 0\nbutton {pad} 3\nadvance 0.1");
	}

	static void PadPress(Player p, int pad, string text, int nth = 0) { PadPress(p, pad, At(text, nth)); }

	[Fact]
	public void EachModeOpensItsStagesAndTheTopBarMovesBetweenTheTabs()
	{
		Player p = Title();
		Press(p, "play");
		p.Type("advance 0.5");
		Press(p, "klassic");
		Assert.Equal(MenuState.LevelSelect, CamScript.mainMenu);
		Assert.Equal((int)GameMode.Classic, CamScript.gameMode);
		Press(p, "Hangar");
		Assert.Equal((int)LevelChoice.Hangar, CamScript.currentLevelIndex);
		Press(p, "players");
		Assert.Equal(MenuState.PlayerSelect, CamScript.mainMenu);
		// With one kar left, "play >" stays put and its tooltip says why.
		Click(p, new Vector2(360, 200));  // removes the kar of slot 1
		Assert.Equal(-1, CamScript.targetIndices[1]);
		Press(p, "play >");
		p.Type("advance 0.5");
		Assert.Equal(MenuState.PlayerSelect, CamScript.mainMenu);
		Assert.Equal("Two or more players required to play.", GUI.lastTooltip);
		PadPress(p, 1, "rules");
		Assert.Equal(MenuState.Rules, CamScript.mainMenu);
		Press(p, "mutators");
		Assert.Equal(MenuState.MutatorSelect, CamScript.mainMenu);
		PadPress(p, 2, "stage");
		Assert.Equal(MenuState.LevelSelect, CamScript.mainMenu);
		PadPress(p, 1, "Boxindale");
		Assert.Equal((int)LevelChoice.Boxindale, CamScript.currentLevelIndex);
		Press(p, "< back");
		Assert.Equal(MenuState.MainMenu, CamScript.mainMenu);

		// The column of modes is still out; each mode opens its own stages.
		var modes = new (string mode, GameMode value, string stage, LevelChoice level)[] {
			("showdown", GameMode.Showdown, "Turntable", LevelChoice.Turntable),
			("gamble", GameMode.Gamble, "Compression", LevelChoice.Compression),
			("kar<b>ball</b>", GameMode.CTF, "KarBall", LevelChoice.Karball) };
		foreach (var m in modes)
		{
			PadPress(p, 3, m.mode);
			Assert.Equal(MenuState.LevelSelect, CamScript.mainMenu);
			Assert.Equal((int)m.value, CamScript.gameMode);
			Press(p, m.stage);
			Assert.Equal((int)m.level, CamScript.currentLevelIndex);
			Press(p, "< back");
		}

		Assert.Empty(Engine.errors);
	}
}
