using UnityEngine;

// Compared with the int CamScript.gameMode through (int) casts.
public enum GameMode {
	Showdown = 0,
	Classic = 1,
	KOTH = 2,
	Gamble = 3,
	CTF = 4
}
