/*
 * Decides how rounds end and does the game upkeep each physics step: respawning cars and the ball,
 * keeping the camera on everything in play, and sampling level textures for bots. decideWinner
 * reads car lives, scores, colours and the heat/chill totals. It sets winnerId, roundOver,
 * camShake and breakTheTie, and starts postGameToResults when a round ends. FixedUpdate runs the
 * startup countdown that blocks input and brings back cars whose karsActive has fallen to zero. It
 * also lowers karsActive and ballActive by 0.008 per step, which decides what the camera tracks.
 * getSafetyColour and getZoneColour map a world position onto the current level's bounds for
 * PickTarget and CheckZoneSafe. The counters i, j, k, l and temp are not locals, so every loop
 * here overwrites values shared across the class.
 */
using UnityEngine;

public partial class CamScript : MonoBehaviour
{
	/// <summary>
	/// The round decisions: the last colour or team alive, the revival after a wipe-out, the
	/// Showdown tie, time-up with the flag bonus and overtime, the score limit, and Gamble's end.
	/// Update calls it every frame once the tie-break hold-off breakTheTie has run out.
	/// </summary>
	public virtual void decideWinner () {
		// activeLives first counts the distinct colours still alive; later branches reuse it as a
		// tie flag, where 1 means a tie.
		int activeLives = 0;
		int arbitraryId = -1;
		int activeScoredKarsCount = 0;
		for (i = 0; i < handyCheckList.Length; i++)
			handyCheckList[i] = false;
		
		// handyCheckList is indexed by colourChoice here and marks each colour that has a shown
		// car with nonzero lives; arbitraryId ends as the last such car.
		for (i = 0; i < kars.Length; i++) {
			if (kars[i].showScore && kars[i].lives != 0) {
				arbitraryId = i;
				activeScoredKarsCount++;
				
				handyCheckList[kars[i].colourChoice] = true;
			}
		}
		
		if (arbitraryId >= 0) {
			for (i = 0; i < handyCheckList.Length; i++) {
				if (handyCheckList[i])
					activeLives++;
			}
		}
		
		// In team Classic lives play, heatScore and chillScore act as team life pools and replace
		// the colour count: both empty gives 0, which is a wipe-out, and one empty gives 1.
		if (teamEnabled && gameMode == (int)GameMode.Classic && victory == (int)VictoryType.Lives) {
			if (heatScore <= 0 && chillScore <= 0)
				activeLives = 0;	
			else if (heatScore <= 0 || chillScore <= 0)
				activeLives = 1;
		}
		
		// roundOver stops this from firing twice. With one colour left the round ends; with none,
		// the latest deaths are revived.
		if (activeLives <= 1 && mainMenu == MenuState.Playing && !roundOver) {		
			Debug.Log("GAME!");
			
			if (activeLives == 1) {
				Debug.Log("Not a tie!");
				
				if (!teamEnabled) {
					winnerId = arbitraryId;
					
					roundOver = true;
					camShake = 15.0f;
					
					for (i = 0; i < kars.Length; i++) {
						if (kars[i].colourChoice == kars[arbitraryId].colourChoice) {
							// Only one colour is alive here, so activeScoredKarsCount counts its
							// cars, and each of them shows at least that count. Two same-colour
							// survivors with one life each both show "2".
							karScoreStrings[i] = (Mathf.Max(kars[i].lives, activeScoredKarsCount)).ToString();
							goodTime[i] = Time.time;
						}
						else {
							karScoreStrings[i] = (kars[i].lives).ToString();
							badTime[i] = Time.time;
						}
						
						kars[i].lastScore = kars[i].score = kars[i].lives;
					}
					
					StartCoroutine(postGameToResults());
				}
				else {
					// Equal team scores set nothing, so the decision is tried again on the next
					// call.
					if (chillScore > heatScore) {
						winnerId = 1;

						roundOver = true;
						camShake = 15.0f;
						
						StartCoroutine(postGameToResults());
					}
					else if (heatScore > chillScore) {
						winnerId = 0;

						roundOver = true;
						camShake = 15.0f;
						
						StartCoroutine(postGameToResults());
					}
				}
			}
			else {
				if (teamEnabled) {
					winnerId = -1;
					
					// Both team pools are reset to one life each for the revived cars.
					heatScore = chillScore = 1;
					
					temp = 0.0f;
					
					// handyCheckList is reused here, indexed by target slot. It marks every slot
					// whose car has the latest timeOfDeath and clears earlier marks when a later
					// death appears. With deaths at 5, 8 and 8 in slots 0, 1 and 2, slot 0 is
					// marked, then cleared at slot 1, and slot 2 ties, so slots 1 and 2 are
					// revived.
					for (i = 0; i < 12; i++) {
						if (targetIndices[i] >= 0) {
							if (kars[targetIndices[i]].timeOfDeath == temp) {
								handyCheckList[i] = true;
							}
							else if (kars[targetIndices[i]].timeOfDeath > temp) {
								temp = kars[targetIndices[i]].timeOfDeath;

								for (j = 0; j < i; j++) {
									if (targetIndices[j] >= 0)
										handyCheckList[j] = false;
								}

								handyCheckList[i] = true;
							}
							else {
								handyCheckList[i] = false;
							}
						}
					}
					
					// Marked cars get one life and a score of one. Unmarked cars with karsActive
					// under 0.9 are zeroed, so the respawn check in FixedUpdate skips them.
					for (i = 0; i < 12; i++) {
						if (targetIndices[i] >= 0) {
							if (handyCheckList[i]) {
								kars[targetIndices[i]].score = kars[targetIndices[i]].lives = 1;
								karScoreStrings[targetIndices[i]] = (1).ToString();
							}
							else if (karsActive[targetIndices[i]] < 0.9f)
								kars[targetIndices[i]].score = kars[targetIndices[i]].lives = 0;
						}
					}
					
					breakTheTie = 2.0f;
				}
				else if (gameMode == (int)GameMode.Showdown) {
					roundOver = true;
					camShake = 15.0f;
					winnerId = -1;
					
					StartCoroutine(postGameToResults());
				}
				else {
					// Same latest-death search as the team branch, without touching the team
					// pools.
					temp = 0.0f;

					for (i = 0; i < 12; i++) {
						if (targetIndices[i] >= 0) {
							if (kars[targetIndices[i]].timeOfDeath == temp) {
								handyCheckList[i] = true;
							}
							else if (kars[targetIndices[i]].timeOfDeath > temp) {
								temp = kars[targetIndices[i]].timeOfDeath;

								for (j = 0; j < i; j++) {
									if (targetIndices[j] >= 0)
										handyCheckList[j] = false;
								}

								handyCheckList[i] = true;
							}
							else {
								handyCheckList[i] = false;
							}
						}
					}
					
					for (i = 0; i < 12; i++) {
						if (targetIndices[i] >= 0 && handyCheckList[i]) {
							kars[targetIndices[i]].score = kars[targetIndices[i]].lives = 1;
							
							// Only the first shown car of each revived colour has its label set to
							// "1".
							for (k = 0; k < 12; k++) {
								if (kars[k].showScore && kars[k].colourChoice == kars[targetIndices[i]].colourChoice) {
									karScoreStrings[k] = (1).ToString();
									break;
								}
							}
						}
					}
					
					breakTheTie = 2.0f;
				}
			}
		}
		else if (mainMenu == MenuState.Playing && !roundOver && gameMode != (int)GameMode.Showdown) {
			if (victory == (int)VictoryType.Time) {
				// The timer runs only once the startup countdown has reached zero.
				if (startupCountdown <= 0)
					timeLimit -= Time.deltaTime;
				
				// After a tie sends the round to overtime, timeLimit stays at 0, so this block
				// runs again on each call until the scores differ.
				if (timeLimit <= 0) {
					timeLimit = 0;
					
					Debug.Log("GAME!");
					
					if (gameMode == (int)GameMode.Gamble) {
						roundOver = true;
						camShake = 15.0f;
						
						// In Gamble, time-up makes the car in the current gamble target slot the
						// winner.
						arbitraryId = targetIndices[gambleTarget];
						winnerId = arbitraryId;
						
						StartCoroutine(postGameToResults());
					}
					else {
						// The flag bonus is given at most once: at the first time-up only, in
						// Classic with the CTF mutator, while a car holds the flag and the chosen
						// bonus is positive.
						if (!overtime && gameMode == (int)GameMode.Classic && mutators[(int)MutatorChoice.CTF] && captureFlagInstance.followTarget >= 0 && !flagBonusAwarded && flagBonuses[Mathf.FloorToInt(bonusChoice)] > 0) {
							flagBonusAwarded = true;
							
							bool soundPlayed = false;
							
							// The bonus and sound go to the first shown car of the flag carrier's
							// colour; every car of that colour lights up.
							foreach (KarScript kar in kars) {
								if (kar.showScore && kar.colourChoice == kars[captureFlagInstance.followTarget].colourChoice) {
									if (!soundPlayed) {
										soundPlayed = true;
										kar.score += flagBonuses[Mathf.FloorToInt(bonusChoice)];
										scoreLightUp[kar.colourChoice] = 1.0f;
										ding(kar.score);
									}
									karLightUp[(int)kar.inputId] = 1.0f;
								}
							}
						}
						
						arbitraryId = 0;
						activeLives = 0;
						
						if (teamEnabled) {
							if (chillScore > heatScore) {
								winnerId = 1;
								roundOver = true;
								camShake = 15.0f;
								
								StartCoroutine(postGameToResults());
							}
							else if (heatScore > chillScore) {
								winnerId = 0;
								roundOver = true;
								camShake = 15.0f;
										
								StartCoroutine(postGameToResults());
							}
							else {
								winnerId = -1;
								overtime = true;
							}
						}
						else {
							for (i = 0; i < handyCheckList.Length; i++)
								handyCheckList[i] = false;
							
							// The break leaves i at the first shown car. If no car is shown, i
							// ends at kars.Length, the next loop does nothing and car 0 becomes
							// the winner.
							for (i = 0; i < kars.Length; i++) {
								if (kars[i].showScore) {
									arbitraryId = i;
									handyCheckList[kars[i].colourChoice] = true;
									break;
								}
							}
							
							// Scanning resumes after the first shown car, whose colour is marked;
							// i is left at that index by the break above. A later car replaces the
							// leader on an equal or higher score, and an exact match marks a tie
							// (activeLives=1), which sends the round to overtime.
							for (i = i+1; i < kars.Length; i++) {
								// Only the first shown car of each colour counts, so cars that
								// share a colour are never compared. Scores 5, 5 and 3 from three
								// colours give a tie and overtime; 5, 3 and 7 give the win to the
								// car with 7.
								if (kars[i].showScore && !handyCheckList[kars[i].colourChoice]) {
									handyCheckList[kars[i].colourChoice] = true;
									
									if (!kars[arbitraryId].showScore || kars[i].score >= kars[arbitraryId].score) {
										if (kars[i].score == kars[arbitraryId].score)
											activeLives = 1;
										else
											activeLives = 0;
										
										arbitraryId = i;
									}
								}
							}
							
							if (activeLives == 0) {
								winnerId = arbitraryId;
								roundOver = true;
								camShake = 15.0f;
										
								StartCoroutine(postGameToResults());
							}
							else
								overtime = true;
						}
					}
				}
				else if (gameMode == (int)GameMode.Gamble && !kars[targetIndices[gambleTarget]].gameObject.activeSelf) {
					//Gotta win here, we survived the gamble target explosion bluff!
					winnerId = targetIndices[gambleTarget];
					roundOver = true;
					
					Debug.Log("GAME!");
					camShake = 15.0f;
					targetValue *= -1;
					
					StartCoroutine(postGameToResults());
				}
			}
			else if (victory == (int)VictoryType.Points) {
				arbitraryId = -1;
				activeLives = 0;
				
				if (teamEnabled) {
					// Either team reaching scoreLimit ends the round unless the scores are level.
					// A level finish, say both at limit 10, raises the limit to 11 and reopens the
					// round behind breakTheTie.
					if (chillScore >= scoreLimit || heatScore >= scoreLimit) {
						Debug.Log("GAME!");
						roundOver = true;
		
						if (chillScore > heatScore) {
							winnerId = 1;
							activeLives = 0;

							camShake = 15.0f;
							StartCoroutine(postGameToResults());
						}
						else if (heatScore > chillScore) {
							winnerId = 0;
							activeLives = 0;

							camShake = 15.0f;
							StartCoroutine(postGameToResults());
						}
						else {
							winnerId = -1;
							activeLives = 1;
							
							// roundOver was set above and is cleared again here so play continues.
							roundOver = false;
							
							scoreLimit++;
							
							breakTheTie = 2.0f;
						}
					}
				}
				else {
					// The first shown car at or above scoreLimit leads. If there is none, i ends
					// at kars.Length, the next loop does not run and arbitraryId stays -1.
					for (i = 0; i < kars.Length; i++) {
						if (kars[i].showScore && kars[i].score >= scoreLimit) {
							arbitraryId = i;
							break;
						}
					}
					
					for (i = i+1; i < kars.Length; i++) {
						// Later cars of another colour with an equal or higher score take the
						// lead; an equal score marks a tie. Because they match the leader, they
						// are also at or above the limit.
						if (kars[i].showScore && kars[i].score >= kars[arbitraryId].score && kars[i].colourChoice != kars[arbitraryId].colourChoice) {
							if (kars[i].score == kars[arbitraryId].score)
								activeLives = 1;
							else
								activeLives = 0;
							
							arbitraryId = i;
						}
					}
					
					if (arbitraryId >= 0) {
						Debug.Log("GAME!");
						
						roundOver = true;

						if (activeLives == 0) {
							Debug.Log("NO TIE!");
							winnerId = arbitraryId;
							camShake = 15.0f;
							StartCoroutine(postGameToResults());
						}
						else {
							// A tie raises the limit by one instead of ending the round.
							Debug.Log("TIE!");
							winnerId = -1;
							
							roundOver = false;
							
							scoreLimit++;
							
							breakTheTie = 2.0f;
						}
					}
				}
			}
		}
	}

	public virtual void FixedUpdate () {
	
		// The rotators cycle through 0–15, 0–11 and 0–39, one step per physics tick.
		scanRotator = (scanRotator + 1)%16;
		assessRotator = (assessRotator + 1)%12;
		
		fixedUpdateCycleNum = (fixedUpdateCycleNum + 1)%40;
		
		canFall = true;
		
		if (mainMenu == MenuState.Playing) {
			// The countdown stops at -2.0, the same value it is reset to outside play, and input
			// is blocked while it is above zero. Paused and Loading leave it as it is.
			startupCountdown = Mathf.Max(startupCountdown - Time.fixedDeltaTime, -2.0f);
			if (startupCountdown > 0) {
				KarInput.blocked = true;
			}
			else
				KarInput.blocked = false;
		}
		else if (mainMenu != MenuState.Paused && mainMenu != MenuState.Loading) {
			startupCountdown = -2.0f;
			KarInput.blocked = false;
		}
		
		int heatTeamCount = 0;
		int chillTeamCount = 0;
		
		// Counts the active cars on each team. Respawns below add to these counts, so later cars
		// in the same step see the new totals.
		for (i = 0; i < kars.Length; i++) {
			if (kars[i].showScore && kars[i].lives != 0) {
				if (karsActive[i] > 0) {
					if (kars[i].teamChill) {
						chillTeamCount++;
					}
					else {
						heatTeamCount++;
					}
				}
			}
		}
		
		// The coroutine is started again on every physics step while respawnTriggering stays set.
		if (respawnTriggering)
			StartCoroutine(respawnAllKars());
		
		Vector4 spawnVec = new Vector4();
		
		if (mainMenu == MenuState.Playing) {
			foreach (KarScript kar in kars) {
				if (karsActive[(int)kar.inputId] <= 0 && kar.showScore && kar.lives > 0) {
					l = 0;
					k = 0;
					
					if (teamEnabled)
						l = 0;
					else {
						// Outside team play, l counts the other shown cars of the same colour and
						// k counts how many of them are active.
						foreach (KarScript karCheck in kars) {
							if (karCheck.inputId != kar.inputId && karCheck.showScore && karCheck.colourChoice == kar.colourChoice) {
								l++;
								
								if (karCheck.gameObject.activeSelf)
									k++;
							}
						}
					}
					
					// If a same-colour car is still active and this car's lives do not exceed l,
					// its lives are zeroed. Otherwise l is reset, so the check below needs only
					// one life. With two same-colour cars, one active, a car on 2 lives drops to
					// 0.
					if (k > 0 && kars[(int)kar.inputId].lives <= l)
						kars[(int)kar.inputId].lives = 0;
					else
						l = 0;
					
					if (karsActive[(int)kar.inputId] <= 0 && kar.showScore && levelSpawnMesh[currentLevelIndex] != null && kars[(int)kar.inputId].lives > l) {
						// In team Classic lives play, a car respawns only while its team pool is
						// larger than its team's cars already active. A chillScore of 2 with 2
						// chill cars active blocks a third.
						if (!teamEnabled || gameMode != (int)GameMode.Classic || victory != (int)VictoryType.Lives || (chillScore > chillTeamCount && kar.teamChill) || (heatScore > heatTeamCount && !kar.teamChill)) {
							spawnVec = spawnPos((int)kar.inputId);
							
							// The car is placed only when the w value returned by spawnPos is
							// above 40; otherwise it is tried again next step. karsActive then
							// falls from 1.0 to zero in 125 steps.
							if (spawnVec.w > 40.0f) {
								karsActive[(int)kar.inputId] = 1.0f;
								kar.gameObject.SetActive(true);
								
								kar.transform.position = new Vector3(spawnVec.x, spawnVec.y, spawnVec.z);
								kar.rigidbody.velocity = Vector3.zero;
								kar.rigidbody.angularVelocity = Vector3.zero;
								kar.boostPower = 100.0f;
								
								if (kar.boostFlashInst != null) {
									kar.boostFlashInst.intensity = 0;
									kar.boostFlashInst.renderer.enabled = false;
								}
								
								kar.wheelSpeed = kar.engineSpeed = kar.spinSpeed = 0.0f;
								
								kar.lastAggressor = null;
								kar.timeForAggressorCredit = 0;
								
								kar.touchedGround = false;
								// Turns the car toward the vertical axis through the origin, at
								// the car's own height.
								kar.transform.LookAt(new Vector3(0.0f, kar.transform.position.y, 0.0f));
								
								kar.heatFactor = -0.5f;
								
								kar.nearestTri = -1;
								
								kar.wheelHeat = 0;
								
								kar.justHadTheFlag = false;
								
								// Input ids from 12 up are bots, and the slot is inputId minus 12,
								// so id 14 uses slot 2. Every difficulty branch resets courage and
								// smarts to their base values.
								if ((int)kar.inputId >= 12) {
									int botSlot = (int)kar.inputId - 12;
									int botLevel = BotStates[botSlot].botDifficulty;

									if (botLevel == (int)AIDifficulty.EASY) {
										BotStates[botSlot].courage = BotStates[botSlot].baseCourage;
										BotStates[botSlot].smarts = BotStates[botSlot].baseSmarts;
									}
									else if (botLevel == (int)AIDifficulty.MEDIUM) {
										BotStates[botSlot].courage = BotStates[botSlot].baseCourage;
										BotStates[botSlot].smarts = BotStates[botSlot].baseSmarts;
									}
									else if (botLevel == (int)AIDifficulty.HARD) {
										BotStates[botSlot].courage = BotStates[botSlot].baseCourage;
										BotStates[botSlot].smarts = BotStates[botSlot].baseSmarts;
									}
								}
								
								if (kar.teamChill)
									chillTeamCount++;
								else
									heatTeamCount++;
							}
						}
					}
				}
			}
			
			// The ball is due when its timer has run out and either BattleBall is on outside CTF
			// mode, or the mode is CTF without the CTF mutator. Showdown and Gamble skip placing
			// it, but the heavy-ball deselection below still runs.
			if (ballActive <= 0 && ((gameMode != (int)GameMode.CTF && mutators[(int)MutatorChoice.BattleBall]) || (gameMode == (int)GameMode.CTF && !mutators[(int)MutatorChoice.CTF]))) {
				if (gameMode != (int)GameMode.Showdown && gameMode != (int)GameMode.Gamble) {
					ballActive = 1.0f;
					ballInstance.gameObject.SetActive(true);
					ballInstance.transform.position = new Vector3(0.0f, 100.0f, 0.0f);
					ballInstance.rigidbody.velocity = new Vector3(0.0f, 0.0f, 0.0f);
					ballInstance.rigidbody.angularVelocity = Vector3.zero;
					
					if (ballInstance.selectorInst != null)
						ballInstance.selectorInst.renderer.enabled = false;
					
					ballInstance.renderer.material.SetFloat("_HeatFactor", 0.0f);
					ballInstance.renderer.material.SetFloat("_OverHeatFactor", 0.0f);
					ballInstance.heatFactor = 0.0f;
				
					ballInstance.untouched = true;
				}
				
				if (ballInstance.isHeavy) {
					foreach (KarScript kar in kars) {
						if (kar.showScore) {
							kar.selected = false;
							
							if (mutators[(int)MutatorChoice.WeakSpot])
								kar.renderer.material.SetTexture("_GlowMap", textureGlow);
						}
					}
				}
			}
		}
		
		// The viewport bounds are reset to the centre, with a depth of 1000, before each tracked
		// object's point goes through tempScreenPos to CalculateScreenPositions.
		maxScreenPos.x = 0.5f;
		maxScreenPos.y = 0.5f;
		minScreenPos.x = 0.5f;
		minScreenPos.y = 0.5f;
		minScreenPos.z = 1000.0f;
		
		bool camDistNeeded = false;
		
		float tempRumbleA;
		float tempRumbleB = 0.0f;
		float tempRumbleC = 0.0f;
		float tempRumbleD = 0.0f;
		
		foreach (KarScript kar in kars) {
			if (karsActive[(int)kar.inputId] > 0) {
				camDistNeeded = true;
				
				tempScreenPos = camera.WorldToViewportPoint(kar.transform.position);
				CalculateScreenPositions();
				
				karsActive[(int)kar.inputId] = Mathf.Max(karsActive[(int)kar.inputId] - 0.008f, 0.0f);
				
				// For the rumble, B keeps the largest per-car value, C sums the values and D
				// counts the cars, which gives the pitch and a mean-based volume below.
				tempRumbleA = Mathf.Max(kar.engineSpeed/kar.maxWheelSpeed, kar.wheelHeat);
				tempRumbleB = Mathf.Max(tempRumbleA, tempRumbleB);
				tempRumbleC += tempRumbleA;
				tempRumbleD++;
			}
		}
		
		// A heavy ball is tracked only while ballActive is above 4.
		if (ballActive > 0 + (ballInstance.isHeavy ? 4.0f : 0.0f)) {
			camDistNeeded = true;
			
			tempScreenPos = camera.WorldToViewportPoint(ballInstance.transform.position);
			CalculateScreenPositions();
		}
		
		if (captureFlagInstance.myChild.renderer.enabled) {
			camDistNeeded = true;
			
			tempScreenPos = camera.WorldToViewportPoint(captureFlagInstance.transform.position);
			CalculateScreenPositions();
		}
		
		ballActive = Mathf.Max(ballActive - 0.008f, 0.0f);
		
		if (camDistNeeded) {
			// The spread is the larger of the horizontal and vertical viewport spans, times 1.35.
			maxDist = Mathf.Max((maxScreenPos.x - minScreenPos.x)*1.35f, (maxScreenPos.y - minScreenPos.y)*1.35f);
			
			// Turntable doubles minDist. The first term backs away when the nearest depth is
			// inside minDist. The second caps the spread's excess over the target distance at 1,
			// times retreatSpeed. That target blends from targetDist to upperTargetDist as the
			// nearest depth passes minDist by up to 200.
			camVel.z = -Mathf.Max(minDist*(currentLevelIndex != (int)LevelChoice.Turntable ? 1.0f : 2.0f) - minScreenPos.z, Mathf.Min(maxDist - Mathf.Lerp(targetDist, upperTargetDist, Mathf.Clamp((minScreenPos.z - minDist*(currentLevelIndex != (int)LevelChoice.Turntable ? 1.0f : 2.0f))*0.005f, 0.0f, 1.0f)), 1.0f)*retreatSpeed);
			camVel.x = (Mathf.Max(Mathf.Min(maxScreenPos.x, 1.50f) - borderRight, -0.2f) - Mathf.Max(borderLeft - Mathf.Max(minScreenPos.x, -1.50f), -0.2f))*strafeSpeed;
			// Before any score, while the countdown is above 1.5, the upper border blends toward
			// 0.65. At 2.0 it is halfway there, and from 2.5 up it is fully 0.65.
			camVel.y = (Mathf.Max(Mathf.Min(maxScreenPos.y, 1.00f) - ((startupCountdown <= 1.5f || chillScore != 0 || heatScore != 0) ? borderUpper : Mathf.Lerp(borderUpper, 0.65f, Mathf.Clamp(startupCountdown - 1.5f, 0.0f, 1.0f))), -0.35f) - Mathf.Max(borderLower - Mathf.Max(minScreenPos.y, -1.00f), -0.15f))*strafeSpeed;
			
			// camShake adds sine jitter at a different frequency on each axis.
			camVel.x += Mathf.Sin(Time.time*43.0f + 0.3f)*camShake;
			camVel.y += Mathf.Sin(Time.time*39.0f + 0.6f)*camShake;
			
			// Forward z speed is halved; with nothing to track, the whole velocity instead drops
			// by 30% each step.
			if (camVel.z > 0)
				camVel.z *= 0.5f;
		}
		else
			camVel *= 0.7f;
		
		// The spin speeds up by 0.001 per step, with no cap here.
		if (mainMenu == MenuState.Playing && startupCountdown < 0 && levelSpins)
			levelSpinVel.y = levelSpinVel.y + 0.001f;
		
		rumblePitch = Mathf.Lerp(0.3f, 1.0f, tempRumbleB);
		// Volume uses the square root of the mean rumble, and Max(1) guards against no active
		// cars. Cars at 0.25 and 0.75 give a mean of 0.5, a root of about 0.707 and a volume of
		// about 0.38.
		rumbleSource.volume = Mathf.Lerp(0.1f, 0.5f, Mathf.Sqrt(tempRumbleC/Mathf.Max(1.0f, tempRumbleD)));
	}
	
	public virtual Color getBoundaryColour (Vector3 pos) {
		Vector3 tempLevelPos = new Vector3();
		
		// x and z are scaled to fractions of the level renderer's bounds. With bounds from -100 to
		// 100, x = 50 gives 0.75.
		tempLevelPos.x = levelRenderer[currentLevelIndex].bounds.max.x - levelRenderer[currentLevelIndex].bounds.min.x;
		tempLevelPos.x = (pos.x - levelRenderer[currentLevelIndex].bounds.min.x)/tempLevelPos.x;
		
		tempLevelPos.y = levelRenderer[currentLevelIndex].bounds.max.z - levelRenderer[currentLevelIndex].bounds.min.z;
		tempLevelPos.y = (pos.z - levelRenderer[currentLevelIndex].bounds.min.z)/tempLevelPos.y;
		
		// The z fraction is the texture's u and the x fraction is its v.
		Color tempColor = levelTex[currentLevelIndex].GetPixelBilinear(tempLevelPos.y, tempLevelPos.x);
		
		// Positions on or beyond the bounds get alpha 1.
		if (tempLevelPos.x <= 0 || tempLevelPos.x >= 1.0f || tempLevelPos.y <= 0 || tempLevelPos.y >= 1.0f)
			tempColor.a = 1.0f;
		
		// On Overgrowth, points within overGrowthRadius×340 of the origin in the x-z plane get red
		// 1.
		if (currentLevelIndex == (int)LevelChoice.Overgrowth && Mathf.Sqrt(Vector3.Dot(new Vector2(pos.x, pos.z), new Vector2(pos.x, pos.z))) < overGrowthRadius*340.0f)
			tempColor.r = 1.0f;
		
		return tempColor;
	}
	
	/// <summary>
	/// Same mapping as getBoundaryColour, but it samples safetyTex. PickTarget skips cars whose
	/// alpha is 0.99 or more, which includes any car outside the bounds.
	/// </summary>
	public virtual Color getSafetyColour (Vector3 pos) {
		Vector3 tempLevelPos = new Vector3();
		
		tempLevelPos.x = levelRenderer[currentLevelIndex].bounds.max.x - levelRenderer[currentLevelIndex].bounds.min.x;
		tempLevelPos.x = (pos.x - levelRenderer[currentLevelIndex].bounds.min.x)/tempLevelPos.x;
		
		tempLevelPos.y = levelRenderer[currentLevelIndex].bounds.max.z - levelRenderer[currentLevelIndex].bounds.min.z;
		tempLevelPos.y = (pos.z - levelRenderer[currentLevelIndex].bounds.min.z)/tempLevelPos.y;
		
		Color tempColor = safetyTex[currentLevelIndex].GetPixelBilinear(tempLevelPos.y, tempLevelPos.x);
		
		if (tempLevelPos.x <= 0 || tempLevelPos.x >= 1.0f || tempLevelPos.y <= 0 || tempLevelPos.y >= 1.0f)
			tempColor.a = 1.0f;
		
		return tempColor;
	}
	
	/// <summary>
	/// Chooses a weighted random target among the 12 target slots for the bot in slot adjustedId.
	/// The choice goes to targetId, or -1 when no slot has weight.
	/// </summary>
	public virtual void PickTarget (int adjustedId) {
		k = -1;
		
		float sum = 0.0f;
		
		if (teamEnabled) {
			for (i = 0; i < 12; i++) {
				// Team play gives each active, safe enemy-team car a weight of 1.
				if (targetIndices[i] >= 0 && kars[targetIndices[i]].teamChill != kars[BotStates[adjustedId].myId].teamChill && karsActive[targetIndices[i]] > 0.9f && targetIndices[i] != BotStates[adjustedId].myId) {
					if (getSafetyColour(kars[targetIndices[i]].transform.position).a < 0.99f) {
						handyWeightList[i] = 1.0f;
						sum += 1.0f;
					}
					else
						handyWeightList[i] = 0.0f;
				}
				else
					handyWeightList[i] = 0.0f;
			}
		}
		else {
			for (i = 0; i < 12; i++) {
				if (targetIndices[i] >= 0 && karsActive[targetIndices[i]] > 0.9f && targetIndices[i] != BotStates[adjustedId].myId && kars[targetIndices[i]].colourChoice != kars[BotStates[adjustedId].myId].colourChoice) {
					if (getSafetyColour(kars[targetIndices[i]].transform.position).a < 0.99f) {
						// The weight is the score, but at least 1, and quartered while the car is
						// selected. A score of 8 while selected gives 2; a score of 0 gives 1.
						handyWeightList[i] = Mathf.Max(1.0f, kars[targetIndices[i]].score*(kars[targetIndices[i]].selected ? 0.25f : 1.0f));
						sum += handyWeightList[i];
					}
					else
						handyWeightList[i] = 0.0f;
				}
				else
					handyWeightList[i] = 0.0f;
			}
		}
		
		float roll;
		
		if (sum <= 0) {
			BotStates[adjustedId].targetId = -1;
		}
		else {
			roll = Random.Range(0.0f,sum);
			
			// Walks back through the slots, subtracting weights until the rest is at or below
			// roll. With weights 1 and 2 in slots 0 and 1, a roll of 2.5 stops at slot 1 and a
			// roll of 0.5 at slot 0.
			for (i = handyWeightList.Length-1; i >= 0; i--) {
				sum -= handyWeightList[i];
				if (sum <= roll) {
					BotStates[adjustedId].targetId = targetIndices[i];
					return;
				}
			}
			
			BotStates[adjustedId].targetId = -1;
		}
	}
	
	public virtual Color getZoneColour (Vector3 pos) {
		Vector3 tempLevelPos = new Vector3();
		
		tempLevelPos.x = levelRenderer[currentLevelIndex].bounds.max.x - levelRenderer[currentLevelIndex].bounds.min.x;
		tempLevelPos.x = (pos.x - levelRenderer[currentLevelIndex].bounds.min.x)/tempLevelPos.x;
		
		tempLevelPos.y = levelRenderer[currentLevelIndex].bounds.max.z - levelRenderer[currentLevelIndex].bounds.min.z;
		tempLevelPos.y = (pos.z - levelRenderer[currentLevelIndex].bounds.min.z)/tempLevelPos.y;
		
		// Same bounds mapping as getBoundaryColour, on levelZones; points outside the bounds keep
		// their sampled alpha.
		Color tempColor = levelZones[currentLevelIndex].GetPixelBilinear(tempLevelPos.y, tempLevelPos.x);
		
		return tempColor;
	}
	
	/// <summary>
	/// The bot's position and targetVec count as one zone when the summed RGB difference is under
	/// 0.5. Red against a red of 0.8 differs by 0.2 and passes; red against green differs by 2 and
	/// fails. A level with no zone texture always passes.
	/// </summary>
	public virtual bool CheckZoneSafe (int adjustedId) {
		if (levelZones[currentLevelIndex] == null)
			return true;
		else {
			Color tempZoneA = getZoneColour(kars[BotStates[adjustedId].myId].transform.position);
			Color tempZoneB = getZoneColour(BotStates[adjustedId].targetVec);
			
			float zoneDiff = Mathf.Abs(tempZoneA.r - tempZoneB.r) + Mathf.Abs(tempZoneA.g - tempZoneB.g) + Mathf.Abs(tempZoneA.b - tempZoneB.b);
			
			return zoneDiff < 0.5f;
		}
	}
}
