using UnityEngine;

// The player-select names of BotState.botDifficulty; 2 is shown as "hasty bot".
public enum DifficultyState {
	Scaredy = 0,
	Balanced = 1
}
