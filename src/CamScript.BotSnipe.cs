/*
 * Drives one bot until it reaches top speed. It holds accelerate and repeats boost taps and
 * turnarounds until the kar is near its speed limits, then releases the pedal, brake, boost and
 * grip inputs. adjustedId indexes KarInput.botInputs and BotStates, while
 * BotStates[adjustedId].myId picks the kar in kars.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class CamScript : MonoBehaviour {
	IEnumerator BotSnipe(int adjustedId) {
		KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 1;
		KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
		yield return StartCoroutine(WaitScannedUpdates(adjustedId, 60));
		// The loop ends only when forward velocity is at least 80% of wheelSpeed and wheelSpeed is
		// at least 95% of maxWheelSpeed. For example, a maxWheelSpeed of 100 needs wheelSpeed of
		// 95 or more and a forward speed of 76 or more.
		while(Vector3.Dot(kars[BotStates[adjustedId].myId].rigidbody.velocity, kars[BotStates[adjustedId].myId].transform.forward) < kars[BotStates[adjustedId].myId].wheelSpeed*0.8f
		      || kars[BotStates[adjustedId].myId].wheelSpeed < kars[BotStates[adjustedId].myId].maxWheelSpeed*0.95f) {
			// On low friction, accelerate is released for the boost tap and pressed again after 12
			// scanned updates.
			if(kars[BotStates[adjustedId].myId].friction<0.7f) KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
			yield return StartCoroutine(BotTapBoost(adjustedId));
			yield return StartCoroutine(WaitScannedUpdates(adjustedId, 12));
			KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 1;
			yield return StartCoroutine(WaitScannedUpdates(adjustedId, 24));
			yield return StartCoroutine(Bot180(adjustedId, Random.Range(-1.0f, 1.0f)));
		}
		KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
	}
}
