using UnityEngine;

// Level indices. 5 is never offered.
public enum LevelChoice {
	Sandstorm = 0,
	CloverPatch = 1,
	Crossroads = 2,
	Hangar = 3,
	Karball = 4,
	Turntable = 6,
	Overgrowth = 7,
	Compression = 8,
	Boxindale = 9,
	Intercrossing = 10,
	Bottleneck = 11
}
