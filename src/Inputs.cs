using UnityEngine;

// The bot input slots of KarInput.botInputs. Up..Boost of a bot read slots 0..5.
public enum Inputs {
	ACCEL = 0,
	BRAKE = 1,
	TURNLEFT = 2,
	TURNRIGHT = 3,
	GRIP = 4,
	BOOSTCHARGE = 5
}
