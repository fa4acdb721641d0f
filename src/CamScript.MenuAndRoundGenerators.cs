/*
 * Runs the menu bar and the round flow of the game as hand-written coroutine state machines that
 * work on CamScript's shared static state (kars, targetIndices, mainMenu, team scores). In each
 * MoveNext, _state picks where to resume: the code after the switch runs on the first step,
 * Yield(n, …) makes the next call resume at case n, and case 1 ends the sequence. DrawTop draws
 * the top tab bar and, once play is accepted, resets scores, builds the level and enters Playing
 * or Gambling. The gamble-score enumerator counts a kar's target value into its score.
 * RespawnAllKars pauses after a goal and then reinitialises the kars. PostGameToResults awards the
 * round, decides whether the match is over, and then switches to Victory, back to Gambling, or to
 * Playing.
 */
using UnityEngine;
using System.Collections;

public partial class CamScript : MonoBehaviour
{
	internal sealed partial class DrawTopGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal sealed partial class DrawTopEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, IEnumerator
		{
			public override bool MoveNext()
			{
				// Case 2 runs after a valid play press, case 3 resets the match one step later,
				// and case 4 starts it.
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					// Yields once more, so the reset runs on a later step than the press that set
					// Loading.
					return YieldDefault(3);
				case 3:
					CamScript.heatRoundsWon = 0;
					CamScript.chillRoundsWon = 0;
					CamScript.heatScore = CamScript.chillScore = 0;
					// Clears all 24 kar slots, not only the 12 slots that targetIndices covers.
					for (self.i = 0; self.i < 24; self.i = self.i + 1)
					{
						CamScript.kars[self.i].roundsWon = 0;
						CamScript.kars[self.i].score = 0;
					}
					// Destroys the previous level instance so that only one level exists after the
					// new one is instantiated.
					if (self.thisLevel != null)
						Object.Destroy(self.thisLevel);
					self.thisLevel = (GameObject)Object.Instantiate(self.levels[CamScript.currentLevelIndex], Vector3.zero, Quaternion.identity);
					// Only the Sandstorm entry of levelRenderer is pointed at the renderer of the
					// new instance.
					if (CamScript.currentLevelIndex == (int)LevelChoice.Sandstorm)
						self.levelRenderer[CamScript.currentLevelIndex] = self.thisLevel.renderer;
					return YieldDefault(4);
				case 4:
					Time.timeScale = 1f;
					// Gamble starts on the ante screen through giveRandomAnte, while the other
					// modes go straight into play with the rumble loop.
					if (CamScript.gameMode == (int)GameMode.Gamble)
					{
						CamScript.mainMenu = MenuState.Gambling;
						self.StartCoroutine_Auto(self.giveRandomAnte());
					}
					else
					{
						CamScript.mainMenu = MenuState.Playing;
						self.rumbleSource.Play();
					}
					self.initialiseKars();
					return false;
				}

				// Saves the GUI matrix, and every exit below restores it, so the scaling does not
				// leak into later GUI drawing.
				self.swapMat = GUI.matrix;
				// Draws in a 1440-wide virtual space that is scaled by scale and shifted by
				// offsetVec.x and offsetVec.z.
				GUI.matrix = Matrix4x4.TRS(new Vector3(self.offsetVec.x, 0f, self.offsetVec.z), Quaternion.identity, self.scale);
				GUI.DrawTexture(new Rect(0f, 0f, 1440f, 125f), self.topTex);
				// The demo has no stage tab and uses wider 268 buttons. Normal layout: back
				// 50–274, stage 274–497, players 497–720, rules 720–943, mutators 943–1166, play
				// 1166–1390. Demo layout: back 50–318, players 318–586, rules 586–854, mutators
				// 854–1122, play 1122–1390.
				if ((!self.isDemo && self.GUIButton(new Rect(50f, 0f, 224f, 80f), new GUIContent("< back", "Change game mode, change settings, or just enjoy that lovely title screen."))) || (self.isDemo && self.GUIButton(new Rect(50f, 0f, 268f, 80f), new GUIContent("< back", "Change game mode, find out more about KarBOOM, change settings, or just enjoy that lovely title screen."))))
					CamScript.mainMenu = MenuState.MainMenu;
				if (!self.isDemo)
				{
					// The tab that is open is drawn as a plain label in custom style 19 and cannot
					// be clicked. currentTab 0 is stage, 1 is rules, 2 is players and 3 is
					// mutators.
					if (currentTab == 0)
						GUI.Label(new Rect(274f, 0f, 223f, 80f), "stage", self.mainSkin.customStyles[19]);
					else if (self.GUIButton(new Rect(274f, 0f, 223f, 80f), new GUIContent("stage", "Where do you want to play?")))
						CamScript.mainMenu = MenuState.LevelSelect;
				}
				// Players tab: a label when it is the open tab, otherwise a button that switches
				// to PlayerSelect.
				if (currentTab == 2)
				{
					if (!self.isDemo)
						GUI.Label(new Rect(497f, 0f, 223f, 80f), "players", self.mainSkin.customStyles[19]);
					else
						GUI.Label(new Rect(318f, 0f, 268f, 80f), "players", self.mainSkin.customStyles[19]);
				}
				else if ((!self.isDemo && self.GUIButton(new Rect(497f, 0f, 223f, 80f), new GUIContent("players", "Change your kars, colour, style, weight, who's playing and who's not, all here."))) || (self.isDemo && self.GUIButton(new Rect(318f, 0f, 268f, 80f), new GUIContent("players", "Change your kars, colour, style, weight, who's playing and who's not, all here."))))
					CamScript.mainMenu = MenuState.PlayerSelect;
				if (currentTab == 1)
				{
					if (!self.isDemo)
						GUI.Label(new Rect(720f, 0f, 223f, 80f), "rules", self.mainSkin.customStyles[19]);
					else
						GUI.Label(new Rect(586f, 0f, 268f, 80f), "rules", self.mainSkin.customStyles[19]);
				}
				else if ((!self.isDemo && self.GUIButton(new Rect(720f, 0f, 223f, 80f), new GUIContent("rules", "How is the winner decided? Change the finer details here!"))) || (self.isDemo && self.GUIButton(new Rect(586f, 0f, 268f, 80f), new GUIContent("rules", "How is the winner decided? Change the finer details here!"))))
					CamScript.mainMenu = MenuState.Rules;
				if (currentTab == 3)
				{
					if (!self.isDemo)
						GUI.Label(new Rect(943f, 0f, 223f, 80f), "mutators", self.mainSkin.customStyles[19]);
					else
						GUI.Label(new Rect(854f, 0f, 268f, 80f), "mutators", self.mainSkin.customStyles[19]);
				}
				else if ((!self.isDemo && self.GUIButton(new Rect(943f, 0f, 223f, 80f), new GUIContent("mutators", "Weird ways you can change the game."))) || (self.isDemo && self.GUIButton(new Rect(854f, 0f, 268f, 80f), new GUIContent("mutators", "Weird ways you can change the game."))))
					CamScript.mainMenu = MenuState.MutatorSelect;
				// k counts the occupied target slots (index 0 or above). j counts the slots whose
				// index is below 12, which the tip text below treats as human players.
				if (CamScript.gameMode == (int)GameMode.Gamble)
				{
					self.j = 0;
					self.k = 0;
					self.l = 0;
					for (self.i = 0; self.i < 12; self.i = self.i + 1)
					{
						if (CamScript.targetIndices[self.i] >= 0)
						{
							self.k = self.k + 1;
							if (CamScript.targetIndices[self.i] < 12)
								self.j = self.j + 1;
						}
					}
				}
				else
				{
					// Outside Gamble, j is fixed at 12 so the human-player check always passes,
					// and only k can block play.
					self.j = 12;
					self.l = 12;
					self.k = 0;
					for (self.i = 0; self.i < 12; self.i = self.i + 1)
					{
						if (CamScript.targetIndices[self.i] >= 0)
							self.k = self.k + 1;
					}
				}
				// Checks in priority order: Gamble with teams first, then j below 2, then k below
				// 2. Example: in Gamble with three occupied slots but only one index below 12,
				// j=1, so the human-players message is shown.
				string playTip = (CamScript.gameMode == (int)GameMode.Gamble && self.teamsPlaying) ? "Gamble can't be played in teams - change your kar's colour to change teams." : self.j >= 2 ? self.k >= 2 ? "PLAY Kar<b>BOOM</b> <i>NOW</i>!" : "Two or more players required to play." : "Two or more human players required for Gamble.";
				bool playPressed = (!self.isDemo && self.GUIButton(new Rect(1166f, 0f, 224f, 80f), new GUIContent("play >", playTip))) || (self.isDemo && self.GUIButton(new Rect(1122f, 0f, 268f, 80f), new GUIContent("play >", playTip)));
				// No press: the enumerator ends after drawing this single frame.
				if (!playPressed)
				{
					GUI.matrix = self.swapMat;
					YieldDefault(1);
					return false;
				}
				// Play was pressed but the start rules fail, so it ends with the menu state left
				// unchanged.
				if ((CamScript.gameMode == (int)GameMode.Gamble && self.teamsPlaying) || self.k < 2 || self.j < 2)
				{
					GUI.matrix = self.swapMat;
					return false;
				}
				// A valid start shows Loading and resumes at case 2.
				CamScript.mainMenu = MenuState.Loading;
				GUI.matrix = self.swapMat;
				return YieldDefault(2);
			}
		}
	}

	[System.Serializable]
	internal sealed class GambleTargetScoresGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		/// <summary>
		/// The CamScript whose gamble fields and coroutines this generator drives.
		/// </summary>
		internal CamScript owner;

		public GambleTargetScoresGenerator(CamScript self_)
		{
			owner = self_;
		}

		public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
		{
			// Each enumeration gets a fresh enumerator with its own state and stepDelay.
			return new GambleTargetScoresEnumerator(owner);
		}

		[System.Serializable]
		internal sealed class GambleTargetScoresEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			/// <summary>
			/// Seconds per counted point, chosen so the whole count takes about one second.
			/// Example: targetValue 4 gives 0.25 s per step over 4 steps.
			/// </summary>
			internal float stepDelay;
			internal CamScript owner;

			public GambleTargetScoresEnumerator(CamScript self_)
			{
				owner = self_;
			}

			public override bool MoveNext()
			{
				// Case 2 starts the count after the opening wait. Case 3 adds a point and case 4
				// removes one. Case 5 settles the result once targetValue reaches zero.
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					// When targetValue is 0 this divides by zero, but YieldNextStep then goes
					// straight to case 5 and stepDelay is never used.
					stepDelay = Mathf.Abs(1f / owner.targetValue);
					return YieldNextStep();
				case 3:
					// Moves one point from the target counter into the target kar's score, keeping
					// gambleTimes, gambleValues and the displayed score string in step.
					owner.targetValue = owner.targetValue - 1;
					owner.gambleTimes[owner.gambleTarget] = owner.targetValue;
					owner.gambleValues[owner.gambleTarget] = owner.gambleTimes[owner.gambleTarget];
					CamScript.kars[CamScript.targetIndices[owner.gambleTarget]].score = CamScript.kars[CamScript.targetIndices[owner.gambleTarget]].score + 1;
					CamScript.karScoreStrings[CamScript.targetIndices[owner.gambleTarget]] = CamScript.kars[CamScript.targetIndices[owner.gambleTarget]].score.ToString();
					return YieldNextStep();
				case 4:
					// A negative target is counted back up toward zero, taking one point off the
					// kar each step.
					owner.targetValue = owner.targetValue + 1;
					owner.gambleTimes[owner.gambleTarget] = owner.targetValue;
					owner.gambleValues[owner.gambleTarget] = owner.gambleTimes[owner.gambleTarget];
					CamScript.kars[CamScript.targetIndices[owner.gambleTarget]].score = CamScript.kars[CamScript.targetIndices[owner.gambleTarget]].score - 1;
					CamScript.karScoreStrings[CamScript.targetIndices[owner.gambleTarget]] = CamScript.kars[CamScript.targetIndices[owner.gambleTarget]].score.ToString();
					return YieldNextStep();
				case 5:
					// A kar at or below gambleLossValue gets a new ante, and if the round is over
					// the results simply close. Otherwise the screen is set up for the next bet.
					if (CamScript.kars[CamScript.targetIndices[owner.gambleTarget]].score <= owner.gambleLossValue)
					{
						owner.StartCoroutine_Auto(owner.giveRandomAnte());
						owner.gambleResults = false;
					}
					else if (CamScript.roundOver)
						owner.gambleResults = false;
					else
					{
						owner.gambleMenuOffsetVel = -8f;
						owner.gambleResults = false;
						// Moves the better to the next of 8 slots and wraps around. Example: 3
						// becomes 4, and 7 becomes 0.
						owner.gambleBetter = owner.gambleBetter != 7 ? owner.gambleBetter + 1 : 0;
						owner.targetValue = owner.gambleAnte;
						for (owner.i = 0; owner.i < 12; owner.i = owner.i + 1)
							owner.gambleTimes[owner.i] = owner.gambleValues[owner.i] = owner.i != owner.gambleTarget ? owner.gambleAnte + 1 : owner.gambleAnte;
						// Example: score 5 with ante 3 shows "5 (+3)".
						owner.gambleTargetString = CamScript.kars[CamScript.targetIndices[owner.gambleTarget]].score.ToString() + " (+" + owner.targetValue.ToString() + ")";
						YieldDefault(1);
					}
					return false;
				}

				// A zero target counts as a win; only a negative one is a loss.
				if (owner.targetValue < 0)
					owner.gambleWon = false;
				else
					owner.gambleWon = true;
				owner.gambleTimes[owner.gambleTarget] = owner.targetValue;
				owner.gambleBetter = owner.gambleTarget;
				owner.gambleMenuOffsetFactor = 1f;
				// Slides the results panel in with velocity 8; case 5 later sends it back with -8.
				owner.gambleMenuOffsetVel = 8f;
				return Yield(2, new WaitForSeconds(1f));
			}

			/// <summary>
			/// Chooses the next state from the sign of targetValue. Example: targetValue -2 gives
			/// stepDelay 0.5, so there are two case-4 steps lowering the score by 2, then a 0.5 s
			/// wait before case 5.
			/// </summary>
			bool YieldNextStep()
			{
				if (owner.targetValue > 0)
					return Yield(3, new WaitForSeconds(stepDelay));
				if (owner.targetValue < 0)
					return Yield(4, new WaitForSeconds(stepDelay));
				return Yield(5, new WaitForSeconds(0.5f));
			}
		}
	}

	[System.Serializable]
	internal sealed class RespawnAllKarsGenerator : Boo.Lang.GenericGenerator<Coroutine>
	{
		internal CamScript owner;

		public RespawnAllKarsGenerator(CamScript self_)
		{
			owner = self_;
		}

		public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator()
		{
			// A fresh enumerator, so each respawn sequence starts from its first step.
			return new RespawnAllKarsEnumerator(owner);
		}

		[System.Serializable]
		internal sealed class RespawnAllKarsEnumerator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, IEnumerator
		{
			internal CamScript owner;

			public RespawnAllKarsEnumerator(CamScript self_)
			{
				owner = self_;
			}

			public override bool MoveNext()
			{
				// Case 2 runs after the first 1-second wait, and case 3 runs after a further
				// 2-second wait.
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					return Yield(3, owner.StartCoroutine_Auto(owner.WaitForRealSeconds(2f)));
				case 3:
					owner.boomSource.Stop();
					owner.boostSource.Stop();
					CamScript.celebratingGoal = false;
					Time.timeScale = 1f;
					CamScript.startupCountdown = 3f;
					// The kars are reset and the camera is placed at (0, 600, 500) only if play is
					// still running or paused when the waits end.
					if (CamScript.mainMenu == MenuState.Playing || CamScript.mainMenu == MenuState.Paused)
					{
						owner.initialiseKars();
						owner.transform.position = new Vector3(0f, 600f, 500f);
						YieldDefault(1);
					}
					return false;
				}

				// A goal always clears respawnTriggering and starts the celebration, even when no
				// respawn follows.
				CamScript.respawnTriggering = false;
				CamScript.celebratingGoal = true;
				// With Points victory, a team reaching scoreLimit ends this enumerator with
				// celebratingGoal still set. In other victory types, overtime does the same.
				if (CamScript.victory == (int)VictoryType.Points)
				{
					if (CamScript.chillScore >= CamScript.scoreLimit || CamScript.heatScore >= CamScript.scoreLimit)
						return false;
				}
				else if (owner.overtime)
					return false;
				// The countdown is set to 3 here and set again in case 3 after the waits.
				CamScript.startupCountdown = 3f;
				return Yield(2, owner.StartCoroutine_Auto(owner.WaitForRealSeconds(1f)));
			}
		}
	}

	[System.Serializable]
	internal sealed class PostGameToResultsGenerator : Boo.Lang.GenericGenerator<Coroutine>
	{
		internal CamScript owner;

		public PostGameToResultsGenerator(CamScript self_)
		{
			owner = self_;
		}

		public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator()
		{
			// A fresh enumerator, so each post-game sequence starts from its first step.
			return new PostGameToResultsEnumerator(owner);
		}

		[System.Serializable]
		internal sealed class PostGameToResultsEnumerator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, IEnumerator
		{
			internal CamScript owner;

			public PostGameToResultsEnumerator(CamScript self_)
			{
				owner = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				// Music starts only when the match is over; isGame was decided in the first step.
				case 2:
					if (owner.isGame)
						owner.musicSource.Play();
					return Yield(3, owner.StartCoroutine_Auto(owner.WaitForRealSeconds(2f)));
				case 3:
					CamScript.celebratingGoal = false;
					owner.outroSource.Stop();
					owner.boomSource.Stop();
					owner.boostSource.Stop();
					Time.timeScale = 1f;
					if (owner.isGame)
					{
						CamScript.mainMenu = MenuState.Victory;
						CamScript.roundNum++;
						owner.rumbleSource.Pause();
						owner.disableWeakSpot();
						owner.thisLevel.gameObject.SetActive(false);
						// On a tie there is no winner; otherwise the overall match leader replaces
						// the round winner.
						if (owner.isTie)
							CamScript.winnerId = -1;
						else
							CamScript.winnerId = owner.currentLeader;
						if (CamScript.winnerId >= 0)
						{
							if (CamScript.teamEnabled)
							{
								// In team mode, id 1 gets the blue flag colours and any other id
								// gets the orange ones.
								if (CamScript.winnerId == 1)
								{
									owner.flagInstance.renderer.material.SetColor("_Colour1", new Color(0f, 0.35f, 0.694f));
									owner.flagInstance.renderer.material.SetColor("_Colour2", new Color(0.65f, 0.75f, 0.8862745f));
								}
								else
								{
									owner.flagInstance.renderer.material.SetColor("_Colour1", new Color(0.694f, 0.35f, 0f));
									owner.flagInstance.renderer.material.SetColor("_Colour2", new Color(0.8862745f, 0.75f, 0.65f));
								}
							}
							else
							{
								owner.tempColor = owner.colours[CamScript.kars[CamScript.winnerId].colourChoice];
								// Scales the kar colour to length 0.694 and then caps green at
								// 0.5. This is skipped for black or KarBall. Example: (1,0,0) has
								// length 1 and becomes (0.694,0,0).
								owner.temp = Mathf.Sqrt(owner.tempColor.r * owner.tempColor.r + owner.tempColor.g * owner.tempColor.g + owner.tempColor.b * owner.tempColor.b);
								if (!(owner.temp <= 0) && CamScript.kars[CamScript.winnerId].colourChoice != (int)ColourChoice.KarBall)
								{
									owner.temp = 0.694f / owner.temp;
									owner.tempColor.r = owner.tempColor.r * owner.temp;
									owner.tempColor.g = owner.tempColor.g * owner.temp;
									owner.tempColor.b = owner.tempColor.b * owner.temp;
									owner.tempColor.g = Mathf.Min(owner.tempColor.g, 0.5f);
								}
								owner.flagInstance.renderer.material.SetColor("_Colour1", owner.tempColor);
								owner.flagInstance.renderer.material.SetColor("_Colour2", new Color(0.8862745f, 0.8862745f, 0.8862745f));
							}
							// The overlay is the inverse of the flag colour, scaled by 0.7 per
							// channel. Example: (0.694,0,0) gives (0,0.7,0.7). The alpha is left
							// as read.
							owner.overlayColour = owner.flagInstance.renderer.material.GetColor("_Colour1");
							owner.overlayColour.r = (1f - owner.overlayColour.r / 0.694f) * 0.7f;
							owner.overlayColour.g = (1f - owner.overlayColour.g / 0.694f) * 0.7f;
							owner.overlayColour.b = (1f - owner.overlayColour.b / 0.694f) * 0.7f;
						}
					}
					else if (CamScript.gameMode == (int)GameMode.Gamble)
					{
						CamScript.mainMenu = MenuState.Gambling;
						owner.initialiseKars();
						owner.gambleResults = true;
						owner.StartCoroutine_Auto(owner.giveGambleTargetScores());
						CamScript.roundNum++;
						Debug.Log("Back to GAMBLING SCREEN");
					}
					else
					{
						CamScript.mainMenu = MenuState.Playing;
						owner.rumbleSource.Play();
						owner.initialiseKars();
					}
					YieldDefault(1);
					return false;
				}

				// The first step plays the outro at three quarters of the listener volume.
				owner.outroSource.PlayOneShot(owner.outroFile, 0.75f * AudioListener.volume);
				// A Gamble winner keeps the round only with a score of at least gambleWinValue, or
				// when exactly one of the first 8 slots with an index below 12 is still above
				// gambleLossValue. Otherwise there is no winner.
				if (CamScript.gameMode == (int)GameMode.Gamble && CamScript.winnerId >= 0)
				{
					if (CamScript.kars[CamScript.winnerId].score >= owner.gambleWinValue)
						CamScript.kars[CamScript.winnerId].roundsWon = CamScript.kars[CamScript.winnerId].roundsWon + 1;
					else
					{
						owner.j = 0;
						for (owner.i = 0; owner.i < 8; owner.i = owner.i + 1)
						{
							if (CamScript.targetIndices[owner.i] >= 0 && CamScript.targetIndices[owner.i] < 12 && CamScript.kars[CamScript.targetIndices[owner.i]].score > owner.gambleLossValue)
								owner.j = owner.j + 1;
						}
						if (owner.j == 1)
							CamScript.kars[CamScript.winnerId].roundsWon = CamScript.kars[CamScript.winnerId].roundsWon + 1;
						else
							CamScript.winnerId = -1;
					}
				}
				if (CamScript.winnerId >= 0)
				{
					if (!CamScript.teamEnabled)
					{
						// Credits the first shown kar with the winner's colour and moves winnerId
						// to it. Example: winner 5 has colour 2 and kar 1 shows colour 2, so kar 1
						// gets the round and winnerId becomes 1.
						for (owner.i = 0; owner.i < CamScript.kars.Length; owner.i = owner.i + 1)
						{
							if (CamScript.kars[owner.i].showScore && CamScript.kars[owner.i].colourChoice == CamScript.kars[CamScript.winnerId].colourChoice)
							{
								CamScript.kars[owner.i].roundsWon = CamScript.kars[owner.i].roundsWon + 1;
								Debug.Log("ROUNDS WON: " + CamScript.kars[owner.i].roundsWon + ", id = " + owner.i + ", " + CamScript.winnerId);
								CamScript.winnerId = owner.i;
								break;
							}
						}
					}
					else if (CamScript.winnerId == 1)
						CamScript.chillRoundsWon++;
					else
						CamScript.heatRoundsWon++;
				}
				owner.currentLeaderScore = 0;
				owner.runnerUpScore = 0;
				CamScript.chillGoodTime = CamScript.heatGoodTime = CamScript.chillBadTime = CamScript.heatBadTime = 0;
				for (owner.i = 0; owner.i < 24; owner.i = owner.i + 1)
				{
					CamScript.goodTime[owner.i] = 0;
					CamScript.badTime[owner.i] = 0;
					// Because the comparison is >=, ties go to the later index. Example: kars 3
					// and 7 both on 2 rounds makes kar 7 the leader.
					if (CamScript.kars[owner.i].roundsWon >= owner.currentLeaderScore)
					{
						owner.currentLeader = owner.i;
						owner.currentLeaderScore = CamScript.kars[owner.i].roundsWon;
					}
				}
				if (CamScript.winnerId >= 0 && !CamScript.teamEnabled)
					CamScript.goodTime[CamScript.winnerId] = Time.time;
				// The runner-up is the highest round count among all kars other than the leader.
				for (owner.i = 0; owner.i < 24; owner.i = owner.i + 1)
				{
					if (owner.i != owner.currentLeader && owner.runnerUpScore < CamScript.kars[owner.i].roundsWon)
						owner.runnerUpScore = CamScript.kars[owner.i].roundsWon;
				}
				owner.isGame = true;
				owner.isTie = false;
				// Teams replace the per-kar leader: 0 is heat and 1 is chill, and a tie marks
				// isTie with leader 1.
				if (CamScript.teamEnabled)
				{
					if (CamScript.heatRoundsWon == CamScript.chillRoundsWon)
					{
						owner.isTie = true;
						owner.currentLeader = 1;
						owner.currentLeaderScore = CamScript.heatRoundsWon;
						owner.runnerUpScore = CamScript.chillRoundsWon;
					}
					else if (CamScript.heatRoundsWon > CamScript.chillRoundsWon)
					{
						owner.currentLeader = 0;
						owner.currentLeaderScore = CamScript.heatRoundsWon;
						owner.runnerUpScore = CamScript.chillRoundsWon;
					}
					else
					{
						owner.currentLeaderScore = CamScript.chillRoundsWon;
						owner.runnerUpScore = CamScript.heatRoundsWon;
						owner.currentLeader = 1;
					}
				}
				// isGame means the match is over: the leader has reached the chosen round target
				// and, with winByTwo, leads by at least 2. Example: target 3 with a 3–2 score and
				// winByTwo keeps the match going.
				if (owner.currentLeaderScore < owner.roundsChoices[Mathf.FloorToInt(owner.roundsChoice)] || (owner.winByTwo && owner.currentLeaderScore - owner.runnerUpScore < 2))
					owner.isGame = false;
				else
					owner.isGame = true;
				return Yield(2, owner.StartCoroutine_Auto(owner.WaitForRealSeconds(1f)));
			}
		}
	}

	[System.Serializable]
	internal sealed partial class BotAIGenerator : Boo.Lang.GenericGenerator<YieldInstruction>
	{
		/// <summary>
		/// The bot identity and the owning CamScript, both handed unchanged to every enumerator
		/// this generator creates.
		/// </summary>
		internal PlayerKey myId;
		internal CamScript self;

		public BotAIGenerator(PlayerKey myId, CamScript self_)
		{
			this.myId = myId;
			self = self_;
		}

		public override System.Collections.Generic.IEnumerator<YieldInstruction> GetEnumerator()
		{
			// Each enumeration starts a new bot enumerator with the same id and owner.
			return new BotAIEnumerator(myId, self);
		}

		[System.Serializable]
		internal sealed partial class BotAIEnumerator : Boo.Lang.GenericGeneratorEnumerator<YieldInstruction>, IEnumerator
		{
			internal PlayerKey myId;
			internal CamScript self;

			public BotAIEnumerator(PlayerKey myId, CamScript self_)
			{
				this.myId = myId;
				self = self_;
			}
		}
	}
}
