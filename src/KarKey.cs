using UnityEngine;

// The actions KarInput answers for. The numbers index KarInput.configuredKeys.
public enum KarKey {
	Up = 0,
	Down = 1,
	Left = 2,
	Right = 3,
	HandBrake = 4,
	Boost = 5,
	Pause = 6,
	CursorUp = 7,
	CursorDown = 8,
	CursorLeft = 9,
	CursorRight = 10
}
