using UnityEngine;
[System.Serializable]

// One of a KarBall level's two goals, at the end of the pitch of the team it belongs to. The other
// team scores in it (KarScript.checkKarBallGoals: "blue on HEAT goal" scores at chillGoalPos), so
// the heat goal is published as chillGoalPos and the chill goal as heatGoalPos, for the goal checks
// and the bots.
public class GoalScript : MonoBehaviour {
	public bool teamChill;
	public float range;

	public virtual void Start() {
		if (teamChill) {
			CamScript.heatGoalPos = transform.position;
			CamScript.heatGoalRange = range;
		}
		else {
			CamScript.chillGoalPos = transform.position;
			CamScript.chillGoalRange = range;
		}
	}
}
