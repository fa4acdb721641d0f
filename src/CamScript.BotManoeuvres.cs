/*
 * Bot driving manoeuvres for the kars. Each runs as a Unity coroutine that writes steering,
 * throttle, brake, boost and grip values into one bot's row of KarInput.botInputs and then waits
 * on fixed-update steps. Most waits go through ScanEnvironment, which refreshes one scan sector of
 * the bot's BotArea, BotNearestGrass and BotNearestDirt rows and one BotThreatDir entry per call,
 * so sector data stays current while a manoeuvre runs. The larger routines chain the smaller ones:
 * dodges end in BotTapBoost or held turns, the target approaches fall back to BotToSafety when hot
 * or to BotSafe180 on timeout, and the 180s share Bot180. Many routines end by zeroing accel,
 * brake, boost and grip, and loops that compare BotStates roundNum with roundNum stop once a new
 * round begins.
 */
using System;
using Boo.Lang;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class CamScript : MonoBehaviour
{
	/// <summary>
	/// Evades kar threatId. When the threat is not ahead, it first tries a boost into an open
	/// sector straight ahead or two sectors to either side. Otherwise it sidesteps away from the
	/// threat and keeps scanning for up to 60 fixed steps while the threat stays active.
	/// </summary>
	public IEnumerator BotDodgeThreat(int adjustedId, int threatId)
	{
		// Throttle, brake, boost and grip start released; only the turn inputs are set below.
		KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
		int effortTime = 60;
		bool trapped = false;
		int dir = DirToIndex(adjustedId);
		// Dot of the bot's forward with the unit vector from the threat to the bot: about +1 with
		// the threat straight behind, -1 with it straight ahead, so above -0.2 means behind or
		// beside rather than in front.
		float dangerForward = Vector3.Dot(kars[BotStates[adjustedId].myId].rigidbody.transform.forward, (kars[BotStates[adjustedId].myId].rigidbody.transform.position - kars[threatId].rigidbody.position).normalized);
		if (dangerForward > -0.2f)
		{
			// An open forward sector (area above 160, grass beyond 50) only needs a boost; the
			// side sectors below demand grass beyond 90.
			if (BotArea[adjustedId, dir] > 160 && BotNearestGrass[adjustedId, dir] > 50)
			{
				yield return StartCoroutine(BotTapBoost(adjustedId));
				yield break;
			}
			else if (BotArea[adjustedId, (dir + 2) % 16] > 160 && BotNearestGrass[adjustedId, (dir + 2) % 16] > 90)
			{
				// Sector dir+2 is steered toward with the right turn input for 40 scanned steps
				// before boosting.
				KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 1;
				KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 0;
				yield return StartCoroutine(WaitScannedUpdates(adjustedId, 40));
				yield return StartCoroutine(BotTapBoost(adjustedId));
				yield break;
			}
			else if (BotArea[adjustedId, (dir + 14) % 16] > 160 && BotNearestGrass[adjustedId, (dir + 14) % 16] > 90)
			{
				// dir+14 is dir-2 modulo 16, the mirror sector reached with the left turn input.
				KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 1;
				KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 0;
				yield return StartCoroutine(WaitScannedUpdates(adjustedId, 40));
				yield return StartCoroutine(BotTapBoost(adjustedId));
				yield break;
			}
			else
			{
				// All three sectors are cramped, so control falls through to the sidestep below,
				// the same path taken when the threat is in front.
				trapped = true;
			}
		}
		{
			// Offset from threat to bot in the bot's own frame; positive x means the threat lies
			// on the bot's left.
			Vector3 relPos = kars[BotStates[adjustedId].myId].rigidbody.transform.position - kars[threatId].rigidbody.position;
			Vector3 localAwayVec = kars[BotStates[adjustedId].myId].transform.InverseTransformDirection(relPos);
			// Pick the side from the threat's x in the kar's own frame, but flip it when the sector
			// on that side is cramped (area below 160 or grass below 90), so the bot never sidesteps
			// toward the edge it has just rejected.
			if (localAwayVec.x > 0)
			{
				if (BotArea[adjustedId, (dir + 14) % 16] < 160 || BotNearestGrass[adjustedId, (dir + 14) % 16] < 90)
				{
					localAwayVec.x = -localAwayVec.x;
				}

			}
			else
			{
				if (BotArea[adjustedId, (dir + 2) % 16] < 160 || BotNearestGrass[adjustedId, (dir + 2) % 16] < 90)
				{
					localAwayVec.x = -localAwayVec.x;
				}
			}

			// After any flip, positive x steers left and otherwise right; these inputs are held
			// through the whole wait below.
			if (localAwayVec.x > 0)
			{
				KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 1;
				KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 0;
			}
			else
			{
				KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 0;
				KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 1;
			}
		}

		// Ends after 60 fixed steps, or as soon as karsActive for the threat is zero or below.
		while (karsActive[threatId] > 0 && effortTime > 0)
		{
			effortTime--;
			ScanEnvironment(adjustedId);
			yield return new WaitForFixedUpdate();
		}
	}
	/// <summary>
	/// BotRunDodge, BotChaseDodge and BotFakeTurnDodge each only wait on BotStopDodge, so all three
	/// behave the same.
	/// </summary>
	public IEnumerator BotRunDodge(int adjustedId)
	{
		yield return StartCoroutine(BotStopDodge(adjustedId));
	}
	public IEnumerator BotChaseDodge(int adjustedId)
	{
		yield return StartCoroutine(BotStopDodge(adjustedId));
	}
	public IEnumerator BotFakeTurnDodge(int adjustedId)
	{
		yield return StartCoroutine(BotStopDodge(adjustedId));
	}
	/// <summary>
	/// Drives at the target kar with accel held until within a random 40 to 60 units, then brakes
	/// until wheelSpeed is 20 or less.
	/// </summary>
	public IEnumerator BotStopDodge(int adjustedId)
	{
		KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 1;
		KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;

		// Stop
		float stopThreshold = UnityEngine.Random.Range(40f, 60f);
		// steerSign is fixed once from the side of the bot that targetVec lies on, while the
		// distance check uses the target kar's live position.
		float steerSign = default(float);
		{
			// tempVec is a shared field; when targetId is negative the loop below is skipped, so
			// its old value is not used.
			if (BotStates[adjustedId].targetId >= 0)
				tempVec = kars[BotStates[adjustedId].targetId].transform.position - kars[BotStates[adjustedId].myId].transform.position;
			steerSign = Mathf.Sign(kars[BotStates[adjustedId].myId].transform.InverseTransformPoint(BotStates[adjustedId].targetVec).x);
			while (BotStates[adjustedId].targetId >= 0 && tempVec.magnitude > stopThreshold)
			{
				// The turn amount is the target offset projected on the bot's forward, signed by
				// steerSign and cubed, so the sign survives and large offsets grow fast. A
				// projection of 2 gives 8 on the left with steerSign +1, or 8 on the right with
				// -1; nothing here clamps it to 1.
				KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = Vector3.Dot(tempVec, kars[BotStates[adjustedId].myId].transform.forward) * steerSign;
				KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] * KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] * KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT];
				// The negated value goes to the right input; the two Max calls then leave at most
				// one side above zero.
				KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = -KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT];
				KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = Mathf.Max(KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT], 0);
				KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = Mathf.Max(KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT], 0);
				yield return new WaitForFixedUpdate();
				if (BotStates[adjustedId].targetId >= 0)
					tempVec = kars[BotStates[adjustedId].targetId].transform.position - kars[BotStates[adjustedId].myId].transform.position;
			}
			KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
			KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 1;

			Debug.Log("Bot stop dodge!");

			// Braking has no step limit and lasts until wheelSpeed is 20 or less; the turn inputs
			// keep their last loop values.
			while (kars[BotStates[adjustedId].myId].wheelSpeed > 20)
				yield return new WaitForFixedUpdate();

			KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
		}
	}
	/// <summary>
	/// Each call updates one sector, the one scanRotator selects, and one threat slot, the one
	/// assessRotator selects, so a bot's 16-entry rows fill in over repeated calls.
	/// </summary>
	public void ScanEnvironment(int adjustedId)
	{
		ref BotState state = ref BotStates[adjustedId];
		// myTri is written through the ref into BotStates; a negative result skips the sector
		// update, but the threat entry is still assessed.
		state.myTri = NavTri.FindTri(new Vector2(
			kars[BotStates[adjustedId].myId].transform.position.x,
			kars[BotStates[adjustedId].myId].transform.position.z));
		if (BotStates[adjustedId].myTri >= 0)
		{
			// boundary is set to 1 before GetEnvironment and read back after it; both results are
			// scaled by 500, the probe length.
			NavTri.boundary = 1;
			genericVec2 = botScanDirs[scanRotator] * 500;
			BotArea[adjustedId, scanRotator] = NavTri.allTris[BotStates[adjustedId].myTri].GetEnvironment(
				new Vector2(
					kars[BotStates[adjustedId].myId].transform.position.x,
					kars[BotStates[adjustedId].myId].transform.position.z),
				new Vector2(
					kars[BotStates[adjustedId].myId].transform.position.x,
					kars[BotStates[adjustedId].myId].transform.position.z) + genericVec2) * 500;
			BotNearestGrass[adjustedId, scanRotator] = NavTri.boundary * 500;
			// On a tri with heat above 1.5, the boundary distance is stored as dirt and grass
			// becomes 0; otherwise dirt is 0, which BotToSafety's dirt search treats as a stop.
			if (NavTri.allTris[BotStates[adjustedId].myTri].heat > 1.5f)
			{
				BotNearestDirt[adjustedId, scanRotator] = BotNearestGrass[adjustedId, scanRotator];
				BotNearestGrass[adjustedId, scanRotator] = 0;
			}
			else
			{
				BotNearestDirt[adjustedId, scanRotator] = 0;
			}
			// Grass distance is capped at the sector's area value.
			BotNearestGrass[adjustedId, scanRotator] = Mathf.Min(BotNearestGrass[adjustedId, scanRotator], BotArea[adjustedId, scanRotator]);
		}

			// targetIndices maps the threat slot to a kar index; a negative index scores 0.
			int compareInd = targetIndices[assessRotator];
			if(compareInd < 0)
			BotThreatDir[adjustedId, assessRotator] = 0;
			else
			{
				int myId = BotStates[adjustedId].myId;
				// Ignore allies.
				if (teamEnabled && kars[compareInd].teamChill == kars[myId].teamChill)
				{
					BotThreatDir[adjustedId, assessRotator] = 0;
				}
				else if (kars[compareInd].colourChoice == kars[myId].colourChoice)
				{
					// A matching colourChoice also scores 0 whether or not teams are enabled; the
					// bot's own kar is excluded last.
					BotThreatDir[adjustedId, assessRotator] = 0;
				}
				else if (myId == compareInd)
				{
					BotThreatDir[adjustedId, assessRotator] = 0;
				}
				else {

					// normdir points from the threat to the bot, so a positive dot of relVel
					// (threat minus bot velocity) with it means the threat is closing.
					Vector3 vecToThreat = kars[myId].rigidbody.transform.position - kars[compareInd].rigidbody.transform.position;
					float dist = vecToThreat.magnitude;
					Vector3 normdir = vecToThreat.normalized;
					Vector3 relVel = kars[compareInd].rigidbody.velocity - kars[myId].rigidbody.velocity;
					// Proximity falls off linearly and is 0 beyond 180 - 60 * courage. Example:
					// courage 1 gives a reach of 120; at 110 units (120 - 110) * 0.05 = 0.5, and
					// at 100 units 1.0 is capped to 0.8.
					float threatDist = Mathf.Min(Mathf.Max(180 - 60 * BotStates[adjustedId].courage - dist, 0) * 0.05f, 0.8f);
					float closingSpeed = Vector3.Dot(relVel, normdir) * 0.15f;
					float forwardness = Vector3.Dot(kars[myId].rigidbody.transform.forward, -normdir);
					float massRatio = kars[compareInd].rigidbody.mass / kars[myId].rigidbody.mass;
					// Abort cone ignored at the moment
					float threatLevel = closingSpeed * threatDist * massRatio;
					// Score is closing speed times proximity times the threat's mass relative to
					// the bot's, negative for a receding threat. Example: closing at 20 gives 3,
					// and with proximity 0.5 and equal mass the score is 1.5.
					BotThreatDir[adjustedId, assessRotator] = threatLevel;



				}
			}
	}
	/// <summary>
	/// Yields numUpdates fixed steps without scanning; zero or negative returns at once.
	/// </summary>
	public IEnumerator WaitForFixedUpdates(int numUpdates)
	{
		while (numUpdates > 0)
		{
			yield return new WaitForFixedUpdate();
			numUpdates--;
		}
	}
	/// <summary>
	/// Turns toward dir (positive turns right) at about half top speed until targetVec is ahead,
	/// for at most 120 fixed steps.
	/// </summary>
	public IEnumerator BotForwardToTarget(int adjustedId,float dir)
	{
		int counter = 0;
		bool foundTarget = false;

		if (dir > 0)
		{
			KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 1;
			KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 0;
		}
		else
		{
			KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 0;
			KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 1;
		}

		KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
		// The roundNum check ends the search once the round moves on.
		while (counter < 120 && !foundTarget && BotStates[adjustedId].roundNum == roundNum)
		{
			// A heatFactor above 0.2 hands over to BotToSafety, which resets inputs itself; yield
			// break skips the reset at the end.
			if (kars[BotStates[adjustedId].myId].heatFactor > 0.2f)
			{
				yield return StartCoroutine(BotToSafety(adjustedId));
				yield break;
			}

			// Hysteresis: accel goes off above 50 percent of maxWheelSpeed and on below 40
			// percent, and is left alone in between, so speed settles in that band.
			if (kars[BotStates[adjustedId].myId].wheelSpeed > kars[BotStates[adjustedId].myId].maxWheelSpeed * 0.5f)
				KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
			else if (kars[BotStates[adjustedId].myId].wheelSpeed < kars[BotStates[adjustedId].myId].maxWheelSpeed * 0.4f)
				KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 1;

			// With targetVec in front (local z above 0), throttle is cut and the turn held for 12
			// more scanned steps before finishing.
			if (kars[BotStates[adjustedId].myId].transform.InverseTransformPoint(BotStates[adjustedId].targetVec).z > 0)
			{
				KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;

				if (dir > 0)
				{
					KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 1;
					KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 0;
				}
				else
				{
					KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 0;
					KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 1;
				}

				yield return StartCoroutine(WaitScannedUpdates(adjustedId, 12));
				foundTarget = true;
			}
			counter++;
			ScanEnvironment(adjustedId);
			yield return new WaitForFixedUpdate();
		}
		// Out of steps: a safe 180 that steers against the current yaw rate.
		if (counter >= 120)
		{
			yield return StartCoroutine(BotSafe180(adjustedId, -kars[BotStates[adjustedId].myId].rigidbody.angularVelocity.y));
		}

		KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
	}
	/// <summary>
	/// Mirror of BotForwardToTarget with brake held and accel off, so the turn side is swapped and
	/// negative dir turns right. It finishes 24 scanned steps after targetVec is in front.
	/// </summary>
	public IEnumerator BotReverseToTarget(int adjustedId,float dir)
	{
		int counter = 0;
		bool foundTarget = false;

		if (dir < 0)
		{
			KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 1;
			KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 0;
		}
		else
		{
			KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 0;
			KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 1;
		}
		KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 1;
		Debug.Log("Reverse to Target!");
		KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
		while (counter < 120 && !foundTarget && BotStates[adjustedId].roundNum == roundNum)
		{
			if (kars[BotStates[adjustedId].myId].heatFactor > 0.2f)
			{
				yield return StartCoroutine(BotToSafety(adjustedId));
				yield break;
			}
			if (kars[BotStates[adjustedId].myId].transform.InverseTransformPoint(BotStates[adjustedId].targetVec).z > 0)
			{
				yield return StartCoroutine(WaitScannedUpdates(adjustedId, 24));
				foundTarget = true;
			}
			counter++;
			ScanEnvironment(adjustedId);
			yield return new WaitForFixedUpdate();
		}
		if (counter >= 120)
		{
			yield return StartCoroutine(BotSafe180(adjustedId, -kars[BotStates[adjustedId].myId].rigidbody.angularVelocity.y));
		}

		KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
	}
	/// <summary>
	/// Like WaitForFixedUpdates, but scans before each step so sector data stays current while
	/// inputs are held.
	/// </summary>
	public IEnumerator WaitScannedUpdates(int adjustedId,int numUpdates)
	{
		while (numUpdates > 0)
		{
			ScanEnvironment(adjustedId);
			yield return new WaitForFixedUpdate();
			numUpdates--;
		}
	}
	/// <summary>
	/// Waits 10 scanned steps with inputs unchanged, then releases throttle, brake and grip for 20
	/// more. After that it steers by the slide until friction reaches 0.8 or the round ends.
	/// </summary>
	public IEnumerator BotRecovery(int adjustedId)
	{
		yield return StartCoroutine(WaitScannedUpdates(adjustedId, 10));

		KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
		yield return StartCoroutine(WaitScannedUpdates(adjustedId, 20));

		Debug.Log("Trying to RECOVER");
		while (kars[BotStates[adjustedId].myId].friction < 0.8f && BotStates[adjustedId].roundNum == roundNum)
		{
			// tempVec.x is the sign of sideways velocity (right is positive). tempVec.y is forward
			// velocity over speed, with speed floored at 1 so a slow crawl gives a small ratio.
			tempVec.x = Mathf.Sign(Vector3.Dot(kars[BotStates[adjustedId].myId].transform.right, kars[BotStates[adjustedId].myId].rigidbody.velocity));
			tempVec.y = Vector3.Dot(kars[BotStates[adjustedId].myId].transform.forward, kars[BotStates[adjustedId].myId].rigidbody.velocity) / Mathf.Max(kars[BotStates[adjustedId].myId].rigidbody.velocity.magnitude, 1);

			// Example: moving forward while sliding right gives x 1 and y above 0, a positive
			// product, so the bot turns left; reversing while sliding right turns right.
			if ((tempVec.x * Mathf.Sign(tempVec.y)) < 0)
			{
				KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 1;
				KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 0;
			}
			else
			{
				KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 0;
				KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 1;
			}
			ScanEnvironment(adjustedId);
			yield return new WaitForFixedUpdate();

			// Moving mostly backwards (forward ratio below -0.5) adds a boost tap after the step.
			if (tempVec.y < -0.5f)
				yield return StartCoroutine(BotTapBoost(adjustedId));
		}

		KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
	}
	/// <summary>
	/// Keeps driving until the surface red channel is 0.1 or below and the safety alpha is 0.5 or
	/// below, resampling both after each step. The heading is the nearest dirt sector, or else
	/// opposite the most cramped sector.
	/// </summary>
	public IEnumerator BotToSafety(int adjustedId)
	{
		int dirChosen;
		dirChosen = 0;

		while (roundNum == BotStates[adjustedId].roundNum && (BotStates[adjustedId].surfaceColour.r > 0.1f || BotStates[adjustedId].safetyColour.a > 0.5f))
		{
			int thisDir = DirToIndex(adjustedId);
			// Boost tap when heat is above 0.7 with a safety alpha above 0.8, and either the
			// heading sector's area is above 200 or heat is above 0.95.
			if (kars[BotStates[adjustedId].myId].heatFactor > 0.7f
				&& BotStates[adjustedId].safetyColour.a > 0.8f
				&& (BotArea[adjustedId, thisDir] > 200 || kars[BotStates[adjustedId].myId].heatFactor > 0.95f))
				yield return StartCoroutine(BotTapBoost(adjustedId));


			int bestI = -1;


			int index = 0; float thisDirt;
			float bestDirt = 10000000;
			index = 0;
			// Picks the sector with the smallest nonzero dirt distance; a zero entry below the
			// best so far ends the scan with no choice and forces the area fallback.
			while (index < 16)
			{
				thisDirt = BotNearestDirt[adjustedId, index];
				if (!(thisDirt >= bestDirt))
				{
					if (thisDirt == 0)
					{
						index = 16;
						bestI = -1;
					}
					else
					{
						bestI = index;
						bestDirt = thisDirt;
					}
				}
				index++;
			}

			if (bestI > -1)
			{
				dirChosen = bestI;
			}
			else
			{
				bestI = -1;

				index = 0;
				bestDirt = 10000000;
				index = 0;
				// Fallback: find the smallest BotArea sector and head the opposite way. Example:
				// smallest at 3 gives dirChosen 11.
				while (index < 16)
				{
					thisDirt = BotArea[adjustedId, index];
					if (!(thisDirt >= bestDirt))
					{
						bestI = index;
						bestDirt = thisDirt;
					}
					index++;
				}
				if (bestI > -1)
				{
					dirChosen = (bestI + 8) % 16;
				}
			}

			// Already facing the chosen sector: straighten and boost.
			if (thisDir == dirChosen || thisDir == (dirChosen + 16) % 16)
			{
				KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 0;
				KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 0;
				yield return StartCoroutine(BotTapBoost(adjustedId));
			}
			else if (!IsBetween(dirChosen, thisDir, (thisDir + 8) % 16))
			{
				// A dirChosen outside the wrapped half-circle from thisDir to thisDir+8 turns
				// left, and one inside turns right. Example: thisDir 4 covers 4 to 11, so
				// dirChosen 6 turns right and 14 turns left.
				KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 1;
				KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 0;
			}
			else
			{
				KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 0;
				KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 1;
			}
			KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 1;
			KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
			KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
			KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;

			ScanEnvironment(adjustedId);
			yield return new WaitForFixedUpdate();

			BotStates[adjustedId].safetyColour = getSafetyColour(kars[BotStates[adjustedId].myId].transform.position);
			BotStates[adjustedId].surfaceColour = getBoundaryColour(kars[BotStates[adjustedId].myId].transform.position);
		}
		KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
	}
	/// <summary>
	/// Membership on a 16-step ring. With first &lt; last it tests first &lt;= v &lt; last; with
	/// first &gt; last it tests v &gt; first or v &lt;= last; with equal bounds only v == first
	/// passes. Example: first 12, last 4 accepts 13 and 4 but not 12.
	/// </summary>
	public bool IsBetween(int v, int first, int last)
	{
		if (first == last)
		{
			return (v == first);
		}
		else if (first < last)
		{
			if (v >= first && v < last)
				return true;
		}
		else if (first > last)
		{
			if (v <= last || v > first)
				return true;
		}
		return false;
	}
	public int DirToIndex(int adjustedId)
	{
		// Yaw in [0, 360) is scaled to 16 sectors of 22.5 degrees and floored, and +16 then % 16
		// keeps it in 0..15. Example: 100 degrees gives 4.44, so sector 4; 359 gives 15.
		return (Mathf.FloorToInt(kars[BotStates[adjustedId].myId].transform.rotation.eulerAngles.y * 16 / 360) + 16) % 16;
	}
	public Vector3 ColourToVec(Color colour)
	{
		// Maps red and green from 0..1 to -1..1, with green negated into x, red into y and z set
		// to 0, then into the current level's local space. Example: r 1 with g 0.5 gives (0, 1, 0)
		// before the transform.
		return levelTransform[currentLevelIndex].InverseTransformDirection(new Vector3(-((colour.g) - (0.5f)) * 2, ((colour.r) - (0.5f)) * 2, 0));
	}
	/// <summary>
	/// BotSafe180 runs Bot180 with accel off and BotFull180 with accel on; both reset throttle,
	/// brake, boost and grip afterwards.
	/// </summary>
	public IEnumerator BotSafe180(int adjustedId, float dir)
	{
		KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
		yield return StartCoroutine(Bot180(adjustedId, dir));
		KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
	}

	public IEnumerator BotFull180(int adjustedId, float dir)
	{

		KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 1;
		yield return StartCoroutine(Bot180(adjustedId, dir));
		KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
	}
	/// <summary>
	/// Turns left for positive dir, otherwise right, for 24 scanned steps, then adds grip and waits
	/// up to 73 more steps while friction is below 0.8. It then releases accel and both turns and
	/// waits, with no step limit, until friction reaches 0.8.
	/// </summary>
	public IEnumerator Bot180(int adjustedId, float dir)
	{
		if (dir > 0)
		{
			KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 1;
		}
		else
		{
			KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 1;
		}
		yield return StartCoroutine(WaitScannedUpdates(adjustedId, 24));
		KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 1;

		ScanEnvironment(adjustedId);
		yield return new WaitForFixedUpdate();
		int i = 0;
		while (i < 72 && kars[BotStates[adjustedId].myId].friction < 0.8f)
		{
			i++;
			ScanEnvironment(adjustedId);
			yield return new WaitForFixedUpdate();
		}
		KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 0;
		while (kars[BotStates[adjustedId].myId].friction < 0.8f)
		{
			ScanEnvironment(adjustedId);
			yield return new WaitForFixedUpdate();
		}
		KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
	}
	/// <summary>
	/// Accelerates straight for 60 scanned steps. If the kar is slipping (forward velocity under 80
	/// percent of wheelSpeed) or below 95 percent of maxWheelSpeed, it boosts, waits 12 steps and
	/// accelerates 24 more, then does a 180.
	/// </summary>
	public IEnumerator BotForward180(int adjustedId)
	{
		KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 1;
		KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
		yield return StartCoroutine(WaitScannedUpdates(adjustedId, 60));
		if (Vector3.Dot(kars[BotStates[adjustedId].myId].rigidbody.velocity, kars[BotStates[adjustedId].myId].transform.forward) < kars[BotStates[adjustedId].myId].wheelSpeed * 0.8f || kars[BotStates[adjustedId].myId].wheelSpeed < kars[BotStates[adjustedId].myId].maxWheelSpeed * 0.95f)
		{
			// Friction below 0.7 drops throttle during the boost tap; accel returns after 12
			// steps.
			if (kars[BotStates[adjustedId].myId].friction < 0.7f)
				KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
			yield return StartCoroutine(BotTapBoost(adjustedId));

			yield return StartCoroutine(WaitScannedUpdates(adjustedId, 12));
			KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 1;
			yield return StartCoroutine(WaitScannedUpdates(adjustedId, 24));
		}

		// The random value's sign picks the turn side, and exactly 0 turns right.
		yield return StartCoroutine(Bot180(adjustedId, UnityEngine.Random.Range(-1f, 1f)));
		KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
		KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
	}
	/// <summary>
	/// Holds boost charge for one fixed step, releases it for another, and scans on each, so a tap
	/// always takes two fixed steps.
	/// </summary>
	public IEnumerator BotTapBoost(int adjustedId)
	{
		KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 1;
		ScanEnvironment(adjustedId);
		yield return new WaitForFixedUpdate();
		KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
		ScanEnvironment(adjustedId);
		yield return new WaitForFixedUpdate();
	}
	public float RotatedDirt(int adjustedId, float rotationOffset)
	{
		// Sector at an offset from the current heading, wrapped with % 16 and then truncated.
		// Example: heading 15 with offset 2 gives sector 1, and heading 3 with offset 1.5 gives
		// sector 4.
		return BotNearestDirt[adjustedId, (int)((DirToIndex(adjustedId) + rotationOffset) % 16)];
	}
	public float RotatedGrass(int adjustedId, float rotationOffset)
	{
		// Grass counterpart of RotatedDirt, using the same index rule.
		return BotNearestGrass[adjustedId, (int)((DirToIndex(adjustedId) + rotationOffset) % 16)];
	}
	/// <summary>
	/// Returns the area-weighted average of the 16 scan directions in the kar's local space, or a
	/// zero vector when the weights sum to 0 or less.
	/// </summary>
	public Vector3 WeightedFlowDirection(int adjustedId, float forwardBias)
	{
		float divisor = 0; float adderC = 0;

		Vector3 resultantVector = default(Vector3), flowVector = default(Vector3);
		int numIterations = 16;
		for (j = 0; j < numIterations; j++)
		{
			flowVector = kars[BotStates[adjustedId].myId].transform.InverseTransformDirection(botScanDirs[j]) * BotArea[adjustedId, j];
			// The weight maps each direction's local z from -1..1 to 0..1, then blends it with 1
			// by forwardBias. Bias 0 weights every sector 1; bias 1 weights straight ahead 1 and
			// straight behind 0. Example: bias 0.5 gives a rear sector 0.5.
			adderC = kars[BotStates[adjustedId].myId].transform.InverseTransformDirection(botScanDirs[j]).z * 0.5f + 0.5f;
			adderC = forwardBias * adderC + (1 - forwardBias);
			resultantVector += flowVector * adderC;
			divisor += adderC;
		}
		if (divisor > 0)
			return resultantVector * (1 / divisor);
		else
			return new Vector3(0, 0, 0);
	}
}
