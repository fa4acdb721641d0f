using UnityEngine;

// One bot's state, kept in CamScript.BotStates (index = kar index - 12). A struct, so the
// array needs no filling and callers can take ref BotStates[i].
[System.Serializable]
public struct BotState {
	public int myId;
	public int targetId;
	public int botDifficulty;
	public int myTri;
	public int roundNum;
	public int pathLength;
	public int behindCount;
	public float courage;
	public float baseCourage;
	public float smarts;
	public float baseSmarts;
	public float triggerRange;
	public float targetBoostCharge;
	public Vector3 targetVec;
	public Vector3 pathEnd;
	public Color safetyColour;
	public Color surfaceColour;
	public bool LOS;
	public bool lastLOS;
	public bool zoneSafe;
	public bool ignoreGrass;
	public bool ignorePressure;
}
