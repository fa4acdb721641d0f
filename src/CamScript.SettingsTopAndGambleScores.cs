/*
 * Draws the menu chrome for the kar game's IMGUI screens: a custom toggle widget, the settings
 * panel and the top tab bar whose play button builds the level and starts a round. It also runs
 * the Gamble coroutines. giveRandomAnte picks a target slot by cycling through eligible slots, and
 * giveGambleTargetScores moves that target's score one point at a time before starting the next
 * ante or bet. These share the class's gamble arrays, gambleTarget/gambleBetter indices and the
 * i/j/k loop fields.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

public partial class CamScript : MonoBehaviour {
	/// <summary>
	/// Returns the toggled state only on the frame isHovered reports a press (y &gt; 0), counting
	/// the press in buttonPressNum. Otherwise it returns isOn unchanged and picks the texture and
	/// label style from the hover and on state.
	/// </summary>
	public virtual bool GUIToggle (Rect rect, bool isOn, GUIContent content)
	{
		Vector3 hovering = isHovered(rect);
		if (hovering.x > 0) {
			// Only sets the tooltip if it is still empty, so a tooltip set earlier in the same
			// frame is kept.
			if (GUI.tooltip.Length == 0) {
				GUI.tooltip = content.tooltip;
			}
			if (hovering.y > 0) {
				GUI.DrawTexture(rect, buttonOn);
				GUI.Label(rect, content, mainSkin.customStyles[16]);
				buttonPressNum++;
				return !isOn;
			}
			if (isOn) {
				GUI.DrawTexture(rect, buttonOnHover);
				GUI.Label(rect, content, mainSkin.customStyles[16]);
			}
			else {
				GUI.DrawTexture(rect, buttonOver);
				GUI.Label(rect, content, mainSkin.customStyles[15]);
			}
		}
		else if (isOn) {
			GUI.DrawTexture(rect, buttonOn);
			GUI.Label(rect, content, mainSkin.customStyles[16]);
		}
		else {
			GUI.DrawTexture(rect, buttonOff);
			GUI.Label(rect, content, mainSkin.customStyles[15]);
		}
		return isOn;
	}
	
	/// <summary>
	/// Shorthand for drawing the panel with its "SETTINGS" title.
	/// </summary>
	public virtual void drawSettings ()
	{
		drawSettings(true);
	}
	
	public virtual void drawSettings (bool showTitle)
	{
		// A fully transparent GUI colour skips drawing, so no widget in the panel can be clicked
		// while it is invisible.
		if (GUI.color.a == 0) {
			return;
		}
		if (showTitle) {
			GUI.Box(new Rect(0f, 0f, 450f, 750f), "SETTINGS");
		}
		else {
			GUI.Box(new Rect(0f, 0f, 450f, 750f), string.Empty);
		}
		// Becomes 80 when the fullscreen row exists, pushing every row below it down by one
		// 80-pixel row.
		int wSize = 0;
		antiAliasing = GUIToggle(new Rect(25f, 80f, 400f, 80f), antiAliasing, new GUIContent("anti aliasing", "Toggle anti aliasing, which makes edges in the game look less pixelated, at the cost of some performance."));
		if (!Application.isWebPlayer) {
			isFullScreen = GUIToggle(new Rect(25f, 160f, 400f, 80f), isFullScreen, new GUIContent("fullscreen", "Toggle fullscreen mode - play full screen, or play windowed. It's totally up to you! Wow, huh?"));
			wSize = 80;
		}
		if (GUIButton(new Rect(25f, 320 + wSize, 200f, 80f), new GUIContent("volume:", "Adjust volume, or click here to toggle it on/off."))) {
			// Clicking the label mutes unless volume is exactly zero, in which case it jumps to
			// full volume; the slider drawn next then shows the new value.
			if (AudioListener.volume == 0) {
				AudioListener.volume = 1f;
			}
			else {
				AudioListener.volume = 0f;
			}
		}
		AudioListener.volume = GUI.HorizontalSlider(new Rect(225f, 320 + wSize, 175f, 80f), AudioListener.volume, 0f, 1f);
		musicOn = GUIToggle(new Rect(25f, 400 + wSize, 400f, 80f), musicOn, new GUIContent("music", "Toggle music on or off. I won't be offended. Really."));
		if (GUIButton(new Rect(25f, 160 + wSize, 200f, 80f), new GUIContent("boost meter:", "How visible is each kar's boost meter? All the way right to make it bright, all the way left to make it... uh... <b>le</b>ss? C<b>left</b>? Ber<b>eft</b> of opacity?"))) {
			// Same on/off shortcut as volume: exactly 0 becomes 1, any other value becomes 0.
			if (boostOpaq == 0) {
				boostOpaq = 1f;
			}
			else {
				boostOpaq = 0f;
			}
		}
		boostOpaq = GUI.HorizontalSlider(new Rect(225f, 160 + wSize, 175f, 80f), boostOpaq, 0f, 1f);
	}
	
	/// <summary>
	/// Must be run as a coroutine. It swaps in a scaled GUI matrix and puts swapMat back on every
	/// exit path, including before its first yield.
	/// </summary>
	public virtual System.Collections.IEnumerator drawTop (int currentTab)
	{
		swapMat = GUI.matrix;
		GUI.matrix = Matrix4x4.TRS(new Vector3(offsetVec.x, 0f, offsetVec.z), Quaternion.identity, scale);
		GUI.DrawTexture(new Rect(0f, 0f, 1440f, 125f), topTex);
		// Demo builds have no stage tab, so their tabs are 268 wide; full builds use 223-wide
		// tabs.
		if (isDemo ? GUIButton(new Rect(50f, 0f, 268f, 80f), new GUIContent("< back", "Change game mode, find out more about KarBOOM, change settings, or just enjoy that lovely title screen.")) : GUIButton(new Rect(50f, 0f, 224f, 80f), new GUIContent("< back", "Change game mode, change settings, or just enjoy that lovely title screen."))) {
			CamScript.mainMenu = MenuState.MainMenu;
		}
		if (!isDemo) {
			// The tab matching currentTab (0 stage, 2 players, 1 rules, 3 mutators) is drawn as a
			// plain label so it cannot be clicked again.
			if (currentTab == 0) {
				GUI.Label(new Rect(274f, 0f, 223f, 80f), "stage", mainSkin.customStyles[19]);
			}
			else if (GUIButton(new Rect(274f, 0f, 223f, 80f), new GUIContent("stage", "Where do you want to play?"))) {
				CamScript.mainMenu = MenuState.LevelSelect;
			}
		}
		if (currentTab == 2) {
			if (isDemo) {
				GUI.Label(new Rect(318f, 0f, 268f, 80f), "players", mainSkin.customStyles[19]);
			}
			else {
				GUI.Label(new Rect(497f, 0f, 223f, 80f), "players", mainSkin.customStyles[19]);
			}
		}
		else if (isDemo ? GUIButton(new Rect(318f, 0f, 268f, 80f), new GUIContent("players", "Change your kars, colour, style, weight, who's playing and who's not, all here.")) : GUIButton(new Rect(497f, 0f, 223f, 80f), new GUIContent("players", "Change your kars, colour, style, weight, who's playing and who's not, all here."))) {
			CamScript.mainMenu = MenuState.PlayerSelect;
		}
		if (currentTab == 1) {
			if (isDemo) {
				GUI.Label(new Rect(586f, 0f, 268f, 80f), "rules", mainSkin.customStyles[19]);
			}
			else {
				GUI.Label(new Rect(720f, 0f, 223f, 80f), "rules", mainSkin.customStyles[19]);
			}
		}
		else if (isDemo ? GUIButton(new Rect(586f, 0f, 268f, 80f), new GUIContent("rules", "How is the winner decided? Change the finer details here!")) : GUIButton(new Rect(720f, 0f, 223f, 80f), new GUIContent("rules", "How is the winner decided? Change the finer details here!"))) {
			CamScript.mainMenu = MenuState.Rules;
		}
		if (currentTab == 3) {
			if (isDemo) {
				GUI.Label(new Rect(854f, 0f, 268f, 80f), "mutators", mainSkin.customStyles[19]);
			}
			else {
				GUI.Label(new Rect(943f, 0f, 223f, 80f), "mutators", mainSkin.customStyles[19]);
			}
		}
		else if (isDemo ? GUIButton(new Rect(854f, 0f, 268f, 80f), new GUIContent("mutators", "Weird ways you can change the game.")) : GUIButton(new Rect(943f, 0f, 223f, 80f), new GUIContent("mutators", "Weird ways you can change the game."))) {
			CamScript.mainMenu = MenuState.MutatorSelect;
		}
		// In Gamble, k counts occupied slots and j counts those whose index is below 12; both must
		// reach 2 to play.
		if (gameMode == (int)GameMode.Gamble) {
			j = 0;
			k = 0;
			l = 0;
			for (i = 0; i < 12; i++) {
				if (targetIndices[i] >= 0) {
					k++;
					if (targetIndices[i] < 12) {
						j++;
					}
				}
			}
		}
		else {
			// Outside Gamble, j is forced to 12 so only the occupied-slot count k can block play.
			j = 12;
			l = 12;
			k = 0;
			for (i = 0; i < 12; i++) {
				if (targetIndices[i] >= 0) {
					k++;
				}
			}
		}
		if (isDemo ? GUIButton(new Rect(1122f, 0f, 268f, 80f), new GUIContent("play >", teamsPlaying && gameMode == (int)GameMode.Gamble ? "Gamble can't be played in teams - change your kar's colour to change teams." : (j >= 2 ? (k >= 2 ? "PLAY Kar<b>BOOM</b> <i>NOW</i>!" : "Two or more players required to play.") : "Two or more human players required for Gamble."))) : GUIButton(new Rect(1166f, 0f, 224f, 80f), new GUIContent("play >", teamsPlaying && gameMode == (int)GameMode.Gamble ? "Gamble can't be played in teams - change your kar's colour to change teams." : (j >= 2 ? (k >= 2 ? "PLAY Kar<b>BOOM</b> <i>NOW</i>!" : "Two or more players required to play.") : "Two or more human players required for Gamble.")))) {
			// Mirrors the tooltip's conditions. For example, one occupied slot gives k = 1 and the
			// click does nothing.
			if ((teamsPlaying && gameMode == (int)GameMode.Gamble) || k < 2 || j < 2) {
				GUI.matrix = swapMat;
				yield break;
			}
			CamScript.mainMenu = MenuState.Loading;
			GUI.matrix = swapMat;
			// Lets two frames pass with the menu in the Loading state before scores are reset and
			// the level is built.
			yield return null;
			yield return null;
			CamScript.heatRoundsWon = 0;
			CamScript.chillRoundsWon = 0;
			CamScript.heatScore = CamScript.chillScore = 0;
			// Resets all 24 kars, not just the 12 selection slots.
			for (i = 0; i < 24; i++) {
				kars[i].roundsWon = 0;
				kars[i].score = 0;
			}
			// Destroys the previous level instance so only one is ever loaded.
			if (thisLevel != null) {
				Destroy(thisLevel);
			}
			thisLevel = (GameObject)Instantiate(levels[currentLevelIndex], Vector3.zero, Quaternion.identity);
			if (currentLevelIndex == (int)LevelChoice.Sandstorm) {
				levelRenderer[currentLevelIndex] = thisLevel.renderer;
			}
			yield return null;
			Time.timeScale = 1f;
			// Mode is chosen before initialiseKars runs; Gamble starts the ante coroutine instead
			// of the rumble sound.
			if (gameMode == (int)GameMode.Gamble) {
				CamScript.mainMenu = MenuState.Gambling;
				StartCoroutine(giveRandomAnte());
			}
			else {
				CamScript.mainMenu = MenuState.Playing;
				rumbleSource.Play();
			}
			initialiseKars();
			yield break;
		}
		GUI.matrix = swapMat;
	}
	
	/// <summary>
	/// Applies targetValue to the target kar's score one point per step. It then either restarts
	/// the ante, stops if the round is over, or hands the bet to the next slot.
	/// </summary>
	public virtual System.Collections.IEnumerator giveGambleTargetScores ()
	{
		if (targetValue < 0) {
			gambleWon = false;
		}
		else {
			gambleWon = true;
		}
		gambleTimes[gambleTarget] = targetValue;
		gambleBetter = gambleTarget;
		gambleMenuOffsetFactor = 1f;
		gambleMenuOffsetVel = 8f;
		yield return new WaitForSeconds(1f);
		// Spreads the count over about one second. For example, targetValue 4 waits 0.25 s per
		// step, four times.
		float waitTime = Mathf.Abs(1f / targetValue);
		while (targetValue > 0) {
			yield return new WaitForSeconds(waitTime);
			targetValue--;
			gambleTimes[gambleTarget] = targetValue;
			gambleValues[gambleTarget] = gambleTimes[gambleTarget];
			kars[targetIndices[gambleTarget]].score = kars[targetIndices[gambleTarget]].score + 1;
			karScoreStrings[targetIndices[gambleTarget]] = kars[targetIndices[gambleTarget]].score.ToString();
		}
		// A negative target counts up toward zero, taking one point off the score per step.
		while (targetValue < 0) {
			yield return new WaitForSeconds(waitTime);
			targetValue++;
			gambleTimes[gambleTarget] = targetValue;
			gambleValues[gambleTarget] = gambleTimes[gambleTarget];
			kars[targetIndices[gambleTarget]].score = kars[targetIndices[gambleTarget]].score - 1;
			karScoreStrings[targetIndices[gambleTarget]] = kars[targetIndices[gambleTarget]].score.ToString();
		}
		yield return new WaitForSeconds(0.5f);
		// A kar at or below gambleLossValue triggers a fresh random ante rather than passing the
		// bet on.
		if (kars[targetIndices[gambleTarget]].score <= gambleLossValue) {
			StartCoroutine(giveRandomAnte());
			gambleResults = false;
			yield break;
		}
		else if (roundOver) {
			gambleResults = false;
			yield break;
		}
		gambleMenuOffsetVel = -8f;
		gambleResults = false;
		// Wraps from slot 11 back to 0.
		gambleBetter = gambleBetter != 11 ? gambleBetter + 1 : 0;
		targetValue = gambleAnte;
		// The target slot starts at the ante and every other slot at ante + 1.
		for (i = 0; i < 12; i++) {
			gambleTimes[i] = gambleValues[i] = i != gambleTarget ? gambleAnte + 1 : gambleAnte;
		}
		// Builds text such as "12 (+3)" from the target's score and the new target value.
		gambleTargetString = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(kars[targetIndices[gambleTarget]].score.ToString(), " (+"), targetValue.ToString()), ")");
	}
	
	/// <summary>
	/// Animates a roulette-style highlight over eligible slots, then fixes gambleTarget where it
	/// stops and resets the bet values.
	/// </summary>
	public virtual System.Collections.IEnumerator giveRandomAnte ()
	{
		gambleTarget = -1;
		gambleBetter = 7;
		gambleResults = true;
		givingAnte = true;
		gambleMenuOffsetFactor = 1f;
		gambleMenuOffsetVel = 8f;
		int numPlayers = 0;
		targetValue = 0;
		for (i = 0; i < 12; i++) {
			gambleTimes[i] = gambleValues[i] = gambleAnte;
			gamblePassed[i] = false;
			// Eligible means an index from 0 to 11 whose kar's score is above gambleLossValue.
			if (targetIndices[i] >= 0 && targetIndices[i] < 12 && kars[targetIndices[i]].score > gambleLossValue) {
				numPlayers++;
			}
		}
		// Random.Range with ints excludes the maximum, so the multiplier is 2 or 3 plus 0 to n-1
		// extra. For example, 3 eligible slots give 6 to 11 steps.
		numPlayers = UnityEngine.Random.Range(2, 4) * numPlayers + UnityEngine.Random.Range(0, numPlayers);
		while (numPlayers > 0) {
			j = 0;
			gambleBetter = gambleBetter < 11 ? gambleBetter + 1 : 0;
			// Skips ineligible slots but gives up after 12 tries, so the loop cannot spin forever
			// when no slot qualifies.
			while ((((targetIndices[gambleBetter] < 0 || kars[targetIndices[gambleBetter]].score <= gambleLossValue) || gambleBetter == gambleTarget) || gamblePassed[gambleBetter] || targetIndices[gambleBetter] >= 12) && j < 12) {
				gambleBetter = gambleBetter < 11 ? gambleBetter + 1 : 0;
				j++;
				gambleValues[gambleBetter] = gambleTimes[gambleBetter];
			}
			// The wait is 1/remaining steps, so the highlight slows down. For example, six steps
			// wait 1/6, 1/5 and so on, up to 1 second.
			yield return new WaitForSeconds(1f / numPlayers);
			// Leaving the Gambling menu or ending the round aborts the ante and clears both flags.
			if (roundOver || mainMenu != MenuState.Gambling) {
				givingAnte = false;
				gambleResults = false;
				yield break;
			}
			numPlayers--;
		}
		gambleTarget = gambleBetter;
		targetValue = gambleAnte;
		for (i = 0; i < 12; i++) {
			gambleTimes[i] = gambleValues[i] = i != gambleTarget ? gambleAnte + 1 : gambleAnte;
		}
		gambleTargetString = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(kars[targetIndices[gambleTarget]].score.ToString(), " (+"), targetValue.ToString()), ")");
		yield return new WaitForSeconds(1f);
		if (roundOver || mainMenu != MenuState.Gambling) {
			givingAnte = false;
			gambleResults = false;
			yield break;
		}
		// After the one-second pause, betting starts with the slot after the target.
		gambleBetter = gambleBetter != 11 ? gambleBetter + 1 : 0;
		gambleResults = false;
		givingAnte = false;
		gambleMenuOffsetVel = -8f;
	}
}
