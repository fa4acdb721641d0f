/*
 * Drives one computer-controlled kart as an endless coroutine that reads the match state once per
 * physics step and writes that kart's control values into its row of KarInput.botInputs. Each pass
 * first picks or keeps a goal in BotStates[adjustedId].targetId: a kart index when zero or above,
 * or a negative code for a flag, ball, goal or idle mode. Next it builds an aim point, with a
 * speed-based lead, and either drives straight at it with line of sight or follows a NavTri path
 * waypoint. It then steers, rolls a weighted choice about charging boost, and hands longer
 * maneuvers to helper coroutines through yield return StartCoroutine, which pauses this loop until
 * they end. Scratch values such as i, tempVec, tempVec2, genericVec2, targDist and stratWeights
 * are not locals of this method, and NavTri.ignoreGrass and NavTri.ignorePressure are static, so
 * every bot sets them again for its own queries.
 */
using UnityEngine;
using System.Collections;
using System;

public partial class CamScript : MonoBehaviour
{
	/// <summary>
	/// Runs until stopped, one pass per WaitForFixedUpdate plus whatever time the helper coroutines
	/// take. Requires a PlayerKey of 12 or more so that the derived row is a valid index into
	/// BotStates, KarInput.botInputs, BotThreatDir, BotArea and BotNearestGrass.
	/// </summary>
	public virtual IEnumerator BotAI ( PlayerKey myId  )
	{
		// Bot rows start at zero: a PlayerKey whose value is 12 uses row 0, and 13 uses row 1. The
		// unshifted myId still indexes kars.
		int adjustedId = (int)myId - 12;
		BotStates[adjustedId].myId = (int)myId;
		BotStates[adjustedId].targetId = -1;
		// Gives up control for one frame before the loop, so the first pass never runs in the
		// frame that started the coroutine.
		yield return null;
		for (;;)
		{
			// A round number that differs from the stored one starts a reset pass, which makes no
			// driving decisions. If the stored round already matches on the first pass, no reset
			// happens and courage and smarts keep their earlier values.
			if( roundNum != BotStates[adjustedId].roundNum )
			{
				// Clears all 11 input slots of this bot's row, so nothing held in the old round
				// carries over.
				i = 0;
				while( i<11 )
				{
					KarInput.botInputs[adjustedId, i] = 0;
					i = i+1;
				}
				BotStates[adjustedId].targetId = -1;
				BotStates[adjustedId].roundNum = roundNum;
				// A negative value means "not rolled yet" and makes the countdown branch below
				// roll a new start-boost moment.
				BotStates[adjustedId].targetBoostCharge = -1.0f;
				// Courage and smarts are set to the base value for each of the three difficulties.
				// Any other difficulty value leaves both as they were.
				switch( BotStates[adjustedId].botDifficulty )
				{
				case (int)AIDifficulty.EASY:
					BotStates[adjustedId].courage = BotStates[adjustedId].baseCourage = 0.2f;
					BotStates[adjustedId].smarts = BotStates[adjustedId].baseSmarts = 0.5f;
					break;
				case (int)AIDifficulty.MEDIUM:
					BotStates[adjustedId].courage = BotStates[adjustedId].baseCourage = 1.0f;
					BotStates[adjustedId].smarts = BotStates[adjustedId].baseSmarts = 0.7f;
					break;
				case (int)AIDifficulty.HARD:
					BotStates[adjustedId].courage = BotStates[adjustedId].baseCourage = 4.0f;
					BotStates[adjustedId].smarts = BotStates[adjustedId].baseSmarts = 1.0f;
					break;
				}
			}
			else
			{
				// A positive startupCountdown is the pre-start phase: the bot only scans and may
				// hold a boost charge.
				if( startupCountdown > 0 )
				{
					ScanEnvironment(adjustedId);
					if( BotStates[adjustedId].targetBoostCharge < 0.0f )
					{
						// The roll gives max(0, r² − 0.05) with r drawn from 0 to courage·0.2.
						// With courage 1.0, r² is at most 0.04, so the result is always 0 and the
						// charge is never held, because the countdown is still above zero in this
						// branch. Only courage above about 1.12 can give a positive time. With
						// HARD's 4.0, r can reach 0.8, giving up to 0.59 seconds.
						BotStates[adjustedId].targetBoostCharge = Mathf.Max(0, Mathf.Pow(UnityEngine.Random.Range(0, BotStates[adjustedId].courage*0.2f), 2.0f)-0.05f);
					}
					else if( startupCountdown < BotStates[adjustedId].targetBoostCharge )
					{
						// The charge is held from the rolled moment until the countdown passes
						// zero. The next branch then drops it during the short window down to
						// −0.1.
						KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 1.0f;
					}
				}
				else if( startupCountdown > -0.1f )
				{
					//Let go of your hold.
					KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
				}
				else
				{
					// After the countdown, the bot acts only while its kart's showScore is set and
					// the menu is Playing or Paused. Otherwise the pass does nothing but wait.
					if( kars[(int)myId].showScore )
					{
						if( (mainMenu==MenuState.Playing || mainMenu==MenuState.Paused) )
						{
							// Courage drifts into the band 0.5 to 2.0 by a small amount per pass.
							// EASY's 0.2 needs 600 passes to reach 0.5, HARD's 4.0 needs about
							// 6667 passes to fall to 2.0, and MEDIUM's 1.0 stays put.
							if( BotStates[adjustedId].courage < 0.5f )
							{
								BotStates[adjustedId].courage = Mathf.Min(BotStates[adjustedId].courage + 0.0005f, 0.5f);
							}
							else if( BotStates[adjustedId].courage > 2.0f )
							{
								BotStates[adjustedId].courage = Mathf.Max(BotStates[adjustedId].courage - 0.0003f, 2.0f);
							}
							// The negative codes: −1 means choose again, −2 chase the flag, −3
							// line up behind the ball, −4 carry it to the goal, −5 idle, and −6
							// hold back from the ball. Each case either keeps its code or falls
							// back to −1, and −1 is turned into a new choice on this same pass.
							if( BotStates[adjustedId].targetId < 0 )
							{
								switch( BotStates[adjustedId].targetId )
								{
								case -1:
									//Reset.
									if( mutators[(int)MutatorChoice.CTF] && gameMode!=(int)GameMode.Showdown && gameMode!=(int)GameMode.Gamble )
									{
										// && binds tighter than ||, so this reads: no carrier, or
										// (no teams and the carrier's colour differs), or (teams
										// and the carrier's team differs). When the flag is loose
										// or an opponent holds it, the bot chases it.
										if( captureFlagInstance.followTarget < 0 || (!teamEnabled && kars[captureFlagInstance.followTarget].colourChoice!=kars[(int)myId].colourChoice || teamEnabled && kars[captureFlagInstance.followTarget].teamChill!=kars[(int)myId].teamChill) )
										{
											//The flag is in the safe zone.
											BotStates[adjustedId].targetId = -2;
										}
										else if( captureFlagInstance.followTarget == (int)myId )
										{
											//This kart has the flag.
											if( gameMode == (int)GameMode.CTF )
											{
												//In Karbyball, move forwards to score.
												BotStates[adjustedId].targetId = -4;
											}
											else
											{
												//Stop to not drop it.
												BotStates[adjustedId].targetId = -1;
											}
										}
										else
										{
											// Only reached when a same-side kart other than this
											// one holds the flag, so the bot turns to kart targets
											// through PickTarget.
											PickTarget(adjustedId);
										}
									}
									else if( gameMode == (int)GameMode.CTF )
									{
										//Orient towards the ball.
										BotStates[adjustedId].targetId = -3;
									}
									else if( gameMode==(int)GameMode.Gamble )
									{
										//Go after the gamble target if it is valid.
										if( gambleTarget>=0 && targetIndices[gambleTarget]!=(int)myId )
										{
											// targetIndices turns the gamble slot into a kart
											// index. If the slot is negative or points at this
											// kart, targetId stays −1 and the choice is retried
											// next pass.
											BotStates[adjustedId].targetId = targetIndices[gambleTarget];
										}
									}
									else
									{
										PickTarget(adjustedId);
									}
									break;
								// The flag chase ends when the mutator or mode no longer allows
								// it, when this kart or a same-side kart holds the flag, or when
								// the carrier stands where the safety alpha is above 0.99.
								case -2:
									//Pursue the flag.
									if( !mutators[(int)MutatorChoice.CTF] || gameMode==(int)GameMode.Showdown || gameMode==(int)GameMode.Gamble )
									{
										BotStates[adjustedId].targetId = -1;
									}
									else if( captureFlagInstance.followTarget == (int)myId )
									{
										BotStates[adjustedId].targetId = -1;
									}
									else
									{
										if( captureFlagInstance.followTarget >= 0 )
										{
											if( teamEnabled && kars[captureFlagInstance.followTarget].teamChill==kars[(int)myId].teamChill
											|| !teamEnabled && kars[captureFlagInstance.followTarget].colourChoice==kars[(int)myId].colourChoice )
											{
												//This player has the flag for some reason.
												BotStates[adjustedId].targetId = -1;
												// Leaves the switch at once, so the safe-zone test
												// below is skipped for a same-side carrier.
												break;
											}
										}
										if( captureFlagInstance.followTarget >= 0 && getSafetyColour((kars[captureFlagInstance.followTarget]).transform.position).a > 0.99f )
										{
											//Already in the safe zone.
											BotStates[adjustedId].targetId = -1;
										}
									}
									break;
								// This ball mode requires the CTF mutator to be off while gameMode
								// is CTF, which is the reverse of the −4 test below.
								case -3:
									//Find an angle to line this opponent up with to hit.
									if( mutators[(int)MutatorChoice.CTF] || gameMode!=(int)GameMode.CTF )
									{
										//Extra failsafe.
										BotStates[adjustedId].targetId = -1;
									}
									else if( ballInstance.transform.position.y <= 0 )
									{
										//This would be pointless.
										BotStates[adjustedId].targetId = -1;
									}
									else
									{
										// dirSign mirrors the field for the two teams: +1 for
										// non-chill karts and −1 for chill karts, so one
										// comparison serves both.
										float dirSign = !kars[(int)myId].teamChill? 1.0f: -1.0f;
										// Switches to −6 when the ball is on the bot's positive
										// half and the bot is further along x than the ball. For
										// example, a non-chill bot at x = 35 with the ball at x =
										// 20 meets both tests.
										if( ballInstance.transform.position.x*dirSign>=0
										&& kars[(int)myId].rigidbody.transform.position.x*dirSign>=ballInstance.transform.position.x*dirSign )
										{
											//Back off, leave a window.
											BotStates[adjustedId].targetId = -6;
										}
									}
									break;
								// Carrying stays valid only while the CTF mutator is on, the mode
								// is CTF, and this kart is the flag's followTarget.
								case -4:
									//Try to score!
									if( !mutators[(int)MutatorChoice.CTF] || gameMode!=(int)GameMode.CTF || captureFlagInstance.followTarget!=(int)myId )
									{
										//You lost the ball.
										BotStates[adjustedId].targetId = -1;
									}
									break;
								case -5:
									//Nothing.
									break;
								// Uses the same position test as −3 but in reverse: −6 is kept
								// while the bot is still past the ball, and the empty block below
								// is the "keep" outcome.
								case -6:
									//Find an angle to line this opponent up with to hit.
									if( mutators[(int)MutatorChoice.CTF] || gameMode!=(int)GameMode.CTF )
									{
										//Extra failsafe.
										BotStates[adjustedId].targetId = -1;
										break;
									}
									else if( ballInstance.transform.position.y <= 0 )
									{
										//This would be pointless.
										BotStates[adjustedId].targetId = -1;
									}
									else
									{
										float dirSign = !kars[(int)myId].teamChill? 1.0f: -1.0f;
										if( ballInstance.transform.position.x*dirSign>=0
										&& kars[(int)myId].rigidbody.transform.position.x*dirSign>=ballInstance.transform.position.x*dirSign )
										{
										}
										else
										{
											BotStates[adjustedId].targetId = -1;
										}
									}
									break;
								// Any other negative value is treated as a request to choose
								// again.
								default:
									BotStates[adjustedId].targetId = -1;
									break;
								}
							}
							// Runs on the same pass as the switch, so a kart just chosen by
							// PickTarget is checked at once. A target in the safe zone (alpha
							// above 0.99) or with karsActive below 0.9 is dropped.
							if( BotStates[adjustedId].targetId >= 0 )
							{
								//Check to see if this target is still valid.
								if( getSafetyColour((kars[BotStates[adjustedId].targetId]).transform.position).a > 0.99f
								|| karsActive[BotStates[adjustedId].targetId] < 0.9f )
								{
									//Target is boostless or out of bounds.
									BotStates[adjustedId].targetId = -1;
								}
								else if( mutators[(int)MutatorChoice.CTF] && gameMode!=(int)GameMode.Gamble && gameMode!=(int)GameMode.Showdown )
								{
									//Check these too if the mutator is in effect.
									if( captureFlagInstance.followTarget < 0 || (!teamEnabled && kars[captureFlagInstance.followTarget].colourChoice!=kars[(int)myId].colourChoice || teamEnabled && kars[captureFlagInstance.followTarget].teamChill!=kars[(int)myId].teamChill) )
									{
										//The flag is in the safe zone.
										BotStates[adjustedId].targetId = -1;
									}
									else if( captureFlagInstance.followTarget == (int)myId && gameMode==(int)GameMode.CTF )
									{
										//Special rule for this gamemode, reset constantly to attack.
										BotStates[adjustedId].targetId = -1;
									}
								}
								else if( mutators[(int)MutatorChoice.BattleBall] && gameMode==(int)GameMode.Classic && !teamEnabled && kars[BotStates[adjustedId].targetId].selected )
								{
									//Check to see if the target has been tagged.
									PickTarget(adjustedId);
								}
							}
							// Finds the nav triangle under the kart from its x and z. A negative
							// result means the kart is off the mesh.
							BotStates[adjustedId].myTri = NavTri.FindTri(new Vector2((kars[(int)myId].transform.position).x, (kars[(int)myId].transform.position).z));
							// The static NavTri flags are reset before this bot's own NavTri
							// queries, because another bot's pass may have left them set.
							NavTri.ignoreGrass = false;
							NavTri.ignorePressure = false;
							// Off the mesh, zoneSafe becomes false and the bot uses the
							// return-to-bounds branch further down instead of chasing a target.
							if( BotStates[adjustedId].myTri >= 0 )
							{
								switch( BotStates[adjustedId].targetId )
								{
								// Codes −1 and −5 also clear zoneSafe, so an idle bot wanders
								// using the grass-avoidance steering.
								case -1:
									//Nothing.
									BotStates[adjustedId].zoneSafe = false;
									break;
								case -2:
									//Prioritize getting to the flag.
									BotStates[adjustedId].targetVec = (captureFlagInstance.transform.position);
									if( captureFlagInstance.followTarget >= 0 )
									{
										//But also check where it's going.
										BotStates[adjustedId].targetVec = BotStates[adjustedId].targetVec + ((kars[captureFlagInstance.followTarget]).rigidbody.velocity)*(Mathf.Clamp(((kars[captureFlagInstance.followTarget]).transform.position-(kars[(int)myId]).transform.position).magnitude-30.0f, 0, 120.0f)*0.005f)*BotStates[adjustedId].smarts;
									}
									BotStates[adjustedId].zoneSafe = true;
									// Line of sight is tested on the flat x/z plane from the
									// kart's own triangle.
									BotStates[adjustedId].LOS = NavTri.allTris[BotStates[adjustedId].myTri].HasLOS(new Vector2((kars[(int)myId].transform.position).x, (kars[(int)myId].transform.position).z), new Vector2(BotStates[adjustedId].targetVec.x, BotStates[adjustedId].targetVec.z));
									break;
								case -3:
									//Try to line up with the ball.
									BotStates[adjustedId].targetVec = (ballInstance.transform.position);
									// Uses the same lead formula as for karts, but with a slightly
									// smaller factor, 0.0045, for the ball.
									BotStates[adjustedId].targetVec = BotStates[adjustedId].targetVec + ((ballInstance).rigidbody.velocity)*(Mathf.Clamp((ballInstance.transform.position-(kars[(int)myId]).transform.position).magnitude-30.0f, 0, 120.0f)*0.0045f)*BotStates[adjustedId].smarts;
									BotStates[adjustedId].zoneSafe = true;
									BotStates[adjustedId].LOS = NavTri.allTris[BotStates[adjustedId].myTri].HasLOS(new Vector2((kars[(int)myId].transform.position).x, (kars[(int)myId].transform.position).z), new Vector2(BotStates[adjustedId].targetVec.x, BotStates[adjustedId].targetVec.z));
									break;
								case -4:
									//Go to the goal.
									if( kars[(int)myId].teamChill )
									{
										// A chill kart aims at chillGoalPos when carrying, and −6
										// below uses the other goal for the same team. Both goal
										// cases assume a clear line, so no pathfinding is done.
										BotStates[adjustedId].targetVec = (chillGoalPos);
									}
									else
									{
										BotStates[adjustedId].targetVec = (heatGoalPos);
									}
									BotStates[adjustedId].zoneSafe = true;
									BotStates[adjustedId].LOS = true;
									break;
								case -5:
									//Nothing afraid.
									BotStates[adjustedId].zoneSafe = false;
									break;
								case -6:
									//Back away to offer assist.
									if( !kars[(int)myId].teamChill )
									{
										BotStates[adjustedId].targetVec = (chillGoalPos);
									}
									else
									{
										BotStates[adjustedId].targetVec = (heatGoalPos);
									}
									BotStates[adjustedId].zoneSafe = true;
									BotStates[adjustedId].LOS = true;
									break;
								default:
									if( BotStates[adjustedId].targetId>=0 )
									{
										//Check for LOS.
										BotStates[adjustedId].targetVec = (kars[BotStates[adjustedId].targetId].transform.position);
										// Same lead formula as the flag case, using the target
										// kart's own velocity and distance.
										BotStates[adjustedId].targetVec = BotStates[adjustedId].targetVec + ((kars[BotStates[adjustedId].targetId]).rigidbody.velocity)*(Mathf.Clamp((kars[BotStates[adjustedId].targetId].transform.position-(kars[(int)myId]).transform.position).magnitude-30.0f, 0, 120.0f)*0.005f)*BotStates[adjustedId].smarts;
										BotStates[adjustedId].zoneSafe = true;
										BotStates[adjustedId].LOS = NavTri.allTris[BotStates[adjustedId].myTri].HasLOS(new Vector2((kars[(int)myId].transform.position).x, (kars[(int)myId].transform.position).z), new Vector2(BotStates[adjustedId].targetVec.x, BotStates[adjustedId].targetVec.z));
									}
									else
									{
										BotStates[adjustedId].targetId = -1;
										BotStates[adjustedId].zoneSafe = false;
									}
									break;
								}
							}
							else
							{
								BotStates[adjustedId].zoneSafe = false;
							}
							//Find the surrounding surface data.
							ScanEnvironment(adjustedId);
							// Stuck limit: 22.5 for EASY, 19.5 for MEDIUM, 15 for HARD. The
							// counter is zeroed before braking so the same contact does not
							// retrigger right after the wait.
							if( kars[(int)myId].goingAgainstAWall > 30-(15*BotStates[adjustedId].smarts) )
							{
								//Getting stuck, reverse to break out of it.
								kars[(int)myId].goingAgainstAWall = 0;
								KarInput.botInputs[adjustedId,(int)Inputs.GRIP] = 0;
								KarInput.botInputs[adjustedId,(int)Inputs.ACCEL] = 0;
								KarInput.botInputs[adjustedId,(int)Inputs.TURNLEFT] = 0;
								KarInput.botInputs[adjustedId,(int)Inputs.TURNRIGHT] = 0;
								KarInput.botInputs[adjustedId,(int)Inputs.BRAKE] = 1.0f;
								Debug.Log("Pressed against a wall!");
								// Holds brake alone for 40 scanned updates, then releases every
								// driving input except the boost charge.
								yield return StartCoroutine(WaitScannedUpdates(adjustedId, 40));
								KarInput.botInputs[adjustedId,(int)Inputs.GRIP] = 0;
								KarInput.botInputs[adjustedId,(int)Inputs.ACCEL] = 0;
								KarInput.botInputs[adjustedId,(int)Inputs.TURNLEFT] = 0;
								KarInput.botInputs[adjustedId,(int)Inputs.TURNRIGHT] = 0;
								KarInput.botInputs[adjustedId,(int)Inputs.BRAKE] = 0;
							}
							else if( BotStates[adjustedId].zoneSafe )
							{
								// Driving inputs start each pass at zero and the steps below set
								// only what they need. BOOSTCHARGE is not cleared here, so a held
								// charge survives into this pass.
								KarInput.botInputs[adjustedId,(int)Inputs.GRIP] = 0;
								KarInput.botInputs[adjustedId,(int)Inputs.ACCEL] = 0;
								KarInput.botInputs[adjustedId,(int)Inputs.TURNLEFT] = 0;
								KarInput.botInputs[adjustedId,(int)Inputs.TURNRIGHT] = 0;
								KarInput.botInputs[adjustedId,(int)Inputs.BRAKE] = 0;
								BotStates[adjustedId].safetyColour = getSafetyColour((kars[BotStates[adjustedId].myId]).transform.position);
								BotStates[adjustedId].surfaceColour = getBoundaryColour((kars[BotStates[adjustedId].myId]).transform.position);
								// A tipped kart taps boost only if it has heatFactor above 0.1 and
								// boostPower above 65.
								if( kars[(int)myId].isTipped && !(kars[(int)myId].heatFactor<=0.1f) && !(kars[(int)myId].boostPower<=65) )
								{
									yield return StartCoroutine(BotTapBoost(adjustedId));
								}
								else if( BotStates[adjustedId].surfaceColour.r>=0.4f || BotStates[adjustedId].safetyColour.a>0.95f )
								{
									//Move away from an unsafe surface.
									if( !(kars[(int)myId].heatFactor<=0.2f) && kars[(int)myId].isGrounded )
									{
										yield return StartCoroutine(BotToSafety(adjustedId));
									}
								}
								// Low friction while not moving mostly forward starts recovery. A
								// zero velocity normalizes to zero, giving a dot product of 0, so
								// a stopped kart on a low-friction surface also qualifies.
								if( kars[BotStates[adjustedId].myId].friction<0.4f 
								&& !(Vector3.Dot(kars[(int)myId].rigidbody.transform.forward, kars[(int)myId].rigidbody.velocity.normalized)>=0.2f) )
								{
									//Back to yer wheels.
									yield return StartCoroutine(BotRecovery(adjustedId));
								}
								//Others try to hit your ball.
								if( BotStates[adjustedId].targetId == -4
								&& !(BotThreatDir[adjustedId, assessRotator]<=5.0f*BotStates[adjustedId].courage) )
								{
									yield return StartCoroutine(BotDodgeThreat(adjustedId,targetIndices[assessRotator]));
								}
								if( BotStates[adjustedId].LOS )
								{
									// lastLOS records that the target was visible, so losing it on
									// a later pass triggers an immediate path rebuild.
									BotStates[adjustedId].lastLOS = true;
									switch( BotStates[adjustedId].targetId )
									{
									case -2:
									case -6:
										//Call the flag target.
										targDist = (kars[(int)myId].transform.position - BotStates[adjustedId].targetVec).magnitude;
										// From here on, targetVec.y holds the distance to the aim
										// point rather than a height. The trigger, weight and
										// boost tests below all read it that way. For −4 it keeps
										// the goal's own height.
										BotStates[adjustedId].targetVec.y = targDist;
										break;
									case -3:
										//Try to line up with the ball.
										if( kars[BotStates[adjustedId].myId].teamChill )
										{
											//This moves the targeted point away from the ball, so that the trajectory is lined up with it.
											BotStates[adjustedId].targetVec = BotStates[adjustedId].targetVec + (BotStates[adjustedId].targetVec-chillGoalPos).normalized*10.0f;
										}
										else
										{
											BotStates[adjustedId].targetVec = BotStates[adjustedId].targetVec + (BotStates[adjustedId].targetVec-heatGoalPos).normalized*10.0f;
										}
										BotStates[adjustedId].targetVec.y = (kars[(int)myId].transform.position - BotStates[adjustedId].targetVec).magnitude;
										break;
									case -4:
										//Call the goal target.
										//Do nothing.
										break;
									default:
										if( BotStates[adjustedId].targetId >= 0 )
										{
											//Tag target or ball.
											targDist = (kars[(int)myId].transform.position - BotStates[adjustedId].targetVec).magnitude;
											BotStates[adjustedId].targetVec.y = targDist;
										}
										else
										{
											BotStates[adjustedId].targetId = -1;
											// Sets the distance to 1000 so this target is too far
											// for any trigger or boost test.
											BotStates[adjustedId].targetVec = new Vector3(0, 1000.0f, 0);
										}
										break;
									}
									tempVec = kars[(int)myId].transform.InverseTransformPoint(BotStates[adjustedId].targetVec);
								}
								else
								{
									// Without line of sight, the path is rebuilt the pass after
									// sight is lost, or when fixedUpdateCycleNum equals row × 5.
									// That staggers the refreshes: row 0 at cycle 0, row 1 at 5,
									// and so on.
									if( BotStates[adjustedId].lastLOS || fixedUpdateCycleNum == adjustedId*5 )
									{
										//Re-find the path.
										NavTri.FindPath(adjustedId, BotStates[adjustedId].myTri, NavTri.FindTri(new Vector2(BotStates[adjustedId].targetVec.x, BotStates[adjustedId].targetVec.z)), new Vector2((kars[(int)myId].transform.position).x, (kars[(int)myId].transform.position).z), new Vector2(BotStates[adjustedId].targetVec.x, BotStates[adjustedId].targetVec.z));
										// A path whose cost to grass or pressure is under 70 lets
										// later NavTri queries for this bot ignore that kind of
										// area.
										BotStates[adjustedId].ignoreGrass = NavTri.costToGrass<70.0f;
										BotStates[adjustedId].ignorePressure = NavTri.costToPressure<70.0f;
										NavTri.ignoreGrass = BotStates[adjustedId].ignoreGrass;
										NavTri.ignorePressure = BotStates[adjustedId].ignorePressure;
										NavTri.RefineBinary(adjustedId, BotStates[adjustedId].myTri, new Vector2((kars[(int)myId].transform.position).x, (kars[(int)myId].transform.position).z), 16, 4);
									}
									NavTri.ignoreGrass = BotStates[adjustedId].ignoreGrass;
									NavTri.ignorePressure = BotStates[adjustedId].ignorePressure;
									BotStates[adjustedId].lastLOS = false;
									// Takes the next waypoint from the refined path. Its x and y
									// become the new aim point's x and z, at height 0.
									genericVec2 = NavTri.RefineBinary(adjustedId, BotStates[adjustedId].myTri, new Vector2(kars[(int)myId].transform.position.x, kars[(int)myId].transform.position.z), 4, 4);
									BotStates[adjustedId].targetVec = new Vector3(genericVec2.x, 0, genericVec2.y);
									// Within 60 units of the waypoint, both ignore flags are set
									// for this bot's later queries, until the next path rebuild
									// recomputes them.
									if( (genericVec2 - new Vector2(kars[(int)myId].transform.position.x, kars[(int)myId].transform.position.z)).magnitude < 60.0f )
									{
										//If you're getting close to the target, start ignoring enemy areas.
										BotStates[adjustedId].ignoreGrass = true;
										BotStates[adjustedId].ignorePressure = true;
										NavTri.ignoreGrass = BotStates[adjustedId].ignoreGrass;
										NavTri.ignorePressure = BotStates[adjustedId].ignorePressure;
									}
									tempVec = kars[(int)myId].transform.InverseTransformPoint(BotStates[adjustedId].targetVec);
									// Sets the distance to 1000 after steering is computed, so no
									// strategy roll or boost fires while following a path.
									BotStates[adjustedId].targetVec.y = 1000.0f;
								}
								// Atan2(x, z) in the kart's local frame gives the heading error in
								// radians, positive when the point is to the local +x side. For
								// example, local (1, 0, 1) gives 0.785. The absolute error goes
								// into tempVec.z.
								tempVec.x = Mathf.Atan2(tempVec.x, tempVec.z);
								tempVec.z = Mathf.Abs(tempVec.x);
								// triggerRange grows by 100 × fixedDeltaTime each pass (2 units at
								// 0.02) until it reaches the target distance. It is reset to zero
								// after each roll, so closer targets are rolled more often.
								if( BotStates[adjustedId].targetVec.y>BotStates[adjustedId].triggerRange )
								{
									BotStates[adjustedId].triggerRange = BotStates[adjustedId].triggerRange + Time.fixedDeltaTime*100.0f;
								}
								else if( BotStates[adjustedId].LOS )
								{
									// Only slots 0 (do nothing, weight 1) and 1 (charge boost)
									// take part in the roll. Slots 2 to 5 are kept at zero.
									stratWeights[2] = 0;
									stratWeights[3] = 0;
									stratWeights[4] = 0;
									stratWeights[5] = 0;
									stratWeights[0] = 1.0f;
									stratWeights[1] = 1.0f*BotStates[adjustedId].courage;
									if( BotStates[adjustedId].targetVec.y>0 )
									{
										if( BotStates[adjustedId].targetId>=0 )
										{
											// tempVec2 points from the target to this kart, scaled
											// by one over the stored distance. Its dot with the
											// target's forward goes into targDist, and its dot
											// with this kart's forward goes into genericVec2.y.
											tempVec2 = (kars[(int)myId].transform.position-kars[BotStates[adjustedId].targetId].transform.position)*(1.0f/BotStates[adjustedId].targetVec.y);
											targDist = Vector3.Dot(tempVec2, kars[BotStates[adjustedId].targetId].transform.forward);
											genericVec2.y = Vector3.Dot(tempVec2, kars[(int)myId].transform.forward);
											// Below −0.7, the target lies within about 45 degrees
											// of this kart's forward direction. Otherwise the
											// charge weight is zero.
											if( genericVec2.y < -0.7f ) //This is close to behind you.
											{
												if( targDist>0.7f ) //This is close to behind them.
												{
													// When this kart is also in front of the target's
													// nose, the weight uses the squared mass ratio. For
													// example, a kart twice as heavy gets a factor of 4.
													genericVec2.x = kars[(int)myId].rigidbody.mass/kars[BotStates[adjustedId].targetId].rigidbody.mass;
													genericVec2.x *= genericVec2.x;
												}
												else
												{
													genericVec2.x = 1.0f;
												}
												// Example with courage 1, ratio 1, |targDist| 0.5
												// and distance 100 away from Intercrossing: 0.7 ×
												// (150 − 100) × 0.03 = 1.05, which gives roughly an
												// even chance against weight 1. Beyond 150·courage
												// units, or 50·courage on Intercrossing, the weight
												// is zero.
												stratWeights[1] = genericVec2.x*(0.2f + Mathf.Abs(targDist))*Mathf.Max((currentLevelIndex!=(int)LevelChoice.Intercrossing?150.0f:50.0f)*BotStates[adjustedId].courage - BotStates[adjustedId].targetVec.y, 0)*0.03f*BotStates[adjustedId].courage;
											}
											else
											{
												stratWeights[1] = 0;
											}
										}
										else
										{
											if( BotStates[adjustedId].targetId==-2 )
											{
												// A loose flag gives no charge weight. Charging
												// applies only against a carrier or toward the ball.
												if( captureFlagInstance.followTarget >= 0 )
												{
													stratWeights[1] = 3.0f*BotStates[adjustedId].courage;
												}
												else
												{
													stratWeights[1] = 0;
												}
											}
											else if( BotStates[adjustedId].targetId==-3 )
											{
												stratWeights[1] = 3.0f*BotStates[adjustedId].courage;
											}
											else
											{
												stratWeights[1] = 0;
											}
										}
									}
									else
									{
										stratWeights[1] = 0;
									}
									// Roulette choice: sum the weights, draw a value up to the
									// sum, and subtract weights until the remainder fits. For
									// example, with weights 1 and 1.05 the sum is 2.05; a draw of
									// 1.5 leaves 0.5 after slot 0 and selects slot 1. Weight 0 is
									// always 1, so the sum is never zero.
									targDist = 0;
									i = 0;
									while( i<6 )
									{
										targDist = targDist+stratWeights[i];
										i = i+1;
									}
									targDist = UnityEngine.Random.Range(0, targDist);
									i = 0;
									while( i<6 && targDist>stratWeights[i] )
									{
										targDist = targDist-stratWeights[i];
										i = i+1;
									}
									switch( i )
									{
									case 0:
										BotStates[adjustedId].triggerRange = 0;
										break;
									case 1:
										// Both outcomes restart triggerRange. Only slot 1 also
										// holds the boost charge.
										BotStates[adjustedId].triggerRange = 0;
										KarInput.botInputs[adjustedId,(int)Inputs.BOOSTCHARGE] = 1.0f;
										break;
									}
								}
								else
								{
									BotStates[adjustedId].triggerRange = BotStates[adjustedId].triggerRange + Time.fixedDeltaTime*100.0f;
								}
								// A heading error under 0.7 radians (about 40 degrees) counts as
								// "ahead", and the behind counter is cleared.
								if( tempVec.z<0.7f )
								{
									BotStates[adjustedId].behindCount = 0;
									if( kars[(int)myId].isGrounded && !(kars[(int)myId].friction<=0.6f) )
									{
										KarInput.botInputs[adjustedId,(int)Inputs.ACCEL] = 1.0f;
									}
									else
									{
										KarInput.botInputs[adjustedId,(int)Inputs.ACCEL] = 0;
									}
									KarInput.botInputs[adjustedId,(int)Inputs.BRAKE] = 0;
									// Drops a held charge whenever heatFactor is above zero. This
									// also covers a charge set by the roll earlier in this pass.
									if( !(kars[(int)myId].heatFactor<=0) && !(KarInput.botInputs[adjustedId,(int)Inputs.BOOSTCHARGE]<=0) )
									{
										KarInput.botInputs[adjustedId,(int)Inputs.BOOSTCHARGE] = 0;
									}
									KarInput.botInputs[adjustedId,(int)Inputs.GRIP] = 0;
									// Steering is proportional, at five times the angle, and
									// saturates at 0.2 radians. For example, 0.1 radians gives
									// TURNRIGHT 0.5.
									KarInput.botInputs[adjustedId,(int)Inputs.TURNLEFT] = Mathf.Clamp(-tempVec.x*5.0f, 0, 1.0f);
									KarInput.botInputs[adjustedId,(int)Inputs.TURNRIGHT] = Mathf.Clamp(tempVec.x*5.0f, 0, 1.0f);
									//Boost Management.
									if( (Mathf.Abs(tempVec.x)<0.25f && BotStates[adjustedId].targetVec.y<40.0f*(kars[(int)myId].wheelHeat+1.0f) || Mathf.Abs(tempVec.x)<1.0f && BotStates[adjustedId].targetVec.y<30.0f) )
									{
										if( BotStates[adjustedId].targetId==-2 && captureFlagInstance.followTarget < 0 )
										{
											// A loose flag is only boosted toward when the BotArea
											// reading in the current direction is above 140.
											if( BotArea[adjustedId, DirToIndex(adjustedId)]>140 )
											{
												yield return StartCoroutine(BotTapBoost(adjustedId));
											}
										}
										else if( BotStates[adjustedId].botDifficulty==(int)AIDifficulty.HARD )
										{
											// HARD bots save the tap unless wheelHeat is above 0.7
											// or the target is within 20 units. Other difficulties
											// always tap.
											if( kars[(int)myId].wheelHeat>0.7f || BotStates[adjustedId].targetVec.y<20.0f )
											{
												yield return StartCoroutine(BotTapBoost(adjustedId));
											}
										}
										else
										{
											yield return StartCoroutine(BotTapBoost(adjustedId));
										}
									}
								}
								else
								{
									//Let go of your hold.
									if( !(kars[(int)myId].heatFactor<=0.9f) && !(KarInput.botInputs[adjustedId,(int)Inputs.BOOSTCHARGE]<=0) )
									{
										KarInput.botInputs[adjustedId,(int)Inputs.BOOSTCHARGE] = 0;
									}
									// Counts passes with the target outside 0.7 radians. After
									// more than 80 in a row, a full 180-degree turn is made toward
									// the target's side.
									BotStates[adjustedId].behindCount = BotStates[adjustedId].behindCount+1;
									if( BotStates[adjustedId].behindCount>80 )
									{
										yield return StartCoroutine(BotFull180(adjustedId, -tempVec.x));
										BotStates[adjustedId].behindCount = 0;
									}
									//Special maneuvering.
									if( tempVec.x<0 )
									{
										KarInput.botInputs[adjustedId,(int)Inputs.TURNLEFT] = 1.0f;
										KarInput.botInputs[adjustedId,(int)Inputs.TURNRIGHT] = 0;
									}
									else
									{
										KarInput.botInputs[adjustedId,(int)Inputs.TURNLEFT] = 0;
										KarInput.botInputs[adjustedId,(int)Inputs.TURNRIGHT] = 1.0f;
									}
									// Probes 80 units straight ahead. The GetLOS value scales the
									// speed bands below and counts as 1.0 off the mesh.
									tempVec2 = kars[(int)myId].transform.position + kars[(int)myId].transform.forward*80.0f;
									if( BotStates[adjustedId].myTri >= 0 )
									{
										genericVec2.x = NavTri.allTris[BotStates[adjustedId].myTri].GetLOS(new Vector2((kars[(int)myId].transform.position).x, (kars[(int)myId].transform.position).z), new Vector2(tempVec2.x, tempVec2.z));
									}
									else
									{
										genericVec2.x = 1.0f;
									}
									// A low value in front starts a reverse turn. This happens at
									// 0.25 or less while not rolling backward, or at 0.6 or less
									// below speed 5. Both turn inputs are flipped and the brake is
									// applied.
									if( genericVec2.x<=0.25f && kars[BotStates[adjustedId].myId].wheelSpeed>=0
									|| genericVec2.x<=0.6f && kars[BotStates[adjustedId].myId].wheelSpeed<5.0f )
									{
										KarInput.botInputs[adjustedId,(int)Inputs.TURNLEFT] = 1.0f-KarInput.botInputs[adjustedId,(int)Inputs.TURNLEFT];
										KarInput.botInputs[adjustedId,(int)Inputs.TURNRIGHT] = 1.0f-KarInput.botInputs[adjustedId,(int)Inputs.TURNRIGHT];
										KarInput.botInputs[adjustedId,(int)Inputs.ACCEL] = 0;
										KarInput.botInputs[adjustedId,(int)Inputs.BRAKE] = 1.0f;
									}
									else if( kars[BotStates[adjustedId].myId].wheelSpeed>kars[BotStates[adjustedId].myId].maxWheelSpeed*genericVec2.x*1.2f )
									{
										KarInput.botInputs[adjustedId,(int)Inputs.ACCEL] = 0;
										KarInput.botInputs[adjustedId,(int)Inputs.BRAKE] = 1.0f;
									}
									else if( kars[BotStates[adjustedId].myId].wheelSpeed>kars[BotStates[adjustedId].myId].maxWheelSpeed*genericVec2.x )
									{
										KarInput.botInputs[adjustedId,(int)Inputs.ACCEL] = 0;
										KarInput.botInputs[adjustedId,(int)Inputs.BRAKE] = 0;
									}
									else if( kars[BotStates[adjustedId].myId].wheelSpeed<kars[BotStates[adjustedId].myId].maxWheelSpeed*genericVec2.x*0.8f )
									{
										KarInput.botInputs[adjustedId,(int)Inputs.ACCEL] = 1.0f;
										KarInput.botInputs[adjustedId,(int)Inputs.BRAKE] = 0;
									}
								}
								if( BotThreatDir[adjustedId, assessRotator]>25.0f*BotStates[adjustedId].courage )
								{
									// Scales the stored threat by 0.5 to 1.0 depending on
									// direction. A kart directly behind keeps its full value and
									// one directly ahead is halved, and the reduced value stays in
									// BotThreatDir. For example, with courage 1, a threat of 40
									// from straight ahead drops to 20 and no dodge follows.
									BotThreatDir[adjustedId, assessRotator] = BotThreatDir[adjustedId, assessRotator] * (Vector3.Dot(kars[(int)myId].rigidbody.transform.forward, (kars[(int)myId].rigidbody.transform.position-kars[targetIndices[assessRotator]].rigidbody.transform.position).normalized)*0.25f+0.75f);
									if( BotThreatDir[adjustedId, assessRotator]>25.0f*BotStates[adjustedId].courage )
									{
										Debug.Log(colourNames[kars[(int)myId].colourChoice] + " DODGES!");
										yield return StartCoroutine(BotDodgeThreat(adjustedId,targetIndices[assessRotator]));
									}
								}
							}
							else
							{
								//Find your way back to the bounds.
								KarInput.botInputs[adjustedId,(int)Inputs.GRIP] = 0;
								// Off the mesh, or with no target, the bot drives straight ahead,
								// and the grass readings below may add a turn.
								KarInput.botInputs[adjustedId,(int)Inputs.ACCEL] = 1.0f;
								KarInput.botInputs[adjustedId,(int)Inputs.BOOSTCHARGE] = 0;
								KarInput.botInputs[adjustedId,(int)Inputs.TURNLEFT] = 0;
								KarInput.botInputs[adjustedId,(int)Inputs.TURNRIGHT] = 0;
								KarInput.botInputs[adjustedId,(int)Inputs.BRAKE] = 0;
								BotStates[adjustedId].safetyColour = getSafetyColour((kars[BotStates[adjustedId].myId]).transform.position);
								BotStates[adjustedId].surfaceColour = getBoundaryColour((kars[BotStates[adjustedId].myId]).transform.position);
								if( kars[(int)myId].isTipped && !(kars[(int)myId].heatFactor<=0.1f) && !(kars[(int)myId].boostPower<=65) )
								{
									yield return StartCoroutine(BotTapBoost(adjustedId));
								}
								else if( BotStates[adjustedId].surfaceColour.r>=0.4f || BotStates[adjustedId].safetyColour.a>0.95f )
								{
									if( !(kars[(int)myId].heatFactor<=0.2f) && kars[(int)myId].isGrounded )
									{
										yield return StartCoroutine(BotToSafety(adjustedId));
									}
								}
								if( kars[BotStates[adjustedId].myId].friction<0.4f && !(Vector3.Dot(kars[(int)myId].rigidbody.transform.forward, kars[(int)myId].rigidbody.velocity.normalized)>=0.2f) )
								{
									yield return StartCoroutine(BotRecovery(adjustedId));
								}
								// BotNearestGrass holds 16 directions, so +2 and +14 (that is, −2)
								// are the readings two sectors to either side of the current
								// heading. Readings of 0, or 80 and above, are treated as no
								// nearby grass.
								int thisDir = DirToIndex(adjustedId);
								float sideGrass = BotNearestGrass[adjustedId, (thisDir+2)%16];
								// A triangle with heat of 1.5 or more skips all grass steering for
								// this pass.
								if( BotStates[adjustedId].myTri>=0 && NavTri.allTris[BotStates[adjustedId].myTri].heat>=1.5f )
								{
									//Nothing.
								}
								else if( !(sideGrass>=80.0f) && sideGrass>0 )
								{
									float otherSideGrass = BotNearestGrass[adjustedId, (thisDir+14)%16];
									if( !(otherSideGrass>=80.0f) && otherSideGrass>0 )
									{
										float aheadGrass = BotNearestGrass[adjustedId, thisDir];
										// Grass close on both sides and ahead is treated as
										// cornered: brake while steering toward the +2 side if it
										// is nearer, opposite to the normal case. That is held for
										// 60 scanned updates.
										if( sideGrass<50.0f && otherSideGrass<50.0f && aheadGrass<30.0f )
										{
											KarInput.botInputs[adjustedId,(int)Inputs.ACCEL] = 0;
											KarInput.botInputs[adjustedId,(int)Inputs.BRAKE] = 1.0f;
											Debug.Log("Cornered from all directions!");
											if( sideGrass<otherSideGrass )
											{
												KarInput.botInputs[adjustedId,(int)Inputs.TURNLEFT] = 0;
												KarInput.botInputs[adjustedId,(int)Inputs.TURNRIGHT] = 1.0f;
											}
											else
											{
												KarInput.botInputs[adjustedId,(int)Inputs.TURNLEFT] = 1.0f;
												KarInput.botInputs[adjustedId,(int)Inputs.TURNRIGHT] = 0;
											}
											yield return StartCoroutine(WaitScannedUpdates(adjustedId, 60));
										}
										else if( sideGrass<otherSideGrass )
										{
											KarInput.botInputs[adjustedId,(int)Inputs.TURNLEFT] = 1.0f;
											KarInput.botInputs[adjustedId,(int)Inputs.TURNRIGHT] = 0;
										}
										else
										{
											KarInput.botInputs[adjustedId,(int)Inputs.TURNLEFT] = 0;
											KarInput.botInputs[adjustedId,(int)Inputs.TURNRIGHT] = 1.0f;
										}
									}
									else
									{
										// Grass only at the +2 reading steers left.
										KarInput.botInputs[adjustedId,(int)Inputs.TURNRIGHT] = 0;
										KarInput.botInputs[adjustedId,(int)Inputs.TURNLEFT] = 1.0f;
									}
								}
								else
								{
									// Grass only at the +14 reading steers right.
									sideGrass = BotNearestGrass[adjustedId, (thisDir+14)%16];
									if( !(sideGrass>=80.0f) && sideGrass>0 )
									{
										KarInput.botInputs[adjustedId,(int)Inputs.TURNRIGHT] = 1.0f;
										KarInput.botInputs[adjustedId,(int)Inputs.TURNLEFT] = 0;
									}
								}
								// Off the mesh, a dodge needs only 5·courage and the threat is not
								// first scaled by facing.
								if( BotThreatDir[adjustedId, assessRotator]>5.0f*BotStates[adjustedId].courage )
								{
									Debug.Log(colourNames[kars[(int)myId].colourChoice] + " DODGES!");
									yield return StartCoroutine(BotDodgeThreat(adjustedId,targetIndices[assessRotator]));
								}
							}
						}
					}
				}
			}
			// Ends the pass. The next one begins after the next physics step.
			yield return new WaitForFixedUpdate() ;
		}
	}
	
	
}
