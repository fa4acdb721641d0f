using UnityEngine;

// Indices into CamScript.mutators.
public enum MutatorChoice {
	WeakSpot = 0,
	SlowMotion = 1,
	BattleBall = 2,
	CTF = 3
}
