using UnityEngine;

// Compared with the int CamScript.victory; the rules menu steps it with victory++.
public enum VictoryType {
	Time = 0,
	Lives = 1,
	Points = 2,
	None = 3
}
