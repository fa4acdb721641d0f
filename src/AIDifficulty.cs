using UnityEngine;

// The values of BotState.botDifficulty.
public enum AIDifficulty {
	EASY = 0,
	MEDIUM = 1,
	HARD = 2
}
