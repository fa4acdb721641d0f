using UnityEngine;
[System.Serializable]

public class BallScript : MonoBehaviour {
	public bool isHeavy;
	public bool untouched;
	public float heatFactor;
	public SelectFireScript selectorInst;
	private bool inPlay;

	/// <summary>
	/// The ball is in play while it is above the floor. In play it holds CamScript.ballActive at 1,
	/// or 5 for a heavy ball, which the camera frames only above 4. Once the ball falls off,
	/// ballActive decays by 0.008 a step and CamScript respawns the ball at 0: both balls leave the
	/// frame 125 steps after falling off, and a heavy one comes back 500 steps later than a light
	/// one. Like the kars, the ball hides itself when the game is neither Playing nor Paused.
	/// </summary>
	public virtual void FixedUpdate() {
		if (CamScript.mainMenu != MenuState.Playing && CamScript.mainMenu != MenuState.Paused) {
			gameObject.SetActive(false);
			return;
		}
		inPlay = transform.position.y > 0;
		if (inPlay) {
			CamScript.ballActive = isHeavy ? 5.0f : 1.0f;
			checkGoals();
		}
	}

	/// <summary>
	/// The last kar to touch the battle (heavy) ball in play is selected: heavier, free of the weak
	/// spot, and scoring the flag twice as fast, until the ball respawns.
	/// </summary>
	public virtual void OnCollisionEnter(Collision collision) {
		KarScript kar = collision.gameObject.GetComponent(typeof(KarScript)) as KarScript;
		if (kar == null || !inPlay) return;
		untouched = false;
		if (isHeavy) {
			foreach (KarScript other in CamScript.kars)
				if (other.showScore) select(other, other == kar);
			selectorInst.renderer.enabled = true;
			selectorInst.renderer.material.SetColor("_Colour1", kar.selectorInst.renderer.material.GetColor("_Colour1"));
		}
	}

	// A selected kar shows no weak spot: the respawn puts the glow back on every kar.
	void select(KarScript kar, bool on) {
		kar.selected = on;
		if (CamScript.mutators[(int)MutatorChoice.WeakSpot])
			kar.renderer.material.SetTexture("_GlowMap", on ? CamScript.singletonCam.textureNoGlow : CamScript.singletonCam.textureGlow);
	}

	/// <summary>
	/// In KarBall a ball within range of a goal scores as a flag carrier does in
	/// KarScript.checkKarBallGoals (chill scores at chillGoalPos, heat at heatGoalPos), once: the
	/// celebration holds further goals until respawnAllKars kicks off again.
	/// </summary>
	public virtual void checkGoals() {
		if (CamScript.gameMode != (int)GameMode.CTF || CamScript.roundOver || CamScript.celebratingGoal) return;
		if (Vector3.Magnitude(rigidbody.position - CamScript.chillGoalPos) <= CamScript.chillGoalRange) {
			CamScript.chillGoodTime = Time.time;
			CamScript.chillLightUp = 1.0f;
			CamScript.ding(CamScript.chillScore);
			CamScript.chillScore = CamScript.chillScore+1;
			CamScript.chillScored = true;
		}
		else if (Vector3.Magnitude(rigidbody.position - CamScript.heatGoalPos) <= CamScript.heatGoalRange) {
			CamScript.heatGoodTime = Time.time;
			CamScript.heatLightUp = 1.0f;
			CamScript.ding(CamScript.heatScore);
			CamScript.heatScore = CamScript.heatScore+1;
			CamScript.chillScored = false;
		}
		else return;
		CamScript.camShake = 15;
		CamScript.respawnTriggering = true;
		CamScript.celebratingGoal = true;
	}
}
