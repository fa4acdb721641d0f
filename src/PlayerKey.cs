using UnityEngine;

// Who drives a kar. 0..3 are the keyboard schemes, 4..11 the gamepads (joysticks 1..8) and
// 12..23 the bots, which are only ever reached through casts such as (PlayerKey)(i + 12).
public enum PlayerKey {
	Keyboard1 = 0,
	Keyboard2 = 1,
	Keyboard3 = 2,
	Keyboard4 = 3,
	G1 = 4,
	G2 = 5,
	G3 = 6,
	G4 = 7,
	G5 = 8,
	G6 = 9,
	G7 = 10,
	G8 = 11
}
