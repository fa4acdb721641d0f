/*
 * Runs the per-frame game and menu loop, plus the coroutine that closes out a finished round.
 * Update measures unscaled frame time and reads gamepad buttons, then moves the eight menu
 * cursors. It also eases Time.timeScale, toggles pause and animates score jiggles and decaying
 * highlights. It fits a 1440x1080 reference layout to the screen, lays out karts on player select,
 * detects the end of a gamble round, saves changed settings to PlayerPrefs and runs an overtime
 * tie-break countdown. Ending a round sets roundOver and starts postGameToResults. That coroutine
 * credits the round, ranks leader and runner-up and waits in real seconds, because timeScale may
 * have fallen to zero. It then switches to Victory, Gambling or Playing. Update and the coroutine
 * share the loop fields i and j.
 */
using UnityEngine;
using System.Collections;

public partial class CamScript : MonoBehaviour 
{
    void Update () 
    {
	// Time.realtimeSinceStartup ignores timeScale, so cursor movement still works while the game
	// is paused at timeScale 0.
	realDeltaTime = Time.realtimeSinceStartup - lastRealTime;
	lastRealTime = Time.realtimeSinceStartup;

	mouseLeftUsed = Input.GetMouseButtonDown(0);
	// Each "NbuttonAny" axis is a cheap per-button filter read once per frame; the per-pad lookup
	// further down runs only for buttons flagged here.
	anyButtonUsed[0] = Input.GetButtonDown("0buttonAny");
	anyButtonUsed[1] = Input.GetButtonDown("1buttonAny");
	anyButtonUsed[2] = Input.GetButtonDown("2buttonAny");
	anyButtonUsed[3] = Input.GetButtonDown("3buttonAny");
	anyButtonUsed[4] = Input.GetButtonDown("4buttonAny");
	anyButtonUsed[5] = Input.GetButtonDown("5buttonAny");
	anyButtonUsed[6] = Input.GetButtonDown("6buttonAny");
	anyButtonUsed[7] = Input.GetButtonDown("7buttonAny");
	anyButtonUsed[8] = Input.GetButtonDown("8buttonAny");
	anyButtonUsed[9] = Input.GetButtonDown("9buttonAny");
	anyButtonUsed[10] = Input.GetButtonDown("10buttonAny");
	anyButtonUsed[11] = Input.GetButtonDown("11buttonAny");
	anyButtonUsed[12] = Input.GetButtonDown("12buttonAny");
	anyButtonUsed[13] = Input.GetButtonDown("13buttonAny");
	anyButtonUsed[14] = Input.GetButtonDown("14buttonAny");
	anyButtonUsed[15] = Input.GetButtonDown("15buttonAny");
	anyButtonUsed[16] = Input.GetButtonDown("16buttonAny");
	anyButtonUsed[17] = Input.GetButtonDown("17buttonAny");
	anyButtonUsed[18] = Input.GetButtonDown("18buttonAny");
	anyButtonUsed[19] = Input.GetButtonDown("19buttonAny");

	if (mainMenu != MenuState.Playing && mainMenu != MenuState.Loading) {
	    // Menu players 0 to 7 map to PlayerKey values 4 to 11.
	    for (i = 0; i < 8; i++) {
		// A hard press in any direction switches that player's cursor on, and nothing in this
		// method switches it off again.
		if (	KarInput.GetKeyHard((PlayerKey)(4+i), KarKey.CursorUp) ||
			KarInput.GetKeyHard((PlayerKey)(4+i), KarKey.CursorDown) ||
			KarInput.GetKeyHard((PlayerKey)(4+i), KarKey.CursorLeft) ||
			KarInput.GetKeyHard((PlayerKey)(4+i), KarKey.CursorRight))
		    cursorActivated[i] = true;


		if (cursorActivated[i]) {
		    // Example: full right, cursorHovering 1, realDeltaTime 0.016 gives 600 * 0.016 = 9.6
		    // pixels this frame. cursorHovering is set back to 1 at the end of the loop body, so a
		    // lower value only slows the cursor if it is set between Update calls.
		    cursorPosition[i].x += (KarInput.GetKeyAdjusted((PlayerKey)(4+i), KarKey.CursorRight) - KarInput.GetKeyAdjusted((PlayerKey)(4+i), KarKey.CursorLeft)) * 600 * cursorHovering[i] * realDeltaTime;
		    cursorPosition[i].y += (KarInput.GetKeyAdjusted((PlayerKey)(4+i), KarKey.CursorUp) - KarInput.GetKeyAdjusted((PlayerKey)(4+i), KarKey.CursorDown)) * 600 * cursorHovering[i] * realDeltaTime;

		    anyGamepad[i] = false;
		    for (j = 0; j < 20; j++)
			if (anyButtonUsed[j] && Input.GetButtonDown(string.Empty + j + "button" + (i+1))) {
			    anyGamepad[i] = true;
			    everyGamepadButton[i, j] = true;
			} else
			    everyGamepadButton[i, j] = false;
		} else {
		    // Idle cursors park in a row along the bottom, 64 pixels apart. On a 1920-wide screen,
		    // player 0 sits at x 736 and player 7 at x 1184.
		    cursorPosition[i].x = Screen.width * 0.5f - 224 + i * 64;
		    cursorPosition[i].y = Screen.height - 32;
		} 
		cursorPosition[i].x = Mathf.Clamp(cursorPosition[i].x, 12, Screen.width - 16);
		cursorPosition[i].y = Mathf.Clamp(cursorPosition[i].y, 12, Screen.height - 32);
		cursorHovering[i] = 1;
	    }
	    // Entering any menu other than Paused or Gambling clears the round-over flag.
	    if (mainMenu != MenuState.Paused && mainMenu != MenuState.Gambling)
		roundOver = false;
	}

	// After a goal or round end, the time cap falls by 2 per scaled second down to 0.
	// Time.deltaTime is itself scaled, so the slowdown eases off as time slows.
	if (roundOver || celebratingGoal) maxTimeScale = Mathf.Max(maxTimeScale - Time.deltaTime * 2, 0.0f); else maxTimeScale = 1;
	// Skipping timeScale 0 keeps a pause frozen. Otherwise time recovers by 1 per scaled second
	// but never exceeds the falling cap.
	if (Time.timeScale > 0) Time.timeScale = Mathf.Min(Time.timeScale + Time.deltaTime, maxTimeScale);
	if (!isDemo && Input.GetKey(KeyCode.Backspace)) Time.timeScale = Mathf.Min(Time.timeScale, 0.2f);
	// Sound pitches follow timeScale so effects slow down with the game.
	boomSource.pitch = boomPitch * Time.timeScale;
	boostSource.pitch = boostPitch * Time.timeScale;
	rumbleSource.pitch = rumblePitch * Time.timeScale;
	outroSource.pitch = Time.timeScale;


	if (Input.GetKeyDown(KeyCode.Escape) || KarInput.GetKeyDown(PlayerKey.G1, KarKey.Pause) || KarInput.GetKeyDown(PlayerKey.G2, KarKey.Pause) || KarInput.GetKeyDown(PlayerKey.G3, KarKey.Pause) || KarInput.GetKeyDown(PlayerKey.G4, KarKey.Pause) || KarInput.GetKeyDown(PlayerKey.G5, KarKey.Pause) || KarInput.GetKeyDown(PlayerKey.G6, KarKey.Pause) || KarInput.GetKeyDown(PlayerKey.G7, KarKey.Pause) || KarInput.GetKeyDown(PlayerKey.G8, KarKey.Pause)) {
	    // Pausing is refused during round end or goal celebration, since those phases drive
	    // timeScale themselves.
	    if (mainMenu == MenuState.Playing && !roundOver && !celebratingGoal) {
		Time.timeScale = 0;
		mainMenu = MenuState.Paused;
		rumbleSource.Pause();
	    } else if (mainMenu == MenuState.Paused) {
		// While the settings page is open in the pause menu, the pause key first backs out of
		// settings, and only a second press resumes play.
		if (pausedSettings) {
		    pausedSettings = false;
		} else {
		    Time.timeScale = 1;
		    mainMenu = MenuState.Playing;
		    rumbleSource.Play();
		}
	    }
	}

	if (mainMenu == MenuState.PlayerSelect) {
	    transform.position = new Vector3(0, 100, 80);
	    for (i = 0; i < kars.Length; i++)
		if (kars[i].showScore)
		    kars[i].gameObject.SetActive(true);
	}


	for (i = 0; i < kars.Length; i++) {
	    // Time.time is scaled, so these jiggles freeze while paused. A good event bounces upward
	    // for 1 second: 0.1 s after it, |sin(1.6)| * 0.9 * -20 is about -18 pixels. A bad event
	    // shakes sideways for 0.4 seconds with up to 32 pixels of swing.
	    scoreOffsetY[i] = Mathf.Abs(Mathf.Sin((Time.time - goodTime[i]) * 16)) * Mathf.Max(goodTime[i] + 1 - Time.time, 0) * -20;
	    scoreOffsetX[i] = Mathf.Sin(((Time.time - badTime[i])) * 40) * Mathf.Max(badTime[i] + 0.4f - Time.time, 0) * 80;
	    // Moves the highlight toward zero by 4 per second from either sign, snapping to 0 when one
	    // step would overshoot. Example: 1.0 at deltaTime 0.02 becomes 0.92.
	    karLightUp[i] = Mathf.Abs(karLightUp[i]) <= Time.deltaTime * 4 ? 0 : karLightUp[i] - Mathf.Sign(karLightUp[i]) * Time.deltaTime * 4;
	}

	for (i = 0; i < scoreLightUp.Length; i++) {
	    scoreLightUp[i] = Mathf.Abs(scoreLightUp[i]) <= Time.deltaTime * 4 ? 0 : scoreLightUp[i] - Mathf.Sign(scoreLightUp[i]) * Time.deltaTime * 4;
	}

	heatLightUp = Mathf.Abs(heatLightUp) <= Time.deltaTime * 4 ? 0 : heatLightUp - Mathf.Sign(heatLightUp) * Time.deltaTime * 4;
	chillLightUp = Mathf.Abs(chillLightUp) <= Time.deltaTime * 4 ? 0 : chillLightUp - Mathf.Sign(chillLightUp) * Time.deltaTime * 4;

	scoreOffsetChillY = Mathf.Abs(Mathf.Sin((Time.time - chillGoodTime) * 16)) * Mathf.Max(chillGoodTime + 1 - Time.time, 0) * -20;
	scoreOffsetChillX = Mathf.Sin(((Time.time - chillBadTime)) * 40) * Mathf.Max(chillBadTime + 0.4f - Time.time, 0) * 80;
	scoreOffsetHeatY = Mathf.Abs(Mathf.Sin((Time.time - heatGoodTime) * 16)) * Mathf.Max(heatGoodTime + 1 - Time.time, 0) * -20;
	scoreOffsetHeatX = Mathf.Sin(((Time.time - heatBadTime)) * 40) * Mathf.Max(heatBadTime + 0.4f - Time.time, 0) * 80;

	    // camVel is in camera space and is applied only in play or pause.
	    if (mainMenu == MenuState.Playing || mainMenu == MenuState.Paused) transform.position += transform.TransformDirection(camVel) * Time.deltaTime * 20;
	camShake = Mathf.Max(camShake - Time.deltaTime * 20, 0);

		// the menu sliding thing
	mainMenuOffset = Mathf.Clamp(mainMenuOffset + mainMenuOffsetVel * Time.deltaTime, 0, 1);
	gambleMenuOffsetFactor = Mathf.Clamp(gambleMenuOffsetFactor + gambleMenuOffsetVel * Time.deltaTime, 0, 1);
	Vector3 targetOffset = new Vector3();
	// Compares the screen aspect with 4:3. On 1920x1080 (1.78 >= 1.33), scale is 1080/1080 = 1 and
	// the layout is centred with 240-pixel side bars. Narrower screens scale by width and centre
	// vertically.
	if ((Screen.width + 0.0f)/Screen.height >= 1440.0f/1080)
	{
	    scale.y = Screen.height/1080.0f;
	    scale.x = scale.y;
	    targetOffset.y = 0;
	    targetOffset.x = (Screen.width - 1440 * scale.x) * 0.5f;
	}
	else
	{
	    scale.x = Screen.width/1440.0f;
	    scale.y = scale.x;
	    targetOffset.x = 0;
	    targetOffset.y = (Screen.height - 1080 * scale.y) * 0.5f;
	}
	if (mainMenu == MenuState.PlayerSelect)
	{
	    // Scores are hidden first, then re-shown only for occupied slots; a negative targetIndices
	    // entry means an empty slot.
	    for (i = 0; i < kars.Length; i++)
		kars[i].showScore = false;
	    for (i = 0; i < 12; i++)
		if (targetIndices[i] >= 0) {
		    kars[targetIndices[i]].gameObject.SetActive(true);
		    // Slots 0 to 5 form the upper row at reference y 865 and slots 6 to 11 the lower row
		    // at y 470. Column i % 6 is centred at (column + 0.5) / 6 of the 1440 width, at depth
		    // 350 from the camera.
		    kars[targetIndices[i]].transform.position = camera.ScreenToWorldPoint(new Vector3(targetOffset.x + 1440 * scale.x * (i % 6 + 0.5f) / 6, targetOffset.y + (i <= 5 ? 865 : 470) * scale.y, 350));
		    kars[targetIndices[i]].showScore = true;
		}
	}

	// A kart reaching gambleWinValue wins at once. Otherwise karts with index below 12 still above
	// gambleLossValue are counted, and j keeps the slot of the last one. Setting roundOver stops
	// this block from firing again next frame.
	if (mainMenu == MenuState.Gambling && !roundOver) {
	    l = 0;
	    for (k = 0; k < 12; k++)
		if (targetIndices[k] >= 0) {
		    if (kars[targetIndices[k]].score >= gambleWinValue) {
			winnerId = targetIndices[k];
			roundOver = true;
			StartCoroutine(postGameToResults());
			break;
		    }
		    if (targetIndices[k] < 12 && kars[targetIndices[k]].score > gambleLossValue) {
			l++;
			j = k;
		    }
		}

	    // Exactly one survivor left wins the round.
	    if (l == 1 && !roundOver) {
		winnerId = targetIndices[j];
		roundOver = true;
		StartCoroutine(postGameToResults());
	    }
	}

	// Each setting is applied and saved only when it differs from its last known value, so
	// PlayerPrefs is not written every frame.
	if (antiAliasing) {
	    if (QualitySettings.antiAliasing != 4) {
		QualitySettings.antiAliasing = 4;
		PlayerPrefs.SetInt("AA", 4);
	    }
	} else 	if (QualitySettings.antiAliasing != 0) {
		QualitySettings.antiAliasing = 0;
		PlayerPrefs.SetInt("AA", 0);
	    }

	if (lastFullScreen != isFullScreen) {
	    lastFullScreen = isFullScreen;
	    if (isFullScreen) {
		Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
		PlayerPrefs.SetInt("Fullscreen", 1);
	    } else {
		// Windowed mode uses the desktop resolution less 100 pixels each way.
		Screen.SetResolution(Screen.currentResolution.width - 100, Screen.currentResolution.height - 100, false);
		PlayerPrefs.SetInt("Fullscreen", 0);
	    }
	}

	if (lastVolume != AudioListener.volume) {
	    lastVolume = AudioListener.volume;
	    PlayerPrefs.SetFloat("VOL", lastVolume);
	}

	if (lastMusicOn != musicOn) {
	    lastMusicOn = musicOn;
	    if (musicOn) {
		PlayerPrefs.SetInt("MUS", 1);
		musicSource.volume = 1;
		outroSource.volume = 1;
	    } else {
		PlayerPrefs.SetInt("MUS", 0);
		musicSource.volume = 0;
		outroSource.volume = 0;
	    }
	}

	if (lastDoDing != doDing) {
	    lastDoDing = doDing;
	    if (doDing)
		PlayerPrefs.SetInt("DING", 1);
	    else
		PlayerPrefs.SetInt("DING", 0);
	}

	if (lastBoostOpaq != boostOpaq) {
	    lastBoostOpaq = boostOpaq;
	    PlayerPrefs.SetFloat("BOOST", lastBoostOpaq);

	    // Applies the new boost opacity to the first 24 karts, skipping missing karts or
	    // drop-boost instances.
	    for (i = 0; i < 4 * 6; i++)
		if (kars[i] != null && kars[i].dropBoostInstance != null)
		    kars[i].dropBoostInstance.renderer.material.SetFloat("_Alpha", boostOpaq);
	}

	
	{
	    // Two sines at different frequencies give an uneven wobble with amplitude half of
	    // camShake.
	    headingOffset.x = -Mathf.Sin(Time.time * 43 + 0.3f) * camShake * 0.5f;
	    headingOffset.y = -Mathf.Sin(Time.time * 39 + 0.6f) * camShake * 0.5f;

	    if (oldOvertime != overtime) {
		oldOvertime = overtime;
		// Entering overtime starts a 2-second countdown.
		if (overtime) {
		    breakTheTie = 2;
		    unDing(0);
		}
	    }

	    // Once the countdown reaches zero it stays clamped there, so decideWinner runs every frame
	    // until overtime is entered again.
	    breakTheTie = Mathf.Max(breakTheTie - Time.deltaTime, 0);
	    if (breakTheTie <= 0)
		decideWinner();
	}
    }

    /// <summary>
    /// Yields once before polling, so the wait always spans at least one frame. It measures
    /// unscaled time, which keeps passing when timeScale is 0, unlike Unity's WaitForSeconds.
    /// </summary>
    public IEnumerator WaitForRealSeconds(float timeToWait) {
	float startTime = Time.realtimeSinceStartup;
	yield return null;
	while(Time.realtimeSinceStartup < startTime + timeToWait) {
	    yield return null;
	}
    }

    public IEnumerator postGameToResults() {
	outroSource.PlayOneShot(outroFile, 0.75f * AudioListener.volume);
	// In gamble mode, a winner that reached neither the target nor stands as the sole survivor
	// above the loss value is cancelled with winnerId -1.
	if (gameMode == (int)GameMode.Gamble && winnerId >= 0) {
	    if (kars[winnerId].score >= gambleWinValue)
		kars[winnerId].roundsWon++;
	    else {
		j = 0;
		for (i = 0; i < 12; i++)
		    if (targetIndices[i] >= 0 && targetIndices[i] < 12 && kars[targetIndices[i]].score > gambleLossValue)
			j++;
		if (j == 1)
		    kars[winnerId].roundsWon++;
		else
		    winnerId = -1;
	    }
	}
	if (winnerId >= 0) {
	    // In free-for-all, the round goes to the first shown kart with the winner's colour, and
	    // winnerId moves to that kart. In team mode, winnerId 1 counts for chill and any other
	    // value for heat.
	    if (!teamEnabled) {
		for (i = 0; i < kars.Length; i++)
		    if (kars[i].showScore && kars[i].colourChoice == kars[winnerId].colourChoice) {
			kars[i].roundsWon++;
			Debug.Log("ROUNDS WON: " + kars[i].roundsWon + ", id = " + i + ", " + winnerId);
			winnerId = i;
			break;
		    }
	    } else {
		if (winnerId == 1) chillRoundsWon++; else heatRoundsWon++;
	    }
	}

	currentLeaderScore = 0;
	runnerUpScore = 0;
	chillGoodTime = heatGoodTime = chillBadTime = heatBadTime = 0;
	for (i = 0; i < kars.Length; i++) {
	    goodTime[i] = 0;
	    badTime[i] = 0;
	    // Using >= means a tie on rounds goes to the later index.
	    if (kars[i].roundsWon >= currentLeaderScore) {
		currentLeader = i;
		currentLeaderScore = kars[i].roundsWon;
	    }
	}

	if (winnerId >= 0 && !teamEnabled)
	    goodTime[winnerId] = Time.time;
	for (i = 0; i < kars.Length; i++)
	    if (i != currentLeader && runnerUpScore < kars[i].roundsWon)
		runnerUpScore = kars[i].roundsWon;

	isGame = true;
	isTie = false;

	// Team totals replace the per-kart ranking; equal totals mark a tie with leader 1.
	if (teamEnabled) {
	    if (heatRoundsWon == chillRoundsWon) {
		isTie = true;
		currentLeader = 1;
		currentLeaderScore = heatRoundsWon;
		runnerUpScore = chillRoundsWon;
	    } else if (heatRoundsWon > chillRoundsWon) {
		currentLeader = 0;
		currentLeaderScore = heatRoundsWon;
		runnerUpScore = chillRoundsWon;
	    } else {
		currentLeaderScore = chillRoundsWon;
		runnerUpScore = heatRoundsWon;
		currentLeader = 1;
	    }
	}
	
	// The match continues while the leader is below the chosen rounds target, or, with win-by-two,
	// leads by less than 2. Example: target 3, win-by-two, 3-2 continues and 4-2 ends.
	if (currentLeaderScore < roundsChoices[Mathf.FloorToInt(roundsChoice)] || (winByTwo && currentLeaderScore - runnerUpScore < 2)) {
	    isGame = false;
	} else
	    isGame = true;

	// Real-time waits are needed because timeScale may be 0 after the round-end slowdown.
	yield return StartCoroutine(WaitForRealSeconds(1));
	if (isGame)
	    musicSource.Play();

	yield return StartCoroutine(WaitForRealSeconds(2));
	celebratingGoal = false;
	outroSource.Stop();
	boomSource.Stop();
	boostSource.Stop();
	// Restores normal speed after the celebration.
	Time.timeScale = 1;
	
	if (isGame) {
	    mainMenu = MenuState.Victory;

	    roundNum++;
	    rumbleSource.Pause();
	    disableWeakSpot();
	    thisLevel.gameObject.SetActive(false);

	    // A tie leaves no winner, so no flag colours are set.
	    if (isTie)
		winnerId = -1;
	    else winnerId = currentLeader;

	    if (winnerId >= 0) {
		if (teamEnabled) {
		    if (winnerId == 1) {
			flagInstance.renderer.material.SetColor("_Colour1", new Color(0, 0.35f, 0.694f));
			flagInstance.renderer.material.SetColor("_Colour2", new Color(0.65f, 0.75f, 0.8862745f));
		    } else {
			flagInstance.renderer.material.SetColor("_Colour1", new Color(0.694f, 0.35f, 0));
			flagInstance.renderer.material.SetColor("_Colour2", new Color(0.8862745f, 0.75f, 0.65f));
		    }
		} else {
		    // Scales the winner's colour to length 0.694 and caps green at 0.5. Example: pure red
		    // (1,0,0) becomes (0.694,0,0). Black, with length 0, is left as is, which avoids
		    // dividing by zero.
		    tempColor = colours[kars[winnerId].colourChoice];
		    temp = Mathf.Sqrt(tempColor.r * tempColor.r + tempColor.g * tempColor.g + tempColor.b * tempColor.b);
		    if (temp > 0 && kars[winnerId].colourChoice != (int)ColourChoice.KarBall) {
			temp = 0.694f / temp;
			tempColor.r *= temp;
			tempColor.g *= temp;
			tempColor.b *= temp;
			tempColor.g = Mathf.Min(tempColor.g, 0.5f);
		    }
		    flagInstance.renderer.material.SetColor("_Colour1", tempColor);
		    flagInstance.renderer.material.SetColor("_Colour2", new Color(0.8862745f, 0.8862745f, 0.8862745f));
		}
		overlayColour = flagInstance.renderer.material.GetColor("_Colour1");
		// Each overlay channel is the complement of the flag colour: a channel at 0.694 gives 0,
		// and a channel at 0 gives 0.7.
		overlayColour.r = (1 - overlayColour.r / 0.694f) * 0.7f;
		overlayColour.g = (1 - overlayColour.g / 0.694f) * 0.7f;
		overlayColour.b = (1 - overlayColour.b / 0.694f) * 0.7f;
	    }
	} else {
	    // When the match is not over, gamble mode returns to the gambling screen with karts reset
	    // and target scores handed out; other modes resume play directly.
	    if (gameMode == (int)GameMode.Gamble) {
		mainMenu = MenuState.Gambling;
		initialiseKars();
		gambleResults = true;
		StartCoroutine(giveGambleTargetScores());
		roundNum++;
		Debug.Log("Back to GAMBLING SCREEN");
	    } else {
		mainMenu = MenuState.Playing;
		rumbleSource.Play();
		initialiseKars();
	    }
	}
    }
}
