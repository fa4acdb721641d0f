/*
 * Runs one bot's decision loop as a coroutine that writes steering, throttle, brake, grip and
 * boost-charge values into KarInput.botInputs once per physics step. Each pass first picks or
 * rechecks a target code in BotStates (a rival kar index, or a negative special code for the flag,
 * the ball or a goal) and predicts where that target will be. It then either drives straight at it
 * when LOS is set, or follows a waypoint from NavTri pathfinding. It hands control to helper
 * coroutines such as BotTapBoost, BotToSafety, BotRecovery, BotDodgeThreat and WaitScannedUpdates,
 * and waits for each to finish before going on. State lives in BotStates, BotThreatDir, BotArea,
 * BotNearestGrass and in CamScript fields that are shared by every bot coroutine, such as i,
 * tempVec, tempVec2, genericVec2 and targDist.
 */
using UnityEngine;
using System.Collections;

public partial class CamScript : MonoBehaviour
{
    /// <summary>
    /// Never returns on its own: the loop runs until the coroutine is stopped, and every pass ends
    /// by waiting for the next fixed update.
    /// </summary>
    public IEnumerator BotBrain(int id)
    {
        // Bot slots start at kar id 12, so kar 12 uses BotStates[0] and row 0 of
        // KarInput.botInputs, kar 13 uses slot 1, and so on.
        int bot = id - 12;
        BotStates[bot].myId = id;
        BotStates[bot].targetId = -1;
        // Yields once after seeding myId and targetId, before the first pass reads any shared game
        // state.
        yield return null;

        // Only one branch of this chain runs per pass. The order is: a new round, then the
        // countdown, then the short release window, then normal play.
        while (true)
        {
            if (roundNum != BotStates[bot].roundNum)
            {
                // Clears all 11 input slots so nothing held from the last round carries over. i is
                // a shared class field, not a local, and the strategy roll below reuses it.
                for (i = 0; i < 11; i++) KarInput.botInputs[bot, i] = 0;
                BotStates[bot].targetId = -1;
                BotStates[bot].roundNum = roundNum;
                // -1 marks the countdown boost point as not yet rolled, so the countdown branch
                // rolls it once per round.
                BotStates[bot].targetBoostCharge = -1f;
                // Difficulty sets both the live and the base courage and smarts. A difficulty
                // value outside these three cases leaves the previous values in place.
                switch (BotStates[bot].botDifficulty)
                {
                    case (int)AIDifficulty.EASY:
                        BotStates[bot].courage = BotStates[bot].baseCourage = 0.2f;
                        BotStates[bot].smarts = BotStates[bot].baseSmarts = 0.5f;
                        break;
                    case (int)AIDifficulty.MEDIUM:
                        BotStates[bot].courage = BotStates[bot].baseCourage = 1f;
                        BotStates[bot].smarts = BotStates[bot].baseSmarts = 0.7f;
                        break;
                    case (int)AIDifficulty.HARD:
                        BotStates[bot].courage = BotStates[bot].baseCourage = 4f;
                        BotStates[bot].smarts = BotStates[bot].baseSmarts = 1f;
                        break;
                }
            }
            else if (startupCountdown > 0)
            {
                ScanEnvironment(bot);
                // The roll is max(0, r² − 0.05) with r in [0, courage·0.2]. For HARD (courage 4),
                // r ≤ 0.8, so the point falls in [0, 0.59]. For EASY and MEDIUM, r² never passes
                // 0.05, so the point is 0 and the bot never charges, because the countdown is
                // above 0 here. Any courage above about 1.12 can give a point above 0.
                if (BotStates[bot].targetBoostCharge < 0)
                    BotStates[bot].targetBoostCharge = Mathf.Max(0f, Mathf.Pow(Random.Range(0f, BotStates[bot].courage * 0.2f), 2f) - 0.05f);
                else if (startupCountdown < BotStates[bot].targetBoostCharge)
                    KarInput.botInputs[bot, (int)Inputs.BOOSTCHARGE] = 1f;
            }
            else if (startupCountdown > -0.1f)
            {
                // In the last tenth below zero the charge is let go, which releases whatever the
                // countdown branch held.
                KarInput.botInputs[bot, (int)Inputs.BOOSTCHARGE] = 0;
            }
            else if (kars[id].showScore && (mainMenu == MenuState.Playing || mainMenu == MenuState.Paused))
            {
                // Courage drifts back towards a sane range
                if (BotStates[bot].courage < 0.5f)
                    BotStates[bot].courage = Mathf.Min(BotStates[bot].courage + 0.0005f, 0.5f);
                else if (BotStates[bot].courage > 2f)
                    BotStates[bot].courage = Mathf.Max(BotStates[bot].courage - 0.0003f, 2f);

                // Choose or validate a special target
                if (BotStates[bot].targetId < 0)
                {
                    // side is shared by the ball cases below. It is +1 for a kar whose teamChill
                    // is false and −1 for a chill kar, so "ahead toward the other end" becomes a
                    // simple x·side comparison.
                    float side;
                    // Negative target codes: -1 means choose again, -2 the flag, -3 the ball, -4
                    // and -6 a goal position, and -5 is kept as it is. A code chosen here is
                    // rechecked by its own case on the next pass.
                    switch (BotStates[bot].targetId)
                    {
                        // With the flag mutator on (outside Showdown and Gamble), the bot chases
                        // the flag when nobody holds it or when a kar of another colour or team
                        // holds it. It heads to a goal when it holds the flag itself in CTF mode.
                        // When a teammate holds it, the bot picks a rival.
                        case -1:
                            if (mutators[(int)MutatorChoice.CTF] && gameMode != (int)GameMode.Showdown && gameMode != (int)GameMode.Gamble)
                            {
                                if (captureFlagInstance.followTarget < 0
                                    || (!teamEnabled && kars[captureFlagInstance.followTarget].colourChoice != kars[id].colourChoice
                                        || teamEnabled && kars[captureFlagInstance.followTarget].teamChill != kars[id].teamChill))
                                    BotStates[bot].targetId = -2;
                                else if (captureFlagInstance.followTarget == id)
                                {
                                    // Holding the flag outside CTF mode leaves the code at -1, so
                                    // the same check runs again next pass.
                                    if (gameMode == (int)GameMode.CTF) BotStates[bot].targetId = -4;
                                    else BotStates[bot].targetId = -1;
                                }
                                else PickTarget(bot);
                            }
                            else if (gameMode == (int)GameMode.CTF)
                                BotStates[bot].targetId = -3;
                            else if (gameMode == (int)GameMode.Gamble)
                            {
                                // In Gamble the bot targets the kar at targetIndices[gambleTarget]
                                // unless that kar is itself. If gambleTarget is negative the code
                                // stays -1.
                                if (gambleTarget >= 0 && targetIndices[gambleTarget] != id)
                                    BotStates[bot].targetId = targetIndices[gambleTarget];
                            }
                            else PickTarget(bot);
                            break;
                        case -2:
                            // Any one of these makes the flag chase end: the mutator or mode no
                            // longer applies, the bot now holds the flag, a teammate or
                            // same-colour kar holds it, or the holder stands where the safety
                            // colour alpha is above 0.99.
                            if (!mutators[(int)MutatorChoice.CTF] || gameMode == (int)GameMode.Showdown || gameMode == (int)GameMode.Gamble)
                                BotStates[bot].targetId = -1;
                            else if (captureFlagInstance.followTarget == id)
                                BotStates[bot].targetId = -1;
                            else if (captureFlagInstance.followTarget >= 0
                                && (teamEnabled && kars[captureFlagInstance.followTarget].teamChill == kars[id].teamChill
                                    || !teamEnabled && kars[captureFlagInstance.followTarget].colourChoice == kars[id].colourChoice))
                                BotStates[bot].targetId = -1;
                            else if (captureFlagInstance.followTarget >= 0
                                && getSafetyColour(kars[captureFlagInstance.followTarget].transform.position).a > 0.99f)
                                BotStates[bot].targetId = -1;
                            break;
                        case -3:
                            // The ball chase only applies in CTF mode without the flag mutator. A
                            // ball whose y is not above 0 ends it; the negated test also treats
                            // NaN that way.
                            if (mutators[(int)MutatorChoice.CTF] || gameMode != (int)GameMode.CTF)
                                BotStates[bot].targetId = -1;
                            else if (!(ballInstance.transform.position.y > 0))
                                BotStates[bot].targetId = -1;
                            else
                            {
                                // Switches from the ball to code -6 once both the ball and the bot
                                // are on the side where x·side ≥ 0 and the bot is at least as far
                                // along as the ball. Example: a heat kar (side 1) at x=35 with the
                                // ball at x=20 switches, but at x=15 it keeps chasing the ball.
                                side = !kars[id].teamChill ? 1f : -1f;
                                if (ballInstance.transform.position.x * side >= 0
                                    && kars[id].rigidbody.transform.position.x * side >= ballInstance.transform.position.x * side)
                                    BotStates[bot].targetId = -6;
                            }
                            break;
                        // Code -4 holds only while the bot itself is the flag holder in CTF mode
                        // with the mutator on.
                        case -4:
                            if (!mutators[(int)MutatorChoice.CTF] || gameMode != (int)GameMode.CTF || captureFlagInstance.followTarget != id)
                                BotStates[bot].targetId = -1;
                            break;
                        // -5 is left unchanged here, and the position switch below gives it
                        // zoneSafe false.
                        case -5:
                            break;
                        case -6:
                            if (mutators[(int)MutatorChoice.CTF] || gameMode != (int)GameMode.CTF)
                                BotStates[bot].targetId = -1;
                            else if (!(ballInstance.transform.position.y > 0))
                                BotStates[bot].targetId = -1;
                            else
                            {
                                // The reverse of the -3 test: once the ball crosses back past x=0
                                // or gets ahead of the bot, the bot returns to choosing.
                                side = !kars[id].teamChill ? 1f : -1f;
                                if (ballInstance.transform.position.x * side < 0
                                    || kars[id].rigidbody.transform.position.x * side < ballInstance.transform.position.x * side)
                                    BotStates[bot].targetId = -1;
                            }
                            break;
                        // Any code below -6 is reset to -1.
                        default:
                            BotStates[bot].targetId = -1;
                            break;
                    }
                }

                // Validate a rival target
                if (BotStates[bot].targetId >= 0)
                {
                    // A rival is dropped when it stands where the safety colour alpha is above
                    // 0.99, or when its karsActive value is under 0.9.
                    if (getSafetyColour(kars[BotStates[bot].targetId].transform.position).a > 0.99f
                        || karsActive[BotStates[bot].targetId] < 0.9f)
                        BotStates[bot].targetId = -1;
                    else if (mutators[(int)MutatorChoice.CTF] && gameMode != (int)GameMode.Gamble && gameMode != (int)GameMode.Showdown)
                    {
                        // With the flag mutator on, chasing a rival is kept only while a teammate
                        // or same-colour kar holds the flag. With no holder, an enemy holder, or
                        // the bot holding the flag in CTF mode, it goes back to -1, so the -1 case
                        // can pick the flag or a goal next pass.
                        if (captureFlagInstance.followTarget < 0
                            || (!teamEnabled && kars[captureFlagInstance.followTarget].colourChoice != kars[id].colourChoice
                                || teamEnabled && kars[captureFlagInstance.followTarget].teamChill != kars[id].teamChill))
                            BotStates[bot].targetId = -1;
                        else if (captureFlagInstance.followTarget == id && gameMode == (int)GameMode.CTF)
                            BotStates[bot].targetId = -1;
                    }
                    else if (mutators[(int)MutatorChoice.BattleBall] && gameMode == (int)GameMode.Classic && !teamEnabled && kars[BotStates[bot].targetId].selected)
                        PickTarget(bot);
                }

                // Work out where the target is
                Vector2 flatPos = new Vector2(kars[id].transform.position.x, kars[id].transform.position.z);
                // myTri is the nav triangle under the kar's x/z position. A negative value means
                // none was found, and then zoneSafe is set false further down.
                BotStates[bot].myTri = NavTri.FindTri(flatPos);
                // ignoreGrass and ignorePressure are set on NavTri itself, not per bot, so every
                // bot coroutine resets them here. They are set again from this bot's own flags
                // before each path call.
                NavTri.ignoreGrass = false;
                NavTri.ignorePressure = false;
                // Each target case sets targetVec, zoneSafe and LOS. zoneSafe chooses between
                // driving at the target and the wandering branch further down.
                if (BotStates[bot].myTri >= 0)
                {
                    switch (BotStates[bot].targetId)
                    {
                        case -1:
                            BotStates[bot].zoneSafe = false;
                            break;
                        case -2:
                            BotStates[bot].targetVec = captureFlagInstance.transform.position;
                            // Leads a moving flag holder by velocity × clamp(distance − 30, 0,
                            // 120) × 0.005 × smarts. Example: at 80 units with smarts 1, the lead
                            // is 0.25 s of the holder's velocity. Within 30 units there is no
                            // lead, and the lead caps at 0.6 s from 150 units out.
                            if (captureFlagInstance.followTarget >= 0)
                                BotStates[bot].targetVec = BotStates[bot].targetVec
                                    + kars[captureFlagInstance.followTarget].rigidbody.velocity
                                    * (Mathf.Clamp((kars[captureFlagInstance.followTarget].transform.position - kars[id].transform.position).magnitude - 30f, 0f, 120f) * 0.005f)
                                    * BotStates[bot].smarts;
                            BotStates[bot].zoneSafe = true;
                            BotStates[bot].LOS = NavTri.allTris[BotStates[bot].myTri].HasLOS(flatPos, new Vector2(BotStates[bot].targetVec.x, BotStates[bot].targetVec.z));
                            break;
                        case -3:
                            BotStates[bot].targetVec = ballInstance.transform.position;
                            // The ball uses the same lead formula with a 0.0045 factor, so its
                            // lead caps at 0.54 s × smarts.
                            BotStates[bot].targetVec = BotStates[bot].targetVec
                                + ballInstance.rigidbody.velocity
                                * (Mathf.Clamp((ballInstance.transform.position - kars[id].transform.position).magnitude - 30f, 0f, 120f) * 0.0045f)
                                * BotStates[bot].smarts;
                            BotStates[bot].zoneSafe = true;
                            BotStates[bot].LOS = NavTri.allTris[BotStates[bot].myTri].HasLOS(flatPos, new Vector2(BotStates[bot].targetVec.x, BotStates[bot].targetVec.z));
                            break;
                        case -4:
                            // A chill kar drives to chillGoalPos and a heat kar to heatGoalPos.
                            // LOS is forced true with no triangle check, so it always heads
                            // straight there.
                            if (kars[id].teamChill) BotStates[bot].targetVec = chillGoalPos;
                            else BotStates[bot].targetVec = heatGoalPos;
                            BotStates[bot].zoneSafe = true;
                            BotStates[bot].LOS = true;
                            break;
                        case -5:
                            BotStates[bot].zoneSafe = false;
                            break;
                        case -6:
                            // -6 takes the opposite goal to -4 for the same team.
                            if (!kars[id].teamChill) BotStates[bot].targetVec = chillGoalPos;
                            else BotStates[bot].targetVec = heatGoalPos;
                            BotStates[bot].zoneSafe = true;
                            BotStates[bot].LOS = true;
                            break;
                        default:
                            // A rival is led with the same formula as the flag holder. A negative
                            // code that reaches here (-1 reaches its own case first) falls back to
                            // choosing.
                            if (BotStates[bot].targetId >= 0)
                            {
                                BotStates[bot].targetVec = kars[BotStates[bot].targetId].transform.position;
                                BotStates[bot].targetVec = BotStates[bot].targetVec
                                    + kars[BotStates[bot].targetId].rigidbody.velocity
                                    * (Mathf.Clamp((kars[BotStates[bot].targetId].transform.position - kars[id].transform.position).magnitude - 30f, 0f, 120f) * 0.005f)
                                    * BotStates[bot].smarts;
                                BotStates[bot].zoneSafe = true;
                                BotStates[bot].LOS = NavTri.allTris[BotStates[bot].myTri].HasLOS(flatPos, new Vector2(BotStates[bot].targetVec.x, BotStates[bot].targetVec.z));
                            }
                            else
                            {
                                BotStates[bot].targetId = -1;
                                BotStates[bot].zoneSafe = false;
                            }
                            break;
                    }
                }
                else BotStates[bot].zoneSafe = false;

                // Called again now that the target and triangle for this pass are known.
                ScanEnvironment(bot);

                // The limit falls as smarts rise: with smarts 1 it is 15, with smarts 0.5 it is
                // 22.5. This check comes before the zoneSafe test, so it overrides both driving
                // branches.
                if (kars[id].goingAgainstAWall > 30f - 15f * BotStates[bot].smarts)
                {
                    kars[id].goingAgainstAWall = 0;
                    KarInput.botInputs[bot, (int)Inputs.GRIP] = 0;
                    KarInput.botInputs[bot, (int)Inputs.ACCEL] = 0;
                    KarInput.botInputs[bot, (int)Inputs.TURNLEFT] = 0;
                    KarInput.botInputs[bot, (int)Inputs.TURNRIGHT] = 0;
                    KarInput.botInputs[bot, (int)Inputs.BRAKE] = 1f;
                    Debug.Log("Pressed against a wall!");
                    // Holds the brake for 40 scanned updates, then lets everything go. The counter
                    // was zeroed first so the same wall press does not fire again straight away.
                    yield return StartCoroutine(WaitScannedUpdates(bot, 40));
                    KarInput.botInputs[bot, (int)Inputs.GRIP] = 0;
                    KarInput.botInputs[bot, (int)Inputs.ACCEL] = 0;
                    KarInput.botInputs[bot, (int)Inputs.TURNLEFT] = 0;
                    KarInput.botInputs[bot, (int)Inputs.TURNRIGHT] = 0;
                    KarInput.botInputs[bot, (int)Inputs.BRAKE] = 0;
                }
                else if (BotStates[bot].zoneSafe)
                {
                    // Steering and pedal inputs are rebuilt from zero each pass. BOOSTCHARGE is
                    // not cleared, so a charge started by the strategy roll stays held across
                    // passes until a later line releases it.
                    KarInput.botInputs[bot, (int)Inputs.GRIP] = 0;
                    KarInput.botInputs[bot, (int)Inputs.ACCEL] = 0;
                    KarInput.botInputs[bot, (int)Inputs.TURNLEFT] = 0;
                    KarInput.botInputs[bot, (int)Inputs.TURNRIGHT] = 0;
                    KarInput.botInputs[bot, (int)Inputs.BRAKE] = 0;
                    BotStates[bot].safetyColour = getSafetyColour(kars[BotStates[bot].myId].transform.position);
                    BotStates[bot].surfaceColour = getBoundaryColour(kars[BotStates[bot].myId].transform.position);

                    // A tipped kar with heatFactor above 0.1 and boostPower above 65 taps boost.
                    // Otherwise, a grounded kar with heatFactor above 0.2 on a surface with red ≥
                    // 0.4, or in a safety colour with alpha above 0.95, runs BotToSafety.
                    if (kars[id].isTipped && kars[id].heatFactor > 0.1f && kars[id].boostPower > 65f)
                        yield return StartCoroutine(BotTapBoost(bot));
                    else if ((BotStates[bot].surfaceColour.r >= 0.4f || BotStates[bot].safetyColour.a > 0.95f)
                        && kars[id].heatFactor > 0.2f && kars[id].isGrounded)
                        yield return StartCoroutine(BotToSafety(bot));

                    // Recovery runs when friction is below 0.4 and the nose points less than about
                    // 78° into the velocity. A still kar also qualifies, because the normalized
                    // zero vector gives a dot product of 0.
                    if (kars[BotStates[bot].myId].friction < 0.4f
                        && Vector3.Dot(kars[id].rigidbody.transform.forward, kars[id].rigidbody.velocity.normalized) < 0.2f)
                        yield return StartCoroutine(BotRecovery(bot));

                    // A bot heading to a goal (code -4) dodges at 5 × courage threat, a lower bar
                    // than the 25 × courage used later in this branch.
                    if (BotStates[bot].targetId == -4 && BotThreatDir[bot, assessRotator] > 5f * BotStates[bot].courage)
                        yield return StartCoroutine(BotDodgeThreat(bot, targetIndices[assessRotator]));

                    // Aim: straight at the target or along a path
                    if (BotStates[bot].LOS)
                    {
                        // From here on, targetVec.y no longer holds a height. It holds the
                        // distance to the target, which the trigger and boost checks read.
                        BotStates[bot].lastLOS = true;
                        switch (BotStates[bot].targetId)
                        {
                            case -2:
                            case -6:
                                targDist = (kars[id].transform.position - BotStates[bot].targetVec).magnitude;
                                BotStates[bot].targetVec.y = targDist;
                                break;
                            case -3:
                                // Aims 10 units past the ball on the side away from the goal
                                // matching the bot's own team, then stores the distance to that
                                // point in y.
                                if (kars[BotStates[bot].myId].teamChill)
                                    BotStates[bot].targetVec = BotStates[bot].targetVec + (BotStates[bot].targetVec - chillGoalPos).normalized * 10f;
                                else
                                    BotStates[bot].targetVec = BotStates[bot].targetVec + (BotStates[bot].targetVec - heatGoalPos).normalized * 10f;
                                BotStates[bot].targetVec.y = (kars[id].transform.position - BotStates[bot].targetVec).magnitude;
                                break;
                            // -4 keeps the goal position's own y, so the trigger and tap-boost
                            // checks below compare against that value.
                            case -4:
                                break;
                            default:
                                if (BotStates[bot].targetId >= 0)
                                {
                                    targDist = (kars[id].transform.position - BotStates[bot].targetVec).magnitude;
                                    BotStates[bot].targetVec.y = targDist;
                                }
                                else
                                {
                                    // A 1000 value in y keeps the trigger range from being reached
                                    // this pass.
                                    BotStates[bot].targetId = -1;
                                    BotStates[bot].targetVec = new Vector3(0f, 1000f, 0f);
                                }
                                break;
                        }
                        // Target in the kar's local space: x is to the side and z is forward.
                        tempVec = kars[id].transform.InverseTransformPoint(BotStates[bot].targetVec);
                    }
                    else
                    {
                        flatPos = new Vector2(kars[id].transform.position.x, kars[id].transform.position.z);
                        // A path is rebuilt when sight has just been lost, or when
                        // fixedUpdateCycleNum equals bot × 5. That spreads rebuilds so bot 0
                        // refreshes at cycle 0, bot 1 at 5, and so on.
                        if (BotStates[bot].lastLOS || fixedUpdateCycleNum == bot * 5)
                        {
                            Vector2 flatTarget = new Vector2(BotStates[bot].targetVec.x, BotStates[bot].targetVec.z);
                            NavTri.FindPath(bot, BotStates[bot].myTri, NavTri.FindTri(flatTarget), flatPos, flatTarget);
                            // Grass and pressure are allowed on the path only when FindPath
                            // reports a cost below 70 to reach them. The 16-step refine then runs
                            // with those flags set.
                            BotStates[bot].ignoreGrass = NavTri.costToGrass < 70f;
                            BotStates[bot].ignorePressure = NavTri.costToPressure < 70f;
                            NavTri.ignoreGrass = BotStates[bot].ignoreGrass;
                            NavTri.ignorePressure = BotStates[bot].ignorePressure;
                            NavTri.RefineBinary(bot, BotStates[bot].myTri, flatPos, 16, 4);
                        }
                        NavTri.ignoreGrass = BotStates[bot].ignoreGrass;
                        NavTri.ignorePressure = BotStates[bot].ignorePressure;
                        BotStates[bot].lastLOS = false;
                        // Each pass takes a waypoint from a shorter 4-step refine, under the flags
                        // left over from the last rebuild.
                        genericVec2 = NavTri.RefineBinary(bot, BotStates[bot].myTri, flatPos, 4, 4);
                        BotStates[bot].targetVec = new Vector3(genericVec2.x, 0f, genericVec2.y);
                        // Within 60 units of the waypoint, both flags are set true for this bot
                        // and on NavTri.
                        if ((genericVec2 - flatPos).magnitude < 60f)
                        {
                            BotStates[bot].ignoreGrass = true;
                            BotStates[bot].ignorePressure = true;
                            NavTri.ignoreGrass = BotStates[bot].ignoreGrass;
                            NavTri.ignorePressure = BotStates[bot].ignorePressure;
                        }
                        tempVec = kars[id].transform.InverseTransformPoint(BotStates[bot].targetVec);
                        // Set to 1000 after the local point is taken, so distance-based checks
                        // treat a path waypoint as far away.
                        BotStates[bot].targetVec.y = 1000f;
                    }
                    // x becomes the signed heading error in radians (positive to the right) and z
                    // its absolute value. Example: a target at local (1, 0, 1) gives x = 0.785.
                    tempVec.x = Mathf.Atan2(tempVec.x, tempVec.z);
                    tempVec.z = Mathf.Abs(tempVec.x);

                    // Decide whether to trigger a strategy
                    if (BotStates[bot].targetVec.y > BotStates[bot].triggerRange)
                        BotStates[bot].triggerRange += Time.fixedDeltaTime * 100f;
                    else if (BotStates[bot].LOS)
                    {
                        // Only weights 0 (do nothing) and 1 (charge boost) can be non-zero. Weight
                        // 1 starts at courage and is replaced below.
                        stratWeights[2] = 0;
                        stratWeights[3] = 0;
                        stratWeights[4] = 0;
                        stratWeights[5] = 0;
                        stratWeights[0] = 1f;
                        stratWeights[1] = 1f * BotStates[bot].courage;
                        if (BotStates[bot].targetVec.y > 0)
                        {
                            if (BotStates[bot].targetId >= 0)
                            {
                                // tempVec2 is the unit vector from the rival to this bot. Its dot
                                // with the rival's forward is above 0.7 when the rival faces the
                                // bot. Its dot with the bot's forward is below −0.7 when the bot
                                // faces the rival.
                                tempVec2 = (kars[id].transform.position - kars[BotStates[bot].targetId].transform.position) * (1f / BotStates[bot].targetVec.y);
                                targDist = Vector3.Dot(tempVec2, kars[BotStates[bot].targetId].transform.forward);
                                genericVec2.y = Vector3.Dot(tempVec2, kars[id].transform.forward);
                                if (genericVec2.y < -0.7f)
                                {
                                    if (targDist > 0.7f)
                                    {
                                        // In a head-on meeting the weight scales with the square
                                        // of this kar's mass over the rival's: twice as heavy
                                        // gives 4, half as heavy gives 0.25.
                                        genericVec2.x = kars[id].rigidbody.mass / kars[BotStates[bot].targetId].rigidbody.mass;
                                        genericVec2.x = genericVec2.x * genericVec2.x;
                                    }
                                    else genericVec2.x = 1f;
                                    // Weight = massFactor × (0.2 + |facing|) × max(150·courage −
                                    // distance, 0) × 0.03 × courage, with 50 instead of 150 on
                                    // Intercrossing. Example: courage 1, distance 60, facing 0.5,
                                    // mass factor 1 gives 0.7 × 90 × 0.03 = 1.89, so a charge is
                                    // chosen about 65% of the time against weight 0's 1.
                                    stratWeights[1] = genericVec2.x * (0.2f + Mathf.Abs(targDist))
                                        * Mathf.Max((currentLevelIndex != (int)LevelChoice.Intercrossing ? 150f : 50f) * BotStates[bot].courage - BotStates[bot].targetVec.y, 0f)
                                        * 0.03f * BotStates[bot].courage;
                                }
                                else stratWeights[1] = 0;
                            }
                            else if (BotStates[bot].targetId == -2)
                            {
                                if (captureFlagInstance.followTarget >= 0) stratWeights[1] = 3f * BotStates[bot].courage;
                                else stratWeights[1] = 0;
                            }
                            else if (BotStates[bot].targetId == -3)
                                stratWeights[1] = 3f * BotStates[bot].courage;
                            else
                                stratWeights[1] = 0;
                        }
                        else stratWeights[1] = 0;

                        // Weighted pick: a random value in [0, sum] is walked down the weights,
                        // and i stops at the first weight it does not exceed. Zero weights are
                        // skipped unless the draw is exactly at a boundary.
                        targDist = 0;
                        for (i = 0; i < 6; i++) targDist += stratWeights[i];
                        targDist = Random.Range(0f, targDist);
                        // i is the shared class field, so this loop must finish before any yield.
                        // No other bot coroutine runs in between.
                        for (i = 0; i < 6 && targDist > stratWeights[i]; i++) targDist -= stratWeights[i];
                        switch (i)
                        {
                            case 0:
                                BotStates[bot].triggerRange = 0;
                                break;
                            case 1:
                                BotStates[bot].triggerRange = 0;
                                KarInput.botInputs[bot, (int)Inputs.BOOSTCHARGE] = 1f;
                                break;
                        }
                    }
                    else BotStates[bot].triggerRange += Time.fixedDeltaTime * 100f;

                    // Steering
                    if (tempVec.z < 0.7f)
                    {
                        // Heading within 0.7 rad (about 40°): the count of passes spent facing
                        // away restarts.
                        BotStates[bot].behindCount = 0;
                        if (kars[id].isGrounded && kars[id].friction > 0.6f) KarInput.botInputs[bot, (int)Inputs.ACCEL] = 1f;
                        else KarInput.botInputs[bot, (int)Inputs.ACCEL] = 0;
                        KarInput.botInputs[bot, (int)Inputs.BRAKE] = 0;
                        // Any charge is released as soon as heatFactor is above zero, including
                        // one just set by the roll.
                        if (kars[id].heatFactor > 0 && KarInput.botInputs[bot, (int)Inputs.BOOSTCHARGE] > 0) KarInput.botInputs[bot, (int)Inputs.BOOSTCHARGE] = 0;
                        KarInput.botInputs[bot, (int)Inputs.GRIP] = 0;
                        // Turning is proportional and saturates at 0.2 rad. Example: an error of
                        // 0.1 rad gives 0.5 on TURNRIGHT and 0 on TURNLEFT.
                        KarInput.botInputs[bot, (int)Inputs.TURNLEFT] = Mathf.Clamp(-tempVec.x * 5f, 0f, 1f);
                        KarInput.botInputs[bot, (int)Inputs.TURNRIGHT] = Mathf.Clamp(tempVec.x * 5f, 0f, 1f);
                        // Since this branch already needs an error under 0.7 rad, the second test
                        // comes down to distance under 30. The first allows up to 40 × (wheelHeat
                        // + 1) when nearly aligned. Path waypoints carry 1000 and never qualify.
                        if (Mathf.Abs(tempVec.x) < 0.25f && BotStates[bot].targetVec.y < 40f * (kars[id].wheelHeat + 1f)
                            || Mathf.Abs(tempVec.x) < 1f && BotStates[bot].targetVec.y < 30f)
                        {
                            // A loose flag is boosted toward only when BotArea in the current
                            // direction index is above 140.
                            if (BotStates[bot].targetId == -2 && captureFlagInstance.followTarget < 0)
                            {
                                if (BotArea[bot, DirToIndex(bot)] > 140)
                                    yield return StartCoroutine(BotTapBoost(bot));
                            }
                            else if (BotStates[bot].botDifficulty == (int)AIDifficulty.HARD)
                            {
                                // HARD bots tap only with wheelHeat above 0.7 or within 20 units.
                                // Every other difficulty taps whenever the range test passes.
                                if (kars[id].wheelHeat > 0.7f || BotStates[bot].targetVec.y < 20f)
                                    yield return StartCoroutine(BotTapBoost(bot));
                            }
                            else
                                yield return StartCoroutine(BotTapBoost(bot));
                        }
                    }
                    else
                    {
                        if (kars[id].heatFactor > 0.9f && KarInput.botInputs[bot, (int)Inputs.BOOSTCHARGE] > 0) KarInput.botInputs[bot, (int)Inputs.BOOSTCHARGE] = 0;
                        // behindCount counts passes in a row with the target off to the side or
                        // behind. After 80 it runs BotFull180 toward the target's side and starts
                        // again.
                        BotStates[bot].behindCount = BotStates[bot].behindCount + 1;
                        if (BotStates[bot].behindCount > 80)
                        {
                            yield return StartCoroutine(BotFull180(bot, -tempVec.x));
                            BotStates[bot].behindCount = 0;
                        }
                        if (tempVec.x < 0)
                        {
                            KarInput.botInputs[bot, (int)Inputs.TURNLEFT] = 1f;
                            KarInput.botInputs[bot, (int)Inputs.TURNRIGHT] = 0;
                        }
                        else
                        {
                            KarInput.botInputs[bot, (int)Inputs.TURNLEFT] = 0;
                            KarInput.botInputs[bot, (int)Inputs.TURNRIGHT] = 1f;
                        }
                        // Probes 80 units straight ahead. genericVec2.x scales the allowed speed
                        // and is 1 when the kar is off the nav mesh.
                        tempVec2 = kars[id].transform.position + kars[id].transform.forward * 80f;
                        if (BotStates[bot].myTri >= 0)
                            genericVec2.x = NavTri.allTris[BotStates[bot].myTri].GetLOS(
                                new Vector2(kars[id].transform.position.x, kars[id].transform.position.z),
                                new Vector2(tempVec2.x, tempVec2.z));
                        else genericVec2.x = 1f;

                        float wheelSpeed = kars[BotStates[bot].myId].wheelSpeed;
                        float maxWheelSpeed = kars[BotStates[bot].myId].maxWheelSpeed;
                        // With little clear room ahead (0.25 or less while not reversing, or 0.6
                        // or less below wheel speed 5), the turn is flipped and the brake applied.
                        if (genericVec2.x <= 0.25f && wheelSpeed >= 0 || genericVec2.x <= 0.6f && wheelSpeed < 5f)
                        {
                            KarInput.botInputs[bot, (int)Inputs.TURNLEFT] = 1f - KarInput.botInputs[bot, (int)Inputs.TURNLEFT];
                            KarInput.botInputs[bot, (int)Inputs.TURNRIGHT] = 1f - KarInput.botInputs[bot, (int)Inputs.TURNRIGHT];
                            KarInput.botInputs[bot, (int)Inputs.ACCEL] = 0;
                            KarInput.botInputs[bot, (int)Inputs.BRAKE] = 1f;
                        }
                        else if (wheelSpeed > maxWheelSpeed * genericVec2.x * 1.2f)
                        {
                            // Speed bands use maxWheelSpeed × clearance. Example: max 100 and
                            // clearance 0.5 brakes above 60, coasts above 50 and accelerates below
                            // 40. Between 40 and 50 the pedals keep the zeros set at the top of
                            // this branch.
                            KarInput.botInputs[bot, (int)Inputs.ACCEL] = 0;
                            KarInput.botInputs[bot, (int)Inputs.BRAKE] = 1f;
                        }
                        else if (wheelSpeed > maxWheelSpeed * genericVec2.x)
                        {
                            KarInput.botInputs[bot, (int)Inputs.ACCEL] = 0;
                            KarInput.botInputs[bot, (int)Inputs.BRAKE] = 0;
                        }
                        else if (wheelSpeed < maxWheelSpeed * genericVec2.x * 0.8f)
                        {
                            KarInput.botInputs[bot, (int)Inputs.ACCEL] = 1f;
                            KarInput.botInputs[bot, (int)Inputs.BRAKE] = 0;
                        }
                    }

                    // Dodge incoming threats
                    if (BotThreatDir[bot, assessRotator] > 25f * BotStates[bot].courage)
                    {
                        // The threat is scaled by 0.75 + 0.25 × dot(forward, direction from the
                        // threat kar to this bot), giving 0.5 to 1. A threat from directly behind
                        // keeps its full value and one from dead ahead is halved. The scaled value
                        // is stored back in BotThreatDir.
                        BotThreatDir[bot, assessRotator] = BotThreatDir[bot, assessRotator]
                            * (Vector3.Dot(kars[id].rigidbody.transform.forward,
                                (kars[id].rigidbody.transform.position - kars[targetIndices[assessRotator]].rigidbody.transform.position).normalized) * 0.25f + 0.75f);
                        if (BotThreatDir[bot, assessRotator] > 25f * BotStates[bot].courage)
                        {
                            Debug.Log(colourNames[kars[id].colourChoice] + " DODGES!");
                            yield return StartCoroutine(BotDodgeThreat(bot, targetIndices[assessRotator]));
                        }
                    }
                }
                else
                {
                    // Without a usable target the bot drives on at full throttle, lets go of any
                    // charge, and runs the same tipped, safety and recovery checks as above.
                    KarInput.botInputs[bot, (int)Inputs.GRIP] = 0;
                    KarInput.botInputs[bot, (int)Inputs.ACCEL] = 1f;
                    KarInput.botInputs[bot, (int)Inputs.BOOSTCHARGE] = 0;
                    KarInput.botInputs[bot, (int)Inputs.TURNLEFT] = 0;
                    KarInput.botInputs[bot, (int)Inputs.TURNRIGHT] = 0;
                    KarInput.botInputs[bot, (int)Inputs.BRAKE] = 0;
                    BotStates[bot].safetyColour = getSafetyColour(kars[BotStates[bot].myId].transform.position);
                    BotStates[bot].surfaceColour = getBoundaryColour(kars[BotStates[bot].myId].transform.position);

                    if (kars[id].isTipped && kars[id].heatFactor > 0.1f && kars[id].boostPower > 65f)
                        yield return StartCoroutine(BotTapBoost(bot));
                    else if ((BotStates[bot].surfaceColour.r >= 0.4f || BotStates[bot].safetyColour.a > 0.95f)
                        && kars[id].heatFactor > 0.2f && kars[id].isGrounded)
                        yield return StartCoroutine(BotToSafety(bot));

                    if (kars[BotStates[bot].myId].friction < 0.4f
                        && Vector3.Dot(kars[id].rigidbody.transform.forward, kars[id].rigidbody.velocity.normalized) < 0.2f)
                        yield return StartCoroutine(BotRecovery(bot));

                    // Steer away from nearby grass
                    int dirIndex = DirToIndex(bot);
                    // BotNearestGrass has 16 direction slots. The sectors two steps either side of
                    // DirToIndex ((dirIndex + 2) and (dirIndex + 14) mod 16) are read, with 0 or
                    // negative readings ignored and only those under 80 counted.
                    float sideGrass = BotNearestGrass[bot, (dirIndex + 2) % 16];
                    // Grass avoidance is skipped while on a nav triangle whose heat is 1.5 or
                    // more.
                    if (!(BotStates[bot].myTri >= 0 && NavTri.allTris[BotStates[bot].myTri].heat >= 1.5f))
                    {
                        if (sideGrass < 80f && sideGrass > 0)
                        {
                            float otherSideGrass = BotNearestGrass[bot, (dirIndex + 14) % 16];
                            if (otherSideGrass < 80f && otherSideGrass > 0)
                            {
                                float aheadGrass = BotNearestGrass[bot, dirIndex];
                                // Boxed in: both sides under 50 and ahead under 30. The bot brakes
                                // for 60 scanned updates. While braking, the turn goes the
                                // opposite way to the one chosen when only the sides are close.
                                if (sideGrass < 50f && otherSideGrass < 50f && aheadGrass < 30f)
                                {
                                    KarInput.botInputs[bot, (int)Inputs.ACCEL] = 0;
                                    KarInput.botInputs[bot, (int)Inputs.BRAKE] = 1f;
                                    Debug.Log("Cornered from all directions!");
                                    if (sideGrass < otherSideGrass)
                                    {
                                        KarInput.botInputs[bot, (int)Inputs.TURNLEFT] = 0;
                                        KarInput.botInputs[bot, (int)Inputs.TURNRIGHT] = 1f;
                                    }
                                    else
                                    {
                                        KarInput.botInputs[bot, (int)Inputs.TURNLEFT] = 1f;
                                        KarInput.botInputs[bot, (int)Inputs.TURNRIGHT] = 0;
                                    }
                                    yield return StartCoroutine(WaitScannedUpdates(bot, 60));
                                }
                                else if (sideGrass < otherSideGrass)
                                {
                                    KarInput.botInputs[bot, (int)Inputs.TURNLEFT] = 1f;
                                    KarInput.botInputs[bot, (int)Inputs.TURNRIGHT] = 0;
                                }
                                else
                                {
                                    KarInput.botInputs[bot, (int)Inputs.TURNLEFT] = 0;
                                    KarInput.botInputs[bot, (int)Inputs.TURNRIGHT] = 1f;
                                }
                            }
                            else
                            {
                                KarInput.botInputs[bot, (int)Inputs.TURNRIGHT] = 0;
                                KarInput.botInputs[bot, (int)Inputs.TURNLEFT] = 1f;
                            }
                        }
                        else
                        {
                            sideGrass = BotNearestGrass[bot, (dirIndex + 14) % 16];
                            if (sideGrass < 80f && sideGrass > 0)
                            {
                                KarInput.botInputs[bot, (int)Inputs.TURNRIGHT] = 1f;
                                KarInput.botInputs[bot, (int)Inputs.TURNLEFT] = 0;
                            }
                        }
                    }

                    // This branch dodges at 5 × courage with no facing-based scaling.
                    if (BotThreatDir[bot, assessRotator] > 5f * BotStates[bot].courage)
                    {
                        Debug.Log(colourNames[kars[id].colourChoice] + " DODGES!");
                        yield return StartCoroutine(BotDodgeThreat(bot, targetIndices[assessRotator]));
                    }
                }
            }

            // Paces the loop to one pass per physics step. Helper coroutines above add their own
            // waits before control returns here.
            yield return new WaitForFixedUpdate();
        }
    }
}
