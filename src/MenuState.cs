/*
 * The menu and play states that CamScript.mainMenu holds; BallScript acts only in Playing or
 * Paused.
 */
using UnityEngine;

public enum MenuState {
	MainMenu,
	GameSelect,
	Settings,
	HowTo,
	About,
	LevelSelect,
	PlayerSelect,
	Rules,
	MutatorSelect,
	Loading,
	Playing,
	Paused,
	Gambling,
	Victory
}
