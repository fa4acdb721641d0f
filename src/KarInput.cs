using UnityEngine;

// Reads one action (KarKey) of one player (PlayerKey).
// Keyboard1..Keyboard4 (0..3) are four key schemes on the one keyboard, G1..G8 (4..11) are
// joysticks 1..8, and 12..23 are bots, which read their row (id - 12) of botInputs.
public static class KarInput {
	// Bot rows 0..11; slots are the Inputs values (0..5), 11 slots are cleared each round.
	public static float[,] botInputs = new float[12, 11];
	// Set during the start countdown: driving keys read as released, Boost still reads, so a
	// boost can be charged before the start.
	public static bool blocked;
	// Gamepad button (0..19) for [kar index 4..11, (int)KarKey]; used for Up, Down, HandBrake,
	// Boost and Pause. Shown on the configure-gamepad screen and changed by SetKey.
	public static int[,] configuredKeys = DefaultKeys();

	// Stick travel that counts as a full press (GetKeyHard).
	const float HARD = 0.8f;
	// Stick travel around the centre that reads as 0.
	const float DEAD = 0.2f;

	// Keys for Up, Down, Left, Right, HandBrake, Boost: rows are Keyboard1..Keyboard4, and a fifth
	// row, the number pad, that Keyboard4 reads as well.
	static KeyCode[,] keys = {
		{ KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.RightControl, KeyCode.RightShift },
		{ KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D, KeyCode.E, KeyCode.Q },
		{ KeyCode.I, KeyCode.K, KeyCode.J, KeyCode.L, KeyCode.O, KeyCode.U },
		{ KeyCode.Home, KeyCode.End, KeyCode.Delete, KeyCode.PageDown, KeyCode.PageUp, KeyCode.Insert },
		{ KeyCode.Keypad8, KeyCode.Keypad5, KeyCode.Keypad4, KeyCode.Keypad6, KeyCode.Keypad9, KeyCode.Keypad7 }
	};

	static int[,] DefaultKeys() {
		int[,] k = new int[12, 11];
		for (int i = 4; i < 12; i++) {
			k[i, (int)KarKey.Up] = 0;
			k[i, (int)KarKey.Down] = 1;
			k[i, (int)KarKey.HandBrake] = 2;
			k[i, (int)KarKey.Boost] = 5;
			k[i, (int)KarKey.Pause] = 7;
		}
		return k;
	}

	// 1 while the key is pressed at all, else 0.
	public static int GetKey(PlayerKey player, KarKey key) {
		return GetKeyAdjusted(player, key) > 0 ? 1 : 0;
	}

	// 0..1: the stick's travel for stick directions and bot values for bots, 0 or 1 otherwise.
	public static float GetKeyAdjusted(PlayerKey player, KarKey key) {
		int id = (int)player;
		if (Blocked(key)) return 0;
		if (id >= 0 && id < 4) return KeyHeld(id, key) ? 1 : 0;
		if (id >= 4 && id < 12) {
			if (IsStick(key)) {
				float v = Stick(id, key);
				return v <= DEAD ? 0 : Mathf.Min((v - DEAD) / (1 - DEAD), 1);
			}
			return Input.GetButton(ButtonName(id, key)) ? 1 : 0;
		}
		return Mathf.Clamp(Bot(id, key), 0, 1);
	}

	// A full press: a key or button held, a stick pushed past HARD, a bot value of HARD or more.
	public static bool GetKeyHard(PlayerKey player, KarKey key) {
		int id = (int)player;
		if (Blocked(key)) return false;
		if (id >= 0 && id < 4) return KeyHeld(id, key);
		if (id >= 4 && id < 12) {
			if (IsStick(key)) return Stick(id, key) >= HARD;
			return Input.GetButton(ButtonName(id, key));
		}
		return Bot(id, key) >= HARD;
	}

	// True only on the frame a gamepad button is pressed (the pause button is its one caller).
	public static bool GetKeyDown(PlayerKey player, KarKey key) {
		int id = (int)player;
		return !Blocked(key) && id >= 4 && id < 12 && !IsStick(key) && Input.GetButtonDown(ButtonName(id, key));
	}

	// Binds a gamepad action to pad button 0..19. The callers always pass true.
	public static void SetKey(PlayerKey player, KarKey key, int button, bool isButton) {
		configuredKeys[(int)player, (int)key] = button;
	}

	static bool Blocked(KarKey key) {
		return blocked && (int)key <= (int)KarKey.HandBrake;
	}

	static bool KeyHeld(int id, KarKey key) {
		if ((int)key > (int)KarKey.Boost) return false;
		if (Input.GetKey(keys[id, (int)key])) return true;
		return id == 3 && Input.GetKey(keys[4, (int)key]);
	}

	static bool IsStick(KarKey key) {
		return key == KarKey.Left || key == KarKey.Right || (int)key >= (int)KarKey.CursorUp;
	}

	// How far the stick of gamepad kar id (joystick id - 3) points towards key, 0..1. CamScript
	// adds CursorUp to the cursor's GUI y, which grows down the screen, so CursorUp is the stick
	// pushed down (y < 0) and CursorDown the stick pushed up.
	static float Stick(int id, KarKey key) {
		float x = Input.GetAxis((id - 3) + "axisX");
		float y = Input.GetAxis((id - 3) + "axisY");
		switch (key) {
		case KarKey.Left: case KarKey.CursorLeft: return Mathf.Clamp(-x, 0, 1);
		case KarKey.Right: case KarKey.CursorRight: return Mathf.Clamp(x, 0, 1);
		case KarKey.CursorUp: return Mathf.Clamp(-y, 0, 1);
		case KarKey.CursorDown: return Mathf.Clamp(y, 0, 1);
		}
		return 0;
	}

	// The game names pad buttons "{button}button{joystick}", as in CamScript.holdPlus.
	static string ButtonName(int id, KarKey key) {
		return configuredKeys[id, (int)key] + "button" + (id - 3);
	}

	// Up..Boost read the bot's slots ACCEL, BRAKE, TURNLEFT, TURNRIGHT, GRIP, BOOSTCHARGE (0..5).
	static float Bot(int id, KarKey key) {
		if ((int)key > (int)KarKey.Boost) return 0;
		return botInputs[id - 12, (int)key];
	}
}
