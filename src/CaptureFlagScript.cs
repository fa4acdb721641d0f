/*
 * A flag that attaches to the first kar touching its trigger and tints itself with that kar's
 * colour. Each LateUpdate it hides in modes without the flag. It returns to neutral when the menu
 * leaves play, when the carrier is deactivated, or when the round changes. While carried,
 * scoreGiveTimer counts down at the carrier's flagScoreRate, and each time it drops below zero one
 * scoring event fires. In Classic with Lives victory the event takes from the opponents; otherwise
 * it rewards the carrier's team and colour. While neutral it bounces at zeroFlagVec over a shadow
 * that fades with height.
 */
using UnityEngine;
[System.Serializable]

public class CaptureFlagScript : MonoBehaviour {
	/// <summary>
	/// Input id of the carrier, or -1 while neutral; it indexes CamScript.kars and karLightUp.
	/// </summary>
	public int followTarget;
	public GameObject myChild;
	public Transform dropShadow, dropShadowInstance;
	/// <summary>
	/// Each time this falls below zero, one scoring event fires and 1 is added back.
	/// </summary>
	public float scoreGiveTimer;
	Color tempColor;
	float temp;
	/// <summary>
	/// The last CamScript.roundNum seen, so LateUpdate can detect a new round.
	/// </summary>
	int roundNum;
	int i;
	
	public void Awake() {
		followTarget = -1;
		// myChild ends up as the last child in hierarchy order.
		foreach(Transform item in transform) {
			myChild = item.gameObject;
		}
		// The shadow is spawned just below ground under the flag and parented to it.
		dropShadowInstance = Instantiate(dropShadow, new Vector3(transform.position.x, -0.1f, transform.position.z), Quaternion.identity) as Transform;
		dropShadowInstance.transform.parent = transform;
	}
	
	public void OnTriggerEnter(Collider collision) {
		// Pickup needs a neutral flag, the CTF mutator, Classic or CTF mode, and no CTF goal
		// celebration with a nonzero score.
		if(followTarget<0 && CamScript.mutators[(int)MutatorChoice.CTF])
			if(CamScript.gameMode != (int)GameMode.CTF || !CamScript.celebratingGoal || (CamScript.chillScore == 0 && CamScript.heatScore == 0))
				if(CamScript.gameMode == (int)GameMode.Classic || CamScript.gameMode == (int)GameMode.CTF) {
					KarScript kar = null;
					kar = collision.gameObject.GetComponent<KarScript>();
					if(kar != null) {
						followTarget = (int)kar.inputId;
						tempColor = CamScript.teamEnabled ? CamScript.singletonCam.teamColours[CamScript.kars[(int)kar.inputId].teamColourChoice]
							: CamScript.singletonCam.colours[CamScript.kars[(int)kar.inputId].colourChoice];
						// The colour is rescaled to length 0.694. Pure red stays (0.694,0,0),
						// while white (length about 1.732) becomes about 0.4 per channel.
						temp = Mathf.Sqrt(tempColor.r*tempColor.r + tempColor.g*tempColor.g + tempColor.b*tempColor.b);
						if(temp > 0 && CamScript.kars[followTarget].colourChoice != (int)ColourChoice.KarBall) {			// NOTE: using temp to avoid division by 0
							temp = 0.694f/temp;
							tempColor.r *= temp;
							tempColor.g *= temp;
							tempColor.b *= temp;
							// Green is capped after scaling, so pure green ends at 0.5 instead of
							// 0.694.
							tempColor.g = Mathf.Min(tempColor.g, 0.5f);
						}
						myChild.renderer.material.SetColor("_Colour1", tempColor);
						if(CamScript.teamEnabled) myChild.renderer.material.SetColor("_Light", CamScript.singletonCam.teamColours[kar.teamColourChoice]);
						else myChild.renderer.material.SetColor("_Light", 
							(kar.colourChoice != (int)ColourChoice.KarBall) ? CamScript.singletonCam.colours[kar.colourChoice] : Color.grey);
						CamScript.karLightUp[(int)kar.inputId] = 1;
					}
				}
	}
	
	public void LateUpdate() {
		// The flag and its shadow are hidden during a scored CTF celebration, in Showdown or
		// Gamble, or without the CTF mutator.
		if((CamScript.gameMode == (int)GameMode.CTF && CamScript.celebratingGoal && (CamScript.chillScore != 0 || CamScript.heatScore != 0))
		   || CamScript.gameMode == (int)GameMode.Showdown || CamScript.gameMode == (int)GameMode.Gamble || !CamScript.mutators[(int)MutatorChoice.CTF]) {
			myChild.renderer.enabled = false;
			dropShadowInstance.renderer.enabled = false;
		}
		else {
			myChild.renderer.enabled = true;
			dropShadowInstance.renderer.enabled = true;
			// Outside CTF mode the timer drains at flagScoreRate per second, or twice that when
			// BattleBall is on and the carrier is selected. At a rate of 0.5 that is one event
			// every 2 seconds, or every second when doubled.
			if(followTarget>=0 && CamScript.gameMode != (int)GameMode.CTF) scoreGiveTimer -= CamScript.kars[followTarget].flagScoreRate*Time.deltaTime*((CamScript.mutators[(int)MutatorChoice.BattleBall] && CamScript.kars[followTarget].selected)?2:1);
			// Outside Playing or Paused the flag is dropped, reset and hidden.
			if(CamScript.mainMenu != MenuState.Playing && CamScript.mainMenu != MenuState.Paused) {
				followTarget = -1;
				myChild.renderer.material.SetColor("_Colour1", Color.black);
				myChild.renderer.material.SetFloat("_LightFactor", 0);
				myChild.renderer.material.SetFloat("_HeatFactor", 0);
				transform.position = CamScript.zeroFlagVec;
				myChild.renderer.enabled = false;
			}
			else myChild.renderer.enabled = true;
			// If target has become deactivated, go to neutral
			if(followTarget>=0 && !CamScript.kars[followTarget].gameObject.activeSelf) {
				followTarget = -1;
				myChild.renderer.material.SetColor("_Colour1", Color.black);
				myChild.renderer.material.SetFloat("_LightFactor", 0);
				myChild.renderer.material.SetFloat("_HeatFactor", 0);
				transform.position = CamScript.zeroFlagVec;
			}
			// If round has changed since last observation, go to neutral
			if(roundNum != CamScript.roundNum) {
				roundNum = CamScript.roundNum;
				followTarget = -1;
				myChild.renderer.material.SetColor("_Colour1", Color.black);
				myChild.renderer.material.SetFloat("_LightFactor", 0);
				myChild.renderer.material.SetFloat("_HeatFactor", 0);
				transform.position = CamScript.zeroFlagVec;
			}
			
			if(followTarget >= 0) {
				if(scoreGiveTimer<0) {
					// Adding 1 instead of resetting to 0 keeps the leftover time, so events stay
					// evenly spaced across frames.
					scoreGiveTimer++;
					if(followTarget >= 0 && !CamScript.roundOver) {
						// In lives mode a carried flag costs the opponents instead of adding to
						// the carrier.
						if(CamScript.gameMode == (int)GameMode.Classic && CamScript.victory == (int)VictoryType.Lives) {
							// A chill carrier lowers the heat score, and a heat carrier lowers the
							// chill score.
							if(CamScript.kars[followTarget].teamChill) {
								CamScript.heatBadTime = Time.time;
								CamScript.heatLightUp = -0.5f;
								CamScript.heatScore--;
							}
							else {
								CamScript.chillBadTime = Time.time;
								CamScript.chillLightUp = -0.5f;
								CamScript.chillScore--;
							}			// NOTE: teamscore here isn't updated because it's done in ding
							// 9999 marks that no kar was found; unDing is called only if minLife
							// dropped below it.
							int minLife = 9999;
							if(!CamScript.teamEnabled) {
								// Without teams, each other active, grounded kar of a different
								// colour loses a score point and a life, or explodes if it has no
								// lives left.
								for(i = 0; i<CamScript.kars.Length; i++)
									if(i!=followTarget && CamScript.kars[i].gameObject.activeSelf && CamScript.kars[i].touchedGround
									   && CamScript.kars[i].colourChoice != CamScript.kars[followTarget].colourChoice) {
										CamScript.karLightUp[i] = -0.5f;
										if(CamScript.kars[i].lives == 0) CamScript.kars[i].explode();
										else {
											CamScript.kars[i].score--;
											CamScript.kars[i].lives--;
										}
										CamScript.kars[i].lastScore = CamScript.kars[i].score;
										CamScript.karScoreStrings[i] = CamScript.kars[i].score.ToString();
										if(CamScript.kars[i].lives<minLife) minLife = CamScript.kars[i].lives;
										CamScript.badTime[i] = Time.time;
									}
							}
							else {
								// With teams, the opposing team's score is the value passed to
								// unDing.
								minLife = CamScript.kars[followTarget].teamChill ? CamScript.heatScore : CamScript.chillScore;
								for(i = 0; i<CamScript.kars.Length; i++)
									if(CamScript.kars[i].teamChill != CamScript.kars[followTarget].teamChill)
										CamScript.karLightUp[i] = -0.5f;
							}
							if(minLife < 9999) CamScript.unDing(minLife);
						}
						else {
							if(CamScript.kars[followTarget].teamChill) {
								CamScript.chillGoodTime = Time.time;
								CamScript.chillLightUp = 1.0f;
								CamScript.chillScore++;
							}
							else {
								CamScript.heatGoodTime = Time.time;
								CamScript.heatLightUp = 1.0f;
								CamScript.heatScore++;
							}			// NOTE: teamscore here isn't updated because it's done in ding
							// score is used only as a loop index here.
							int score = 0;
							if(!CamScript.teamEnabled) {
								// Each scoring kar sharing the carrier's colour gains a point, and
								// ding is called once for each of them.
								for(score = 0; score<CamScript.kars.Length; score++)
									if(CamScript.kars[score].showScore && CamScript.kars[score].colourChoice == CamScript.kars[followTarget].colourChoice) {
										CamScript.kars[score].score ++;
										CamScript.ding(CamScript.kars[score].score);
									}
							}							
							if(CamScript.teamEnabled) CamScript.ding(CamScript.kars[followTarget].teamChill ? CamScript.chillScore : CamScript.heatScore);
							if(CamScript.teamEnabled) CamScript.karLightUp[followTarget] = 1.0f;
							else {
								for(score = 0; score<CamScript.kars.Length; score++)
									if(CamScript.kars[score].showScore && CamScript.kars[score].colourChoice == CamScript.kars[followTarget].colourChoice) {
										CamScript.karLightUp[score] = 1.0f;
										CamScript.goodTime[score] = Time.time;
									}
							}
							CamScript.scoreLightUp[CamScript.kars[followTarget].colourChoice] = 1.0f;
						}
					}
				}
				// The glow follows the carrier's karLightUp, and the heat factor is clamped at
				// zero or above.
				myChild.renderer.material.SetFloat("_LightFactor", CamScript.karLightUp[followTarget]);
				myChild.renderer.material.SetFloat("_HeatFactor", Mathf.Max(CamScript.kars[followTarget].heatFactor, 0));
				transform.position = CamScript.kars[followTarget].transform.position;
				transform.rotation = CamScript.kars[followTarget].transform.rotation;
				
				// New shadow
				float transparency = 0;
				// While carried, the drop shadow is fully transparent.
				Color tempColor = dropShadowInstance.renderer.material.color;
				tempColor.a = transparency;
				dropShadowInstance.renderer.material.color = tempColor;
			}
			else {
				// Clearing the timer means a new carrier starts a full interval away from scoring.
				scoreGiveTimer = 0;
				transform.eulerAngles = new Vector3(0,0,0);
				transform.position = CamScript.zeroFlagVec;
				// The flag bounces from 0 to 6 units above zeroFlagVec, with a period of π/8,
				// about 0.39 seconds.
				float sin = transform.position.y + Mathf.Abs(Mathf.Sin(Time.time*8))*6;
				Vector3 tempPos = transform.position;
				tempPos.y = sin;
				transform.position = tempPos;
				// The shadow stays 0.2 below the flag's base position.
				dropShadowInstance.transform.position = new Vector3(transform.position.x, CamScript.zeroFlagVec.y-0.2f, transform.position.z);
				dropShadowInstance.transform.eulerAngles = new Vector3(0, transform.rotation.eulerAngles.y+90f, 0);
				if(transform.position.y > 0) {
					// Alpha is 1/1.2^(0.8·height). At height 0 that gives 1; at height 6 it is
					// 1/1.2^4.8, about 0.42.
					float transparency = 1.0f / Mathf.Pow(1.2f, (transform.position.y-CamScript.zeroFlagVec.y)*0.8f);
					Color tempColor = dropShadowInstance.renderer.material.color;
					tempColor.a = transparency;
					dropShadowInstance.renderer.material.color = tempColor;
				}
				else {		// Make the thingo invisible
					float transparency = 0;
					Color tempColor = dropShadowInstance.renderer.material.color;
					tempColor.a = transparency;
					dropShadowInstance.renderer.material.color = tempColor;
				}
			}
		}
	}
}
