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
		Click(p, AddOrRemove(1));             // removes the kar of slot 1
		Assert.Equal(-1, CamScript.targetIndices[1]);
		Press(p, "play >");
		p.Type("advance 0.5");
		Assert.Equal(MenuState.PlayerSelect, CamScript.mainMenu);
		Assert.Equal("Two or more players required to play.", GUI.lastTooltip);
		PadPress(p, 1, "rules");
		Assert.Equal(MenuState.Rules, CamScript.mainMenu);
		Press(p, "mutators");
		Assert.Equal(MenuState.MutatorSelect, CamScript.mainMenu);
		PadPress(p, 1, "stage");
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

		// Klassic keeps the stage it shares with Gamble, and the match is played there.
		Press(p, "klassic");
		Assert.Equal((int)LevelChoice.Compression, CamScript.currentLevelIndex);
		Press(p, "players");
		Click(p, AddOrRemove(1));
		StartMatch(p);
		Assert.Equal("Compression", p.cam.thisLevel.name.Replace("(Clone)", ""));
		Assert.Empty(Engine.errors);
	}

	// From the title to a mode's player-select screen.
	static Player Players(string mode = "klassic", string prefs = null)
	{
		Player p = Title(prefs: prefs);
		Press(p, "play");
		p.Type("advance 0.5");
		Press(p, mode);
		Press(p, "players");
		return p;
	}

	// Player-select slot j's box (top left), its add/remove button and its control button.
	static Vector2 Slot(int j) { return new Vector2(-10 + (j % 6) * 240, j >= 6 ? 650 : 250); }
	static Vector2 AddOrRemove(int j) { return Slot(j) + new Vector2(130, -50); }
	static Vector2 Control(int j) { return Slot(j) + new Vector2(225, 6); }
	// The arrows of a slot's rows, 50 high from 50 down: 0 the controls, then colour, style and
	// weight (without teams).
	static Vector2 Arrow(int j, int row, bool right) { return Slot(j) + new Vector2(right ? 186 : 73, 75 + row * 50); }

	static KarScript Kar(int slot) { return CamScript.kars[CamScript.targetIndices[slot]]; }

	[Fact]
	public void PlayerSelectAddsRemovesAndSwapsPlayersAndChangesTheirKars()
	{
		Player p = Players();
		int[] slots = CamScript.targetIndices;
		Assert.Equal(new[] { 0, 13, -1 }, slots.Take(3));
		Click(p, AddOrRemove(2));             // the mouse adds the first free keyboard
		Assert.Equal(1, slots[2]);
		PadPress(p, 1, AddOrRemove(3));       // a gamepad adds its own kar
		Assert.Equal(4, slots[3]);
		PadPress(p, 1, AddOrRemove(4));       // and, once in, a bot
		Assert.Equal(12, slots[4]);
		Assert.Equal(PlayerKey.G1, CamScript.kars[4].inputId);
		Click(p, AddOrRemove(4));             // remove
		Assert.Equal(-1, slots[4]);
		Assert.False(CamScript.kars[12].showScore);

		// Keyboard to bot and back, keeping the look; a bot to the pressing gamepad's kar.
		int colour = Kar(2).colourChoice;
		Click(p, Control(2));
		Assert.Equal(12, slots[2]);
		Assert.Equal(colour, Kar(2).colourChoice);
		Assert.False(CamScript.kars[1].showScore);
		Click(p, Control(2));
		Assert.Equal(1, slots[2]);
		Assert.Equal((PlayerKey)1, Kar(2).inputId);
		Click(p, Arrow(1, 0, true));          // the bot's difficulty
		Assert.Equal((int)DifficultyState.Balanced, p.cam.BotStates[1].botDifficulty);
		Assert.Equal("balanced bot", GUI.drawn.First(d => d.rect.Contains(Slot(1) + new Vector2(130, 75)) && d.kind == "label").text);
		PadPress(p, 2, Control(1));
		Assert.Equal(5, slots[1]);
		Assert.Equal(9, Kar(1).colourChoice);
		Assert.True(Kar(1).showScore);
		Assert.False(CamScript.kars[13].showScore);

		// The keyboard scheme skips the keyboard slot 2 holds.
		Click(p, Arrow(0, 0, true));
		Assert.Equal(2, slots[0]);
		Assert.Contains(GUI.drawn, d => d.text == "IJKL");
		Click(p, Arrow(0, 0, false));
		Assert.Equal(0, slots[0]);

		// Colour, style and weight: the kar is rebuilt at the weight and keeps its look.
		Click(p, Arrow(0, 1, true));
		Assert.Equal(5, Kar(0).colourChoice);
		int style = Kar(0).styleChoice;
		Click(p, Arrow(0, 2, true));
		Assert.Equal((style + 1) % 8, Kar(0).styleChoice);
		KarScript old = Kar(0);
		Click(p, Arrow(0, 3, true));
		Assert.Equal((int)KartWeight.Large, Kar(0).weightChoice);
		Assert.NotSame(old, Kar(0));
		Assert.True(old == null);
		Assert.Equal(5, Kar(0).colourChoice);
		Assert.Equal((style + 1) % 8, Kar(0).styleChoice);
		Assert.Equal(p.cam.colours[5], Kar(0).renderer.material.GetColor("_Colour1"));
		Assert.Equal(p.cam.karBig.transform.localScale, Kar(0).transform.localScale);

		// In KarBall a kar changes team, to the next free colour of the other team.
		Press(p, "< back");
		Press(p, "kar<b>ball</b>");
		Press(p, "players");
		Assert.False(Kar(0).teamChill);
		Click(p, Slot(0) + new Vector2(186, 110));  // the team row's ">", 40 high under the controls
		Assert.True(Kar(0).teamChill);
		Assert.Equal(10, Kar(0).teamColourChoice);  // 8 and 9 are taken
		Assert.Equal(p.cam.teamColours[10], Kar(0).renderer.material.GetColor("_Colour1"));
		Assert.Contains(GUI.drawn, d => d.text == "team <b>chill</b>" && d.rect.Contains(Slot(0) + new Vector2(130, 110)));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void KarsOfOneColourPlayAsOneSide()
	{
		Player p = Players();
		Click(p, AddOrRemove(2));
		for (int i = 0; i < 4; i++) Click(p, Arrow(2, 1, true));  // yellow to red, kar 0's colour
		Assert.Equal(4, Kar(2).colourChoice);
		Assert.NotEqual(Kar(0).styleChoice, Kar(2).styleChoice);
		Assert.Equal(2, GUI.drawn.Count(d => d.texture == "GlowyOutline"));
		Press(p, "play >");
		p.Type("advance 5");
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		// One box for the red pair, one for blue; a red kar's fall costs both red kars the point.
		Assert.Equal(2, GUI.drawn.Count(d => d.kind == "box" && d.style.StartsWith("ScoreBox")));
		CamScript.kars[1].explode();
		p.Type("advance 1");
		Assert.Equal(new[] { -1, -1, 0 }, new[] { CamScript.kars[0].score, CamScript.kars[1].score, CamScript.kars[13].score });
		Assert.Empty(Engine.errors);
	}

	// Drags a slider from its left end to the fraction f of its width.
	static void Drag(Player p, Rect slider, float f)
	{
		p.Type(FormattableString.Invariant($"mousedown {slider.x + 1} {slider.center.y}\nmove {slider.x + f * slider.width} {slider.center.y}\nmouseup {slider.x + f * slider.width} {slider.center.y}"));
	}

	// The nth slider of the last GUI pass.
	static Rect Slider(int nth) { return GUI.drawn.Where(d => d.kind == "slider").ElementAt(nth).rect; }

	static void StartMatch(Player p) { Press(p, "play >"); p.Type("advance 1"); Assert.Equal(MenuState.Playing, CamScript.mainMenu); }

	static void EndRound(Player p) { p.Type("key escape"); Press(p, "end round"); Press(p, "really end round?"); }

	[Fact]
	public void RulesSetEachVictoryTypeAndItsLimitByButtonAndSlider()
	{
		Player p = Players();
		Press(p, "rules");
		Assert.Equal((int)VictoryType.Time, CamScript.victory);
		Press(p, "2:00");                      // the step button
		Assert.Equal("3:00", p.cam.timeLimitNames[Mathf.FloorToInt(p.cam.timeChoice)]);
		Drag(p, Slider(0), 6f / 7);            // 0.5 + 6: 5:00
		Assert.Equal(6, Mathf.FloorToInt(p.cam.timeChoice));
		PadPress(p, 1, "3 points");            // the flag bonus
		Assert.Equal(5, p.cam.flagBonuses[Mathf.FloorToInt(p.cam.bonusChoice)]);
		Drag(p, Slider(1), 0.99f);
		Assert.Equal(50, p.cam.flagBonuses[Mathf.FloorToInt(p.cam.bonusChoice)]);
		StartMatch(p);
		Assert.Equal(300, CamScript.timeLimit, 1);
		EndRound(p);

		Press(p, "rules");
		Press(p, "<  time limit  >");
		Assert.Equal((int)VictoryType.Lives, CamScript.victory);
		Press(p, "3 lives");
		Drag(p, Slider(0), 4.5f / 7);          // 0.5 + 4.5: 7 lives
		Assert.Equal(7, p.cam.lifeLimits[Mathf.FloorToInt(p.cam.lifeChoice)]);
		StartMatch(p);
		Assert.Equal(7, CamScript.kars[0].lives);
		EndRound(p);

		Press(p, "rules");
		PadPress(p, 1, "<  life limit  >");
		Assert.Equal((int)VictoryType.Points, CamScript.victory);
		Press(p, "10 points");
		Assert.Equal(15, p.cam.scoreLimits[Mathf.FloorToInt(p.cam.scoreChoice)]);
		Drag(p, Slider(0), 0.01f);
		Assert.Equal(1, p.cam.scoreLimits[Mathf.FloorToInt(p.cam.scoreChoice)]);
		StartMatch(p);
		Assert.Equal(1, CamScript.scoreLimit);
		EndRound(p);

		Press(p, "rules");
		Press(p, "<  score limit  >");
		Assert.Equal((int)VictoryType.None, CamScript.victory);
		Assert.DoesNotContain(GUI.drawn, d => d.kind == "slider");
		StartMatch(p);
		p.Type("advance 10");
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		Assert.False(CamScript.roundOver);
		EndRound(p);
		Press(p, "rules");
		Press(p, "<  no limit  >");
		Assert.Equal((int)VictoryType.Time, CamScript.victory);

		// Showdown: the wins to take the match, and win by two.
		Press(p, "< back");
		Press(p, "showdown");
		Press(p, "rules");
		Press(p, "wins: 2");
		Assert.Equal("3", p.cam.roundsStrings[Mathf.FloorToInt(p.cam.showdownRoundsChoice)]);
		Drag(p, Slider(0), 0.5f);              // 0.5 + 5: 6 wins
		Assert.Equal(6, p.cam.roundsChoices[Mathf.FloorToInt(p.cam.showdownRoundsChoice)]);
		PadPress(p, 2, "win by two");
		Press(p, "< back");
		Press(p, "klassic");
		Press(p, "< back");
		Press(p, "showdown");
		Assert.Equal(p.cam.showdownRoundsChoice, p.cam.roundsChoice);
		Press(p, "rules");
		Assert.Contains(GUI.drawn, d => d.text == "win by two" && d.style == "ButtonLabelOn");
		Assert.Contains(GUI.drawn, d => d.text == "wins: 6");
		Assert.Empty(Engine.errors);
	}

	// Puts a kar on the floor at (x, z), facing yaw degrees, moving forward at speed.
	static void Place(KarScript kar, float x, float z, float yaw, float speed = 0)
	{
		kar.transform.position = new Vector3(x, 1.5f, z);
		kar.transform.rotation = Quaternion.Euler(0, yaw, 0);
		kar.rigidbody.velocity = kar.transform.forward * speed;
		kar.rigidbody.angularVelocity = Vector3.zero;
	}

	// Klassic with the arrow-key and WASD players (the bot turned to a keyboard), these mutators
	// on, started and past its countdown.
	static Player Mutated(params string[] mutators)
	{
		Player p = Players();
		Click(p, Control(1));
		Assert.Equal(1, CamScript.targetIndices[1]);
		Press(p, "mutators");
		foreach (string m in mutators) Press(p, m);
		StartMatch(p);
		p.Type("advance 4");
		return p;
	}

	[Fact]
	public void MutatorsWeakSpotSlowmoAndBattleBall()
	{
		Player p = Mutated("weak spot", "slowmo", "battle ball");
		Assert.Equal(new[] { true, true, true, false }, CamScript.mutators.Take(4));
		Assert.True(CamScript.ballInstance.gameObject.activeSelf);
		Assert.True(CamScript.ballInstance.isHeavy);

		// Kar 1 rams kar 0 from behind: kar 0 explodes, kar 1 (hit in front) does not.
		KarScript k0 = CamScript.kars[0], k1 = CamScript.kars[1];
		Place(k0, 30, 0, 0);
		Place(k1, 30, -8, 0, 25);
		p.Type("advance 0.5");
		Assert.False(k0.gameObject.activeSelf);
		Assert.True(k1.gameObject.activeSelf);

		// A boost (kar 1's) slows time, which then recovers.
		p.Type("hold q\nadvance 0.5\nrelease q\nadvance 0.05");
		Assert.True(Time.timeScale < 0.3f, "time scale " + Time.timeScale);
		p.Type("advance 3");
		Assert.Equal(1, Time.timeScale);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void FlagInKlassicStreamsPointsPassesOnARamAndDrainsLives()
	{
		Player p = Mutated("flag");
		CaptureFlagScript flag = p.cam.captureFlagInstance;
		KarScript k0 = CamScript.kars[0], k1 = CamScript.kars[1];
		Place(k0, 0, -20, 0);
		Place(k1, -30, 30, 0);
		p.Type("hold up\nadvance 1.5\nrelease up");
		Assert.Equal(0, flag.followTarget);
		p.Type("advance 3");
		Assert.True(k0.score >= 3, "score " + k0.score);
		Assert.Equal(0, k1.score);

		// Kar 1 rams the carrier side on and takes the flag.
		Place(k0, 0, 0, 0);
		Place(k1, -10, 0, 90, 20);
		p.Type("advance 0.5");
		Assert.Equal(1, flag.followTarget);

		// At time up the carrier gets the flag bonus (3 points by default).
		int score = k1.score;
		CamScript.timeLimit = 0.1f;
		p.Type("advance 0.2");
		Assert.True(p.cam.flagBonusAwarded);
		Assert.Equal(score + 3, k1.score);

		// The bonus tied it, and kar 1 wins in overtime with the flag.
		p.Type("advance 7");
		Assert.Equal(MenuState.Victory, CamScript.mainMenu);
		Assert.Equal(1, CamScript.winnerId);

		// With a life limit the carrier drains the others' lives.
		Press(p, "change game");
		Press(p, "rules");
		Press(p, "<  time limit  >");
		StartMatch(p);
		p.Type("advance 4");
		Place(k0 = CamScript.kars[0], 0, -20, 0);
		Place(k1 = CamScript.kars[1], -30, 30, 0);
		p.Type("hold up\nadvance 1.5\nrelease up\nadvance 1.1");
		Assert.Equal(0, flag.followTarget);
		Assert.Equal(3, k0.lives);
		Assert.True(k1.lives <= 1, "lives " + k1.lives);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void SettingsFromTheTitleAreSavedAndComeBackOnTheNextStart()
	{
		string prefs = System.IO.Path.GetTempFileName();
		Player p = Title(prefs: prefs);
		Assert.True(p.cam.isFullScreen);
		Press(p, "settings");
		p.Type("advance 0.5");
		Press(p, "anti aliasing");
		PadPress(p, 1, "fullscreen");
		Assert.Equal(1340, Screen.width);      // windowed, 100 smaller than the desktop
		Press(p, "boost meter:");
		Assert.Equal(0, p.cam.boostOpaq);
		Drag(p, Slider(1), 0.5f);
		Press(p, "volume:");
		Assert.Equal(0, AudioListener.volume);
		Drag(p, Slider(0), 0.25f);
		PadPress(p, 1, "music");
		p.Type("advance 0.1");
		Assert.Equal(new object[] { true, false, 0.5f, 0.25f, false },
			new object[] { p.cam.antiAliasing, p.cam.isFullScreen, p.cam.boostOpaq, AudioListener.volume, p.cam.musicOn });

		p = Title(prefs: prefs);
		Assert.Equal(new object[] { true, false, 0.5f, 0.25f, false },
			new object[] { p.cam.antiAliasing, p.cam.isFullScreen, p.cam.boostOpaq, AudioListener.volume, p.cam.musicOn });
		Assert.Equal(4, QualitySettings.antiAliasing);
		Assert.Equal(0, p.cam.musicSource.volume);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void PauseResumesRestartsOpensSettingsAndEndsTheRound()
	{
		Player p = Players();
		StartMatch(p);
		p.Type("advance 4\nhold backspace\nadvance 0.5");
		Assert.Equal(0.2f, Time.timeScale, 3);  // held Backspace slows time
		p.Type("release backspace\nadvance 2");
		Assert.Equal(1, Time.timeScale);

		p.Type("key escape");
		Assert.Equal(MenuState.Paused, CamScript.mainMenu);
		Assert.Equal(0, Time.timeScale);
		Press(p, "resume");
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		Assert.Equal(1, Time.timeScale);

		CamScript.kars[0].score = 5;
		p.Type("key escape");
		Press(p, "restart");
		Assert.Equal(MenuState.Paused, CamScript.mainMenu);
		PadPress(p, 1, "really restart?");
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		Assert.Equal(0, CamScript.kars[0].score);
		Assert.True(CamScript.startupCountdown > 3);

		p.Type("key escape");
		Press(p, "settings");
		Assert.True(p.cam.pausedSettings);
		Press(p, "back");
		Assert.False(p.cam.pausedSettings);
		Assert.Equal(MenuState.Paused, CamScript.mainMenu);
		Press(p, "end round");
		Assert.Equal(MenuState.Paused, CamScript.mainMenu);
		Press(p, "really end round?");
		Assert.Equal(MenuState.PlayerSelect, CamScript.mainMenu);
		Assert.False(p.cam.thisLevel.activeSelf);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void TheDemoGoesStraightToPlayersHasNoStagesNorKarBallNorSlowTime()
	{
		Player p = Title(demo: true);
		Press(p, "about");
		Assert.Contains(GUI.drawn, d => d.text.Contains("This is just a demo."));
		Press(p, "back");
		Press(p, "play");
		p.Type("advance 0.5");
		Assert.DoesNotContain(GUI.drawn, d => d.text == "kar<b>ball</b>");
		foreach (string mode in new[] { "klassic", "showdown", "gamble" })
		{
			PadPress(p, 1, mode);
			Assert.Equal(MenuState.PlayerSelect, CamScript.mainMenu);
			Assert.DoesNotContain(GUI.drawn, d => d.text == "stage");
			Press(p, "< back");
		}
		Press(p, "klassic");
		StartMatch(p);
		p.Type("advance 4\nhold backspace\nadvance 0.5");
		Assert.Equal(1, Time.timeScale);
		Assert.Empty(Engine.errors);
	}
}
