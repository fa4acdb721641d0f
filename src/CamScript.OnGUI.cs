public partial class CamScript : UnityEngine.MonoBehaviour
{

	#region "Methods"

	/// <summary>
	/// Draws every menu and the in-match overlay once per GUI event. Everything is laid out on a
	/// virtual 1440x1080 canvas, and the HUD and score rows use a separate 1920-wide canvas.
	/// Several GUI.color, backgroundColor and matrix changes are made and undone in sequence, so
	/// moving a block can leak tint or scale into the blocks after it.
	/// </summary>
	public virtual void OnGUI ()
	{
		
		// The skin is assigned at the start of every GUI event, so every widget drawn below
		// without an explicit style, and every style looked up through mainSkin.customStyles,
		// comes from this one skin.
		UnityEngine.GUI.skin = mainSkin;
		
		// showRounds is cleared on every call. It is set again only by the Playing branch once a
		// round is over, or by the Victory screen. The round tally row near the end reads it after
		// the menu switch has run.
		showRounds = false;
		
		// Input is unblocked first on every call, so the block set during the countdown further
		// down lasts only for the calls in which that countdown test still passes.
		KarInput.blocked = false;
		
		// Splash fade-in. Alpha stays 0 until 1.75 s of real time, then rises at 4 per second and
		// reaches 1 at 2.0 s. At 1.875 s it is (1.875 - 1.75) * 4 = 0.5. Real time is used so the
		// fade still runs while Time.timeScale is 0.
		if (UnityEngine.Time.realtimeSinceStartup < 2) {
			float alpha = UnityEngine.Mathf.Max (UnityEngine.Time.realtimeSinceStartup - 1.75f, 0) * 4;
			
			// Only the alpha channel is replaced. The red, green and blue already in GUI.color are
			// kept as they are.
			UnityEngine.Color col = UnityEngine.GUI.color;
			col.a = alpha;
			
			UnityEngine.GUI.color = col;
		} else {
			// From 2 seconds on, the alpha is pinned to 1 on every call. This is the value later
			// saved as savedAlpha and put back before the menus draw.
			float alpha = 1;
			
			UnityEngine.Color col = UnityEngine.GUI.color;
			col.a = alpha;
			
			UnityEngine.GUI.color = col;
		}
		
		// i is one shared counter for many loops in this method, and the time-limit box also
		// borrows it to hold whole seconds. Each use sets it first, so nothing may rely on a value
		// left over from an earlier block.
		int i = 0;
		
		// horizontal records which axis gets the padding bars, and it picks which of the two
		// offset formulas is used below.
		bool horizontal;
		
		// At 4:3 or wider, scale by height so the 1080 rows fit and pad the sides. Narrower
		// screens scale by width and pad top and bottom. 1.3333334 is 1440/1080.
		if ((UnityEngine.Screen.width + 0f) / UnityEngine.Screen.height >= 1.3333334f) {
			
			horizontal = true;
			
			// On 2560x1440 the ratio is about 1.78, so this branch runs and both axes scale by
			// 1440 / 1080 = 1.3333. Equal x and y scale keeps the canvas from stretching.
			scale.y = UnityEngine.Screen.height / 1080f;
			scale.x = scale.y;
		} else {
			
			horizontal = false;
			
			// On 1280x1024 the ratio is 1.25, which is below 4:3, so both axes scale by 1280 /
			// 1440 = 0.8889 and the canvas becomes 1280 by 960 on screen.
			scale.x = UnityEngine.Screen.width / 1440f;
			scale.y = scale.x;
		}
		
		// The z scale is kept at 1 so the TRS matrix stays invertible, which ScreenToGUIPoint
		// needs when it undoes the matrix for the gamepad cursors.
		scale.z = 1;
		
		// The matrix in force on entry is kept here and put back as the very last step of the
		// method.
		UnityEngine.Matrix4x4 originalMatrix = UnityEngine.GUI.matrix;
		
		// swapVec is only used as scratch space for each player slot's top-left corner in the
		// player select screen.
		UnityEngine.Vector3 swapVec = default(UnityEngine.Vector3);
		
		// Centres the 1440x1080 canvas in the padding. On 1920x1080 the scale is 1, and the x
		// offset is (1920/1440 - 1) / 2 * 1440 = 240, giving a 240-pixel bar on each side.
		if (horizontal)
			offsetVec = new UnityEngine.Vector3 (((UnityEngine.Screen.width + 0f) / 1440f - scale.y) / 2 * 1440, 0, 0);
		else
			offsetVec = new UnityEngine.Vector3 (0, ((UnityEngine.Screen.height + 0f) / 1080f - scale.x) / 2 * 1080, 0);
		
		// TRS applies the translation after scaling, so the offset is in real screen pixels. On
		// 1280x1024 the narrow case gives (1024 / 1080 - 0.8889) / 2 * 1080 = 32, so the 960-tall
		// canvas gets a 32-pixel bar above and below.
		UnityEngine.GUI.matrix = UnityEngine.Matrix4x4.TRS (offsetVec, UnityEngine.Quaternion.identity, scale);
		
		// This runs after GUI.matrix is set because ScreenToGUIPoint undoes the current matrix.
		// The 12-pixel hotspot shift is scaled first so that, after the inverse transform, it
		// matches the -12 used for the mouse cursor.
		for (i = 0; i < 8; i++)
			cursorRelPos [i] = UnityEngine.GUIUtility.ScreenToGUIPoint (new UnityEngine.Vector2 (cursorPosition [i].x - 12 * scale.x, cursorPosition [i].y - 12 * scale.y));
		
		// The HUD timer and score limit box are drawn on a 1920-wide top-left canvas with no
		// centring offset, so they stay pinned to the real top edge. The previous matrix is kept
		// in swapMat and restored at the end of this block.
		if (mainMenu == MenuState.Playing || mainMenu == MenuState.Paused) {
			
			// swapMat holds the centred 1440 canvas matrix while the HUD draws on its own canvas.
			swapMat = UnityEngine.GUI.matrix;
			
			// The shared scale field is overwritten here with the 1920-wide factor. The centred
			// matrix and the cursor positions were already built from the earlier value, so they
			// are not affected.
			scale.x = UnityEngine.Screen.width / 1920f;
			scale.y = scale.x;
			
			// With no offset, x 960 on this canvas is the real screen centre at any width. Both
			// HUD boxes below are centred on it: 760 + 400 / 2 = 960 and 870 + 180 / 2 = 960.
			UnityEngine.GUI.matrix = UnityEngine.Matrix4x4.TRS (UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity, scale);
			
			// Showdown draws no timer box and no score limit box.
			if (gameMode != (int) GameMode.Showdown) {
				// Only time-limit and score-limit games get a box here. Any other victory type
				// draws nothing in this block.
				if (victory == (int) VictoryType.Time) {
					// The leader's colour tints the box. An equal score counts as a tie only when
					// the two kars differ in colour, because kars of the same colour are one side.
					// In that case continue skips the > test, which could not pass anyway.
					int highestScore = int.MinValue;
					// bestKar stays -1 until a shown kar passes the > test. The tie test reads it
					// first, which is why it checks bestKar < 0 before indexing.
					int bestKar = -1;
					
					// tiedForFirst is 1 while the best score so far is shared by a kar of another
					// colour. A later, strictly higher score sets it back to 0.
					int tiedForFirst = 0;
					
					if (!teamEnabled) {
						// Example: a red kar on 5, a blue kar on 5, then a green kar on 7. Red
						// becomes best with 5. Blue equals 5 with a different colour, so
						// tiedForFirst becomes 1. Green's 7 clears the tie and becomes best.
						for (i = 0; i < kars.Length; i++) {
							// Kars whose score is hidden, such as kars not placed in any slot,
							// take no part in the leader test.
							if (kars [i].showScore) {
								if (kars [i].score == highestScore)
									if (bestKar < 0 || kars [bestKar].colourChoice != kars [i].colourChoice) {
										tiedForFirst = 1;
										continue;
									}
								
								if (kars [i].score > highestScore) {
									highestScore = kars [i].score;
									tiedForFirst = 0;
									bestKar = i;
								}
							}
						}
						
						// In Gamble, the kar under the current bid owns the box whatever the
						// scores are.
						if (gameMode == (int) GameMode.Gamble && gambleTarget >= 0 && targetIndices [gambleTarget] >= 0) {
							bestKar = targetIndices [gambleTarget];
							tiedForFirst = 0;
						}
						
						// A tie draws plain grey. The KarBall colour is drawn as darker grey
						// instead of its palette entry.
						if (tiedForFirst != 0)
							UnityEngine.GUI.backgroundColor = UnityEngine.Color.grey;
						else if (kars [bestKar].colourChoice == (int) ColourChoice.KarBall)
							UnityEngine.GUI.backgroundColor = UnityEngine.Color.grey * 0.5f;
						else
							UnityEngine.GUI.backgroundColor = UnityEngine.GUI.backgroundColor = colours [kars [bestKar].colourChoice];
					} else {
						UnityEngine.GUI.backgroundColor = colours [(int) ColourChoice.Chill];
						
						// Team games compare the two team totals directly. An equal total gives
						// grey.
						UnityEngine.GUI.backgroundColor = (chillScore > heatScore) ? colours [(int) ColourChoice.Chill] : ((heatScore > chillScore) ? colours [(int) ColourChoice.Heat] : UnityEngine.Color.grey);
					}
					
					// The chosen tint is kept, but its alpha is set to 0.5 so the box is half
					// see-through. Color.grey * 0.5 also scales alpha, but that alpha is replaced
					// here.
					float alpha = 0.5f;
					
					UnityEngine.Color col = UnityEngine.GUI.backgroundColor;
					col.a = alpha;
					
					UnityEngine.GUI.backgroundColor = col;
					
					// i is reused as whole seconds of timeLimit. The label is h:mm:ss.mmm, so
					// 3725.5 shows as 1:02:05.500.
					i = UnityEngine.Mathf.FloorToInt (timeLimit);
					
					// The box starts at y -35, above the top of the screen, so only its lower 90
					// pixels are on screen.
					UnityEngine.GUI.Box (new UnityEngine.Rect (760, -35, 400, 125), string.Empty, mainSkin.customStyles [23]);
					
					// In overtime the clock text is replaced by a fixed label, and the tinted box
					// stays behind it.
					if (overtime) {
						// Every score label is drawn twice, at the same rect with two skin styles,
						// so both layers line up. Keep the pairs identical when changing the text.
						UnityEngine.GUI.Label (new UnityEngine.Rect (760, -35, 400, 125), "OVERTIME", mainSkin.customStyles [(int) SkinStyles.MenuBigCentred]);
						UnityEngine.GUI.Label (new UnityEngine.Rect (760, -35, 400, 125), "OVERTIME", mainSkin.customStyles [(int) SkinStyles.ScoreBigCentred]);
					} else {
						// For timeLimit 3725.5: i = 3725, i / 3600 = 1, (i / 60) % 60 = 62 % 60 =
						// 2, i % 60 = 5, and floor(3725500) % 1000 = 500. Integer division drops
						// the remainders at each step.
						UnityEngine.GUI.Label (new UnityEngine.Rect (760, -35, 400, 125), string.Format ("{0:0}:{1:00}:{2:00}.{3:000}", i / 3600, (i / 60) % 60, i % 60, UnityEngine.Mathf.FloorToInt (timeLimit * 1000) % 1000), mainSkin.customStyles [(int) SkinStyles.MenuBigCentred]);
						UnityEngine.GUI.Label (new UnityEngine.Rect (760, -35, 400, 125), string.Format ("{0:0}:{1:00}:{2:00}.{3:000}", i / 3600, (i / 60) % 60, i % 60, UnityEngine.Mathf.FloorToInt (timeLimit * 1000) % 1000), mainSkin.customStyles [(int) SkinStyles.ScoreBigCentred]);
					}
					
					// backgroundColor goes back to white so the leader tint does not reach the
					// countdown and menus drawn after this block.
					UnityEngine.GUI.backgroundColor = UnityEngine.Color.white;
				} else if (victory == (int) VictoryType.Points) {
					// The same leader and tie rules as the time-limit box above.
					int highestScore = int.MinValue;
					// The score box has no Gamble override like the time box above, and in team
					// games the two team totals set the tint directly.
					int bestKar = -1;
					
					int tiedForFirst = 0;
					
					if (!teamEnabled) {
						for (i = 0; i < kars.Length; i++) {
							if (kars [i].showScore) {
								if (kars [i].score == highestScore)
									if (bestKar < 0 || kars [bestKar].colourChoice != kars [i].colourChoice) {
										tiedForFirst = 1;
										continue;
									}
								
								if (kars [i].score > highestScore) {
									highestScore = kars [i].score;
									tiedForFirst = 0;
									bestKar = i;
								}
							}
						}
						
						if (tiedForFirst != 0)
							UnityEngine.GUI.backgroundColor = UnityEngine.Color.grey;
						else if (kars [bestKar].colourChoice == (int) ColourChoice.KarBall)
							UnityEngine.GUI.backgroundColor = UnityEngine.Color.grey * 0.5f;
						else
							UnityEngine.GUI.backgroundColor = UnityEngine.GUI.backgroundColor = colours [kars [bestKar].colourChoice];
					} else
						UnityEngine.GUI.backgroundColor = (chillScore > heatScore) ? colours [(int) ColourChoice.Chill] : ((heatScore > chillScore) ? colours [(int) ColourChoice.Heat] : UnityEngine.Color.grey);
					
					float alpha = 0.5f;
					
					UnityEngine.Color col = UnityEngine.GUI.backgroundColor;
					col.a = alpha;
					
					UnityEngine.GUI.backgroundColor = col;
					
					// A narrower 180-wide box is used because it holds only the limit number and
					// its increase.
					UnityEngine.GUI.Box (new UnityEngine.Rect (870, -35, 180, 125), string.Empty, mainSkin.customStyles [(int) SkinStyles.Score2BoxX]);
					
					// pickedLimit is the limit picked on the rules screen, and scoreLimit may have
					// grown past it during play. With a pick of 10 and a current limit of 12, the box
					// reads "10 +2". When nothing was added, only the limit is shown.
					int pickedLimit = scoreLimits [UnityEngine.Mathf.FloorToInt (scoreChoice)];
					// added is how far play has raised scoreLimit above the value picked on the
					// rules screen.
					int added = scoreLimit - pickedLimit;
					
					// Each branch draws one label pair with identical text: the bare limit when
					// nothing was added, or the picked limit with its increase.
					if (added == 0) {
						UnityEngine.GUI.Label (new UnityEngine.Rect (870, -35, 180, 125), scoreLimit.ToString (), mainSkin.customStyles [(int) SkinStyles.MenuBigCentred]);
						UnityEngine.GUI.Label (new UnityEngine.Rect (870, -35, 180, 125), scoreLimit.ToString (), mainSkin.customStyles [(int) SkinStyles.ScoreBigCentred]);
					} else {
						UnityEngine.GUI.Label (new UnityEngine.Rect (870, -35, 180, 125), string.Format ("{0} +{1}", pickedLimit, added), mainSkin.customStyles [(int) SkinStyles.MenuBigCentred]);
						UnityEngine.GUI.Label (new UnityEngine.Rect (870, -35, 180, 125), string.Format ("{0} +{1}", pickedLimit, added), mainSkin.customStyles [(int) SkinStyles.ScoreBigCentred]);
					}
					
					UnityEngine.GUI.backgroundColor = UnityEngine.Color.white;
				}
			}
			
			// The centred 1440 canvas is back in force for the countdown headings and the menus.
			UnityEngine.GUI.matrix = swapMat;
		}
		
		// Keeps the splash-fade alpha so the countdown's own fades do not carry into the menus. It
		// is put back at 312.
		float savedAlpha = UnityEngine.GUI.color.a;
		
		// Kar input stays blocked for the whole countdown, through the "3, 2, 1" phases, and is
		// only released once startupCountdown reaches 0.
		if (startupCountdown > 0 && mainMenu == MenuState.Playing)
			KarInput.blocked = true;
		
		// The countdown runs downward through these phases. Above 1.5 it shows the mode heading,
		// which fades in from 3.25 to 3.0 at 4x speed and fades out from 2.5 to 1.5. Then "3"
		// shows from 1.5 to 1, "2" from 1 to 0.5, "1" from 0.5 to 0, and "play" from 0 to -1.
		// Below -1 nothing is drawn.
		if (startupCountdown > 1.5f) {
			// alpha is worked out per phase and written into GUI.color before the heading is
			// drawn. Example: at 3.125 the fade-in gives (3.25 - 3.125) * 4 = 0.5, and at 2.0 the
			// fade-out gives 2.0 - 1.5 = 0.5.
			float alpha;
			
			// Above 3.25 the fade-in term is negative and clamps to 0, so the heading stays hidden
			// when the countdown first starts.
			if (startupCountdown > 2.5f)
				alpha = UnityEngine.Mathf.Clamp ((3.25f - startupCountdown) * 4, 0, 1);
			else
				alpha = UnityEngine.Mathf.Clamp (startupCountdown - 1.5f, 0, 1);
			
			UnityEngine.Color col = UnityEngine.GUI.color;
			col.a = alpha;
			
			UnityEngine.GUI.color = col;
			
			// This sets the beep latch to a value no later phase uses, so the "3" phase always
			// beeps once after a heading. Each later phase plays its sound once, on the first
			// frame it sees a different latch value, however many OnGUI calls fall inside the
			// phase.
			lastBeepTrigger = 4;			
			
			// Each mode draws its own heading texture across the top of the canvas. KOTH draws a
			// text label in its place.
			switch (gameMode) {
			case (int) GameMode.Showdown:
				UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (215, 0, 1024, 256), h_showdown);
				break;
			case (int) GameMode.Classic:
				UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (215, 0, 1024, 256), h_klassic);
				break;
			case (int) GameMode.CTF:
				// A non-zero team score means this countdown follows a goal, so the scoring team's
				// heading replaces the mode title.
				if (chillScore != 0 || heatScore != 0) {
					// chillScored picks which team's heading is shown. headingOffset moves both
					// heading lines together, so they stay 110 pixels apart.
					if (chillScored)
						UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (215 + headingOffset.x, 302 + headingOffset.y, 1024, 256), h_chill);
					else
						UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (215 + headingOffset.x, 302 + headingOffset.y, 1024, 256), h_heat);
					
					// The "score" line sits 110 pixels below the team heading, the same spacing
					// the round-over headings use.
					UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (215 + headingOffset.x, 412 + headingOffset.y, 1024, 256), h_score);
				} else
					UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (215, 0, 1024, 256), h_karball);
				
				break;
			case (int) GameMode.Gamble:
				UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (215, 0, 1024, 256), h_gamble);
				break;
			case (int) GameMode.KOTH:
				UnityEngine.GUI.Label (new UnityEngine.Rect (0, 20, 1440, 1080), "KING OF THE HILL");
				break;
			}
		} else if (startupCountdown > 1) {
			UnityEngine.Color col = UnityEngine.GUI.color;
			
			// The "3" fades from full at 1.5 to nothing at 1. At 1.25 the alpha is (1.25 - 1) * 2
			// = 0.5.
			float alpha = UnityEngine.Mathf.Clamp ((startupCountdown - 1) * 2, 0, 1);
			col.a = alpha;
			
			UnityEngine.GUI.color = col;
			
			// The three digits and "play" all use the same 512 by 256 rect at 471, 312, so each
			// one replaces the last in the same place.
			UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (471, 312, 512, 256), h_3);
			
			// The latch makes the beep play once per phase, even though OnGUI runs several times
			// per frame and many frames fall inside one phase.
			if (lastBeepTrigger != 3) {
				lastBeepTrigger = 3;
				
				// Pitch is reset to 1 before each beep, so a pitch set elsewhere on beepSource
				// does not carry into the countdown.
				beepSource.pitch = 1;
				// PlayOneShot lets a beep overlap a sound already playing on the source. The
				// volume follows the global listener volume at three quarters.
				beepSource.PlayOneShot (beep1File, UnityEngine.AudioListener.volume * 0.75f);
			}
		} else if (startupCountdown > 0.5f) {
			// The "2" fades from 1 at 1.0 to 0 at 0.5. At 0.75 the alpha is (0.75 - 0.5) * 2 =
			// 0.5.
			float alpha = UnityEngine.Mathf.Clamp ((startupCountdown - 0.5f) * 2, 0, 1);
			
			UnityEngine.Color col = UnityEngine.GUI.color;
			col.a = alpha;
			
			UnityEngine.GUI.color = col;
			
			UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (471, 312, 512, 256), h_2);
			
			if (lastBeepTrigger != 2) {
				lastBeepTrigger = 2;
				
				beepSource.pitch = 1;
				beepSource.PlayOneShot (beep1File, UnityEngine.AudioListener.volume * 0.75f);
			}
		} else if (startupCountdown > 0) {
			// The "1" fades the same way over its half second. At 0.25 the alpha is 0.25 * 2 =
			// 0.5.
			float alpha = UnityEngine.Mathf.Clamp (startupCountdown * 2, 0, 1);
			
			UnityEngine.Color col = UnityEngine.GUI.color;
			col.a = alpha;
			
			UnityEngine.GUI.color = col;
			
			UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (471, 312, 512, 256), h_1);
			
			if (lastBeepTrigger != 1) {
				lastBeepTrigger = 1;
				
				beepSource.pitch = 1;
				beepSource.PlayOneShot (beep1File, UnityEngine.AudioListener.volume * 0.75f);
			}
		} else if (startupCountdown > -1) {
			
			// "play" fades over a whole second, twice as long as each digit. At -0.5 the alpha is
			// -0.5 + 1 = 0.5.
			float alpha = UnityEngine.Mathf.Clamp (startupCountdown + 1, 0, 1);
			
			UnityEngine.Color col = UnityEngine.GUI.color;
			col.a = alpha;
			
			UnityEngine.GUI.color = col;
			
			UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (471, 312, 512, 256), h_play);
			
			if (lastBeepTrigger != 0) {
				lastBeepTrigger = 0;
				
				beepSource.pitch = 1;
				// The final "play" phase uses the second beep clip. The three numbers share the
				// first one.
				beepSource.PlayOneShot (beep2File, UnityEngine.AudioListener.volume * 0.75f);
			}
		}
		
		{
			// Whichever phase ran, its alpha is replaced by the saved splash alpha, so the menus
			// below fade only with the splash.
			float alpha = savedAlpha;
			
			UnityEngine.Color col = UnityEngine.GUI.color;
			col.a = alpha;
			
			UnityEngine.GUI.color = col;
		}
		
		// Each menu case here sets showToolTip and showScores. These decide whether the tooltip
		// and the score row are drawn after the switch.
		switch (mainMenu) {
		case MenuState.MainMenu:
			// Tooltips and all main menu buttons ignore input until the splash alpha passes 0.8,
			// so early clicks during the fade do nothing.
			showToolTip = UnityEngine.GUI.color.a > 0.8f;
			
			// The main column slides left as mainMenuOffset grows, making room for the sub-menu
			// column at 380.
			UnityEngine.GUI.BeginGroup (new UnityEngine.Rect (495 - mainMenuOffsetConstant * mainMenuOffset, 200, 450, 1050));
			
			// The column's background box is 750 tall, and the group is 1050 tall.
			UnityEngine.GUI.Box (new UnityEngine.Rect (0, 0, 450, 750), string.Empty);
			
			// Pressing the button of the sub-menu that is already open and opening sets a negative
			// velocity, which slides it shut. Any other press swaps in that sub-menu and slides it
			// open.
			if (GUIButton (new UnityEngine.Rect (25, 80, 400, 80), new UnityEngine.GUIContent ("play", "Setup and play a game of Kar<b>BOOM</b>!"), (mainSubMenu == MenuState.GameSelect && mainMenuOffsetVel > 0))) {
				// GUI.color.a is still the splash alpha at this point, so a press during the fade
				// is drawn but does nothing.
				if (UnityEngine.GUI.color.a > 0.8f) {
					// Example: the game list is open with velocity 8, so a press sets -8 and it
					// slides shut. A press while it is at -8 fails this test and sets 8, so it
					// slides open again.
					if (mainSubMenu == MenuState.GameSelect && mainMenuOffsetVel >= 0) {
						mainMenuOffsetVel = -8;
					} else {
						// Switching sub-menus only changes which content draws in the right
						// column. The slide offset carries on from wherever it was.
						mainSubMenu = MenuState.GameSelect;
						mainMenuOffsetVel = 8;
					}
				}
			}
			
			if (GUIButton (new UnityEngine.Rect (25, 160, 400, 80), new UnityEngine.GUIContent ("settings", "Change game settings - game volume, or graphics options. I recommend turning on anti aliasing if your computer can handle that smoothly."), (mainSubMenu == MenuState.Settings && mainMenuOffsetVel > 0))) {
				if (UnityEngine.GUI.color.a > 0.8f) {
					if (mainSubMenu == MenuState.Settings && mainMenuOffsetVel >= 0) {
						mainMenuOffsetVel = -8;
					} else {
						mainSubMenu = MenuState.Settings;
						mainMenuOffsetVel = 8;
					}
				}
			}
			
			// How to and about replace the whole main menu instead of opening in the side column.
			if (GUIButton (new UnityEngine.Rect (25, 240, 400, 80), new UnityEngine.GUIContent ("how to", "Find out how to control so many different kars on one computer.")))
				if (UnityEngine.GUI.color.a > 0.8f)
					mainMenu = MenuState.HowTo;
			
			if (GUIButton (new UnityEngine.Rect (25, 480, 400, 80), new UnityEngine.GUIContent ("about", "Find out more about Kar<b>BOOM</b>!")))
				if (UnityEngine.GUI.color.a > 0.8f)
					mainMenu = MenuState.About;
			
			if (!UnityEngine.Application.isWebPlayer) {
				// Quitting takes two presses. The second press only confirms while buttonPressNum
				// still holds the value recorded at the first press. Outside the web player only,
				// because a web page cannot be quit from here.
				if (quitConfirm != buttonPressNum) {
					// The press and the alpha test are joined with &&, so the latch is only set by
					// a press that counts.
					if (GUIButton (new UnityEngine.Rect (25, 560, 400, 80), new UnityEngine.GUIContent ("quit", "Leave Kar<b>BOOM</b> - just for now. I mean, you'll come back, right? <i>Right?</i>\nPress twice to confirm.")) && UnityEngine.GUI.color.a > 0.8f) {
						// Recording the current press count turns this row into the "really quit?"
						// button on the next draw.
						quitConfirm = buttonPressNum;
					}
				} else if (GUIButton (new UnityEngine.Rect (25, 560, 400, 80), new UnityEngine.GUIContent ("really quit?", "You're really leaving Kar<b>BOOM</b>?\nPress again to confirm.")) && UnityEngine.GUI.color.a > 0.8f) {
					quitConfirm = buttonPressNum;
					
					UnityEngine.Application.Quit ();
				}
			}
			// This closes the main column group, so the side column below starts from canvas
			// coordinates again.
			UnityEngine.GUI.EndGroup ();
			
			{
				// The sub-menu column fades with its slide offset, so it is invisible while
				// closed.
				float alpha = mainMenuOffset;
				
				UnityEngine.Color col = UnityEngine.GUI.color;
				col.a = alpha;
				
				UnityEngine.GUI.color = col;
			}
			
			// The side column starts at x 945, just right of the main column's 495 + 450. It
			// shifts left by the same amount, so the two columns stay side by side as they slide.
			UnityEngine.GUI.BeginGroup (new UnityEngine.Rect (945 - mainMenuOffsetConstant * mainMenuOffset, 200, 450, 1050));
			
			// Only Settings and GameSelect draw content here. For any other sub-menu value the
			// side column stays empty.
			switch (mainSubMenu) {
			case MenuState.Settings:
				// The settings sub-menu is drawn at any column alpha. Only the game list checks
				// alpha first.
				drawSettings (false);
				
				break;
			case MenuState.GameSelect:
				// The game list is skipped while the column is fully transparent, so its buttons
				// cannot be pressed while it is closed.
				if (UnityEngine.GUI.color.a > 0) {
					UnityEngine.GUI.Box (new UnityEngine.Rect (0, 0, 450, 750), string.Empty);
					
					if (GUIButton (new UnityEngine.Rect (25, 80, 400, 80), new UnityEngine.GUIContent ("klassic", "Classic Kar<b>BOOM</b>. Every kar for itself. Compete to reach a score limit, to have the most points within a time limit, or to be the last kar standing in a life limit game."))) {
						// 0.5 is the bottom of the rounds slider range. Floor of it is index 0.
						roundsChoice = 0.5f;
						// Win-by-two is turned off for Klassic. Showdown restores its own stored
						// value instead.
						winByTwo = false;
						
						// Klassic restores the team setting the player last chose, while Showdown
						// and Gamble force it off. colourKar then reapplies every kar's look under
						// the new team state.
						teamEnabled = storeTeam;
						
						// Every kar is recoloured, not only the ones in slots, so the new team
						// state shows on all of them.
						for (i = 0; i < kars.Length; i++)
							colourKar (i);
						
						// Demo builds skip the level screen and go straight to player setup. Full
						// builds pick a level first.
						if (isDemo) {
							mainMenu = MenuState.PlayerSelect;
						} else {
							mainMenu = MenuState.LevelSelect;
						}
						
						// gameMode decides which rule controls, level cards and HUD boxes the
						// later screens show.
						gameMode = (int) GameMode.Classic;
						
						// Each mode keeps its own remembered level, written by the level select
						// screen, and that level becomes current here.
						currentLevelIndex = klassicLevelChoice;
						
						// The ball is created up front, parked out of play and inactive.
						// ballActive starts negative, so it does not count as live yet.
						ballInstance = (BallScript) UnityEngine.Object.Instantiate (battleBall, new UnityEngine.Vector3 (0, 100, -50), UnityEngine.Quaternion.identity);
						
						ballActive = -0.5f;
						
						ballInstance.gameObject.SetActive (false);
					}
					
					if (GUIButton (new UnityEngine.Rect (25, 160, 400, 80), new UnityEngine.GUIContent ("showdown", "Be the last kar standing in an arena that changes to make it harder and harder to survive!\nBest played with 2-4 players."))) {
						// Showdown restores the rounds and win-by-two values saved from its own
						// rules screen, so they survive visits to other modes.
						roundsChoice = showdownRoundsChoice;
						winByTwo = showdownWinByTwo;
						
						// Showdown is always free-for-all, whatever storeTeam holds.
						teamEnabled = false;
						
						for (i = 0; i < kars.Length; i++)
							colourKar (i);
						
						if (isDemo) {
							mainMenu = MenuState.PlayerSelect;
						} else {
							mainMenu = MenuState.LevelSelect;
						}
						
						gameMode = (int) GameMode.Showdown;
						
						currentLevelIndex = showdownLevelChoice;
					}
					
					if (GUIButton (new UnityEngine.Rect (25, 240, 400, 80), new UnityEngine.GUIContent ("gamble", "Requires at least two human players, since bots cannot bid.\nBet on how long you can last against everyone else, then put your points where your mouth is!"))) {
						// Gamble, like Klassic, resets rounds to the bottom index and turns
						// win-by-two off.
						roundsChoice = 0.5f;
						winByTwo = false;
						
						teamEnabled = false;
						
						for (i = 0; i < kars.Length; i++)
							colourKar (i);
						
						if (isDemo) {
							mainMenu = MenuState.PlayerSelect;
						} else {
							mainMenu = MenuState.LevelSelect;
						}
						
						gameMode = (int) GameMode.Gamble;
						// Gamble starts with no bid target. gambleBetter is preset to 7.
						gambleTarget = -1;
						gambleBetter = 7;
						// Gamble restores its remembered level. The level screen writes the Gamble
						// and Klassic choices together.
						currentLevelIndex = gambleLevelChoice;
					}
					
					// KarBall is offered only outside the demo, so the isDemo branch inside it
					// never takes its PlayerSelect path.
					if (!isDemo) {
						if (GUIButton (new UnityEngine.Rect (25, 320, 400, 80), new UnityEngine.GUIContent ("kar<b>ball</b>", "A team-based ball game. With kars. Hit the goal with the ball!"))) {
							roundsChoice = 0.5f;
							winByTwo = false;
							
							// KarBall always plays in teams, whatever the stored team setting is.
							teamEnabled = true;
							
							for (i = 0; i < kars.Length; i++)
								colourKar (i);
							
							if (isDemo) {
								mainMenu = MenuState.PlayerSelect;
							} else {
								mainMenu = MenuState.LevelSelect;
							}
							
							gameMode = (int) GameMode.CTF;
							
							currentLevelIndex = karballLevelChoice;
							
							// KarBall spawns the ball prefab where Klassic spawns battleBall. Both
							// are placed at the same parked position.
							ballInstance = (BallScript) UnityEngine.Object.Instantiate (ball, new UnityEngine.Vector3 (0, 100, -50), UnityEngine.Quaternion.identity);
							
							ballActive = -0.5f;
							
							ballInstance.gameObject.SetActive (false);
						}
					}
				}
				break;
			}
			
			UnityEngine.GUI.EndGroup ();
			
			{
				// The alpha is forced back to 1 after the side column fade, so the title draws
				// fully opaque.
				float alpha = 1;
				
				UnityEngine.Color col = UnityEngine.GUI.color;
				col.a = alpha;
				
				UnityEngine.GUI.color = col;
			}
			
			// The title is drawn after both columns, so it sits on top of them wherever they
			// overlap.
			UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (0, 0, 1440, 360), KarBOOMTitle);
			
			// overlayColour tints a second texture drawn over the same 1440 by 360 area as the
			// title.
			UnityEngine.GUI.color = overlayColour;
			
			UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (0, 0, 1440, 360), KarBOOMOverlay);
			
			// Going back to white keeps the overlay tint off the version button.
			UnityEngine.GUI.color = UnityEngine.Color.white;
			
			// The return value of this button is not used.
			GUIButton (new UnityEngine.Rect (1230, 180, 259, 140), KarBOOMVersion, "KarBOOM 1.1: <b>12 Player + Bot</b> update");
			
			// Scores are hidden on the main menu. The tooltip flag was set from the splash alpha
			// at the top of this case.
			showScores = false;
			break;
		case MenuState.HowTo:
			// The 900-wide group holds two 450-wide boxes, with the buttons on the left and the
			// help text on the right.
			UnityEngine.GUI.BeginGroup (new UnityEngine.Rect (270, 200, 900, 1050));
			
			UnityEngine.GUI.Box (new UnityEngine.Rect (0, 0, 450, 750), "HOW TO...");
			
			// Each of these buttons picks one of five help pages by setting helpMode, which
			// indexes helpTexts below, so helpTexts needs at least five entries.
			if (GUIButton (new UnityEngine.Rect (25, 80, 400, 80), new UnityEngine.GUIContent ("keyboard arrows", "How to play with the cursor keys...")))
				helpMode = 0;
			if (GUIButton (new UnityEngine.Rect (25, 160, 400, 80), new UnityEngine.GUIContent ("WASD", "How to play with WASD...")))
				helpMode = 1;
			if (GUIButton (new UnityEngine.Rect (25, 240, 400, 80), new UnityEngine.GUIContent ("IJKL", "How to play with IJKL...")))
				helpMode = 2;
			if (GUIButton (new UnityEngine.Rect (25, 320, 400, 80), new UnityEngine.GUIContent ("home keys", "How to play with the home keys...")))
				helpMode = 3;
			if (GUIButton (new UnityEngine.Rect (25, 400, 400, 80), new UnityEngine.GUIContent ("gamepad", "How to play with a gamepad...")))
				helpMode = 4;
			
			// back only changes mainMenu, so helpMode keeps its value for the next visit.
			if (GUIButton (new UnityEngine.Rect (25, 480, 400, 80), new UnityEngine.GUIContent ("back", "Return to the main menu so you can play and stuff..."))) {
				mainMenu = MenuState.MainMenu;
			}
			
			UnityEngine.GUI.Box (new UnityEngine.Rect (450, 0, 450, 750), string.Empty);
			
			// The help text shows whatever helpMode was last chosen, including a choice made on an
			// earlier visit.
			UnityEngine.GUI.Label (new UnityEngine.Rect (475, 80, 400, 750), helpTexts [helpMode], mainSkin.customStyles [(int) SkinStyles.MenuSmall]);
			
			UnityEngine.GUI.EndGroup ();
			
			showToolTip = true;
			showScores = false;
			break;
		case MenuState.Rules:
			// drawTop is started as a coroutine on every call while this screen is up, with 1
			// here. Level select passes 0, player select 2 and the mutator screen 3.
			StartCoroutine (drawTop (1));
			
			UnityEngine.GUI.BeginGroup (new UnityEngine.Rect (495, 200, 450, 1050));
			
			UnityEngine.GUI.Box (new UnityEngine.Rect (0, 0, 450, 750), "RULES");
			
			// Each mode shows its own set of rule controls. A mode with no case here, such as
			// KOTH, shows only the box.
			switch (gameMode) {
			case (int) GameMode.Showdown:
				{
					// Each tap steps roundsChoice up by one and wraps to 0.5 after 10. The slider
					// covers 0.5 to 10.5, so floor gives indices 0 to 10 into roundsStrings. The
					// same pattern is used by every button and slider pair below. The wrap value
					// must stay inside the slider range, or the floor index can pass the end of
					// the names array.
					if (GUIButton (new UnityEngine.Rect (25, 80, 200, 80), new UnityEngine.GUIContent ("wins: " + roundsStrings [UnityEngine.Mathf.FloorToInt (roundsChoice)], "How many rounds must the winner win?")))
						roundsChoice = (roundsChoice >= 10f) ? 0.5f : roundsChoice + 1;
					
					// The value is copied into the showdown store so it survives switching modes.
					showdownRoundsChoice = roundsChoice = UnityEngine.GUI.HorizontalSlider (new UnityEngine.Rect (225, 80, 175, 80), roundsChoice, 0.5f, 10.5f);
					
					// The toggle's result goes into both winByTwo and the Showdown store, as the
					// slider above does.
					showdownWinByTwo = winByTwo = GUIToggle (new UnityEngine.Rect (25, 160, 400, 80), winByTwo, new UnityEngine.GUIContent ("win by two", "The winner must have two more points than anyone else to be declared the winner."));
					break;
				}
			case (int) GameMode.Classic:
				// Klassic steps through its victory types with victory++, and None is sent back to
				// Time directly.
				if (victory == (int) VictoryType.Time) {
					if (GUIButton (new UnityEngine.Rect (25, 80, 400, 80), new UnityEngine.GUIContent ("<  time limit  >", "Win by having the highest score after the timer runs out!")))
						victory++;
					
					// timeChoice wraps after 7, and the slider covers 0.5 to 7.5, so
					// timeLimitNames is read at indices 0 to 7.
					if (GUIButton (new UnityEngine.Rect (25, 160, 200, 80), new UnityEngine.GUIContent (timeLimitNames [UnityEngine.Mathf.FloorToInt (timeChoice)], "How long before a winner is decided?")))
						timeChoice = (timeChoice >= 7f) ? 0.5f : timeChoice + 1;
					
					timeChoice = UnityEngine.GUI.HorizontalSlider (new UnityEngine.Rect (225, 160, 175, 80), timeChoice, 0.5f, 7.5f);
					
					// bonusChoice covers 0.5 to 9.5, so bonusNames is read at indices 0 to 9. The
					// same bonusNames entry is printed when a flag bonus is awarded in play.
					if (GUIButton (new UnityEngine.Rect (25, 240, 200, 80), new UnityEngine.GUIContent (bonusNames [UnityEngine.Mathf.FloorToInt (bonusChoice)], "In flag games, how many bonus points are awarded to the final flag holder?")))
						bonusChoice = (bonusChoice >= 9f) ? 0.5f : bonusChoice + 1;
					
					bonusChoice = UnityEngine.GUI.HorizontalSlider (new UnityEngine.Rect (225, 240, 175, 80), bonusChoice, 0.5f, 9.5f);
				} else if (victory == (int) VictoryType.Points) {
					if (GUIButton (new UnityEngine.Rect (25, 80, 400, 80), new UnityEngine.GUIContent ("<  score limit  >", "Win by being the first to reach a certain score!")))
						victory++;
					
					// scoreChoice indexes scoreLimitNames here, and scoreLimits during play for
					// the "picked +added" label.
					if (GUIButton (new UnityEngine.Rect (25, 160, 200, 80), new UnityEngine.GUIContent (scoreLimitNames [UnityEngine.Mathf.FloorToInt (scoreChoice)], "What score do you need to win?")))
						scoreChoice = (scoreChoice >= 10f) ? 0.5f : scoreChoice + 1;
					
					scoreChoice = UnityEngine.GUI.HorizontalSlider (new UnityEngine.Rect (225, 160, 175, 80), scoreChoice, 0.5f, 10.5f);
				} else if (victory == (int) VictoryType.Lives) {
					if (GUIButton (new UnityEngine.Rect (25, 80, 400, 80), new UnityEngine.GUIContent ("<  life limit  >", "Win by being the last kar standing!")))
						victory++;
					
					// lifeChoice covers 0.5 to 7.5, so lifeLimitNames is read at indices 0 to 7.
					if (GUIButton (new UnityEngine.Rect (25, 160, 200, 80), new UnityEngine.GUIContent (lifeLimitNames [UnityEngine.Mathf.FloorToInt (lifeChoice)], "How long before a winner is decided?")))
						lifeChoice = (lifeChoice >= 7f) ? 0.5f : lifeChoice + 1;
					
					lifeChoice = UnityEngine.GUI.HorizontalSlider (new UnityEngine.Rect (225, 160, 175, 80), lifeChoice, 0.5f, 7.5f);
				} else if (victory == (int) VictoryType.None) {
					// The no-limit screen shows only the cycle button, with no value to choose.
					if (GUIButton (new UnityEngine.Rect (25, 80, 400, 80), new UnityEngine.GUIContent ("<  no limit  >", "Nobody wins! <i>Yay</i>!")))
						victory = (int) VictoryType.Time;
				}
				break;
			// KarBall skips Lives. Time goes to Points, Points to None, and None back to Time.
			case (int) GameMode.CTF:
				{
					if (victory == (int) VictoryType.Time) {
						if (GUIButton (new UnityEngine.Rect (25, 80, 400, 80), new UnityEngine.GUIContent ("<  time limit  >", "Win by having the highest score after the timer runs out!")))
							victory = (int) VictoryType.Points;
						
						if (GUIButton (new UnityEngine.Rect (25, 160, 200, 80), new UnityEngine.GUIContent (timeLimitNames [UnityEngine.Mathf.FloorToInt (timeChoice)], "How long before a winner is decided?")))
							timeChoice = (timeChoice >= 7f) ? 0.5f : timeChoice + 1;
						
						timeChoice = UnityEngine.GUI.HorizontalSlider (new UnityEngine.Rect (225, 160, 175, 80), timeChoice, 0.5f, 7.5f);
					} else if (victory == (int) VictoryType.Points) {
						if (GUIButton (new UnityEngine.Rect (25, 80, 400, 80), new UnityEngine.GUIContent ("<  score limit  >", "Win by being the first to reach a certain score!")))
							victory = (int) VictoryType.None;
						
						if (GUIButton (new UnityEngine.Rect (25, 160, 200, 80), new UnityEngine.GUIContent (scoreLimitNames [UnityEngine.Mathf.FloorToInt (scoreChoice)], "What score do you need to win?")))
							scoreChoice = (scoreChoice >= 10f) ? 0.5f : scoreChoice + 1;
						
						scoreChoice = UnityEngine.GUI.HorizontalSlider (new UnityEngine.Rect (225, 160, 175, 80), scoreChoice, 0.5f, 10.5f);
					} else if (victory == (int) VictoryType.None) {
						if (GUIButton (new UnityEngine.Rect (25, 80, 400, 80), new UnityEngine.GUIContent ("<  no limit  >", "Nobody wins! <i>Yay</i>!")))
							victory = (int) VictoryType.Time;
					} else {
						// Any other value, such as Lives carried over from Klassic, is changed to
						// Time when the KarBall rules draw.
						victory = (int) VictoryType.Time;
					}
					break;
				}
			case (int) GameMode.Gamble:
				// Gamble always uses a score target, so its heading is a plain label and not a
				// cycle button.
				UnityEngine.GUI.Label (new UnityEngine.Rect (25, 80, 400, 80), new UnityEngine.GUIContent ("score target", "Win by reaching the score target!"), mainSkin.customStyles [(int) SkinStyles.GUITextCenterBold]);
				
				// gambleWinChoice covers 0.5 to 7.5, giving indices 0 to 7 into both
				// gambleWinNames and gambleWinChoices.
				if (GUIButton (new UnityEngine.Rect (25, 160, 200, 80), new UnityEngine.GUIContent (gambleWinNames [UnityEngine.Mathf.FloorToInt (gambleWinChoice)], "What score are players trying to reach?")))
					gambleWinChoice = (gambleWinChoice >= 7f) ? 0.5f : gambleWinChoice + 1;
				
				gambleWinChoice = UnityEngine.GUI.HorizontalSlider (new UnityEngine.Rect (225, 160, 175, 80), gambleWinChoice, 0.5f, 7.5f);
				// The floored slider index picks the actual target from gambleWinChoices. Names
				// and values must have matching lengths.
				gambleWinValue = gambleWinChoices [UnityEngine.Mathf.FloorToInt (gambleWinChoice)];
				
				UnityEngine.GUI.Label (new UnityEngine.Rect (25, 240, 400, 80), new UnityEngine.GUIContent ("lose target", "Get disqualified from bidding by reaching this score or lower."), mainSkin.customStyles [(int) SkinStyles.GUITextCenterBold]);
				
				if (GUIButton (new UnityEngine.Rect (25, 320, 200, 80), new UnityEngine.GUIContent (gambleLossNames [UnityEngine.Mathf.FloorToInt (gambleLoseChoice)], "What score will disqualify you?")))
					gambleLoseChoice = (gambleLoseChoice >= 8f) ? 0.5f : gambleLoseChoice + 1;
				
				// The lose target slider runs to 8.5, one step more than the other two Gamble
				// sliders, so its indices run from 0 to 8.
				gambleLoseChoice = UnityEngine.GUI.HorizontalSlider (new UnityEngine.Rect (225, 320, 175, 80), gambleLoseChoice, 0.5f, 8.5f);
				// As with the win target, the value is taken from the slider on every draw, so
				// leaving the screen keeps the last one shown.
				gambleLossValue = gambleLoseChoices [UnityEngine.Mathf.FloorToInt (gambleLoseChoice)];
				
				UnityEngine.GUI.Label (new UnityEngine.Rect (25, 400, 400, 80), new UnityEngine.GUIContent ("ante", "One player will be forced to make a bid every round. How big is that bid?"), mainSkin.customStyles [(int) SkinStyles.GUITextCenterBold]);
				
				if (GUIButton (new UnityEngine.Rect (25, 480, 200, 80), new UnityEngine.GUIContent (gambleAnteNames [UnityEngine.Mathf.FloorToInt (gambleAnteChoice)], "What score will one player be forced to bid each round?")))
					gambleAnteChoice = (gambleAnteChoice >= 7f) ? 0.5f : gambleAnteChoice + 1;
				
				gambleAnteChoice = UnityEngine.GUI.HorizontalSlider (new UnityEngine.Rect (225, 480, 175, 80), gambleAnteChoice, 0.5f, 7.5f);
				// gambleAnte is refreshed from the slider on every draw, so it always matches the
				// label on the button above.
				gambleAnte = gambleAnteChoices [UnityEngine.Mathf.FloorToInt (gambleAnteChoice)];
				break;
			}
			
			UnityEngine.GUI.EndGroup ();
			
			showToolTip = true;
			showScores = false;
			break;
		case MenuState.PlayerSelect:
			StartCoroutine (drawTop (2));
			
			// Team mode needs one more row (the team switch), so each row shrinks from 50 to 40
			// and the rows below it shift down by 40.
			deltaButtonY = (!teamEnabled) ? 50 : 40;
			teamOffsetY = (!teamEnabled) ? 0 : 40;
			
			// teamsPlaying is rebuilt by the slot loop on every call. It ends true only if some
			// pair of shown slots shares a colour.
			teamsPlaying = false;			
			
			// There are 12 player slots in two rows of six at 240-pixel spacing on the 1440
			// canvas. Slot 7 sits at x = -10 + 1 * 240 = 230, y = 650.
			for (int j = 0; j < 12; j++) {
				// Example: slot 7 has j % 6 = 1, so x = -10 + 240 = 230, and because j is 6 or
				// more, y = 650.
				swapVec.x = -10 + (j % 6) * 1440f / 6.0f;
				swapVec.y = (j >= 6) ? 650 : 250;
				
				// Every slot draws its box, whether it holds a kar or not.
				UnityEngine.GUI.Box (new UnityEngine.Rect (swapVec.x, swapVec.y, 260, 300), string.Empty, mainSkin.customStyles [(int) SkinStyles.PlayerSettings]);
				
				// targetIndices maps a slot to a kar index, or -1 when the slot is empty. Kars 0
				// to 3 are keyboards, 4 to 11 are gamepads 0 to 7, and 12 and up are bots. That
				// range decides which control widgets each slot shows.
				if (targetIndices [j] >= 0) {
					// In team mode no glow is drawn, because there colours come from the team
					// colour lists.
					if (!teamEnabled) {
						// Outside team mode, kars that share a colour form a team. Any shared
						// colour gets a glow outline and sets teamsPlaying.
						int matchesFound = 0;
						
						// The scan stops at the first other slot with the same colour, since one
						// match is enough.
						for (int other = 0; other < targetIndices.Length; other++) {
							if (other != j && targetIndices [other] >= 0 && kars [targetIndices [other]].colourChoice == kars [targetIndices [j]].colourChoice) {
								matchesFound = 1;
								
								break;
							}
						}
						
						if (matchesFound > 0) {
							// The glow takes the shared colour, and GUI.color goes back to white
							// straight after it.
							UnityEngine.GUI.color = colours [kars [targetIndices [j]].colourChoice];
							
							UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (swapVec.x, swapVec.y, 260, 300), GlowyOutline);
							
							UnityEngine.GUI.color = UnityEngine.Color.white;
							
							teamsPlaying = true;
						}
					}
					
					// The remove button sits 100 pixels above the slot box and is centred on it,
					// since 80 + 100 / 2 = 130 is half of 260.
					if (ExButton (new UnityEngine.Rect (swapVec.x + 80, swapVec.y - 100, 100, 100), new UnityEngine.GUIContent (string.Empty, "Remove this kar."))) {
						// Hiding the score frees the kar index. The add and swap searches test the
						// slot table, and the keyboard and pad checks also test showScore.
						kars [targetIndices [j]].showScore = false;
						
						// With -1 stored, the check just below fails, so the add branch runs for
						// this slot in the same call.
						targetIndices [j] = -1;
					}
				}
				
				int k;
				
				if (targetIndices [j] >= 0) {
					// This small group holds the control-type button, above and to the right of
					// the slot box.
					UnityEngine.GUI.BeginGroup (new UnityEngine.Rect (swapVec.x + 175, swapVec.y - 34, 100, 80));
					
					// Kars 0 to 3 show a keyboard button, 4 to 11 a gamepad button, and 12 and up
					// a bot button.
					if (targetIndices [j] < 4) {
						if (KeyButton (new UnityEngine.Rect (0, 0, 100, 84), new UnityEngine.GUIContent (string.Empty, "Change this keyboard player to a bot."))) {
							// This swaps a keyboard slot to a bot. It copies the look, frees the
							// kar, and takes the first bot index from 12 upward not held by
							// another slot. The copied weight, colour, team and style are then
							// applied to the new kar. setWeight runs first, and the fields are
							// rewritten after it.
							bool matchFound = false;
							
							// The look is read from the old kar before the slot moves to a new
							// index, because the new kar starts with its own fields.
							int findColour = kars [targetIndices [j]].colourChoice;
							
							int findStyle = kars [targetIndices [j]].styleChoice;
							int findWeight = kars [targetIndices [j]].weightChoice;
							
							int findTeamColour = kars [targetIndices [j]].teamColourChoice;
							
							// The old kar's score is hidden, which takes it out of the score row
							// and marks it unused.
							kars [targetIndices [j]].showScore = false;
							
							targetIndices [j] = 11;
							// Example: other slots hold 12 and 13. The search tries 12 (taken),
							// then 13 (taken), and stops at 14, which is free.
							for (;;) {
								targetIndices [j]++;
								
								matchFound = true;
								
								for (k = 0; k < 12; k++) {
									if (targetIndices [k] >= 0 && k != j && targetIndices [j] == targetIndices [k]) {
										matchFound = false;
										
										break;
									}
								}
								
								if (matchFound)
									break;
							}
							
							setWeight (targetIndices [j], findWeight);
							kars [targetIndices [j]].colourChoice = findColour;
							
							// Team colours 0 to 7 belong to heat and 8 to 15 to chill. teamChill
							// is rebuilt from the copied team colour.
							if (findTeamColour >= 8)
								kars [targetIndices [j]].teamChill = true;
							else
								kars [targetIndices [j]].teamChill = false;
							
							kars [targetIndices [j]].teamColourChoice = findTeamColour;
							
							kars [targetIndices [j]].styleChoice = findStyle;
							
							// colourKar runs only after every copied field on the new kar is in
							// place, so it uses the final colour, team and style.
							colourKar (targetIndices [j]);
							
							kars [targetIndices [j]].showScore = true;
							
							// inputId is tied to the kar index, so the index alone decides
							// keyboard, gamepad or bot control.
							kars [targetIndices [j]].inputId = (PlayerKey) targetIndices [j];
							
							// BotStates is indexed by kar index minus 12. A new bot always starts
							// as Balanced.
							BotStates [targetIndices [j] - 12].botDifficulty = (int) DifficultyState.Balanced;
							
							// The kar is left inactive while the menus are up.
							kars [targetIndices [j]].gameObject.SetActive (false);
						}
					} else if (targetIndices [j] < 12) {
						// A gamepad kar becomes a bot in the same steps as a keyboard kar.
						if (GamepadButton (new UnityEngine.Rect (0, 0, 100, 84), new UnityEngine.GUIContent (string.Empty, "Change this gamepad player to a bot."))) {
							bool matchFound = false;
							
							int findColour = kars [targetIndices [j]].colourChoice;
							
							int findStyle = kars [targetIndices [j]].styleChoice;
							int findWeight = kars [targetIndices [j]].weightChoice;
							
							int findTeamColour = kars [targetIndices [j]].teamColourChoice;
							
							kars [targetIndices [j]].showScore = false;
							
							targetIndices [j] = 11;
							for (;;) {
								targetIndices [j]++;
								
								matchFound = true;
								
								for (k = 0; k < 12; k++) {
									if (targetIndices [k] >= 0 && k != j && targetIndices [j] == targetIndices [k]) {
										matchFound = false;
										
										break;
									}
								}
								
								if (matchFound)
									break;
							}
							
							setWeight (targetIndices [j], findWeight);
							kars [targetIndices [j]].colourChoice = findColour;
							
							if (findTeamColour >= 8)
								kars [targetIndices [j]].teamChill = true;
							else
								kars [targetIndices [j]].teamChill = false;
							
							kars [targetIndices [j]].teamColourChoice = findTeamColour;
							
							kars [targetIndices [j]].styleChoice = findStyle;
							
							colourKar (targetIndices [j]);
							
							kars [targetIndices [j]].showScore = true;
							
							kars [targetIndices [j]].inputId = (PlayerKey) targetIndices [j];
							
							BotStates [targetIndices [j] - 12].botDifficulty = (int) DifficultyState.Balanced;
							
							kars [targetIndices [j]].gameObject.SetActive (false);
						}
					} else {
						if (BotButton (new UnityEngine.Rect (0, 0, 100, 84), new UnityEngine.GUIContent (string.Empty, "Change this bot player to a human - use your gamepad to switch to that gamepad, or use mouse to switch to keyboard."))) {
							// A mouse press (no gamepad responsible) turns the bot into the first
							// free keyboard kar, 0 to 3. If all four keyboards are in use, nothing
							// changes.
							if (gamepadResponsible < 0) {
								// This free test uses showScore on the four keyboard kars, while
								// the search below uses the slot table.
								if (!kars [0].showScore || !kars [1].showScore || !kars [2].showScore || !kars [3].showScore) {
									int findColour = kars [targetIndices [j]].colourChoice;
									
									int findStyle = kars [targetIndices [j]].styleChoice;
									int findWeight = kars [targetIndices [j]].weightChoice;
									
									int findTeamColour = kars [targetIndices [j]].teamColourChoice;
									
									kars [targetIndices [j]].showScore = false;
									
									// Starting at -1 makes keyboard 0 the first candidate.
									targetIndices [j] = -1;
									
									bool matchFound = false;
									
									// Example: another slot holds keyboard 0, so the search tries
									// 0 (taken) and stops at 1.
									for (;;) {
										targetIndices [j]++;
										
										matchFound = true;
										
										for (k = 0; k < 12; k++) {
											if (targetIndices [k] >= 0 && k != j && targetIndices [j] == targetIndices [k]) {
												matchFound = false;
												
												break;
											}
										}
										
										if (matchFound)
											break;
									}
									
									setWeight (targetIndices [j], findWeight);
									kars [targetIndices [j]].colourChoice = findColour;
									
									if (findTeamColour >= 8)
										kars [targetIndices [j]].teamChill = true;
									else
										kars [targetIndices [j]].teamChill = false;
									
									kars [targetIndices [j]].teamColourChoice = findTeamColour;
									
									kars [targetIndices [j]].styleChoice = findStyle;
									
									colourKar (targetIndices [j]);
									
									kars [targetIndices [j]].showScore = true;
									
									kars [targetIndices [j]].inputId = (PlayerKey) targetIndices [j];
									
									kars [targetIndices [j]].gameObject.SetActive (false);
								}
							} else {
								// A gamepad press turns the bot into that gamepad's own kar, 4 +
								// pad number, but only if that pad has no kar yet.
								if (!kars [4 + gamepadResponsible].showScore) {
									int findColour = kars [targetIndices [j]].colourChoice;
									
									int findStyle = kars [targetIndices [j]].styleChoice;
									int findWeight = kars [targetIndices [j]].weightChoice;
									
									int findTeamColour = kars [targetIndices [j]].teamColourChoice;
									
									kars [targetIndices [j]].showScore = false;
									
									// The pad's own kar index is taken directly. The showScore
									// test above is the only check made on it.
									targetIndices [j] = 4 + gamepadResponsible;
									
									setWeight (targetIndices [j], findWeight);
									kars [targetIndices [j]].colourChoice = findColour;
									
									if (findTeamColour >= 8)
										kars [targetIndices [j]].teamChill = true;
									else
										kars [targetIndices [j]].teamChill = false;
									
									kars [targetIndices [j]].teamColourChoice = findTeamColour;
									
									kars [targetIndices [j]].styleChoice = findStyle;
									
									colourKar (targetIndices [j]);
									
									kars [targetIndices [j]].showScore = true;
									
									kars [targetIndices [j]].inputId = (PlayerKey) targetIndices [j];
									
									kars [targetIndices [j]].gameObject.SetActive (false);
								}
							}
						}
					}
					
					UnityEngine.GUI.EndGroup ();
					
					// This second group is the slot's own 260 by 300 area, and the rows below are
					// laid out inside it.
					UnityEngine.GUI.BeginGroup (new UnityEngine.Rect (swapVec.x, swapVec.y, 260, 300));
					
					// Keyboards and bots share this layout: a first row for the control or
					// difficulty, then the team, colour, style and weight rows.
					if (targetIndices [j] < 4 || targetIndices [j] >= 12) {
						if (targetIndices [j] >= 12) {
							// Difficulty cycles through three values. Anything other than Scaredy
							// or Balanced is labelled hasty.
							switch (BotStates [targetIndices [j] - 12].botDifficulty) {
							case (int) DifficultyState.Scaredy:
								// The first row, at y 50, shows the difficulty. Each later row is
								// deltaButtonY lower.
								UnityEngine.GUI.Label (new UnityEngine.Rect (0, 50, 260, deltaButtonY), "scaredy bot", mainSkin.customStyles [(int) SkinStyles.GUITextCenter]);
								
								break;
							case (int) DifficultyState.Balanced:
								UnityEngine.GUI.Label (new UnityEngine.Rect (0, 50, 260, deltaButtonY), "balanced bot", mainSkin.customStyles [(int) SkinStyles.GUITextCenter]);
								
								break;
							default:
								UnityEngine.GUI.Label (new UnityEngine.Rect (0, 50, 260, deltaButtonY), "hasty bot", mainSkin.customStyles [(int) SkinStyles.GUITextCenter]);
								
								break;
							}
							
							if (teamEnabled) {
								// In team mode the team row sits at 50 + deltaButtonY, and the
								// colour row below it is pushed down by teamOffsetY.
								UnityEngine.GUI.Label (new UnityEngine.Rect (0, 50 + deltaButtonY, 260, deltaButtonY), (!kars [targetIndices [j]].teamChill) ? "team <b>heat</b>" : "team <b>chill</b>", mainSkin.customStyles [(int) SkinStyles.GUITextCenter]);
								
								UnityEngine.GUI.Label (new UnityEngine.Rect (0, 50 + teamOffsetY + deltaButtonY, 260, deltaButtonY), teamColourNames [kars [targetIndices [j]].teamColourChoice], mainSkin.customStyles [(int) SkinStyles.GUITextCenter]);
							} else {
								UnityEngine.GUI.Label (new UnityEngine.Rect (0, 50 + deltaButtonY, 260, deltaButtonY), littleColourNames [kars [targetIndices [j]].colourChoice], mainSkin.customStyles [(int) SkinStyles.GUITextCenter]);
							}
							
							// Example: in team mode deltaButtonY is 40 and teamOffsetY is 40, so
							// style sits at 50 + 40 + 80 = 170 and weight at 210. Outside team
							// mode they sit at 150 and 200.
							UnityEngine.GUI.Label (new UnityEngine.Rect (0, 50 + teamOffsetY + deltaButtonY * 2, 260, deltaButtonY), styleNames [kars [targetIndices [j]].styleChoice], mainSkin.customStyles [(int) SkinStyles.GUITextCenter]);
							
							UnityEngine.GUI.Label (new UnityEngine.Rect (0, 50 + teamOffsetY + deltaButtonY * 3, 260, deltaButtonY), weightNames [kars [targetIndices [j]].weightChoice], mainSkin.customStyles [(int) SkinStyles.GUITextCenter]);
							
							// (d + 2) % 3 steps back one with a wrap, so 0 goes to 2. The right
							// arrow uses (d + 1) % 3.
							if (GUIButton (new UnityEngine.Rect (17, 50, 113, deltaButtonY), new UnityEngine.GUIContent ("<", difficultyHelpers [BotStates [targetIndices [j] - 12].botDifficulty]), mainSkin.customStyles [(int) SkinStyles.GUILeftArrow]))
								BotStates [targetIndices [j] - 12].botDifficulty = (BotStates [targetIndices [j] - 12].botDifficulty + 2) % 3;
							
							// The right arrow steps forward with a wrap, so 2 + 1 wraps to 0.
							if (GUIButton (new UnityEngine.Rect (130, 50, 113, deltaButtonY), new UnityEngine.GUIContent (">", difficultyHelpers [BotStates [targetIndices [j] - 12].botDifficulty]), mainSkin.customStyles [(int) SkinStyles.GUIRightArrow]))
								BotStates [targetIndices [j] - 12].botDifficulty = (BotStates [targetIndices [j] - 12].botDifficulty + 1) % 3;
						} else {
							// controlNames is indexed by kar index, which is 0 to 3 in this
							// branch.
							UnityEngine.GUI.Label (new UnityEngine.Rect (0, 50, 260, deltaButtonY), controlNames [targetIndices [j]], mainSkin.customStyles [(int) SkinStyles.GUITextCenter]);
							
							if (teamEnabled) {
								UnityEngine.GUI.Label (new UnityEngine.Rect (0, 50 + deltaButtonY, 260, deltaButtonY), (!kars [targetIndices [j]].teamChill) ? "team <b>heat</b>" : "team <b>chill</b>", mainSkin.customStyles [(int) SkinStyles.GUITextCenter]);
								
								UnityEngine.GUI.Label (new UnityEngine.Rect (0, 50 + teamOffsetY + deltaButtonY, 260, deltaButtonY), teamColourNames [kars [targetIndices [j]].teamColourChoice], mainSkin.customStyles [(int) SkinStyles.GUITextCenter]);
							} else {
								UnityEngine.GUI.Label (new UnityEngine.Rect (0, 50 + deltaButtonY, 260, deltaButtonY), littleColourNames [kars [targetIndices [j]].colourChoice], mainSkin.customStyles [(int) SkinStyles.GUITextCenter]);
							}
							
							UnityEngine.GUI.Label (new UnityEngine.Rect (0, 50 + teamOffsetY + deltaButtonY * 2, 260, deltaButtonY), styleNames [kars [targetIndices [j]].styleChoice], mainSkin.customStyles [(int) SkinStyles.GUITextCenter]);
							
							UnityEngine.GUI.Label (new UnityEngine.Rect (0, 50 + teamOffsetY + deltaButtonY * 3, 260, deltaButtonY), weightNames [kars [targetIndices [j]].weightChoice], mainSkin.customStyles [(int) SkinStyles.GUITextCenter]);
							
							if (GUIButton (new UnityEngine.Rect (17, 50, 113, deltaButtonY), new UnityEngine.GUIContent ("<", "Change this kar's keyboard controller."), mainSkin.customStyles [(int) SkinStyles.GUILeftArrow])) {
								// The left arrow cycles the keyboard kar 3, 2, 1, 0, 3, skipping
								// keyboards held by other slots. preserveControl stops the loop
								// when it comes back to the starting keyboard, so it ends even
								// when all four are taken.
								preserveControl = targetIndices [j];
								
								bool matchFound = false;
								
								int findColour = kars [targetIndices [j]].colourChoice;
								
								int findStyle = kars [targetIndices [j]].styleChoice;
								int findWeight = kars [targetIndices [j]].weightChoice;
								
								int findTeamColour = kars [targetIndices [j]].teamColourChoice;
								
								kars [targetIndices [j]].showScore = false;
								
								if (targetIndices [j] > 3)
									targetIndices [j] = 4;
								
								for (;;) {
									// Example: from 2 the step gives Min(1, 3) = 1, and from 0 it
									// wraps to 3.
									targetIndices [j] = (targetIndices [j] != 0) ? ((targetIndices [j] <= 12) ? UnityEngine.Mathf.Min (targetIndices [j] - 1, 3) : targetIndices [j] - 1) : 3;
									
									matchFound = true;
									
									for (k = 0; k < 12; k++) {
										if (targetIndices [k] >= 0 && k != j && targetIndices [j] == targetIndices [k]) {
											matchFound = false;
											
											break;
										}
									}
									
									// If the loop comes back to preserveControl, the kar keeps its
									// own keyboard and is set up again with the same look.
									if (matchFound || targetIndices [j] == preserveControl)
										break;
								}
								
								setWeight (targetIndices [j], findWeight);
								kars [targetIndices [j]].colourChoice = findColour;
								
								if (findTeamColour >= 8)
									kars [targetIndices [j]].teamChill = true;
								else
									kars [targetIndices [j]].teamChill = false;
								
								kars [targetIndices [j]].teamColourChoice = findTeamColour;
								
								kars [targetIndices [j]].styleChoice = findStyle;
								
								colourKar (targetIndices [j]);
								
								kars [targetIndices [j]].showScore = true;
								
								kars [targetIndices [j]].inputId = (PlayerKey) targetIndices [j];
								
								kars [targetIndices [j]].gameObject.SetActive (false);
							}
							
							if (GUIButton (new UnityEngine.Rect (130, 50, 113, deltaButtonY), new UnityEngine.GUIContent (">", "Change this kar's keyboard controller."), mainSkin.customStyles [(int) SkinStyles.GUIRightArrow])) {
								preserveControl = targetIndices [j];
								
								bool matchFound = false;
								
								int findColour = kars [targetIndices [j]].colourChoice;
								
								int findStyle = kars [targetIndices [j]].styleChoice;
								int findWeight = kars [targetIndices [j]].weightChoice;
								
								int findTeamColour = kars [targetIndices [j]].teamColourChoice;
								
								kars [targetIndices [j]].showScore = false;
								
								// The right arrow cycles 0, 1, 2, 3, 0 with the same skip and the
								// same stop at the starting keyboard.
								if (targetIndices [j] > 3)
									targetIndices [j] = -1;
								
								for (;;) {
									// Example: from 3 the step wraps to 0. From 1 it goes to 2.
									targetIndices [j] = (targetIndices [j] < 3) ? targetIndices [j] + 1 : 0;
									
									matchFound = true;
									
									for (k = 0; k < 12; k++) {
										if (targetIndices [k] >= 0 && k != j && targetIndices [j] == targetIndices [k]) {
											matchFound = false;
											
											break;
										}
									}
									
									if (matchFound || targetIndices [j] == preserveControl)
										break;
								}
								
								setWeight (targetIndices [j], findWeight);
								kars [targetIndices [j]].colourChoice = findColour;
								
								if (findTeamColour >= 8)
									kars [targetIndices [j]].teamChill = true;
								else
									kars [targetIndices [j]].teamChill = false;
								
								kars [targetIndices [j]].teamColourChoice = findTeamColour;
								
								kars [targetIndices [j]].styleChoice = findStyle;
								
								colourKar (targetIndices [j]);
								
								kars [targetIndices [j]].showScore = true;
								
								kars [targetIndices [j]].inputId = (PlayerKey) targetIndices [j];
								
								kars [targetIndices [j]].gameObject.SetActive (false);
							}
						}
					} else if (configuring [targetIndices [j] - 4]) {
						// Six blank labels cover the rows from y 50 to 250, with heights 34 + 33 +
						// 33 + 33 + 33 + 34 = 200, matching the buttons drawn over them.
						UnityEngine.GUI.Label (new UnityEngine.Rect (0, 50, 260, 34), string.Empty);
						UnityEngine.GUI.Label (new UnityEngine.Rect (0, 84, 260, 33), string.Empty);
						UnityEngine.GUI.Label (new UnityEngine.Rect (0, 117, 260, 33), string.Empty);
						UnityEngine.GUI.Label (new UnityEngine.Rect (0, 150, 260, 33), string.Empty);
						UnityEngine.GUI.Label (new UnityEngine.Rect (0, 183, 260, 33), string.Empty);
						UnityEngine.GUI.Label (new UnityEngine.Rect (0, 216, 260, 34), string.Empty);
						
						// ExclusiveButton and ConfigureButton take the pad number (kar index minus
						// 4), so only that pad's cursor can use them.
						if (ExclusiveButton (new UnityEngine.Rect (17, 50, 226, 34), new UnityEngine.GUIContent ("...back", "Choose your colour, style, and weight."), targetIndices [j] - 4))
							configuring [targetIndices [j] - 4] = false;
						
						// Each row shows the button stored in KarInput.configuredKeys for this kar
						// and action. A press hands gamepadResponsible to KarInput.SetKey.
						if (ConfigureButton (new UnityEngine.Rect (17, 84, 226, 33), new UnityEngine.GUIContent ("forward: " + KarInput.configuredKeys [targetIndices [j], (int) KarKey.Up], "Choose the gamepad button for acceleration."), targetIndices [j] - 4))
							KarInput.SetKey ((PlayerKey) targetIndices [j], KarKey.Up, gamepadResponsible, true);
						
						if (ConfigureButton (new UnityEngine.Rect (17, 117, 226, 33), new UnityEngine.GUIContent ("backward: " + KarInput.configuredKeys [targetIndices [j], (int) KarKey.Down], "Choose the gamepad button for reversing."), targetIndices [j] - 4))
							KarInput.SetKey ((PlayerKey) targetIndices [j], KarKey.Down, gamepadResponsible, true);
						
						if (ConfigureButton (new UnityEngine.Rect (17, 150, 226, 33), new UnityEngine.GUIContent ("boost: " + KarInput.configuredKeys [targetIndices [j], (int) KarKey.Boost], "Choose the gamepad button to boost."), targetIndices [j] - 4))
							KarInput.SetKey ((PlayerKey) targetIndices [j], KarKey.Boost, gamepadResponsible, true);
						
						if (ConfigureButton (new UnityEngine.Rect (17, 183, 226, 33), new UnityEngine.GUIContent ("handbrake: " + KarInput.configuredKeys [targetIndices [j], (int) KarKey.HandBrake], "Choose the gamepad button for your handbrake."), targetIndices [j] - 4))
							KarInput.SetKey ((PlayerKey) targetIndices [j], KarKey.HandBrake, gamepadResponsible, true);
						
						if (ConfigureButton (new UnityEngine.Rect (17, 216, 226, 34), new UnityEngine.GUIContent ("pause: " + KarInput.configuredKeys [targetIndices [j], (int) KarKey.Pause], "Choose your pause button."), targetIndices [j] - 4))
							KarInput.SetKey ((PlayerKey) targetIndices [j], KarKey.Pause, gamepadResponsible, true);
					} else {
						// A blank label sits under the configure button row.
						UnityEngine.GUI.Label (new UnityEngine.Rect (0, 50, 260, deltaButtonY), string.Empty);
						
						if (teamEnabled) {
							UnityEngine.GUI.Label (new UnityEngine.Rect (0, 50 + deltaButtonY, 260, deltaButtonY), (!kars [targetIndices [j]].teamChill) ? "team <b>heat</b>" : "team <b>chill</b>", mainSkin.customStyles [(int) SkinStyles.GUITextCenter]);
							
							UnityEngine.GUI.Label (new UnityEngine.Rect (0, 50 + teamOffsetY + deltaButtonY, 260, deltaButtonY), teamColourNames [kars [targetIndices [j]].teamColourChoice], mainSkin.customStyles [(int) SkinStyles.GUITextCenter]);
						} else {
							UnityEngine.GUI.Label (new UnityEngine.Rect (0, 50 + deltaButtonY, 260, deltaButtonY), littleColourNames [kars [targetIndices [j]].colourChoice], mainSkin.customStyles [(int) SkinStyles.GUITextCenter]);
						}
						
						UnityEngine.GUI.Label (new UnityEngine.Rect (0, 50 + teamOffsetY + deltaButtonY * 2, 260, deltaButtonY), styleNames [kars [targetIndices [j]].styleChoice], mainSkin.customStyles [(int) SkinStyles.GUITextCenter]);
						
						UnityEngine.GUI.Label (new UnityEngine.Rect (0, 50 + teamOffsetY + deltaButtonY * 3, 260, deltaButtonY), weightNames [kars [targetIndices [j]].weightChoice], mainSkin.customStyles [(int) SkinStyles.GUITextCenter]);
						
						// The configure button takes the first row, where keyboards show their
						// control name and bots show their difficulty.
						if (ExclusiveButton (new UnityEngine.Rect (17, 50, 226, deltaButtonY), new UnityEngine.GUIContent ("configure gamepad", "Configure this gamepad - just hover over each action with the gamepad cursor and press the button you want to use."), targetIndices [j] - 4))
							configuring [targetIndices [j] - 4] = true;
					}
					
					// The look controls are hidden only for a gamepad that is in configure mode.
					// The other two clauses come first to keep configuring from being read with a
					// negative index.
					if (targetIndices [j] < 4 || targetIndices [j] >= 12 || configuring [targetIndices [j] - 4] == false) {
						// The team arrows take the row just below the first row, and only team
						// mode shows them.
						if (teamEnabled) {
							// Either arrow flips the team, because there are only two teams.
							if (GUIButton (new UnityEngine.Rect (17, 50 + deltaButtonY, 113, deltaButtonY), new UnityEngine.GUIContent ("<", "Switch teams."), mainSkin.customStyles [(int) SkinStyles.GUILeftArrow]) || GUIButton (new UnityEngine.Rect (130, 50 + deltaButtonY, 113, deltaButtonY), new UnityEngine.GUIContent (">", "Switch teams."), mainSkin.customStyles [(int) SkinStyles.GUIRightArrow])) {
								kars [targetIndices [j]].teamChill = !kars [targetIndices [j]].teamChill;
								
								// The old team colour is kept so that a failed switch can be
								// undone.
								int previousTeamColour = kars [targetIndices [j]].teamColourChoice;
								
								// This moves the kar to the same place in the other team's colour
								// range. The loop's +1 completes the move, so the net change is +8
								// or -8. For example, 3 becomes 10 and then 11, which was the aim.
								// The loop then walks on to the next colour not held by another
								// slot.
								if (kars [targetIndices [j]].teamChill)
									kars [targetIndices [j]].teamColourChoice += 7;
								else
									kars [targetIndices [j]].teamColourChoice -= 9;
								
								bool matchFound = false;
								// iterations counts the candidate colours tried on the new team.
								int iterations = 0;
								
								if (targetIndices [j] >= 0) {
									// Example: a move to chill from 3 goes to 10 with the +7, and
									// the first step gives 11. If a slot already holds 11, 12 is
									// tried next.
									while (!matchFound) {
										kars [targetIndices [j]].teamColourChoice = (kars [targetIndices [j]].teamChill) ? ((kars [targetIndices [j]].teamColourChoice != 15) ? kars [targetIndices [j]].teamColourChoice + 1 : 8) : ((kars [targetIndices [j]].teamColourChoice != 7) ? kars [targetIndices [j]].teamColourChoice + 1 : 0);
										
										matchFound = true;
										
										for (k = 0; k < 12; k++) {
											// The two team colour ranges do not overlap, so
											// comparing teamColourChoice alone tells whether
											// another slot holds that colour.
											if (targetIndices [k] >= 0 && k != j && kars [targetIndices [j]].teamColourChoice == kars [targetIndices [k]].teamColourChoice) {
												matchFound = false;
												
												break;
											}
										}
										
										iterations++;
										
										// After 9 steps all eight colours on the new team were
										// found taken, so the switch is undone and the previous
										// team and colour are restored.
										if (iterations == 9) {
											kars [targetIndices [j]].teamChill = !kars [targetIndices [j]].teamChill;
											
											kars [targetIndices [j]].teamColourChoice = previousTeamColour;
											
											break;
										}
									}
								}
								
								// The look is applied again whether the switch held or was undone.
								colourKar (targetIndices [j]);
							}
						}
						
						// The colour row's left arrow steps back through the colours, skipping
						// those it may not share.
						if (GUIButton (new UnityEngine.Rect (17, 50 + teamOffsetY + deltaButtonY, 113, deltaButtonY), new UnityEngine.GUIContent ("<", "Change this kar's colour. Kars of the same colour play on the same team."), mainSkin.customStyles [(int) SkinStyles.GUILeftArrow])) {
							bool matchFound = false;
							
							if (targetIndices [j] >= 0) {
								// The loop ends once a colour passes the check. In Klassic that
								// colour may be one shared with team mates.
								while (!matchFound) {
									// Team colours wrap within their own team: heat 7 to 0, chill
									// 15 to 8. Free colours step down, and 0 wraps to KarBall.
									// That matches the % 14 on the right arrow only while KarBall
									// is the last of the 14 colours.
									if (teamEnabled)
										kars [targetIndices [j]].teamColourChoice = (kars [targetIndices [j]].teamChill) ? ((kars [targetIndices [j]].teamColourChoice != 8) ? kars [targetIndices [j]].teamColourChoice - 1 : 15) : ((kars [targetIndices [j]].teamColourChoice != 0) ? kars [targetIndices [j]].teamColourChoice - 1 : 7);
									else
										kars [targetIndices [j]].colourChoice = (kars [targetIndices [j]].colourChoice != 0) ? kars [targetIndices [j]].colourChoice - 1 : (int) ColourChoice.KarBall;
									
									matchFound = true;
									
									for (k = 0; k < 12; k++) {
										// One test covers both cases: team colours in team mode,
										// and free colours otherwise.
										if ((teamEnabled && targetIndices [k] >= 0 && k != j && kars [targetIndices [j]].teamColourChoice == kars [targetIndices [k]].teamColourChoice) || (!teamEnabled && targetIndices [k] >= 0 && k != j && kars [targetIndices [j]].colourChoice == kars [targetIndices [k]].colourChoice)) {
											// In team mode and in Gamble a colour may have only
											// one owner, so the search goes on. In Klassic a
											// shared colour is allowed and forms a team, as long
											// as at most 7 others share it. The kar's style is
											// then moved to one not used by its team mates.
											if (teamEnabled || gameMode == (int) GameMode.Gamble)
												matchFound = false;
											else {
												// styleMatches counts the other slots that already
												// use this colour.
												int styleMatches = 0;
												
												// handyCheckList is a shared scratch array. It is
												// cleared and refilled with the styles taken by kars
												// of the same colour.
												for (int l = 0; l < handyCheckList.Length; l++)
													handyCheckList [l] = false;
												
												// Each such kar marks its style as taken in
												// handyCheckList.
												for (int l = 0; l < 12; l++) {
													if (l != j && targetIndices [l] >= 0 && kars [targetIndices [j]].colourChoice == kars [targetIndices [l]].colourChoice) {
														styleMatches++;
														
														handyCheckList [kars [targetIndices [l]].styleChoice] = true;
													}
												}
												
												if (styleMatches <= 7) {
													while (handyCheckList [kars [targetIndices [j]].styleChoice])
														kars [targetIndices [j]].styleChoice = (kars [targetIndices [j]].styleChoice + 1) % styleNames.Length;
													
													colourKar (targetIndices [j]);
												} else
													matchFound = false;
											}
											
											// The break ends the scan at the first clash, so
											// matchFound is decided by that one clash.
											break;
										}
									}
								}
							}
							
							// colourKar runs again after the loop, so the final colour is applied
							// even when no style change was made.
							colourKar (targetIndices [j]);
						}
						
						// The right arrow runs the same search, stepping forward.
						if (GUIButton (new UnityEngine.Rect (130, 50 + teamOffsetY + deltaButtonY, 113, deltaButtonY), new UnityEngine.GUIContent (">", "Change this kar's colour. Kars of the same colour play on the same team."), mainSkin.customStyles [(int) SkinStyles.GUIRightArrow])) {
							bool matchFound = false;
							
							if (targetIndices [j] >= 0) {
								while (!matchFound) {
									// Example: outside team mode, 13 steps to (13 + 1) % 14 = 0.
									if (teamEnabled)
										kars [targetIndices [j]].teamColourChoice = (kars [targetIndices [j]].teamChill) ? ((kars [targetIndices [j]].teamColourChoice != 15) ? kars [targetIndices [j]].teamColourChoice + 1 : 8) : ((kars [targetIndices [j]].teamColourChoice != 7) ? kars [targetIndices [j]].teamColourChoice + 1 : 0);
									else
										kars [targetIndices [j]].colourChoice = (kars [targetIndices [j]].colourChoice + 1) % 14;
									
									matchFound = true;
									
									for (k = 0; k < 12; k++) {
										if ((teamEnabled && targetIndices [k] >= 0 && k != j && kars [targetIndices [j]].teamColourChoice == kars [targetIndices [k]].teamColourChoice) || (!teamEnabled && targetIndices [k] >= 0 && k != j && kars [targetIndices [j]].colourChoice == kars [targetIndices [k]].colourChoice)) {
											if (teamEnabled || gameMode == (int) GameMode.Gamble)
												matchFound = false;
											else {
												int styleMatches = 0;
												
												for (int l = 0; l < handyCheckList.Length; l++)
													handyCheckList [l] = false;
												
												for (int l = 0; l < 12; l++) {
													if (l != j && targetIndices [l] >= 0 && kars [targetIndices [j]].colourChoice == kars [targetIndices [l]].colourChoice) {
														styleMatches++;
														
														handyCheckList [kars [targetIndices [l]].styleChoice] = true;
													}
												}
												
												if (styleMatches <= 7) {
													while (handyCheckList [kars [targetIndices [j]].styleChoice])
														kars [targetIndices [j]].styleChoice = (kars [targetIndices [j]].styleChoice + 1) % styleNames.Length;
													
													colourKar (targetIndices [j]);
												} else
													matchFound = false;
											}
											
											break;
										}
									}
								}
							}
							
							colourKar (targetIndices [j]);
						}
						
						// The style row's arrows step through styleNames.
						if (GUIButton (new UnityEngine.Rect (17, 50 + teamOffsetY + deltaButtonY * 2, 113, deltaButtonY), new UnityEngine.GUIContent ("<", "Change this kar's decal style."), mainSkin.customStyles [(int) SkinStyles.GUILeftArrow])) {
							// Adding styleNames.Length before the modulus keeps the index from
							// going negative when stepping back from 0.
							kars [targetIndices [j]].styleChoice = (kars [targetIndices [j]].styleChoice + styleNames.Length - 1) % styleNames.Length;
							
							// handyCheckList is cleared and then filled with the styles held by
							// same-coloured kars in other slots.
							for (k = 0; k < handyCheckList.Length; k++)
								handyCheckList [k] = false;
							
							for (k = 0; k < 12; k++) {
								// This check compares colourChoice even in team mode.
								if (k != j && targetIndices [k] >= 0 && kars [targetIndices [j]].colourChoice == kars [targetIndices [k]].colourChoice) {
									handyCheckList [kars [targetIndices [k]].styleChoice] = true;
								}
							}
							
							// After stepping, the style skips over any style already used by a kar
							// of the same colour. This loop only ends while at least one style is
							// still free for that colour.
							while (handyCheckList [kars [targetIndices [j]].styleChoice])
								kars [targetIndices [j]].styleChoice = (kars [targetIndices [j]].styleChoice + styleNames.Length - 1) % styleNames.Length;
							
							colourKar (targetIndices [j]);
						}
						
						if (GUIButton (new UnityEngine.Rect (130, 50 + teamOffsetY + deltaButtonY * 2, 113, deltaButtonY), new UnityEngine.GUIContent (">", "Change this kar's decal style."), mainSkin.customStyles [(int) SkinStyles.GUIRightArrow])) {
							// Stepping forward from the last style wraps back to index 0.
							kars [targetIndices [j]].styleChoice = (kars [targetIndices [j]].styleChoice + 1) % styleNames.Length;
							
							for (k = 0; k < handyCheckList.Length; k++)
								handyCheckList [k] = false;
							
							for (k = 0; k < 12; k++) {
								if (k != j && targetIndices [k] >= 0 && kars [targetIndices [j]].colourChoice == kars [targetIndices [k]].colourChoice) {
									handyCheckList [kars [targetIndices [k]].styleChoice] = true;
								}
							}
							
							while (handyCheckList [kars [targetIndices [j]].styleChoice])
								kars [targetIndices [j]].styleChoice = (kars [targetIndices [j]].styleChoice + 1) % styleNames.Length;
							
							colourKar (targetIndices [j]);
						}
						
						// The weight arrows rebuild the kar through setWeight and then put its
						// look back.
						if (GUIButton (new UnityEngine.Rect (17, 50 + teamOffsetY + deltaButtonY * 3, 113, deltaButtonY), new UnityEngine.GUIContent ("-", "Change this kar's weight class."), mainSkin.customStyles [(int) SkinStyles.GUILeftArrow])) {
							int findColour = kars [targetIndices [j]].colourChoice;
							
							int findStyle = kars [targetIndices [j]].styleChoice;
							// Weight cycles through 1 to 3. The look is saved before setWeight and
							// written back after it, the same as in the control swaps.
							int findWeight = (kars [targetIndices [j]].weightChoice != (int) KartWeight.Small) ? kars [targetIndices [j]].weightChoice - 1 : (int) KartWeight.Large;
							
							int findTeamColour = kars [targetIndices [j]].teamColourChoice;
							
							setWeight (targetIndices [j], findWeight);
							kars [targetIndices [j]].colourChoice = findColour;
							
							if (findTeamColour >= 8)
								kars [targetIndices [j]].teamChill = true;
							else
								kars [targetIndices [j]].teamChill = false;
							
							kars [targetIndices [j]].teamColourChoice = findTeamColour;
							
							kars [targetIndices [j]].styleChoice = findStyle;
							
							colourKar (targetIndices [j]);
							
							// These writes match those in the control swaps, so the kar stays
							// shown, keeps its index-based input and stays inactive.
							kars [targetIndices [j]].showScore = true;
							
							kars [targetIndices [j]].inputId = (PlayerKey) targetIndices [j];
							
							kars [targetIndices [j]].gameObject.SetActive (false);
						}
						
						// Example: + from Large wraps to Small, and - from Small wraps to Large.
						if (GUIButton (new UnityEngine.Rect (130, 50 + teamOffsetY + deltaButtonY * 3, 113, deltaButtonY), new UnityEngine.GUIContent ("+", "Change this kar's weight class."), mainSkin.customStyles [(int) SkinStyles.GUIRightArrow])) {
							int findColour = kars [targetIndices [j]].colourChoice;
							
							int findStyle = kars [targetIndices [j]].styleChoice;
							int findWeight = (kars [targetIndices [j]].weightChoice != (int) KartWeight.Large) ? kars [targetIndices [j]].weightChoice + 1 : (int) KartWeight.Small;
							
							int findTeamColour = kars [targetIndices [j]].teamColourChoice;
							
							setWeight (targetIndices [j], findWeight);
							kars [targetIndices [j]].colourChoice = findColour;
							
							if (findTeamColour >= 8)
								kars [targetIndices [j]].teamChill = true;
							else
								kars [targetIndices [j]].teamChill = false;
							
							kars [targetIndices [j]].teamColourChoice = findTeamColour;
							
							kars [targetIndices [j]].styleChoice = findStyle;
							
							colourKar (targetIndices [j]);
							
							kars [targetIndices [j]].showScore = true;
							
							kars [targetIndices [j]].inputId = (PlayerKey) targetIndices [j];
							
							kars [targetIndices [j]].gameObject.SetActive (false);
						}
					}
				} else {
					// With the mouse, a new slot takes the first free keyboard kar 0 to 3 and then
					// the first free bot from 12 upward. The search stops at 24.
					if (AddButton (new UnityEngine.Rect (swapVec.x + 80, swapVec.y - 100, 100, 100), new UnityEngine.GUIContent (string.Empty, "Add a keyboard player or bot with the mouse, or a gamepad player by pressing this button with a gamepad!"))) {
						// gamepadResponsible below 0 means the press came from the mouse.
						if (gamepadResponsible < 0) {
							bool matchFound = false;
							
							targetIndices [j] = -1;
							// Example: other slots hold 0, 1, 2 and 3, so the search tries 0 to 3,
							// all taken, then jumps to Max(4, 12) = 12.
							while (!matchFound && targetIndices [j] < 24) {
								// The step goes 0, 1, 2, 3 and then jumps straight to 12. Max(x +
								// 1, 12) skips the gamepad range 4 to 11.
								targetIndices [j] = (targetIndices [j] <= 2) ? targetIndices [j] + 1 : UnityEngine.Mathf.Max (targetIndices [j] + 1, 12);
								
								matchFound = true;
								
								for (k = 0; k < 12; k++) {
									if (targetIndices [k] >= 0 && k != j && targetIndices [j] == targetIndices [k]) {
										matchFound = false;
										
										break;
									}
								}
							}
							
							// New kars start at Medium weight.
							setWeight (targetIndices [j], (int) KartWeight.Medium);
							// The colour search starts at 0 and takes the first colour no other
							// slot uses. It steps % 14.
							kars [targetIndices [j]].colourChoice = 0;
							
							matchFound = false;
							
							// Example: other slots hold colours 0 and 1, so the new kar gets 2.
							while (!matchFound) {
								matchFound = true;
								
								for (k = 0; k < 12; k++) {
									if (targetIndices [j] >= 0 && targetIndices [k] >= 0 && k != j && kars [targetIndices [j]].colourChoice == kars [targetIndices [k]].colourChoice) {
										matchFound = false;
										
										break;
									}
								}
								
								if (!matchFound)
									kars [targetIndices [j]].colourChoice = (kars [targetIndices [j]].colourChoice + 1) % 14;
							}
							
							// Even slots start on chill and odd slots on heat. The first team
							// colour is 8 for chill and 0 for heat, moved on to a free one.
							kars [targetIndices [j]].teamChill = (j % 2 == 0) ? true : false;
							kars [targetIndices [j]].teamColourChoice = (!kars [targetIndices [j]].teamChill) ? 0 : 8;
							
							matchFound = false;
							int iterations = 0;
							
							// Example: a chill kar starts at 8. If 8 and 9 are held, the search
							// settles on 10.
							while (!matchFound) {
								matchFound = true;
								
								for (k = 0; k < 12; k++) {
									if (targetIndices [j] >= 0 && targetIndices [k] >= 0 && k != j && kars [targetIndices [j]].teamColourChoice == kars [targetIndices [k]].teamColourChoice) {
										matchFound = false;
										
										break;
									}
								}
								
								if (!matchFound)
									kars [targetIndices [j]].teamColourChoice = (kars [targetIndices [j]].teamChill) ? ((kars [targetIndices [j]].teamColourChoice != 15) ? kars [targetIndices [j]].teamColourChoice + 1 : 8) : ((kars [targetIndices [j]].teamColourChoice != 7) ? kars [targetIndices [j]].teamColourChoice + 1 : 0);
								
								iterations++;
								
								// If nine tries find no free colour on that team, the kar switches
								// team and searches from the other team's first colour. This inner
								// loop has no step limit.
								if (iterations == 9) {
									kars [targetIndices [j]].teamChill = !kars [targetIndices [j]].teamChill;
									// The new team's first colour depends on the colour reached so
									// far: above 7 gives heat's 0, and otherwise chill's 8.
									kars [targetIndices [j]].teamColourChoice = (kars [targetIndices [j]].teamColourChoice > 7) ? 0 : 8;
									
									while (!matchFound) {
										matchFound = true;
										
										for (k = 0; k < 12; k++) {
											if (targetIndices [j] >= 0 && targetIndices [k] >= 0 && k != j && kars [targetIndices [j]].teamColourChoice == kars [targetIndices [k]].teamColourChoice) {
												matchFound = false;
												
												break;
											}
										}
										
										if (!matchFound)
											kars [targetIndices [j]].teamColourChoice = (kars [targetIndices [j]].teamChill) ? ((kars [targetIndices [j]].teamColourChoice != 15) ? kars [targetIndices [j]].teamColourChoice + 1 : 8) : ((kars [targetIndices [j]].teamColourChoice != 7) ? kars [targetIndices [j]].teamColourChoice + 1 : 0);
									}
								}
							}
							
							// New kars always start at style 0 and Balanced difficulty. The kar
							// stays inactive until play starts.
							kars [targetIndices [j]].styleChoice = 0;
							
							colourKar (targetIndices [j]);
							
							kars [targetIndices [j]].showScore = true;
							
							kars [targetIndices [j]].inputId = (PlayerKey) targetIndices [j];
							
							// Only bots have a BotStates entry, found at the kar index minus 12.
							if (targetIndices [j] >= 12)
								BotStates [targetIndices [j] - 12].botDifficulty = (int) DifficultyState.Balanced;
							
							kars [targetIndices [j]].gameObject.SetActive (false);
						} else if (kars [4 + gamepadResponsible].showScore) {
							bool matchFound = false;
							
							// Starting at 11 makes the first candidate Max(12, 12) = 12, so this
							// search looks only at bots.
							targetIndices [j] = 11;
							while (!matchFound && targetIndices [j] < 24) {
								targetIndices [j] = (targetIndices [j] <= 2) ? targetIndices [j] + 1 : UnityEngine.Mathf.Max (targetIndices [j] + 1, 12);
								
								matchFound = true;
								
								for (k = 0; k < 12; k++) {
									if (targetIndices [k] >= 0 && k != j && targetIndices [j] == targetIndices [k]) {
										matchFound = false;
										
										break;
									}
								}
							}
							
							setWeight (targetIndices [j], (int) KartWeight.Medium);
							kars [targetIndices [j]].colourChoice = 0;
							
							matchFound = false;
							
							while (!matchFound) {
								matchFound = true;
								
								for (k = 0; k < 12; k++) {
									if (targetIndices [j] >= 0 && targetIndices [k] >= 0 && k != j && kars [targetIndices [j]].colourChoice == kars [targetIndices [k]].colourChoice) {
										matchFound = false;
										
										break;
									}
								}
								
								if (!matchFound)
									kars [targetIndices [j]].colourChoice = (kars [targetIndices [j]].colourChoice + 1) % 14;
							}
							
							kars [targetIndices [j]].teamChill = (j % 2 == 0) ? true : false;
							kars [targetIndices [j]].teamColourChoice = (!kars [targetIndices [j]].teamChill) ? 0 : 8;
							
							matchFound = false;
							int iterations = 0;
							
							while (!matchFound) {
								matchFound = true;
								
								for (k = 0; k < 12; k++) {
									if (targetIndices [j] >= 0 && targetIndices [k] >= 0 && k != j && kars [targetIndices [j]].teamColourChoice == kars [targetIndices [k]].teamColourChoice) {
										matchFound = false;
										
										break;
									}
								}
								
								if (!matchFound)
									kars [targetIndices [j]].teamColourChoice = (kars [targetIndices [j]].teamChill) ? ((kars [targetIndices [j]].teamColourChoice != 15) ? kars [targetIndices [j]].teamColourChoice + 1 : 8) : ((kars [targetIndices [j]].teamColourChoice != 7) ? kars [targetIndices [j]].teamColourChoice + 1 : 0);
								
								iterations++;
								
								if (iterations == 9) {
									kars [targetIndices [j]].teamChill = !kars [targetIndices [j]].teamChill;
									kars [targetIndices [j]].teamColourChoice = (kars [targetIndices [j]].teamColourChoice > 7) ? 0 : 8;
									
									while (!matchFound) {
										matchFound = true;
										
										for (k = 0; k < 12; k++) {
											if (targetIndices [j] >= 0 && targetIndices [k] >= 0 && k != j && kars [targetIndices [j]].teamColourChoice == kars [targetIndices [k]].teamColourChoice) {
												matchFound = false;
												
												break;
											}
										}
										
										if (!matchFound)
											kars [targetIndices [j]].teamColourChoice = (kars [targetIndices [j]].teamChill) ? ((kars [targetIndices [j]].teamColourChoice != 15) ? kars [targetIndices [j]].teamColourChoice + 1 : 8) : ((kars [targetIndices [j]].teamColourChoice != 7) ? kars [targetIndices [j]].teamColourChoice + 1 : 0);
									}
								}
							}
							
							kars [targetIndices [j]].styleChoice = 0;
							
							colourKar (targetIndices [j]);
							
							kars [targetIndices [j]].showScore = true;
							
							kars [targetIndices [j]].inputId = (PlayerKey) targetIndices [j];
							
							if (targetIndices [j] >= 12)
								BotStates [targetIndices [j] - 12].botDifficulty = (int) DifficultyState.Balanced;
							
							kars [targetIndices [j]].gameObject.SetActive (false);
						} else {
							// A press from a gamepad with no kar takes that pad's own kar. If
							// another slot already holds it, the slot stays empty and nothing else
							// runs.
							bool matchFound = true;
							
							targetIndices [j] = 4 + gamepadResponsible;
							
							for (k = 0; k < 12; k++) {
								if (k != j && targetIndices [k] >= 0 && targetIndices [j] == targetIndices [k]) {
									targetIndices [j] = -1;
									
									break;
								}
							}
							
							if (targetIndices [j] >= 0) {
								// This branch keeps the pad kar's weight and style. Its colour
								// search starts from the kar's current colour, not from 0.
								matchFound = false;
								
								while (!matchFound) {
									matchFound = true;
									
									for (k = 0; k < 12; k++) {
										if (targetIndices [j] >= 0 && targetIndices [k] >= 0 && k != j && kars [targetIndices [j]].colourChoice == kars [targetIndices [k]].colourChoice) {
											matchFound = false;
											
											break;
										}
									}
									
									if (!matchFound)
										kars [targetIndices [j]].colourChoice = (kars [targetIndices [j]].colourChoice + 1) % 14;
								}
								
								kars [targetIndices [j]].teamChill = (j % 2 == 0) ? true : false;
								kars [targetIndices [j]].teamColourChoice = (!kars [targetIndices [j]].teamChill) ? 0 : 8;
								
								matchFound = false;
								int iterations = 0;
								
								while (!matchFound) {
									matchFound = true;
									
									for (k = 0; k < 12; k++) {
										if (targetIndices [j] >= 0 && targetIndices [k] >= 0 && k != j && kars [targetIndices [j]].teamColourChoice == kars [targetIndices [k]].teamColourChoice) {
											matchFound = false;
											
											break;
										}
									}
									
									if (!matchFound)
										kars [targetIndices [j]].teamColourChoice = (kars [targetIndices [j]].teamChill) ? ((kars [targetIndices [j]].teamColourChoice != 15) ? kars [targetIndices [j]].teamColourChoice + 1 : 8) : ((kars [targetIndices [j]].teamColourChoice != 7) ? kars [targetIndices [j]].teamColourChoice + 1 : 0);
									
									iterations++;
									
									if (iterations == 9) {
										kars [targetIndices [j]].teamChill = !kars [targetIndices [j]].teamChill;
										kars [targetIndices [j]].teamColourChoice = (kars [targetIndices [j]].teamColourChoice > 7) ? 0 : 8;
										
										while (!matchFound) {
											matchFound = true;
											
											for (k = 0; k < 12; k++) {
												if (targetIndices [j] >= 0 && targetIndices [k] >= 0 && k != j && kars [targetIndices [j]].teamColourChoice == kars [targetIndices [k]].teamColourChoice) {
													matchFound = false;
													
													break;
												}
											}
											
											if (!matchFound)
												kars [targetIndices [j]].teamColourChoice = (kars [targetIndices [j]].teamChill) ? ((kars [targetIndices [j]].teamColourChoice != 15) ? kars [targetIndices [j]].teamColourChoice + 1 : 8) : ((kars [targetIndices [j]].teamColourChoice != 7) ? kars [targetIndices [j]].teamColourChoice + 1 : 0);
										}
									}
								}
								
								colourKar (targetIndices [j]);
								
								kars [targetIndices [j]].showScore = true;
								
								kars [targetIndices [j]].inputId = (PlayerKey) targetIndices [j];
								
								kars [targetIndices [j]].gameObject.SetActive (false);
							}
						}
					}
					
					// The add path never opens the slot group above, so this empty group keeps
					// BeginGroup and EndGroup paired for the EndGroup below.
					UnityEngine.GUI.BeginGroup (new UnityEngine.Rect (swapVec.x, swapVec.y, 260, 300));
				}
				
				// This closes either the slot group or the empty group opened on the add path.
				UnityEngine.GUI.EndGroup ();
			}
			
			showToolTip = true;
			showScores = false;
			break;
			
		case MenuState.LevelSelect:
			StartCoroutine (drawTop (0));
			
			// temp holds the scale applied to the level cards in this mode.
			float temp;
			
			switch (gameMode) {
			case (int) GameMode.Showdown:
				// This factor shrinks the 600-pixel level cards so three fit across the 1440
				// canvas: 3 * 600 * 0.793 ≈ 1428.
				temp = 0.7933884f;
				
				
				// The third argument is true for the card that matches currentLevelIndex. A click
				// sets both the current level and Showdown's remembered level.
				if (LevelButton (new UnityEngine.Rect (25 * temp, 300, 570 * temp, 484 * temp), new UnityEngine.GUIContent (levelNames [(int) LevelChoice.Sandstorm], levelTips [(int) LevelChoice.Sandstorm]), (int) LevelChoice.Sandstorm == currentLevelIndex))
					currentLevelIndex = showdownLevelChoice = (int) LevelChoice.Sandstorm;
				
				// Each icon sits 20 pixels inside its card on every side, so 570 - 40 = 530 and
				// 484 - 40 = 444.
				UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (45 * temp, 300 + 20 * temp, 530 * temp, 444 * temp), iconSandstorm);
				
				// The name label covers the top 100 scaled pixels of the card.
				UnityEngine.GUI.Label (new UnityEngine.Rect (25 * temp, 300, 570 * temp, 100 * temp), levelNames [(int) LevelChoice.Sandstorm], mainSkin.customStyles [(int) SkinStyles.LevelSelectLabel]);
				
				if (LevelButton (new UnityEngine.Rect (625 * temp, 300, 570 * temp, 484 * temp), new UnityEngine.GUIContent (levelNames [(int) LevelChoice.Turntable], levelTips [(int) LevelChoice.Turntable]), (int) LevelChoice.Turntable == currentLevelIndex))
					currentLevelIndex = showdownLevelChoice = (int) LevelChoice.Turntable;
				
				UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (645 * temp, 300 + 20 * temp, 530 * temp, 444 * temp), iconTurntable);
				
				UnityEngine.GUI.Label (new UnityEngine.Rect (625 * temp, 300, 570 * temp, 100 * temp), levelNames [(int) LevelChoice.Turntable], mainSkin.customStyles [(int) SkinStyles.LevelSelectLabel]);
				
				if (LevelButton (new UnityEngine.Rect (1225 * temp, 300, 570 * temp, 484 * temp), new UnityEngine.GUIContent (levelNames [(int) LevelChoice.Overgrowth], levelTips [(int) LevelChoice.Overgrowth]), (int) LevelChoice.Overgrowth == currentLevelIndex))
					currentLevelIndex = showdownLevelChoice = (int) LevelChoice.Overgrowth;
				
				UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (1245 * temp, 300 + 20 * temp, 530 * temp, 444 * temp), iconOvergrowth);
				
				UnityEngine.GUI.Label (new UnityEngine.Rect (1225 * temp, 300, 570 * temp, 100 * temp), levelNames [(int) LevelChoice.Overgrowth], mainSkin.customStyles [(int) SkinStyles.LevelSelectLabel]);
				break;
			case (int) GameMode.CTF:
				// KarBall's two cards are not scaled. They span 115 to 685 and 755 to 1325,
				// leaving 115 pixels on each side of the 1440 canvas.
				if (LevelButton (new UnityEngine.Rect (115, 292, 570, 484), new UnityEngine.GUIContent (levelNames [(int) LevelChoice.Bottleneck], levelTips [(int) LevelChoice.Bottleneck]), (int) LevelChoice.Bottleneck == currentLevelIndex))
					currentLevelIndex = karballLevelChoice = (int) LevelChoice.Bottleneck;
				
				UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (135, 312, 530, 444), iconBottleneck);
				
				UnityEngine.GUI.Label (new UnityEngine.Rect (115, 292, 570, 100), levelNames [(int) LevelChoice.Bottleneck], mainSkin.customStyles [(int) SkinStyles.LevelSelectLabel]);
				
				if (LevelButton (new UnityEngine.Rect (755, 292, 570, 484), new UnityEngine.GUIContent (levelNames [(int) LevelChoice.Karball], levelTips [(int) LevelChoice.Karball]), (int) LevelChoice.Karball == currentLevelIndex))
					currentLevelIndex = karballLevelChoice = (int) LevelChoice.Karball;
				
				UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (775, 312, 530, 444), iconKarBall);
				
				UnityEngine.GUI.Label (new UnityEngine.Rect (755, 292, 570, 100), levelNames [(int) LevelChoice.Karball], mainSkin.customStyles [(int) SkinStyles.LevelSelectLabel]);
				break;
			default:
				// Four cards per row at 0.595: 4 * 600 * 0.595 = 1428. Klassic and Gamble share
				// one level list and one remembered choice.
				temp = 0.595f;
				
				
				// Before scaling, the cards sit at x 25, 625, 1225 and 1825, 600 apart. Each card
				// is 484 * 0.595 = 288 tall, so the first row spans y 200 to 488 and the second
				// starts 12 lower, at 500.
				if (LevelButton (new UnityEngine.Rect (25 * temp, 200, 570 * temp, 484 * temp), new UnityEngine.GUIContent (levelNames [(int) LevelChoice.CloverPatch], levelTips [(int) LevelChoice.CloverPatch]), (int) LevelChoice.CloverPatch == currentLevelIndex))
					currentLevelIndex = gambleLevelChoice = klassicLevelChoice = currentLevelIndex = (int) LevelChoice.CloverPatch;
				
				UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (45 * temp, 200 + 20 * temp, 530 * temp, 444 * temp), iconPatch);
				
				UnityEngine.GUI.Label (new UnityEngine.Rect (25 * temp, 200, 570 * temp, 100 * temp), levelNames [(int) LevelChoice.CloverPatch], mainSkin.customStyles [(int) SkinStyles.LevelSelectLabel]);
				
				if (LevelButton (new UnityEngine.Rect (625 * temp, 200, 570 * temp, 484 * temp), new UnityEngine.GUIContent (levelNames [(int) LevelChoice.Crossroads], levelTips [(int) LevelChoice.Crossroads]), (int) LevelChoice.Crossroads == currentLevelIndex))
					currentLevelIndex = gambleLevelChoice = klassicLevelChoice = currentLevelIndex = (int) LevelChoice.Crossroads;
				
				UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (645 * temp, 200 + 20 * temp, 530 * temp, 444 * temp), iconClosed);
				
				UnityEngine.GUI.Label (new UnityEngine.Rect (625 * temp, 200, 570 * temp, 100 * temp), levelNames [(int) LevelChoice.Crossroads], mainSkin.customStyles [(int) SkinStyles.LevelSelectLabel]);
				
				if (LevelButton (new UnityEngine.Rect (1225 * temp, 200, 570 * temp, 484 * temp), new UnityEngine.GUIContent (levelNames [(int) LevelChoice.Hangar], levelTips [(int) LevelChoice.Hangar]), (int) LevelChoice.Hangar == currentLevelIndex))
					currentLevelIndex = gambleLevelChoice = klassicLevelChoice = currentLevelIndex = (int) LevelChoice.Hangar;
				
				UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (1245 * temp, 200 + 20 * temp, 530 * temp, 444 * temp), iconOpen);
				
				UnityEngine.GUI.Label (new UnityEngine.Rect (1225 * temp, 200, 570 * temp, 100 * temp), levelNames [(int) LevelChoice.Hangar], mainSkin.customStyles [(int) SkinStyles.LevelSelectLabel]);
				
				if (LevelButton (new UnityEngine.Rect (1825 * temp, 200, 570 * temp, 484 * temp), new UnityEngine.GUIContent (levelNames [(int) LevelChoice.Bottleneck], levelTips [(int) LevelChoice.Bottleneck]), (int) LevelChoice.Bottleneck == currentLevelIndex))
					currentLevelIndex = gambleLevelChoice = klassicLevelChoice = currentLevelIndex = (int) LevelChoice.Bottleneck;
				
				UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (1845 * temp, 200 + 20 * temp, 530 * temp, 444 * temp), iconBottleneck);
				
				UnityEngine.GUI.Label (new UnityEngine.Rect (1825 * temp, 200, 570 * temp, 100 * temp), levelNames [(int) LevelChoice.Bottleneck], mainSkin.customStyles [(int) SkinStyles.LevelSelectLabel]);
				
				// The second row holds three cards, starting at x 290 before scaling.
				if (LevelButton (new UnityEngine.Rect (290 * temp, 500, 570 * temp, 484 * temp), new UnityEngine.GUIContent (levelNames [(int) LevelChoice.Compression], levelTips [(int) LevelChoice.Compression]), (int) LevelChoice.Compression == currentLevelIndex))
					currentLevelIndex = gambleLevelChoice = klassicLevelChoice = currentLevelIndex = (int) LevelChoice.Compression;
				
				UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (310 * temp, 500 + 20 * temp, 530 * temp, 444 * temp), iconIced);
				
				UnityEngine.GUI.Label (new UnityEngine.Rect (290 * temp, 500, 570 * temp, 100 * temp), levelNames [(int) LevelChoice.Compression], mainSkin.customStyles [(int) SkinStyles.LevelSelectLabel]);
				
				if (LevelButton (new UnityEngine.Rect (890 * temp, 500, 570 * temp, 484 * temp), new UnityEngine.GUIContent (levelNames [(int) LevelChoice.Boxindale], levelTips [(int) LevelChoice.Boxindale]), (int) LevelChoice.Boxindale == currentLevelIndex))
					currentLevelIndex = gambleLevelChoice = klassicLevelChoice = currentLevelIndex = (int) LevelChoice.Boxindale;
				
				UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (910 * temp, 500 + 20 * temp, 530 * temp, 444 * temp), iconOneWay);
				
				UnityEngine.GUI.Label (new UnityEngine.Rect (890 * temp, 500, 570 * temp, 100 * temp), levelNames [(int) LevelChoice.Boxindale], mainSkin.customStyles [(int) SkinStyles.LevelSelectLabel]);
				
				if (LevelButton (new UnityEngine.Rect (1490 * temp, 500, 570 * temp, 484 * temp), new UnityEngine.GUIContent (levelNames [(int) LevelChoice.Intercrossing], levelTips [(int) LevelChoice.Intercrossing]), (int) LevelChoice.Intercrossing == currentLevelIndex))
					currentLevelIndex = gambleLevelChoice = klassicLevelChoice = currentLevelIndex = (int) LevelChoice.Intercrossing;
				
				UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (1510 * temp, 500 + 20 * temp, 530 * temp, 444 * temp), iconPodium);
				
				UnityEngine.GUI.Label (new UnityEngine.Rect (1490 * temp, 500, 570 * temp, 100 * temp), levelNames [(int) LevelChoice.Intercrossing], mainSkin.customStyles [(int) SkinStyles.LevelSelectLabel]);
				break;
			}
			
			showToolTip = true;
			showScores = false;
			break;
		case MenuState.About:
			// The About box is 770 pixels square, inside a 900-wide group.
			UnityEngine.GUI.BeginGroup (new UnityEngine.Rect (335, 200, 900, 1050));
			
			UnityEngine.GUI.Box (new UnityEngine.Rect (0, 0, 770, 770), "ABOUT KAR<b>BOOM</b> 1.1", mainSkin.customStyles [(int) SkinStyles.MenuMed]);
			
			// Demo builds show a different text and a different link from the full game.
			if (isDemo) {
				UnityEngine.GUI.Label (new UnityEngine.Rect (25, 70, 720, 720), "I'm <b>Robin Vale</b>, the developer of Kar<b>BOOM</b>. This is just a demo.\n\nCheck out the full version of Kar<b>BOOM</b> for a lot more levels and Kar<b>Ball</b> - car soccer and car rugby, depending on the mutators you select!\n\nFind the full version at KarBOOM.example", mainSkin.customStyles [(int) SkinStyles.MenuSmall]);
				
				// Each link button opens a web page through Application.OpenURL.
				if (GUIButton (new UnityEngine.Rect (25, 610, 720, 60), new UnityEngine.GUIContent ("IndieDB.com", "Check out IndieDB.com for news, screenshots, and the latest versions of Kar<b>BOOM</b>!")))
					UnityEngine.Application.OpenURL ("http://indiedb.com/games/karboom");
			} else {
				UnityEngine.GUI.Label (new UnityEngine.Rect (25, 70, 720, 720), "I'm <b>Robin Vale</b>, the developer of Kar<b>BOOM</b>. Improvements, fixes and changes in the Kar<b>BOOM</b> 1.1 update, including 12 players, bot difficulties and multiple teams, are detailed in the README.\n\nKar<b>BOOM</b> has been motivated and changed by feedback from dozens of different people - too many to really count, but I try anyway at the \"special thanks\" link below. If I missed you, sorry! Please remind me, and I'll get you on that list ASAP!", mainSkin.customStyles [(int) SkinStyles.MenuSmall]);
				
				if (GUIButton (new UnityEngine.Rect (25, 610, 720, 60), new UnityEngine.GUIContent ("special thanks", "A (probably incomplete) list of those who've helped shape Kar<b>BOOM</b> during its development through testing, feedback, encouragement and suggestions. Thanks, guys and girls!")))
					UnityEngine.Application.OpenURL ("http://karboom.example/specialThanks");
			}
			
			if (GUIButton (new UnityEngine.Rect (25, 550, 720, 60), new UnityEngine.GUIContent ("Kar<b>BOOM</b>.example", "Check out Kar<b>BOOM</b>.example to find out more about the game!")))
				UnityEngine.Application.OpenURL ("http://karboom.example");
			
			// back only changes mainMenu, with no other state reset.
			if (GUIButton (new UnityEngine.Rect (25, 670, 720, 60), new UnityEngine.GUIContent ("back", "Return to the main menu so you can play!")))
				mainMenu = MenuState.MainMenu;
			
			UnityEngine.GUI.EndGroup ();
			
			showToolTip = true;
			showScores = false;
			break;
		case MenuState.MutatorSelect:
			UnityEngine.GUI.BeginGroup (new UnityEngine.Rect (495, 200, 450, 1050));
			
			UnityEngine.GUI.Box (new UnityEngine.Rect (0, 0, 450, 750), "MUTATORS");
			
			// Weak spot and slowmo are offered in every mode.
			mutators [(int) MutatorChoice.WeakSpot] = GUIToggle (new UnityEngine.Rect (25, 80, 400, 80), mutators [(int) MutatorChoice.WeakSpot], new UnityEngine.GUIContent ("weak spot", "Kars explode if hit from behind - the smaller the kar, the larger their relative weak spot size."));
			
			mutators [(int) MutatorChoice.SlowMotion] = GUIToggle (new UnityEngine.Rect (25, 160, 400, 80), mutators [(int) MutatorChoice.SlowMotion], new UnityEngine.GUIContent ("slowmo", "Boost activates temporary slow motion!"));
			
			// Battle ball and the free-for-all flag are offered only in modes other than Showdown,
			// Gamble and KarBall.
			if (gameMode != (int) GameMode.Showdown && gameMode != (int) GameMode.Gamble && gameMode != (int) GameMode.CTF) {
				mutators [(int) MutatorChoice.BattleBall] = GUIToggle (new UnityEngine.Rect (25, 240, 400, 80), mutators [(int) MutatorChoice.BattleBall], new UnityEngine.GUIContent ("battle ball", "Last player to touch the ball gets a weight advantage and loses their weak spot - but if they knock the ball out, everyone else gets that advantage against them until the ball comes back."));
				
				mutators [(int) MutatorChoice.CTF] = GUIToggle (new UnityEngine.Rect (25, 320, 400, 80), mutators [(int) MutatorChoice.CTF], new UnityEngine.GUIContent ("flag", "Get a constant stream of points as you keep possession of the flag. Bigger kars gain points faster than smaller kars, but have a natural disadvantage to avoiding other kars. Combined with <i>battle ball</i>, the flag holder can get points faster by possessing the ball <i>and</i> the flag!"));
			} else if (gameMode == (int) GameMode.CTF)
				mutators [(int) MutatorChoice.CTF] = GUIToggle (new UnityEngine.Rect (25, 240, 400, 80), mutators [(int) MutatorChoice.CTF], new UnityEngine.GUIContent ("flag", "Deliver the flag to the goal of your colour to score!"));
			
			UnityEngine.GUI.EndGroup ();
			
			// drawTop(3) is started after the group has closed.
			StartCoroutine (drawTop (3));
			
			showToolTip = true;
			showScores = false;
			break;
		// The loading screen shows no tooltip and no scores.
		case MenuState.Loading:
			// Color.grey * 0.5 also scales alpha, so the text is dark grey at half alpha, (0.25,
			// 0.25, 0.25, 0.5).
			UnityEngine.GUI.contentColor = UnityEngine.Color.grey * 0.5f;
			
			UnityEngine.GUI.Label (new UnityEngine.Rect (0, 320, 1440, 1080), "LOADING...");
			
			UnityEngine.GUI.contentColor = UnityEngine.Color.white;
			
			showToolTip = false;
			showScores = false;
			break;
		case MenuState.Gambling:
			// GUIGamble draws the bid screen, and the scores stay visible under it.
			GUIGamble ();
			
			showToolTip = true;
			showScores = true;
			break;
		case MenuState.Playing:
			// While a round is running no heading is drawn here. Only the score row and the
			// countdown show.
			if (roundOver) {
				// Round tallies replace the score row whenever more than one round is needed or
				// win-by-two is on.
				if (winByTwo || roundsChoice >= 1)
					showRounds = true;
				
				// A winnerId below 0 means the round ended with no winner.
				if (winnerId >= 0) {
					// In team mode winnerId names the team, where 1 is chill and any other value
					// is heat. Otherwise it is a kar index.
					if (teamEnabled)
						if (winnerId == 1)
							UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (215 + headingOffset.x, 302 + headingOffset.y, 1024, 256), h_chill);
						else
							UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (215 + headingOffset.x, 302 + headingOffset.y, 1024, 256), h_heat);
					else
						UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (215 + headingOffset.x, 302 + headingOffset.y, 1024, 256), headingTex [kars [winnerId].colourChoice]);
					
					// A single-round Showdown win reads as "score" instead of "win".
					if (gameMode == (int) GameMode.Showdown && roundsChoice < 1)
						UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (215 + headingOffset.x, 412 + headingOffset.y, 1024, 256), h_score);
					else
						UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (215 + headingOffset.x, 412 + headingOffset.y, 1024, 256), h_win);
				} else {
					// With no winner, Gamble shows "denied" when the bid failed, and shows the
					// bidder's score heading otherwise.
					if (gameMode != (int) GameMode.Gamble)
						UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (215 + headingOffset.x, 357 + headingOffset.y, 1024, 256), h_tie);
					else if (targetValue < 0)
						UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (215 + headingOffset.x, 357 + headingOffset.y, 1024, 256), h_denied);
					else {
						// targetIndices[gambleTarget] gives the bidder's kar, and its colour picks
						// the heading.
						UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (215 + headingOffset.x, 302 + headingOffset.y, 1024, 256), headingTex [kars [targetIndices [gambleTarget]].colourChoice]);
						
						UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (215 + headingOffset.x, 412 + headingOffset.y, 1024, 256), h_score);
					}
				}
				
				UnityEngine.GUI.contentColor = UnityEngine.Color.white;
				
				showToolTip = true;
			} else
				showToolTip = false;
			
			// Scores show during play whether or not the round is over.
			showScores = true;
			break;
		case MenuState.Paused:
			UnityEngine.GUI.BeginGroup (new UnityEngine.Rect (495, 200, 450, 1050));
			
			// pausedSettings swaps the pause menu for the settings panel inside the same group.
			if (!pausedSettings) {
				UnityEngine.GUI.Box (new UnityEngine.Rect (0, 0, 450, 750), "PAUSED");
				
				if (GUIButton (new UnityEngine.Rect (25, 80, 400, 80), new UnityEngine.GUIContent ("resume", "Unpause the game and continue winning/losing/whatevering."))) {
					// Collects garbage on resume, while the game is still paused.
					System.GC.Collect ();
					
					mainMenu = MenuState.Playing;
					
					// Setting Time.timeScale back to 1 restarts scaled time.
					UnityEngine.Time.timeScale = 1;
					
					// rumbleSource is started again when play resumes.
					rumbleSource.Play ();
				}
				
				// Restart also takes two presses, with the same buttonPressNum latch as quit.
				if (restartConfirm != buttonPressNum) {
					if (GUIButton (new UnityEngine.Rect (25, 160, 400, 80), new UnityEngine.GUIContent ("restart", "Start the round again, like this one never even happened.\nPress twice to confirm.")))
						restartConfirm = buttonPressNum;
				} else if (GUIButton (new UnityEngine.Rect (25, 160, 400, 80), new UnityEngine.GUIContent ("really restart?", "Start the round again, like this one never even happened.\nPress again to confirm."))) {
					// Restart clears all rounds and scores. Gamble goes back through the ante and
					// bid screen, and every other mode resumes play straight away.
					for (i = 0; i < kars.Length; i++) {
						// Every kar is cleared, including kars not placed in any slot.
						kars [i].roundsWon = 0;
						kars [i].score = 0;
					}
					
					heatRoundsWon = 0;
					chillRoundsWon = 0;
					
					heatScore = chillScore = 0;
					
					UnityEngine.Time.timeScale = 1;
					
					if (gameMode == (int) GameMode.Gamble) {
						mainMenu = MenuState.Gambling;
						
						// giveRandomAnte runs as a coroutine, so its work continues over later
						// frames.
						StartCoroutine (giveRandomAnte ());
					} else {
						mainMenu = MenuState.Playing;
						
						rumbleSource.Play ();
					}
					
					// initialiseKars runs after the scores are cleared and the next menu is
					// chosen.
					initialiseKars ();
					
					// The three effect sources are stopped so that no sound from the abandoned
					// round carries over.
					boomSource.Stop ();
					boostSource.Stop ();
					beepSource.Stop ();
				}
				
				if (GUIButton (new UnityEngine.Rect (25, 240, 400, 80), new UnityEngine.GUIContent ("settings", "Change game settings - game volume, or graphics options. I recommend turning on anti aliasing if your computer can handle that smoothly.")))
					pausedSettings = true;
				
				// End round uses the quitConfirm latch, the same field the main menu's quit uses.
				if (quitConfirm != buttonPressNum) {
					if (GUIButton (new UnityEngine.Rect (25, 480, 400, 80), new UnityEngine.GUIContent ("end round", "End this round and return to the main menu. You know, if everyone agrees - no bailing out just 'cause you're losing, OK?\nPress twice to confirm.")))
						quitConfirm = buttonPressNum;
				} else if (GUIButton (new UnityEngine.Rect (25, 480, 400, 80), new UnityEngine.GUIContent ("really end round?", "End this round and return to the main menu. You know, if everyone agrees - no bailing out just 'cause you're losing, OK?\nPress again to confirm."))) {
					UnityEngine.Time.timeScale = 1;
					
					// Ending a round goes back to player setup. roundNum moves on and the level
					// object is switched off.
					roundNum++;
					
					mainMenu = MenuState.PlayerSelect;
					
					boomSource.Stop ();
					boostSource.Stop ();
					beepSource.Stop ();
					
					// The menu music restarts. The intro fill is layered on only when music is on.
					musicSource.Play ();
					
					if (musicOn)
						musicSource.PlayOneShot (introFillFile, 0.5f * UnityEngine.AudioListener.volume);
					
					disableWeakSpot ();
					
					thisLevel.gameObject.SetActive (false);
				}
			} else {
				// drawSettings is called with no argument here, while the main menu passes false.
				drawSettings ();
				
				// The back button moves down 80 when the settings panel also shows a quit row,
				// which only happens outside the web player.
				if (GUIButton (new UnityEngine.Rect (25, 480 + ((!UnityEngine.Application.isWebPlayer) ? 80 : 0), 400, 80), new UnityEngine.GUIContent ("back", "Return to pause menu, where you can keep playing or end this game.")))
					pausedSettings = false;
			}
			UnityEngine.GUI.EndGroup ();
			
			showToolTip = true;
			showScores = true;
			break;
		case MenuState.Settings:
			UnityEngine.GUI.BeginGroup (new UnityEngine.Rect (495, 200, 450, 1050));
			
			// The standalone settings screen uses the same panel, with its own back button at 480.
			drawSettings ();
			
			if (GUIButton (new UnityEngine.Rect (25, 480, 400, 80), new UnityEngine.GUIContent ("back", "Return to main menu so you can set up a <i>game</i>!")))
				mainMenu = MenuState.MainMenu;
			
			UnityEngine.GUI.EndGroup ();
			
			showToolTip = true;
			showScores = false;
			break;
		case MenuState.Victory:
			UnityEngine.GUI.BeginGroup (new UnityEngine.Rect (495, 200, 450, 1050));
			
			UnityEngine.GUI.Box (new UnityEngine.Rect (0, 0, 450, 750), string.Empty);
			
			// Rematch clears the scores and rounds in the same way as restart from the pause menu.
			if (GUIButton (new UnityEngine.Rect (25, 160, 400, 80), new UnityEngine.GUIContent ("rematch", "It ain't over 'til it's over. Instant rematch!"))) {
				for (i = 0; i < kars.Length; i++) {
					kars [i].roundsWon = 0;
					kars [i].score = 0;
				}
				
				heatRoundsWon = 0;
				chillRoundsWon = 0;
				
				heatScore = chillScore = 0;
				
				UnityEngine.Time.timeScale = 1;
				
				if (gameMode == (int) GameMode.Gamble) {
					mainMenu = MenuState.Gambling;
					
					StartCoroutine (giveRandomAnte ());
				} else {
					mainMenu = MenuState.Playing;
					
					rumbleSource.Play ();
				}
				
				initialiseKars ();
				
				boomSource.Stop ();
				boostSource.Stop ();
				beepSource.Stop ();
			}
			
			// change game goes to player setup and resets no scores here.
			if (GUIButton (new UnityEngine.Rect (25, 240, 400, 80), new UnityEngine.GUIContent ("change game", "Change the players, rules, whatever, for the next game!")))
				mainMenu = MenuState.PlayerSelect;
			
			if (GUIButton (new UnityEngine.Rect (25, 480, 400, 80), new UnityEngine.GUIContent ("main menu", "Go back to the main menu to change settings or learn more about Kar<b>BOOM</b>.")))
				mainMenu = MenuState.MainMenu;
			
			UnityEngine.GUI.EndGroup ();
			
			// The winner heading sits at the top of the screen, not at the headingOffset position
			// used during play.
			if (winnerId >= 0) {
				if (teamEnabled)
					if (winnerId == 1)
						UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (215, 10, 1024, 256), h_chill);
					else
						UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (215, 10, 1024, 256), h_heat);
				else
					UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (215, 10, 1024, 256), headingTex [kars [winnerId].colourChoice]);
				
				UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (215, 120, 1024, 256), h_win);
			}
			
			showToolTip = true;
			
			// Showdown's end screen shows round wins, and every other mode shows scores.
			if (gameMode == (int) GameMode.Showdown) {
				showRounds = true;
				showScores = false;
			} else {
				showRounds = false;
				showScores = true;
			}
			break;
		}
		
		if (mainMenu == MenuState.Playing || mainMenu == MenuState.Paused) {
			// The tie-break banner fades out over its last second. It uses headingOffset.x for
			// both axes.
			if (breakTheTie > 0) {
				// Example: breakTheTie 0.4 gives alpha 0.4. Any value of 1 or more gives full
				// alpha.
				float alpha = UnityEngine.Mathf.Min (breakTheTie, 1);
				
				UnityEngine.Color col = UnityEngine.GUI.color;
				col.a = alpha;
				
				UnityEngine.GUI.color = col;
				
				UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (215 + headingOffset.x, -20 + headingOffset.x, 1024, 256), h_tiebreak);
				
				// The alpha goes back to 1 once the banner is drawn.
				alpha = 1;
				
				col = UnityEngine.GUI.color;
				col.a = alpha;
				
				UnityEngine.GUI.color = col;
			}
		}
		
		// Outside play, the idle gamepad cursors are drawn greyed at half alpha. The active ones
		// are drawn later, over the tooltip.
		if (mainMenu != MenuState.Playing) {
			{
				// The next four blocks set GUI.color to (0.75, 0.75, 0.75, 0.5), one channel at a
				// time.
				float value = 0.75f;
				
				UnityEngine.Color col = UnityEngine.GUI.color;
				col.r = value;
				
				UnityEngine.GUI.color = col;
			}
			
			{
				float value = 0.75f;
				
				UnityEngine.Color col = UnityEngine.GUI.color;
				col.g = value;
				
				UnityEngine.GUI.color = col;
			}
			
			{
				float value = 0.75f;
				
				UnityEngine.Color col = UnityEngine.GUI.color;
				col.b = value;
				
				UnityEngine.GUI.color = col;
			}
			
			{
				float alpha = 0.5f;
				
				UnityEngine.Color col = UnityEngine.GUI.color;
				col.a = alpha;
				
				UnityEngine.GUI.color = col;
			}
			
			// Only gamepad cursors that are not activated are drawn here, in grey.
			for (i = 0; i < 8; i++) {
				if (!cursorActivated [i])
					UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (cursorRelPos [i].x, cursorRelPos [i].y, 84, 84), cursorTex [i]);
			}
			
			UnityEngine.GUI.color = UnityEngine.Color.white;
			
			{
				float alpha = 1;
				
				UnityEngine.Color col = UnityEngine.GUI.color;
				col.a = alpha;
				
				UnityEngine.GUI.color = col;
			}
		}
		
		// The score row is skipped when round tallies are shown and in Showdown. It uses the same
		// 1920-wide top-left canvas as the HUD.
		if (!showRounds && showScores && gameMode != (int) GameMode.Showdown) {
			swapMat = UnityEngine.GUI.matrix;
			
			scale.x = UnityEngine.Screen.width / 1920f;
			scale.y = scale.x;
			
			{
				// Example: at 1280x1024 the ratio is 0.8, so height = 0.8 * 1920 - 125 = 1411.
				// Scaled by 1280 / 1920, the box top is near 941 and its bottom is at 1024, the
				// screen edge.
				float screenRatio = (UnityEngine.Screen.height + 0f) / UnityEngine.Screen.width;
				
				// Bottom edge of the 1920-wide canvas minus the 125-pixel box. At 1920x1080 the
				// canvas is 1080 tall, so height = 1080 - 125 = 955.
				float height = screenRatio * 1920 - 125;
				
				UnityEngine.GUI.matrix = UnityEngine.Matrix4x4.TRS (UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity, scale);
				
				// The flag bonus note sits 80 pixels above the score row.
				if (flagBonusAwarded) {
					UnityEngine.GUI.Label (new UnityEngine.Rect (575, height - 80, 770, 600), bonusNames [UnityEngine.Mathf.FloorToInt (bonusChoice)] + " flag bonus awarded\n\n", mainSkin.customStyles [(int) SkinStyles.MenuBigCentred]);
					UnityEngine.GUI.Label (new UnityEngine.Rect (575, height - 80, 770, 600), bonusNames [UnityEngine.Mathf.FloorToInt (bonusChoice)] + " flag bonus awarded\n\n", mainSkin.customStyles [(int) SkinStyles.ScoreBigCentred]);
				}
				
				// In Gamble, except on the victory screen, the score row is replaced by a single
				// bid box.
				if (gameMode == (int) GameMode.Gamble && mainMenu != MenuState.Victory) {
					// The bid box only appears once a target is set and the bid screen has closed.
					if (gambleTarget >= 0 && targetIndices [gambleTarget] >= 0 && mainMenu != MenuState.Gambling) {
						// The bid box takes the bidder's colour, and the KarBall colour is drawn
						// as dark grey.
						if (kars [targetIndices [gambleTarget]].colourChoice == (int) ColourChoice.KarBall)
							UnityEngine.GUI.backgroundColor = UnityEngine.Color.grey * 0.5f;
						else
							UnityEngine.GUI.backgroundColor = colours [kars [targetIndices [gambleTarget]].colourChoice];
						
						float alpha = 0.5f;
						
						UnityEngine.Color col = UnityEngine.GUI.backgroundColor;
						col.a = alpha;
						
						UnityEngine.GUI.backgroundColor = col;
						
						// The box is centred at 760 + 400 / 2 = 960.
						UnityEngine.GUI.Box (new UnityEngine.Rect (760, height, 400, 125), string.Empty, mainSkin.customStyles [(int) SkinStyles.Score2BoxD]);
						
						// gambleTargetString is only drawn here, and is not built in this method.
						UnityEngine.GUI.Label (new UnityEngine.Rect (760, height, 400, 125), gambleTargetString, mainSkin.customStyles [(int) SkinStyles.MenuBigCentred]);
						UnityEngine.GUI.Label (new UnityEngine.Rect (760, height, 400, 125), gambleTargetString, mainSkin.customStyles [(int) SkinStyles.ScoreBigCentred]);
					}
				} else if (teamEnabled) {
					// Team games show two boxes, chill at 550 and heat at 1190. These are the
					// places the even spacing below gives for two boxes.
					UnityEngine.GUI.backgroundColor = colours [(int) ColourChoice.Chill];
					
					{
						// Example: chillLightUp 0 gives alpha 0.5, and 1 gives full alpha.
						float alpha = 0.5f + chillLightUp * 0.5f;
						
						UnityEngine.Color col = UnityEngine.GUI.backgroundColor;
						col.a = alpha;
						
						UnityEngine.GUI.backgroundColor = col;
					}
					
					UnityEngine.GUI.Box (new UnityEngine.Rect (550, height, 180, 125), string.Empty, mainSkin.customStyles [(int) SkinStyles.ScoreBoxA]);
					
					UnityEngine.GUI.backgroundColor = colours [(int) ColourChoice.Heat];
					
					{
						float alpha = 0.5f + heatLightUp * 0.5f;
						
						UnityEngine.Color col = UnityEngine.GUI.backgroundColor;
						col.a = alpha;
						
						UnityEngine.GUI.backgroundColor = col;
					}
					
					UnityEngine.GUI.Box (new UnityEngine.Rect (1190, height, 180, 125), string.Empty, mainSkin.customStyles [(int) SkinStyles.ScoreBoxA]);
					
					// scoreOffsetChillX and scoreOffsetChillY shift the chill label inside its
					// box. The heat label has its own pair.
					UnityEngine.GUI.Label (new UnityEngine.Rect (550 + scoreOffsetChillX, height + scoreOffsetChillY, 180, 125), chillScore.ToString (), mainSkin.customStyles [(int) SkinStyles.MenuBigCentred]);
					UnityEngine.GUI.Label (new UnityEngine.Rect (550 + scoreOffsetChillX, height + scoreOffsetChillY, 180, 125), chillScore.ToString (), mainSkin.customStyles [(int) SkinStyles.ScoreBigCentred]);
					
					UnityEngine.GUI.Label (new UnityEngine.Rect (1190 + scoreOffsetHeatX, height + scoreOffsetHeatY, 180, 125), heatScore.ToString (), mainSkin.customStyles [(int) SkinStyles.MenuBigCentred]);
					UnityEngine.GUI.Label (new UnityEngine.Rect (1190 + scoreOffsetHeatX, height + scoreOffsetHeatY, 180, 125), heatScore.ToString (), mainSkin.customStyles [(int) SkinStyles.ScoreBigCentred]);
				} else {
					// Kars of one colour share one box. A kar is counted only if no earlier
					// showing kar has its colour, and start becomes the number of boxes.
					int start = 0;
					
					// handyCheckList is indexed by kar index here, after holding styles in player
					// select, so it needs at least kars.Length entries.
					for (i = 0; i < kars.Length; i++) {
						if (!kars [i].showScore)
							handyCheckList [i] = false;
						else {
							handyCheckList [i] = true;
							
							// Example: kars 2 and 5 are both shown and both red. Kar 2 stays
							// marked, and kar 5 is cleared because kar 2 comes first.
							for (j = i - 1; j >= 0; j--) {
								if (kars [j].showScore && kars [i].colourChoice == kars [j].colourChoice) {
									handyCheckList [i] = false;
									
									break;
								}
							}
						}
					}
					
					// start counts every marked entry, which gives the number of boxes to draw.
					for (i = 0; i < handyCheckList.Length; i++)
						start += (!handyCheckList [i]) ? 0 : 1;
					
					// orderIncrement walks the 12 slots in order, once across all the boxes.
					int orderIncrement = 0;
					
					for (i = 0; i < start; i++) {
						// Boxes follow slot order. The walk skips empty slots and kars that are
						// not the first of their colour.
						while ((targetIndices [orderIncrement] < 0 || !handyCheckList [targetIndices [orderIncrement]]) && orderIncrement < 12) {
							orderIncrement++;
						}
						
						if (kars [targetIndices [orderIncrement]].colourChoice == (int) ColourChoice.KarBall)
							UnityEngine.GUI.backgroundColor = UnityEngine.Color.grey * 0.5f;
						else
							UnityEngine.GUI.backgroundColor = colours [kars [targetIndices [orderIncrement]].colourChoice];
						
						if (mainMenu == MenuState.Victory) {
							// On the victory screen the winner's box is opaque and the others are
							// at 0.75.
							float alpha = (targetIndices [orderIncrement] != winnerId) ? 0.75f : 1;
							
							UnityEngine.Color col = UnityEngine.GUI.backgroundColor;
							col.a = alpha;
							
							UnityEngine.GUI.backgroundColor = col;
						} else {
							// scoreLightUp is indexed by colour, so every kar sharing a colour
							// lights the one box they share.
							float alpha = 0.5f + scoreLightUp [kars [targetIndices [orderIncrement]].colourChoice] * 0.5f;
							
							UnityEngine.Color col = UnityEngine.GUI.backgroundColor;
							col.a = alpha;
							
							UnityEngine.GUI.backgroundColor = col;
						}
						
						// Centres the boxes at even spacing, as the round row does. With 2 boxes:
						// 1920 * 1 / 3 - 90 = 550 and 1920 * 2 / 3 - 90 = 1190.
						float placement = 1920 * (i + 1.0f) / (start + 1.0f) - 90;
						
						// The box style follows the kar index: keyboard, gamepad or bot.
						if (targetIndices [orderIncrement] < 4)
							UnityEngine.GUI.Box (new UnityEngine.Rect (placement, height, 180, 125), string.Empty, mainSkin.customStyles [(int) SkinStyles.ScoreBoxA]);
						else if (targetIndices [orderIncrement] < 12)
							UnityEngine.GUI.Box (new UnityEngine.Rect (placement, height, 180, 125), string.Empty, mainSkin.customStyles [(int) SkinStyles.ScoreBoxB]);
						else
							UnityEngine.GUI.Box (new UnityEngine.Rect (placement, height, 180, 125), string.Empty, mainSkin.customStyles [(int) SkinStyles.ScoreBoxC]);
						
						// karScoreStrings, scoreOffsetX and scoreOffsetY are all indexed by kar
						// index.
						UnityEngine.GUI.Label (new UnityEngine.Rect (placement + scoreOffsetX [targetIndices [orderIncrement]], height + scoreOffsetY [targetIndices [orderIncrement]], 180, 125), karScoreStrings [targetIndices [orderIncrement]], mainSkin.customStyles [(int) SkinStyles.MenuBigCentred]);
						UnityEngine.GUI.Label (new UnityEngine.Rect (placement + scoreOffsetX [targetIndices [orderIncrement]], height + scoreOffsetY [targetIndices [orderIncrement]], 180, 125), karScoreStrings [targetIndices [orderIncrement]], mainSkin.customStyles [(int) SkinStyles.ScoreBigCentred]);
						
						// Moving past this slot makes the next pass start at the slot after it.
						orderIncrement++;
					}
				}
				
				UnityEngine.GUI.backgroundColor = UnityEngine.Color.white;
				
				UnityEngine.GUI.matrix = swapMat;
			}
		}
		
		// The round row uses the same canvas, grouping and spacing as the score row.
		if (showRounds) {
			swapMat = UnityEngine.GUI.matrix;
			
			scale.x = UnityEngine.Screen.width / 1920f;
			scale.y = scale.x;
			
			{
				float screenRatio = (UnityEngine.Screen.height + 0f) / UnityEngine.Screen.width;
				
				float height = screenRatio * 1920 - 125;
				
				UnityEngine.GUI.matrix = UnityEngine.Matrix4x4.TRS (UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity, scale);
				
				// The win-by-two note is not shown when roundsChoice is 10 or more.
				if (winByTwo && roundsChoice < 10) {
					UnityEngine.GUI.Label (new UnityEngine.Rect (575, height - 80, 770, 600), "winner must lead by at least two\n\n", mainSkin.customStyles [(int) SkinStyles.MenuBigCentred]);
					UnityEngine.GUI.Label (new UnityEngine.Rect (575, height - 80, 770, 600), "winner must lead by at least two\n\n", mainSkin.customStyles [(int) SkinStyles.ScoreBigCentred]);
				}
				
				// This uses the same colour grouping as the score row: one box per colour, owned
				// by the first kar of that colour.
				int start = 0;
				
				for (i = 0; i < kars.Length; i++) {
					if (!kars [i].showScore)
						handyCheckList [i] = false;
					else {
						handyCheckList [i] = true;
						
						for (j = i - 1; j >= 0; j--) {
							if (kars [j].showScore && kars [i].colourChoice == kars [j].colourChoice) {
								handyCheckList [i] = false;
								
								break;
							}
						}
					}
				}
				
				for (i = 0; i < handyCheckList.Length; i++)
					start += (!handyCheckList [i]) ? 0 : 1;
				
				int orderIncrement = 0;
				
				for (i = 0; i < start; i++) {
					while ((targetIndices [orderIncrement] < 0 || !handyCheckList [targetIndices [orderIncrement]]) && orderIncrement < 12) {
						orderIncrement++;
					}
					
					if (kars [targetIndices [orderIncrement]].colourChoice == (int) ColourChoice.KarBall)
						UnityEngine.GUI.backgroundColor = UnityEngine.Color.grey * 0.5f;
					else
						UnityEngine.GUI.backgroundColor = colours [kars [targetIndices [orderIncrement]].colourChoice];
					
					{
						// Here the winner's box is opaque on every screen, not only on the victory
						// screen.
						float alpha = (targetIndices [orderIncrement] != winnerId) ? 0.75f : 1;
						
						UnityEngine.Color col = UnityEngine.GUI.backgroundColor;
						col.a = alpha;
						
						UnityEngine.GUI.backgroundColor = col;
					}
					
					// The round boxes are centred at even spacing. With 3 boxes: 1920 * 1 / 4 - 90
					// = 390, then 870 and 1350.
					float placement = 1920 * (i + 1.0f) / (start + 1.0f) - 90;
					
					if (targetIndices [orderIncrement] < 4)
						UnityEngine.GUI.Box (new UnityEngine.Rect (placement, height, 180, 125), string.Empty, mainSkin.customStyles [(int) SkinStyles.ScoreBoxA]);
					else if (targetIndices [orderIncrement] < 12)
						UnityEngine.GUI.Box (new UnityEngine.Rect (placement, height, 180, 125), string.Empty, mainSkin.customStyles [(int) SkinStyles.ScoreBoxB]);
					else
						UnityEngine.GUI.Box (new UnityEngine.Rect (placement, height, 180, 125), string.Empty, mainSkin.customStyles [(int) SkinStyles.ScoreBoxC]);
					
					// The "won/needed" form only applies to a finite round count. Choice 10 or
					// higher, or below 1, shows the bare count.
					if (roundsChoice >= 1 && roundsChoice < 10) {
						// roundsChoice is floored to index roundsChoices, and the label reads as
						// rounds won over rounds needed.
						UnityEngine.GUI.Label (new UnityEngine.Rect (placement + scoreOffsetX [targetIndices [orderIncrement]], height + scoreOffsetY [targetIndices [orderIncrement]], 180, 125), kars [targetIndices [orderIncrement]].roundsWon + "/" + roundsChoices [UnityEngine.Mathf.FloorToInt (roundsChoice)], mainSkin.customStyles [(int) SkinStyles.MenuBigCentred]);
						UnityEngine.GUI.Label (new UnityEngine.Rect (placement + scoreOffsetX [targetIndices [orderIncrement]], height + scoreOffsetY [targetIndices [orderIncrement]], 180, 125), kars [targetIndices [orderIncrement]].roundsWon + "/" + roundsChoices [UnityEngine.Mathf.FloorToInt (roundsChoice)], mainSkin.customStyles [(int) SkinStyles.ScoreBigCentred]);
					} else {
						UnityEngine.GUI.Label (new UnityEngine.Rect (placement + scoreOffsetX [targetIndices [orderIncrement]], height + scoreOffsetY [targetIndices [orderIncrement]], 180, 125), kars [targetIndices [orderIncrement]].roundsWon.ToString (), mainSkin.customStyles [(int) SkinStyles.MenuBigCentred]);
						UnityEngine.GUI.Label (new UnityEngine.Rect (placement + scoreOffsetX [targetIndices [orderIncrement]], height + scoreOffsetY [targetIndices [orderIncrement]], 180, 125), kars [targetIndices [orderIncrement]].roundsWon.ToString (), mainSkin.customStyles [(int) SkinStyles.ScoreBigCentred]);
					}
					
					orderIncrement++;
				}
				
				UnityEngine.GUI.backgroundColor = UnityEngine.Color.white;
				
				UnityEngine.GUI.matrix = swapMat;
			}
		}
		
		// The tooltip is bottom-aligned. Its box is raised by the text height measured at a 720
		// width, so the text ends at y = 1080.
		if (showToolTip && UnityEngine.GUI.tooltip.Length > 0) {
			// A new GUIContent holds only the tooltip text, so CalcHeight measures just that text.
			UnityEngine.GUIContent tooltipContent = new UnityEngine.GUIContent (UnityEngine.GUI.tooltip);
			
			// Example: a tooltip 90 pixels tall puts the box top at 1080 - 90 = 990.
			float textHeight = mainSkin.customStyles [(int) SkinStyles.Tooltip].CalcHeight (tooltipContent, 720f);
			
			// The 600-tall box runs below the canvas, so only its top textHeight pixels are seen.
			UnityEngine.GUI.Box (new UnityEngine.Rect (335, 1080 - textHeight, 770, 600), tooltipContent, mainSkin.customStyles [(int) SkinStyles.Tooltip]);
		}
		
		// During play no mouse or gamepad cursors are drawn.
		if (mainMenu != MenuState.Playing) {
			// Input.mousePosition has y counting up from the bottom, and GUI space counts down, so
			// y is flipped before the inverse matrix is applied.
			mousePosition = UnityEngine.GUIUtility.ScreenToGUIPoint (new UnityEngine.Vector2 (UnityEngine.Input.mousePosition.x, UnityEngine.Screen.height - UnityEngine.Input.mousePosition.y));
			
			// The mouse cursor is shifted 12 pixels up and to the left, the same shift the gamepad
			// cursors get.
			UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (mousePosition.x - 12, mousePosition.y - 12, 84, 84), mouseCursorTex);
			
			// Active gamepad cursors are drawn last, over the tooltip.
			for (i = 0; i < 8; i++) {
				if (cursorActivated [i]) {
					// A cursor whose gamepad owns a kar takes its team or kar colour, brightened
					// by 0.1. KarBall is forced to dark grey, and an unowned cursor is light grey.
					if (kars [4 + i].showScore) {
						// In team mode the cursor takes its colour from teamColours. Otherwise it
						// takes the kar colour.
						if (teamEnabled)
							UnityEngine.GUI.color = teamColours [kars [4 + i].teamColourChoice];
						else
							UnityEngine.GUI.color = colours [kars [4 + i].colourChoice];
						
						{
							// The next three blocks add 0.1 to red, green and blue in turn.
							float value = UnityEngine.GUI.color.r + 0.1f;
							
							UnityEngine.Color col = UnityEngine.GUI.color;
							col.r = value;
							
							UnityEngine.GUI.color = col;
						}
						
						{
							float value = UnityEngine.GUI.color.g + 0.1f;
							
							UnityEngine.Color col = UnityEngine.GUI.color;
							col.g = value;
							
							UnityEngine.GUI.color = col;
						}
						
						{
							float value = UnityEngine.GUI.color.b + 0.1f;
							
							UnityEngine.Color col = UnityEngine.GUI.color;
							col.b = value;
							
							UnityEngine.GUI.color = col;
						}
						
						// For KarBall the colour is replaced with (0.3, 0.3, 0.3) after the
						// brightening.
						if (kars [4 + i].colourChoice == (int) ColourChoice.KarBall) {
							{
								float value = 0.3f;
								
								UnityEngine.Color col = UnityEngine.GUI.color;
								col.r = value;
								
								UnityEngine.GUI.color = col;
							}
							
							{
								float value = 0.3f;
								
								UnityEngine.Color col = UnityEngine.GUI.color;
								col.g = value;
								
								UnityEngine.GUI.color = col;
							}
							
							{
								float value = 0.3f;
								
								UnityEngine.Color col = UnityEngine.GUI.color;
								col.b = value;
								
								UnityEngine.GUI.color = col;
							}
						}
					} else {
						{
							// An active pad with no kar is drawn light grey, and its alpha is left
							// as it was.
							float value = 0.75f;
							
							UnityEngine.Color col = UnityEngine.GUI.color;
							col.r = value;
							
							UnityEngine.GUI.color = col;
						}
						
						{
							float value = 0.75f;
							
							UnityEngine.Color col = UnityEngine.GUI.color;
							col.g = value;
							
							UnityEngine.GUI.color = col;
						}
						
						{
							float value = 0.75f;
							
							UnityEngine.Color col = UnityEngine.GUI.color;
							col.b = value;
							
							UnityEngine.GUI.color = col;
						}
					}
					
					UnityEngine.GUI.DrawTexture (new UnityEngine.Rect (cursorRelPos [i].x, cursorRelPos [i].y, 84, 84), cursorTex [i]);
					
					// Going back to white after each cursor keeps one cursor's tint from reaching
					// the next.
					UnityEngine.GUI.color = UnityEngine.Color.white;
				}
			}
		}
		
		// Puts back the matrix from entry, so the next OnGUI starts from the same state.
		UnityEngine.GUI.matrix = originalMatrix;
	}

	#endregion
}
