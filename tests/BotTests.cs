// Bots, level hazards and the prototype kar, played through the player: matches set up through the
// menus, the game's own state read back.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class BotTests
{
	const string Title = "advance 3\nclick 720 320\nadvance 1\n";
	const string Klassic = Title + "click 945 320\nadvance 1\n", Showdown = Title + "click 945 400\nadvance 1\n", KarBall = Title + "click 945 560\nadvance 1\n";
	const string Players = "click 608 40\nadvance 1\n", Play = "click 1278 40\nadvance 1\n";

	// The player-select boxes: slot j's box is at (X, Y); its control icon swaps keyboard and bot.
	static float X(int j) { return -10 + (j % 6) * 240; }
	static float Y(int j) { return j < 6 ? 250 : 650; }
	static string ToBot(int j) { return $"click {X(j) + 225} {Y(j) + 8}\nadvance 0.3\n"; }
	static string Add(int j) { return $"click {X(j) + 130} {Y(j) - 50}\nadvance 0.3\n"; }
	static string Harder(int j) { return $"click {X(j) + 186} {Y(j) + 75}\nadvance 0.3\n"; }
	static string SwitchTeam(int j) { return $"click {X(j) + 73} {Y(j) + 125}\nadvance 0.3\n"; }
	// Keyboard player 1 of slot 0 turned into a bot: kar 12 beside the bot kar 13.
	const string TwoBots = Players + "click 215 258\nadvance 0.3\n";

	static KarScript Kar(int i) { return CamScript.kars[i]; }
	static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0, v.z); }

	// Runs until the countdown is over.
	static void Countdown(Player p)
	{
		p.Until(() => CamScript.startupCountdown <= -0.2f);
	}

	static void Frames(Player p, float seconds, Action each)
	{
		for (int f = 0; f < seconds * 60; f++) { p.Advance(1 / 60f); each(); }
	}

	[Fact]
	public void KlassicMatchOfBotsEndsWithAWinnerAfterTheyTargetRamAndBoost()
	{
		var p = Game.Start();
		// Four bots (12..15), a 0:30 time limit.
		p.Type(Klassic + TwoBots + Add(2) + Add(3) + ToBot(2) + ToBot(3) + "click 830 40\nadvance 0.3\nclick 721 400\nadvance 0.3\n" + Play);
		int[] bots = { 12, 13, 14, 15 };
		Assert.Equal(bots, CamScript.targetIndices.Where(i => i >= 0).OrderBy(i => i));
		bool[] targeted = new bool[4];
		bool boosted = false, rammed = false;
		var power = bots.Select(i => Kar(i).boostPower).ToArray();
		for (int f = 0; f < 150 * 60 && CamScript.mainMenu == MenuState.Playing; f++)
		{
			p.Advance(1 / 60f);
			for (int b = 0; b < 4; b++)
			{
				if (bots.Contains(p.cam.BotStates[b].targetId) && p.cam.BotStates[b].targetId != bots[b]) targeted[b] = true;
				boosted |= Kar(bots[b]).boostPower < power[b] - 50;
				power[b] = Kar(bots[b]).boostPower;
				rammed |= bots.Contains(Kar(bots[b]).lastAggressor != null ? (int)Kar(bots[b]).lastAggressor.inputId : -1);
			}
		}
		Assert.All(targeted, Assert.True);
		Assert.True(boosted);
		Assert.True(rammed);
		Assert.Equal(MenuState.Victory, CamScript.mainMenu);
		Assert.Contains(CamScript.winnerId, bots);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void BotsThatFightOnAHotZoneLeaveItBeforeTheyOverheat()
	{
		var p = Game.Start();
		// Clover Patch's middle 40 m square is hot: red in its level texture (5 m a pixel, sampled
		// with z across and x up), and the nav mesh corner in the middle green, so the eight
		// triangles round it are grass (heat 3) that the bots measure their way out of.
		var tex = new Texture2D(24, 24) { color = new Color(0, 0, 0, 1) };
		for (int i = 8; i < 16; i++)
			for (int j = 8; j < 16; j++) tex.SetPixel(i, j, Color.red);
		p.cam.levelTex[1] = tex;
		Mesh nav = p.cam.levelNavMesh[1];
		nav.colors = nav.vertices.Select(v => v == Vector3.zero ? Color.green : Color.black).ToArray();
		p.Type(Klassic + TwoBots + Play);
		Countdown(p);
		bool[] wasHot = new bool[2];
		float hottest = 0;
		Frames(p, 15, () =>
		{
			for (int b = 0; b < 2; b++)
			{
				KarScript k = Kar(12 + b);
				wasHot[b] |= k.posColour.r > 0.5f && k.heatFactor > 0.2f;
				hottest = Mathf.Max(hottest, k.heatFactor);
			}
		});
		Assert.All(wasHot, Assert.True);
		Assert.True(hottest < 0.9f);
		Assert.All(new[] { Kar(12), Kar(13) }, k => Assert.True(k.posColour.r < 0.5f));
	}

	[Fact]
	public void ATippedBotBoostsBackOntoItsWheelsAndASlidingOneGetsItsGripBack()
	{
		var p = Game.Start();
		p.Type(Klassic + TwoBots + Play);
		Countdown(p);
		// Kar 12 on its roof, kar 13 thrown sideways.
		KarScript tipped = Kar(12), sliding = Kar(13);
		tipped.transform.rotation = Quaternion.Euler(0, tipped.transform.eulerAngles.y, 180);
		sliding.rigidbody.velocity = sliding.transform.right * 40;
		bool boosted = false, upright = false, slid = false, gripping = false;
		Frames(p, 3, () =>
		{
			boosted |= tipped.isTipped && tipped.boostPower < 50;
			upright |= boosted && tipped.isGrounded && !tipped.isTipped && tipped.transform.up.y > 0.8f;
			Assert.True(tipped.heatFactor < 0.9f && tipped.gameObject.activeSelf);
			slid |= sliding.friction < 0.4f && Vector3.Dot(sliding.transform.forward, sliding.rigidbody.velocity.normalized) < 0.2f;
			gripping |= slid && sliding.friction > 0.75f && Vector3.Dot(sliding.transform.forward, sliding.rigidbody.velocity) > 10;
		});
		Assert.True(upright);
		Assert.True(gripping);
	}

	[Fact]
	public void ADodgingBotBoostsAheadOnlyWithoutGrassThereAndSidestepsByTheThreatsSideInItsOwnFrame()
	{
		var p = Game.Start();
		p.Type(Klassic + TwoBots + Play);
		Countdown(p);
		CamScript cam = p.cam;
		// Kar 12 faces +x (sector 4), so its left is +z; all round is open, with grass 30 m ahead.
		Kar(12).transform.rotation = Quaternion.Euler(0, 90, 0);
		Kar(12).transform.position = new Vector3(0, 1.5f, 0);
		void Scan(float grassAhead)
		{
			for (int s = 0; s < 16; s++) { cam.BotArea[0, s] = 200; cam.BotNearestGrass[0, s] = s == 4 ? grassAhead : 100; }
		}
		// Threat behind: no boost toward the grass; the bot turns right into the open sector.
		Kar(13).transform.position = new Vector3(-10, 1.5f, 0);
		Scan(30);
		cam.StartCoroutine(cam.BotDodgeThreat(0, 13));
		Assert.Equal(0f, KarInput.botInputs[0, (int)Inputs.BOOSTCHARGE]);
		Assert.Equal(1f, KarInput.botInputs[0, (int)Inputs.TURNRIGHT]);
		// Threat ahead on the left, at a world x above the kar's: the side is the one in its frame.
		Kar(13).transform.position = new Vector3(5, 1.5f, 10);
		Scan(100);
		cam.StartCoroutine(cam.BotDodgeThreat(0, 13));
		Assert.Equal(1f, KarInput.botInputs[0, (int)Inputs.TURNLEFT]);
		Assert.Equal(0f, KarInput.botInputs[0, (int)Inputs.TURNRIGHT]);
	}

	// Heat scores at heatGoalPos, chill at chillGoalPos: heat bots attack +x (their side is -x).
	static void Goals()
	{
		CamScript.heatGoalPos = new Vector3(74, 0, 0);
		CamScript.chillGoalPos = new Vector3(-74, 0, 0);
		CamScript.heatGoalRange = CamScript.chillGoalRange = 8;
	}

	[Fact]
	public void KarBallBotsLineUpBehindTheBallAndDriveItAtTheirGoal()
	{
		var p = Game.Start();
		// Both bots on heat.
		p.Type(KarBall + TwoBots + SwitchTeam(1));
		Goals();
		p.Type(Play);
		Assert.False(Kar(12).teamChill || Kar(13).teamChill);
		// The ball on the pitch in heat's half, kept in play as the ball's own script keeps it.
		CamScript.ballActive = 1000;
		CamScript.ballInstance.transform.position = new Vector3(-20, 3, 0);
		Countdown(p);
		// In sight of the ball a bot aims 10 m behind it, on the far side from its goal.
		bool[] linedUp = new bool[2];
		float start = Flat(CamScript.heatGoalPos - CamScript.ballInstance.transform.position).magnitude;
		for (int f = 0; f < 20 * 60 && Flat(CamScript.heatGoalPos - CamScript.ballInstance.transform.position).magnitude > 34; f++)
		{
			p.Advance(1 / 60f);
			Vector3 ball = CamScript.ballInstance.transform.position;
			for (int b = 0; b < 2; b++)
			{
				BotState bot = p.cam.BotStates[b];
				Vector3 aim = Flat(bot.targetVec - ball);
				linedUp[b] |= bot.targetId == -3 && bot.LOS && Vector3.Angle(aim, Flat(CamScript.heatGoalPos - ball)) > 150 && aim.magnitude > 5;
			}
		}
		Assert.All(linedUp, Assert.True);
		// At least 15 m nearer heat's goal; usually it is driven most of the way there.
		Assert.True(Flat(CamScript.heatGoalPos - CamScript.ballInstance.transform.position).magnitude < start - 15);

		// A bot past the ball in the half it attacks heads back toward its own end.
		CamScript.ballInstance.transform.position = new Vector3(20, 3, 30);
		Kar(12).transform.position = new Vector3(40, 1.5f, -30);
		int backing = 0;
		Frames(p, 1, () => backing += p.cam.BotStates[0].targetId == -6 && Flat(p.cam.BotStates[0].targetVec) == Flat(CamScript.chillGoalPos) ? 1 : 0);
		Assert.True(backing > 30);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void KarBallBotsWithTheFlagMutatorTakeTheFlagAndScoreIt()
	{
		var p = Game.Start();
		p.Type(KarBall + "click 1054 40\nadvance 0.3\nclick 720 480\nadvance 0.3\n" + TwoBots);
		Goals();
		p.Type(Play);
		Assert.True(CamScript.mutators[3]);
		bool wentForFlag = false, tookFlag = false;
		Frames(p, 20, () =>
		{
			wentForFlag |= p.cam.BotStates[0].targetId == -2 && p.cam.BotStates[1].targetId == -2;
			int holder = p.cam.captureFlagInstance.followTarget;
			tookFlag |= holder >= 12 && p.cam.BotStates[holder - 12].targetId == -4;
		});
		Assert.True(wentForFlag);
		Assert.True(tookFlag);
		Assert.True(CamScript.heatScore + CamScript.chillScore > 0);
	}

	[Fact]
	public void EachDifficultySetsCourageAndSmartsWhichThenDriftAsTheCodeSets()
	{
		var p = Game.Start();
		// Slot 0 becomes a balanced bot (12), slot 1 stays the scaredy bot 13, slot 2 is made a
		// hasty bot (14).
		p.Type(Klassic + TwoBots + Add(2) + ToBot(2) + Harder(2));
		Assert.Equal(new[] { 1, 0, 2 }, new[] { 0, 1, 2 }.Select(b => p.cam.BotStates[b].botDifficulty));
		p.Type(Play);
		float[] courage = { 1, 0.2f, 4 }, smarts = { 0.7f, 0.5f, 1 };
		for (int b = 0; b < 3; b++)
		{
			Assert.Equal(courage[b], p.cam.BotStates[b].baseCourage);
			Assert.Equal(courage[b], p.cam.BotStates[b].courage);
			Assert.Equal(smarts[b], p.cam.BotStates[b].smarts);
		}
		Countdown(p);
		p.Advance(1);
		// Courage creeps towards 0.5..2 while driving: scaredy up, hasty down, balanced stays.
		Assert.Equal(1, p.cam.BotStates[0].courage);
		Assert.InRange(p.cam.BotStates[1].courage, 0.21f, 0.5f);
		Assert.InRange(p.cam.BotStates[2].courage, 2, 3.99f);
		// A hasty bot hit by another gains 2 courage and goes after the one who hit it.
		bool revenge = false;
		float last = p.cam.BotStates[2].courage;
		Frames(p, 10, () =>
		{
			BotState hasty = p.cam.BotStates[2];
			if (hasty.courage > last + 1) revenge |= Kar(14).lastAggressor != null && hasty.targetId == (int)Kar(14).lastAggressor.inputId;
			last = hasty.courage;
		});
		Assert.True(revenge);
	}

	// Showdown on a level of the stage tab with two idle keyboard players (slot 1's bot made the
	// second keyboard).
	static Player Stage(string level)
	{
		var p = Game.Start();
		p.Type(Showdown + level + Players + "click 455 258\nadvance 0.3\n" + Play);
		Assert.Equal(new[] { 0, 1 }, CamScript.targetIndices.Where(i => i >= 0));
		return p;
	}

	static float Angle(Vector3 v) { return Mathf.Atan2(v.x, v.z) * Mathf.Rad2Deg; }

	[Fact]
	public void TheTurntableTurnsFasterAfterTheCountdownAndCarriesTheKarsRound()
	{
		var p = Stage("click 722 490\nadvance 0.3\n");
		Transform floor = p.cam.thisLevel.GetComponent<DrillScript>().myChild.transform;
		KarScript k = Kar(0);
		p.Advance(1);
		Assert.Equal(0, CamScript.levelSpinVel.y);
		Assert.Equal(0, Mathf.DeltaAngle(0, floor.eulerAngles.y), 3);
		Countdown(p);
		float[] floorTurn = new float[3], karTurn = new float[3], headingTurn = new float[3];
		for (int s = 0; s < 3; s++)
		{
			float f0 = floor.eulerAngles.y, a0 = Angle(k.transform.position), h0 = k.transform.eulerAngles.y;
			p.Advance(1);
			floorTurn[s] = Mathf.DeltaAngle(f0, floor.eulerAngles.y);
			karTurn[s] = Mathf.DeltaAngle(a0, Angle(k.transform.position));
			headingTurn[s] = Mathf.DeltaAngle(h0, k.transform.eulerAngles.y);
			Assert.True(k.isGrounded);
			Assert.InRange(karTurn[s] - floorTurn[s], -0.5f, 0.5f);
			Assert.InRange(headingTurn[s] - floorTurn[s], -0.5f, 0.5f);
		}
		Assert.True(floorTurn[0] < -2 && floorTurn[1] < floorTurn[0] - 2 && floorTurn[2] < floorTurn[1] - 2);
	}

	[Fact]
	public void OvergrowthGrowsFromTheMiddleAndHeatsTheKarsInItUntilTheyExplode()
	{
		var p = Stage("click 1198 490\nadvance 0.3\n");
		KarScript k = Kar(0);
		float distance = new Vector2(k.transform.position.x, k.transform.position.z).magnitude;
		p.Advance(1);
		Assert.Equal(0, CamScript.overGrowthRadius);
		Countdown(p);
		int round = CamScript.roundNum;
		while (CamScript.overGrowthRadius * 340 < distance - 2)
		{
			Assert.True(k.heatFactor < 0);
			p.Advance(0.5f);
		}
		p.Advance(1);
		Assert.Equal(1, k.posColour.r);
		Assert.True(k.heatFactor > 0.2f);
		p.Advance(2.5f);
		Assert.False(k.gameObject.activeSelf);
		Assert.Equal(0, k.lives);
		p.Advance(3);
		Assert.Equal(round + 1, CamScript.roundNum);
	}

	[Fact]
	public void LineMarkingsDrawInTheirOwnQueue()
	{
		var p = Game.Start();
		p.Type(Klassic + "click 385 40\nadvance 0.3\nclick 541 344\nadvance 0.3\n" + Play);
		Transform lines = p.cam.thisLevel.transform.Cast<Transform>().Single(t => t.name == "lines");
		Assert.Equal(1991, lines.GetComponent<Renderer>().material.renderQueue);
	}

	[Fact]
	public void ThePrototypeKarSettlesOnItsRaycastWheelsAndDrivesAndTurnsWithTheArrowKeys()
	{
		var p = Game.Start(prototype: true);
		KarScriptBackup kar = p.prototype;
		GameObject go = kar.gameObject;
		p.Advance(1.5f);
		Assert.Equal(4, kar.numGroundContacts);
		Assert.InRange(go.transform.position.y, 1, 2);
		Assert.InRange(go.rigidbody.velocity.magnitude, 0, 0.5f);
		Assert.Equal(1, go.transform.up.y, 2);

		p.Type("hold up\nadvance 1.5");
		Assert.True(kar.wheelSpeed > 10);
		Assert.True(go.transform.position.z > -32);
		Assert.Equal(0, Mathf.DeltaAngle(0, go.transform.eulerAngles.y), 1);
		p.Type("hold left\nadvance 0.5");
		Assert.Equal(-0.05f, kar.spinSpeed);
		p.Type("release left\nrelease up");
		float heading = Mathf.DeltaAngle(0, go.transform.eulerAngles.y);
		Assert.InRange(heading, -60, -10);
		p.Type("hold right\nadvance 0.5");
		Assert.Equal(0.05f, kar.spinSpeed);
		Assert.True(Mathf.DeltaAngle(0, go.transform.eulerAngles.y) > heading + 5);
		p.Type("hold space\nadvance 0.1");
		Assert.Equal(0, kar.wheelSpeed);
		// Its two labels and no menus.
		Assert.Equal(new[] { "" + kar.friction, "" + kar.spinSpeed }, GUI.drawn.Select(d => d.text));
		string screen = p.Screen();
		Assert.Contains("label [5,5 100x20] \"" + kar.friction + "\"", screen);
		Assert.Contains("prototype " + go.transform.position, screen);

		// A wheel leaving the ground with a negative damping base and a fractional curve pushes
		// nothing.
		kar.minPressureFactor = -1;
		kar.dampingCurve = 0.5f;
		go.rigidbody.velocity = new Vector3(0, 3, 0);
		p.Advance(0.1f);
		Assert.False(float.IsNaN(go.rigidbody.velocity.y) || float.IsNaN(go.transform.position.y));
		Assert.Empty(Engine.errors);
	}
}
