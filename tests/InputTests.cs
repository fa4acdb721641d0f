// KarInput through the game: keyboard kars in a Klassic match, a gamepad's cursor, pause and
// configure-gamepad screen, and a bot kar.
using System.Globalization;
using UnityEngine;
using Xunit;

[Collection("game")]
public class InputTests
{
	// Title, "play", "klassic" and the players tab, which starts with keyboard 1 (kar 0) and a bot
	// (kar 13) in the second box.
	internal static Player PlayerSelect()
	{
		Player p = Game.Start();
		p.Type("advance 3\nclick 720 320\nadvance 1\nclick 945 320\nadvance 1\nclick 608 40\nadvance 1");
		return p;
	}

	// "play >", then the countdown, till KarInput lets the kars go.
	internal static void Play(Player p)
	{
		p.Type("click 1278 40");
		for (int f = 0; f < 600 && !KarInput.blocked; f++) p.Advance(0f);
		for (int f = 0; f < 600 && KarInput.blocked; f++) p.Advance(0f);
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
	}

	// A mouse click on the second box's bot icon hands that kar to the first free keyboard, WASD.
	internal static Player TwoKeyboards()
	{
		Player p = PlayerSelect();
		p.Type("click 455 258");
		Play(p);
		return p;
	}

	// Pushes gamepad 1's stick toward the middle of rect (screen y grows down, the stick's y up)
	// until its cursor is inside rect.
	static void Cursor(Player p, Rect rect)
	{
		for (int f = 0; f < 600 && !rect.Contains(p.cam.cursorPosition[0]); f++)
		{
			Vector2 d = (rect.center - p.cam.cursorPosition[0]).normalized;
			p.Type(string.Format(CultureInfo.InvariantCulture, "stick 1 {0} {1}", d.x, -d.y));
		}
		p.Type("stick 1 0 0");
		Assert.True(rect.Contains(p.cam.cursorPosition[0]));
	}

	// Gamepad 1 presses the bot icon of the second box and takes that kar, kar 4.
	static Player GamepadKar()
	{
		Player p = PlayerSelect();
		Cursor(p, new Rect(405, 216, 100, 84));
		p.Type("button 1 0");
		return p;
	}

	static float Forward(KarScript k) { return Vector3.Dot(k.rigidbody.velocity, k.transform.forward); }

	[Fact]
	public void KeyboardKarDrivesReversesSteersHandbrakesAndFiresAChargedBoost()
	{
		Player p = TwoKeyboards();
		KarScript kar = CamScript.kars[0];
		Vector3 start = kar.transform.position, heading = kar.transform.forward;
		p.Type("hold up\nadvance 1");
		Assert.True(Vector3.Dot(kar.transform.position - start, heading) > 10);
		Assert.True(Forward(kar) > 10);
		p.Type("hold right\nadvance 0.5\nrelease right\nrelease up");
		Assert.True(Vector3.Cross(heading, kar.transform.forward).y > 0.3f);  // turned right
		p.Type("hold right ctrl\nadvance 0.3");
		Assert.Equal(0, kar.wheelSpeed);
		Assert.True(kar.rigidbody.velocity.magnitude < 5);
		p.Type("release right ctrl\nhold down\nadvance 1\nrelease down");
		Assert.True(Forward(kar) < -5);
		p.Type("advance 1\nhold right shift\nadvance 1");
		Assert.True(kar.wheelHeat > 0.5f);
		Assert.True(Mathf.Abs(Forward(kar)) < 2);
		p.Type("release right shift");
		Assert.True(Forward(kar) > 25);
		Assert.Equal(40, kar.boostPower, 0);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void DuringTheCountdownDrivingReadsReleasedButBoostCharges()
	{
		Player p = PlayerSelect();
		p.Type("click 455 258\nclick 1278 40");
		for (int f = 0; f < 600 && !KarInput.blocked; f++) p.Advance(0f);
		KarScript kar = CamScript.kars[0];
		p.Type("advance 1\nhold up\nhold right\nhold right shift\nadvance 1");
		Assert.True(KarInput.blocked);
		Assert.True(kar.rigidbody.velocity.magnitude < 0.1f);
		Assert.Equal(0, kar.turnInput);
		Assert.True(kar.wheelHeat > 0.5f);
		p.Type("release up\nrelease right");
		for (int f = 0; f < 600 && KarInput.blocked; f++) p.Advance(0f);
		Assert.Equal(100, kar.boostPower);  // still held through the start
		p.Type("release right shift");
		Assert.True(Forward(kar) > 25);
		Assert.Equal(40, kar.boostPower, 0);
	}

	[Fact]
	public void KeyboardOneAlsoBoostsWithLeftShiftAndKeyboardFourAlsoDrivesWithTheNumberPad()
	{
		Player p = PlayerSelect();
		p.Type("click 455 258\nclick 300 325");  // the bot to WASD, then "<" to the home keys
		Assert.Equal(PlayerKey.Keyboard4, CamScript.kars[3].inputId);
		Play(p);
		KarScript kar = CamScript.kars[0], four = CamScript.kars[3];
		p.Type("hold left shift\nhold [8]\nhold [4]\nadvance 1\nrelease left shift");
		Assert.True(Forward(kar) > 25);
		Assert.True(Forward(four) > 10);
		Assert.True(four.turnInput < 0);
		p.Type("release [8]\nrelease [4]\nhold home\nhold page down\nadvance 0.5");
		Assert.True(four.driveInput > 0 && four.turnInput > 0);
	}

	[Fact]
	public void StickReadsNothingInsideItsDeadZoneAndInProportionPastIt()
	{
		Player p = GamepadKar();
		Vector2 parked = p.cam.cursorPosition[1];
		p.Type("stick 2 0.5 0\nadvance 0.5");  // short of a full push: pad 2's cursor stays parked
		Assert.False(p.cam.cursorActivated[1]);
		Assert.Equal(parked, p.cam.cursorPosition[1]);
		p.Type("stick 2 0 0");
		Play(p);
		KarScript kar = CamScript.kars[4];
		p.Type("stick 1 0.15 0\nadvance 0.1");
		Assert.Equal(0, kar.turnInput);
		p.Type("stick 1 0.6 0\nadvance 0.1");
		Assert.Equal(0.5f, kar.turnInput, 3);
	}

	[Fact]
	public void GamepadKarDrivesAndItsPauseButtonPausesAndResumesTheMatch()
	{
		Player p = GamepadKar();
		Play(p);
		KarScript kar = CamScript.kars[4];
		p.Type("buttondown 1 0\nstick 1 -1 0\nadvance 1");
		Assert.True(Forward(kar) > 10);
		Assert.True(kar.turnInput < 0);
		p.Type("buttonup 1 0\nstick 1 0 0\nbutton 1 7");
		Assert.Equal(MenuState.Paused, CamScript.mainMenu);
		Assert.Equal(0, Time.timeScale);
		Vector3 at = kar.transform.position;
		p.Type("advance 1");
		Assert.Equal(at, kar.transform.position);
		p.Type("button 1 7");
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void ConfigureGamepadBindsBoostToTheButtonPressedOverIt()
	{
		Player p = GamepadKar();
		Cursor(p, new Rect(247, 300, 226, 50));  // "configure gamepad" in the second box
		p.Type("button 1 0");
		Assert.True(p.cam.configuring[0]);
		Cursor(p, new Rect(247, 400, 226, 33));  // "boost: 5"
		p.Type("button 1 3");
		Assert.Equal(3, KarInput.configuredKeys[4, (int)KarKey.Boost]);
		Assert.Contains(GUI.drawn, d => d.text == "boost: 3");
		Play(p);
		KarScript kar = CamScript.kars[4];
		p.Type("buttondown 1 5\nadvance 0.5");
		Assert.Equal(0, kar.wheelHeat);
		p.Type("buttonup 1 5\nbuttondown 1 3\nadvance 0.5");
		Assert.True(kar.wheelHeat > 0.3f);
	}
}
