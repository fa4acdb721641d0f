/*
 * Draws the gamble bidding screen on each GUI pass and runs its turn logic. It picks the next
 * eligible bidder, draws one score-chart row per kart with bids overlaid, and offers bid, pass,
 * restart and end-round buttons. All state lives in shared CamScript fields (gambleBetter,
 * gambleTarget, targetValue, gambleTimes, gambleValues, gamblePassed), so each call resumes where
 * the previous frame left off. When no kart can still bid, play starts in time-victory mode and
 * the bid arrays are reset. While gambleResults is set, only the chart and a result or ante
 * heading are drawn.
 */
using UnityEngine;

public partial class CamScript : MonoBehaviour
{
        /// <summary>
        /// Uses the immediate-mode GUI class, so it must run inside Unity's GUI pass. Every path
        /// reaches exactly one GUI.EndGroup for the group opened below.
        /// </summary>
        public void GUIGamble()
        {
                // The chart slides sideways by gambleMenuOffsetConst*gambleMenuOffsetFactor. The
                // bid panel further down uses the same offset, so the two move together.
                GUI.BeginGroup(new Rect(110+gambleMenuOffsetConst*gambleMenuOffsetFactor, 200f, 900f, 1050f));
                
                i = 0;
                // The loop tests the current better before moving, so an eligible better keeps the
                // turn and i stays 0. Otherwise it steps cyclically (11 wraps to 0), skipping
                // slots that have no kart, a score at or below the loss limit, a kart index of 12
                // or more, the current target, or a pass. It stops after at most 12 steps.
                if(!gambleResults)
                for(; (targetIndices[gambleBetter] < 0 || kars[targetIndices[gambleBetter]].score <= gambleLossValue || gambleBetter == gambleTarget || gamblePassed[gambleBetter] || targetIndices[gambleBetter] >= 12) && i < 12; i++)
                {
                        gambleBetter = gambleBetter<11 ? gambleBetter + 1 : 0;
                        // Each slot the search lands on has its bid value seeded from its stored
                        // time.
                        gambleValues[gambleBetter] = gambleTimes[gambleBetter];
                }
                
                // i reaching 12 means a full cycle found nobody able to bid, so bidding ends and
                // play starts. When gambleResults is set, i stays 0 and only drawing happens. This
                // branch closes the group itself because the EndGroup further down is skipped.
                if(i == 12)
                {
                        mainMenu = MenuState.Playing;
                        victory = (int)VictoryType.Time;
                        initialiseKars();
                        
                        for(i = 0; i < 24; i++)
                        	kars[i].roundsWon = 0;
                      	for(i = 0; i < 12; i++)
                      	{
                        		gambleTimes[i] = 1;
                      			gambleValues[i] = 1;
                      			gamblePassed[i] = false;
                      	}
                      	heatRoundsWon = 0;
                      	chillRoundsWon = 0;
                      	mainMenu = MenuState.Playing;
                      	Time.timeScale = 1f;
                      	rumbleSource.Play();
                      	boomSource.Stop();
            				boostSource.Stop();
            				beepSource.Stop();
            				GUI.EndGroup();
                }
                else
                {
                	  GUI.Box(new Rect(0f, 0f, 770f, 770f), string.Empty, mainSkin.customStyles[9]);
                  	
                   j = 0;
                  	// temp is pixels per point across a 610-pixel track, and l is the pixel offset
                  	// of score zero from the track's left edge at x=100. Example: with loss -10
                  	// and win 20, temp = 610/30 ≈ 20.33 and l = (int)203.3 = 203, so zero sits at
                  	// x=303.
                  	temp = 610f/(gambleWinValue-gambleLossValue);
                   l = (int)(-gambleLossValue*temp);
                  	
                	   for(i = 0; i < 12; i++)
                   {
                   	if(i!=gambleTarget)
                    		gambleValues[i] = gambleTimes[i] = Mathf.Max(gambleTimes[i],targetValue+1);
                    	// j counts only slots that have a kart, so rows stack without gaps at
                    	// 53.333-pixel spacing.
                    	if(targetIndices[i] >= 0)
                    	{
                    		 // highlight better's bar with a flashing background
                    		 if(i==gambleBetter)
                    		 {
                    				// Alpha swings between 0 and 0.25. Only the flash uses it,
                    				// because the colour is replaced before the score bar is
                    				// drawn.
                    				float flashAlpha = Mathf.Sin(Time.time*4f)*0.125f+0.125f;
                    				Color tempCol1 = GUI.color;
                    				tempCol1.a = flashAlpha;
                    				GUI.color = tempCol1;
                    				GUI.DrawTexture(new Rect(25f, 87f+53.333f*j, 720f, 49.333f), blankBar);
                    		 }
                    		
                    	  // m is the bar's left x, n its width and k the x where the bid extension
                    	  // starts. Negative example with temp 20.33 and l 203: score -5 gives m =
                    	  // (int)201.6 = 201 and n = 303-201 = 102, so the bar runs left from zero
                    	  // and k = 201. m never goes below the track edge at 100.
                    	  if(kars[targetIndices[i]].score < 0)
                    		 {
                    				k = m = (int)Mathf.Max(100+l+kars[targetIndices[i]].score*temp,100f);
                    		  	n = -(m-100-l);
                    		 }
                    		 else if(kars[targetIndices[i]].score == 0)
                    		 {
                    				// A zero score still gets a one-pixel sliver on the zero line,
                    				// and the extension starts just after it.
                    				m = 100+l;
                    				n = 1;
                    				k = m+n;
                    		 }
                    		 else
                    		 {
                    		  	// Positive bars start one pixel right of zero, and their width is
                    		  	// capped at 610-l so they stop at the track's right end.
                    		  	m = 101+l;
                    		  	n = (int)Mathf.Min(kars[targetIndices[i]].score*temp,610-l);
                    		  	k = m+n;
                    		 }
                    		 // The KarBall colour choice is drawn grey; every other choice indexes
                    		 // colours.
                    		 GUI.color = kars[targetIndices[i]].colourChoice != (int)ColourChoice.KarBall ? colours[kars[targetIndices[i]].colourChoice] : Color.grey;
                    		GUI.DrawTexture(new Rect(m, 90f+53.333f*j, n, 42.667f), scoreBar);
                    		if(i==gambleTarget || i==gambleBetter)
                    		{
                    			GUI.color*=0.5f;
                    			// The bid extension is drawn at half brightness. Positive bids
                    			// extend right, capped at x=710. Negative bids get a negative
                    			// width reaching left, capped at x=100.
                    			GUI.DrawTexture(new Rect(k, 90f+53.333f*j, gambleTimes[i]>=0?Mathf.Min(gambleTimes[i]*temp,710-k):Mathf.Max(gambleTimes[i]*temp,100-k), 42.667f), scoreBar);
                    		}
                    		
                    		// mark each player as out, passed, target, better or pending
                    		GUI.color = Color.white;
                    		// Icons follow a fixed precedence: out, then passed, then target, then
                    		// better, then pending. A kart that is out always shows the cross,
                    		// even if it is the target.
                    		if(targetIndices[i] < 0 || kars[targetIndices[i]].score <= gambleLossValue || targetIndices[i] >= 12)
                    			GUI.DrawTexture(new Rect(48f, 95f+53.333f*j, 32f, 32f), gambleXTex);
                    		else if(gamblePassed[i])
                				GUI.DrawTexture(new Rect(48f, 95f+53.333f*j, 32f, 32f), gamblePassTex);
                			else if(i==gambleTarget)
                				GUI.DrawTexture(new Rect(48f, 95f+53.333f*j, 32f, 32f), gambleTargTex);
                			else if(i==gambleBetter)
                				GUI.DrawTexture(new Rect(48f, 95f+53.333f*j, 32f, 32f), gambleBettTex);
                			else
                				GUI.DrawTexture(new Rect(48f, 95f+53.333f*j, 32f, 32f), gamblePendTex);
                			
                			// Each else pairs with the nearest if. The first one picks plain or
                			// bid text for non-negative scores; the second handles negative scores
                			// with left-side labels. Slots with index 12 or more get no label but
                			// still take up a row.
                			if(targetIndices[i] >= 0 && targetIndices[i] < 12)
                			if(kars[targetIndices[i]].score >= 0)
                			if(i==gambleTarget || i==gambleBetter)
                			{
                				// Width is measured with style 26 for both layered labels. Labels
                				// start 15 pixels right of zero but are pulled left so the text
                				// ends by x=670. Non-negative bids get " (+" because negative
                				// numbers print their own minus sign.
                				temp2 = mainSkin.customStyles[26].CalcSize(new GUIContent(karScoreStrings[targetIndices[i]]+(gambleTimes[i] < 0f?" (":" (+")+gambleTimes[i]+")")).x;
                				GUI.Label(new Rect(Mathf.Min(115+l, 670-temp2), 57f+53.333f*j,180f,125f),karScoreStrings[targetIndices[i]]+(gambleTimes[i] < 0f?" (":" (+")+gambleTimes[i]+")",mainSkin.customStyles[26]);
                				GUI.Label(new Rect(Mathf.Min(115+l, 670-temp2), 57f+53.333f*j,180f,125f),karScoreStrings[targetIndices[i]]+(gambleTimes[i] < 0f?" (":" (+")+gambleTimes[i]+")",mainSkin.customStyles[24]);
                			}
                			else
                			{
                				temp2 = mainSkin.customStyles[26].CalcSize(new GUIContent(karScoreStrings[targetIndices[i]])).x;
                				GUI.Label(new Rect(Mathf.Min(115+l, 670-temp2), 57f+53.333f*j,180f,125f),karScoreStrings[targetIndices[i]],mainSkin.customStyles[26]);
                				GUI.Label(new Rect(Mathf.Min(115+l, 670-temp2), 57f+53.333f*j,180f,125f),karScoreStrings[targetIndices[i]],mainSkin.customStyles[24]);
                			}	
                			else if(i==gambleTarget || i==gambleBetter)
                			{
                				temp2 = mainSkin.customStyles[26].CalcSize(new GUIContent(karScoreStrings[targetIndices[i]]+(gambleTimes[i] < 0f?" (":" (+")+gambleTimes[i]+")")).x;
                				// Negative-score labels use a rect from x=0 whose width reaches
                				// 90+l past zero, and is at least 110 plus the text width.
                				GUI.Label(new Rect(0f, 55f+53.333f*j, Mathf.Max(90f+l, 110f+temp2),125f),karScoreStrings[targetIndices[i]]+(gambleTimes[i] < 0f?" (":" (+")+gambleTimes[i]+")",mainSkin.customStyles[27]);
                				GUI.Label(new Rect(0f, 55f+53.333f*j, Mathf.Max(90f+l, 110f+temp2),125f),karScoreStrings[targetIndices[i]]+(gambleTimes[i] < 0f?" (":" (+")+gambleTimes[i]+")",mainSkin.customStyles[25]);
                			}
                			else
                			{
                				temp2 = mainSkin.customStyles[26].CalcSize(new GUIContent(karScoreStrings[targetIndices[i]])).x;
                				GUI.Label(new Rect(0f, 55f+53.333f*j, Mathf.Max(90f+l, 110f+temp2),125f),karScoreStrings[targetIndices[i]],mainSkin.customStyles[27]);
                				GUI.Label(new Rect(0f, 55f+53.333f*j, Mathf.Max(90f+l, 110f+temp2),125f),karScoreStrings[targetIndices[i]],mainSkin.customStyles[25]);
                			}	
                			
                			j++;
                    	}
                   }
                
                   GUI.color = Color.white;
                   // The loss and win limits are printed above the track ends and marked by
                   // one-pixel vertical lines at x=99 and x=710.
                   GUI.Label(new Rect(0f,25f,198f,80f),gambleLossValue.ToString(),mainSkin.customStyles[15]);
                   GUI.DrawTexture(new Rect(99f,80f,1f,650f), scoreBar);
                  	   GUI.Label(new Rect(611f,25f,198f,80f),gambleWinValue.ToString(),mainSkin.customStyles[15]);
                  	   GUI.DrawTexture(new Rect(710f,80f,1f,650f), scoreBar);
                		GUI.EndGroup();
                		
                		if(!gambleResults)
                		{
                			Color tempCol = GUI.color;
                			// The panel's alpha is 1 minus the slide factor, so it fades out as
                			// the menu slides away.
                			tempCol.a = 1f-gambleMenuOffsetFactor;
                			GUI.color = tempCol;
                			
                			GUI.BeginGroup(new Rect(880f+gambleMenuOffsetConst*gambleMenuOffsetFactor, 200f, 900f, 1050f));
                				GUI.Box(new Rect(0f,0f,450f,750f),"BID");
                			
                			// number selection
                			if(gambleValues[gambleBetter]>targetValue+1)
                				GambleMinus(new Rect(25f, 80f, 200f, 80f), new GUIContent("-","How long do you think you can survive?"));
                			// The minus button only appears while the bid is above targetValue+1,
                			// so it cannot be lowered to the standing bid. Plus is always shown.
                			GamblePlus(new Rect(225f, 80f, 200f, 80f), new GUIContent("+","How long do you think you can survive?"));
                			GUI.Label(new Rect(25f, 80f, 400f, 80f),gambleValues[gambleBetter].ToString(),mainSkin.customStyles[14]);
                			
                			// buttons
                			if(bidConfirm != buttonPressNum && GUIButton(new Rect(25f, 240f, 400f, 80f), new GUIContent("place bid","Commit to trying to survive "+gambleTimes[gambleBetter]+" seconds for "+gambleValues[gambleBetter]+" points!\nPress twice to confirm.")))
                				bidConfirm = buttonPressNum;
                			else if(bidConfirm == buttonPressNum && GUIButton(new Rect(25f, 240f, 400f, 80f), new GUIContent("really place bid?", "Commit to trying to survive "+gambleTimes[gambleBetter]+" seconds for "+gambleValues[gambleBetter]+" points!\nPress again to confirm.")))
                			{
                				// Reached on the second press only. The first press stored
                				// buttonPressNum in bidConfirm, which swaps the label, and the
                				// commit fires while the two still match. The better becomes the
                				// target at their bid, and the turn moves on; the search at the
                				// top validates the new better next frame.
                				targetValue = gambleValues[gambleBetter];
                				gambleTarget = gambleBetter;
                				// The target text is a snapshot of the score and bid at the moment
                				// the bid is placed.
                				gambleTargetString = kars[targetIndices[gambleTarget]].score+" (+"+targetValue+")";
                				gambleBetter = gambleBetter<11 ? gambleBetter + 1 : 0;
                				
                				for(i = 0; i < 8; i++)
                				if(cursorActivated[i])
				   			{
									// Active cursors, out of 8, are lined up 64 pixels apart
									// across the top centre, from centre-224 for cursor 0 to
									// centre+224 for cursor 7.
									cursorPosition[i].x = Screen.width*0.5f-224f+i*64f;
									cursorPosition[i].y = 32f;
								}
                			}
                			
                			if(passConfirm != buttonPressNum && GUIButton(new Rect(25f, 320f, 400f, 80f), new GUIContent("pass","Stakes getting too high? Give up on this round, and do what you can to stop the highest bidder from reaching their time-target.\nPress twice to confirm.")))
                				passConfirm = buttonPressNum;
                			else if(passConfirm == buttonPressNum && GUIButton(new Rect(25f, 320f, 400f, 80f), new GUIContent("really pass?","Stakes getting too high? Give up on this round, and do what you can to stop the highest bidder from reaching their time-target.\nPress again to confirm.")))
                			{	
                				// A passed slot is skipped by the better search for the rest of
                				// the bidding, and is shown with the pass icon.
                				gamblePassed[gambleBetter] = true;
                				gambleBetter = gambleBetter<11 ? gambleBetter + 1 : 0;
                				
                				for(i = 0; i < 8; i++)
                				if(cursorActivated[i])
				   			{
									cursorPosition[i].x = Screen.width*0.5f-224f+i*64f;
									cursorPosition[i].y = 32f;
								}
                			}
                			
                			if(restartConfirm != buttonPressNum && GUIButton(new Rect(25f, 480f, 400f, 80f), new GUIContent("restart","Start Gamble again, like this no one ever won or lost any bids.\nPress twice to confirm.")))
                				restartConfirm = buttonPressNum;
                			else if(restartConfirm == buttonPressNum && GUIButton(new Rect(25f, 480f, 400f, 80f), new GUIContent("really restart?", "Start Gamble again, like this no one ever won or lost any bids.\nPress again to confirm.")))
                			{
                				// set all karts' scores and rounds won to zero
                				for(i = 0; i < 24; i++)
                      		{
                      			// Resets karts 0 to 23, not just the 12 bidding slots, along with
                      			// the team round and score counters.
                      			kars[i].score = 0;
                        			kars[i].roundsWon = 0;
                      		}
                      		heatRoundsWon = 0;
                      		chillRoundsWon = 0;
                      		heatScore = chillScore = 0;
                      		
                      		Time.timeScale = 1f;
                      		
                      		// In Gamble mode, restarting returns to bidding and starts the
                      		// giveRandomAnte coroutine; other modes go straight to play.
                      		if(gameMode == (int)GameMode.Gamble)
                      		{
                      			mainMenu = MenuState.Gambling;
                     			StartCoroutine(giveRandomAnte());
                      		}
                      		else
                      		{
                      			mainMenu = MenuState.Playing;
                      			rumbleSource.Play();
                      		}
                      		
                      		initialiseKars();
                      		boomSource.Stop();
                			boostSource.Stop();
                			beepSource.Stop();
                			}
                			
                			if(quitConfirm != buttonPressNum && GUIButton(new Rect(25f, 560f, 400f, 80f), new GUIContent("end round","End this round and return to the main menu. You know, if everyone agrees - no bailing out just 'cause you're losing, OK?\nPress twice to confirm.")))
                				quitConfirm = buttonPressNum;
                			else if(quitConfirm == buttonPressNum && GUIButton(new Rect(25f, 560f, 400f, 80f), new GUIContent("really end round?", "End this round and return to the main menu. You know, if everyone agrees - no bailing out just 'cause you're losing, OK?\nPress again to confirm.")))
                			{
                				
                      		// Ending the round unpauses time, advances roundNum, returns to player
                      		// select and restarts the music. The intro fill plays only with music
                      		// on, scaled by listener volume, and the level object is deactivated.
                      		Time.timeScale = 1f;
                      		roundNum++;
                      		mainMenu = MenuState.PlayerSelect;
                      		boomSource.Stop();
                      		boostSource.Stop();
                				beepSource.Stop();
                				musicSource.Play();
                				if(musicOn)
                      			musicSource.PlayOneShot(introFillFile, 0.5f*AudioListener.volume);
                      		
                      		disableWeakSpot();
                      		
                      		thisLevel.gameObject.SetActive(false);
                			}
                		GUI.EndGroup();
                		
                		// Full alpha is restored after the panel fade so the headings, drawn in
                		// screen coordinates outside any group, are not faded.
                		Color tempCol2 = GUI.color;
                		tempCol2.a = 1f;
                		GUI.color = tempCol2;
                		
                		// Guarded because the better slot may have no kart, and its colour indexes
                		// headingTex.
                		if(targetIndices[gambleBetter] >= 0)
                		{
                			GUI.DrawTexture(new Rect(215f, -50f, 1024f, 256f), headingTex[kars[targetIndices[gambleBetter]].colourChoice]);
                			GUI.DrawTexture(new Rect(215f, 60f, 1024f, 256f), h_bid);
                		}
                		}
                		else if(gambleResults)
                		{
                			// In results mode the ante heading takes priority. Otherwise the
                			// better's colour heading is paired with the score or denied heading
                			// according to gambleWon.
                			if(givingAnte)
                				GUI.DrawTexture(new Rect(215f, 5f, 1024f, 256f), h_ante);
                			else
                			{
                				GUI.DrawTexture(new Rect(215f, -50f, 1024f, 256f), headingTex[kars[targetIndices[gambleBetter]].colourChoice]);
                     		if(gambleWon)
                					GUI.DrawTexture(new Rect(215f, 60f, 1024f, 256f), h_score);
                				else
                					GUI.DrawTexture(new Rect(215f, 60f, 1024f, 256f), h_denied);
                			}
                		}
                }
        }
}
