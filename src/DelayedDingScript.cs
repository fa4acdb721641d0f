/*
 * Applies a delayed score change of deltaScore to every kar sharing kars[index]'s colour, and to
 * that kar's team total. It then plays ding or unDing and destroys its own object. The change
 * lands after 0.5 seconds, and only if the round is unchanged and not over. With livesToo, lives
 * are adjusted at once and each matching score is set to a life-based value.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]

public class DelayedDingScript : MonoBehaviour {
	public int thisRound, deltaScore, index;
	public bool unDing, stopAtZero, livesToo;
	
	// Use this for initialization
	IEnumerator Start () {
		thisRound = CamScript.roundNum;
		// minLife first counts the active kars of that colour.
		int i = 0, minLife = 0;
		if(livesToo) {
			for(i = 0; i<CamScript.kars.Length; i++)
				if(CamScript.kars[i].colourChoice == CamScript.kars[index].colourChoice && CamScript.kars[i].gameObject.activeSelf)
					minLife++;
			// Only matching kars with more lives than that count are changed, floored at 0. If
			// kars[index] is not among them, the object is destroyed and nothing else happens.
			for(i = 0; i<CamScript.kars.Length; i++)
				if(CamScript.kars[i].colourChoice == CamScript.kars[index].colourChoice)
					if(CamScript.kars[i].lives > minLife)
						CamScript.kars[i].lives = Mathf.Max(0, CamScript.kars[i].lives + deltaScore);
					else if(i == index) { Destroy(gameObject); yield break; }
			// With 2 active teammates, index at 5 lives and deltaScore -1, lives become 4 and
			// minLife becomes max(2,4)=4.
			minLife = Mathf.Max(minLife, CamScript.kars[index].lives);
		}
		Debug.Log("Begin Delay");
		yield return new WaitForSeconds(0.5f);
		Debug.Log("Delay Over");
		// Checking the round number drops changes that belong to a round that has already ended.
		if(!CamScript.roundOver && thisRound == CamScript.roundNum) {
			Debug.Log("Changing Score");
			for(i = 0; i<CamScript.kars.Length; i++)
				if(CamScript.kars[i].colourChoice == CamScript.kars[index].colourChoice)
					if(livesToo) {
						// Kars already at minLife are skipped, so their badTime or goodTime is not
						// touched.
						if(CamScript.kars[i].score == minLife) continue;
						CamScript.kars[i].score = minLife;
						CamScript.kars[i].lastScore = CamScript.kars[i].score;
						CamScript.karScoreStrings[i] = CamScript.kars[i].score.ToString();
						if(unDing) CamScript.badTime[i] = Time.time;
						else CamScript.goodTime[i] = Time.time;
					}
					else {
						CamScript.kars[i].score += deltaScore;
						CamScript.kars[i].lastScore = CamScript.kars[i].score;
						CamScript.karScoreStrings[i] = CamScript.kars[i].score.ToString();
						if(unDing) CamScript.badTime[i] = Time.time;
						else CamScript.goodTime[i] = Time.time;
					}
			// Team totals always change by deltaScore, with or without livesToo.
			if(CamScript.kars[index].teamChill) CamScript.chillScore += deltaScore;
			else CamScript.heatScore += deltaScore;
			CamScript.karLightUp[index] = 1.0f;
			CamScript.scoreLightUp[CamScript.kars[index].colourChoice] = 1.0f;
			if(CamScript.kars[index].teamChill) CamScript.chillLightUp = 1;
			else CamScript.heatLightUp = 1;
			
			// The new team score (with teams) or the kar's score is passed to ding or unDing.
			if(unDing) {
				if(CamScript.teamEnabled) {
					if(CamScript.kars[index].teamChill) CamScript.unDing(CamScript.chillScore);
					else CamScript.unDing(CamScript.heatScore);
				}
				else CamScript.unDing(CamScript.kars[index].score);
				if(CamScript.kars[index].teamChill) CamScript.chillBadTime = Time.time;
				else CamScript.heatBadTime = Time.time;
			}
			else {
				if(CamScript.teamEnabled) {
					if(CamScript.kars[index].teamChill) CamScript.ding(CamScript.chillScore);
					else CamScript.ding(CamScript.heatScore);
				}
				else CamScript.ding(CamScript.kars[index].score);
				if(CamScript.kars[index].teamChill) CamScript.chillGoodTime = Time.time;
				else CamScript.heatGoodTime = Time.time;
			}
		}
		Destroy(gameObject);
	}
}
