/*
 * Bot driving manoeuvres for CamScript, each written as a Boo generator class whose enumerator is
 * a hand-driven state machine that a Unity coroutine steps once per yield. Every manoeuvre steers
 * a bot by writing 0 or 1 into its row of KarInput.botInputs, indexed by adjustedId, while reading
 * the kar's physics through CamScript.kars at BotStates[adjustedId].myId. Between steps they call
 * ScanEnvironment to refresh the 16-sector BotArea, BotNearestGrass and BotNearestDirt tables they
 * then read. Each step either waits one WaitForFixedUpdate or waits on a nested Coroutine started
 * with StartCoroutine_Auto, which Unity resumes only when that inner coroutine finishes. Several
 * loops stop when the round number stored for the bot no longer matches CamScript.roundNum, and
 * several hand off to BotTapBoost, BotToSafety, BotSafe180, Bot180 or WaitScannedUpdates before
 * resuming.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class CamScript : MonoBehaviour
{
    /// <summary>
    /// Holds the arguments for one evade run. GetEnumerator builds a fresh EvadeEnumerator on each
    /// call, so each enumeration starts over at state 0 with its own counters.
    /// </summary>
    [Serializable]
    internal sealed class EvadeGenerator : Boo.Lang.GenericGenerator<YieldInstruction>
    {
        /// <summary>
        /// Row of KarInput.botInputs and index into BotStates, BotArea and BotNearestGrass. The kar
        /// itself is found through BotStates[adjustedId].myId, a separate index.
        /// </summary>
        internal int adjustedId;

        /// <summary>
        /// Index into CamScript.kars and karsActive for the kar being evaded, used directly without
        /// going through BotStates.
        /// </summary>
        internal int threatId;

        internal CamScript self;

        /// <summary>
        /// Only stores the arguments; nothing is read from the game until the enumerator first
        /// runs.
        /// </summary>
        public EvadeGenerator(int adjustedId, int threatId, CamScript self_)
        {
            this.adjustedId = adjustedId;
            this.threatId = threatId;
            self = self_;
        }

        public override IEnumerator<YieldInstruction> GetEnumerator()
        {
            return new EvadeEnumerator(adjustedId, threatId, self);
        }

        /// <summary>
        /// State machine: 0 picks an escape; 2, 4 and 6 end the run after a boost; 3 and 5 chain a
        /// boost after a 40-update turn; 7 resumes the watch loop. State 1, set by YieldDefault, or
        /// any other unlisted state makes MoveNext return false.
        /// </summary>
        [Serializable]
        internal sealed class EvadeEnumerator : Boo.Lang.GenericGeneratorEnumerator<YieldInstruction>, IEnumerator
        {
            /// <summary>
            /// Fixed updates left in the watch loop. It is set to 60 on entry, so the bot holds its
            /// last turn input for at most 60 scanned fixed updates.
            /// </summary>
            internal int updatesLeft;

            internal bool noEscapeRoute;

            internal int dirIndex;

            internal float facingDot;

            internal Vector3 awayVec;

            internal Vector3 localAwayVec;

            internal int adjustedId;

            internal int threatId;

            internal CamScript self;

            public EvadeEnumerator(int adjustedId, int threatId, CamScript self_)
            {
                this.adjustedId = adjustedId;
                this.threatId = threatId;
                self = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 0:
                        // Throttle, brake, boost charge and grip are released before any choice,
                        // so the escape uses only turning and boost taps. The turn inputs are set
                        // further down.
                        KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
                        KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
                        KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
                        KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
                        updatesLeft = 60;
                        noEscapeRoute = false;
                        // DirToIndex gives the sector the bot currently faces, used as the base
                        // for the +2 and +14 offsets.
                        dirIndex = self.DirToIndex(adjustedId);
                        // Cosine between the kar's forward axis and the unit direction from the
                        // threat to the kar: 1 means driving straight away, and -1 means facing
                        // the threat.
                        facingDot = Vector3.Dot(CamScript.kars[self.BotStates[adjustedId].myId].rigidbody.transform.forward, (CamScript.kars[self.BotStates[adjustedId].myId].rigidbody.transform.position - CamScript.kars[threatId].rigidbody.position).normalized);
                        // The forward escape options are tried only when facingDot is above -0.2,
                        // that is, when the kar is not pointed back toward the threat. Otherwise
                        // control drops straight to the sideways fallback.
                        if (!(facingDot <= -0.2f))
                        {
                            // Sector offsets are taken mod 16 over the scanned table: +2 is two
                            // sectors one way, and +14 is two sectors the other way (16 - 2). The
                            // area and grass tests ahead both use the current sector.
                            if (self.BotArea[adjustedId, dirIndex] > 160f && self.BotNearestGrass[adjustedId, dirIndex] > 50f)
                            {
                                // Straight ahead is open, so tap boost and wait for it. Resuming
                                // in state 2 hits the default case, so the run ends once the boost
                                // coroutine finishes and skips the watch loop.
                                return Yield(2, self.StartCoroutine_Auto(self.BotTapBoost(adjustedId)));
                            }
                            // The turn options need more grass clearance (90) than the straight
                            // option (50), while the area limit stays at 160.
                            if (self.BotArea[adjustedId, (dirIndex + 2) % 16] > 160f && self.BotNearestGrass[adjustedId, (dirIndex + 2) % 16] > 90f)
                            {
                                KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 1f;
                                KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 0;
                                // Hold the right turn for 40 scanned updates. State 3 then taps
                                // boost, and state 4 ends the run when that boost finishes.
                                return Yield(3, self.StartCoroutine_Auto(self.WaitScannedUpdates(adjustedId, 40)));
                            }
                            if (self.BotArea[adjustedId, (dirIndex + 14) % 16] > 160f && self.BotNearestGrass[adjustedId, (dirIndex + 14) % 16] > 90f)
                            {
                                KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 1f;
                                KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 0;
                                // Mirror of the right-turn option; states 5 and 6 play the same
                                // role as 3 and 4.
                                return Yield(5, self.StartCoroutine_Auto(self.WaitScannedUpdates(adjustedId, 40)));
                            }
                            // Reached only when none of the three sectors qualifies; control then
                            // falls into the sideways fallback.
                            noEscapeRoute = true;
                        }
                        // Sideways fallback. It uses the x of the away vector in the kar's own
                        // frame.
                        awayVec = CamScript.kars[self.BotStates[adjustedId].myId].rigidbody.transform.position - CamScript.kars[threatId].rigidbody.position;
                        // InverseTransformDirection removes the kar's rotation, so x is positive
                        // when the threat-to-kar direction points along the kar's local right
                        // axis.
                        localAwayVec = CamScript.kars[self.BotStates[adjustedId].myId].transform.InverseTransformDirection(awayVec);
                        // The sign of x picks which flanking sector must be open. If that sector
                        // fails either test (area under 160 or grass under 90), x is negated so
                        // the opposite turn is used. Example: x = 3 with sector +14 at area 120
                        // gives x = -3.
                        if (localAwayVec.x > 0)
                        {
                            if (self.BotArea[adjustedId, (dirIndex + 14) % 16] < 160f || !(self.BotNearestGrass[adjustedId, (dirIndex + 14) % 16] >= 90f))
                            {
                                localAwayVec.x = -localAwayVec.x;
                            }
                        }
                        else if (self.BotArea[adjustedId, (dirIndex + 2) % 16] < 160f || !(self.BotNearestGrass[adjustedId, (dirIndex + 2) % 16] >= 90f))
                        {
                            localAwayVec.x = -localAwayVec.x;
                        }
                        // A positive x after the check steers left; otherwise the bot steers
                        // right, and an x of exactly 0 also counts as right.
                        if (localAwayVec.x > 0)
                        {
                            KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 1f;
                            KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 0;
                        }
                        else
                        {
                            KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 0;
                            KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 1f;
                        }
                        // Enter the watch loop with this turn held.
                        break;
                    case 3:
                        // After the 40-update right turn, tap boost; state 4 ends the run when the
                        // boost finishes.
                        return Yield(4, self.StartCoroutine_Auto(self.BotTapBoost(adjustedId)));
                    case 5:
                        return Yield(6, self.StartCoroutine_Auto(self.BotTapBoost(adjustedId)));
                    case 7:
                        // Returning from one WaitForFixedUpdate in the watch loop.
                        break;
                    default:
                        return false;
                }
                // The loop runs while the threat's karsActive entry is positive and updates
                // remain, and it does not change the held turn input. Example: with the threat
                // active throughout, it yields 60 times before ending.
                if (CamScript.karsActive[threatId] > 0 && updatesLeft > 0)
                {
                    updatesLeft--;
                    self.ScanEnvironment(adjustedId);
                    return Yield(7, new WaitForFixedUpdate());
                }
                // YieldDefault(1) parks the state at 1, so any later MoveNext returns false. No
                // inputs are cleared on exit, so the last turn input stays set.
                YieldDefault(1);
                return false;
            }
        }
    }

    /// <summary>
    /// Wraps a single BotStopDodge run: the enumerator starts it, waits for that coroutine, then
    /// ends. SecondStopDodgeGenerator and ThirdStopDodgeGenerator have the same body.
    /// </summary>
    [Serializable]
    internal sealed class FirstStopDodgeGenerator : Boo.Lang.GenericGenerator<Coroutine>
    {
        internal int adjustedId;

        internal CamScript self;

        public FirstStopDodgeGenerator(int adjustedId, CamScript self_)
        {
            this.adjustedId = adjustedId;
            self = self_;
        }

        public override IEnumerator<Coroutine> GetEnumerator()
        {
            return new FirstStopDodgeEnumerator(adjustedId, self);
        }

        [Serializable]
        internal sealed class FirstStopDodgeEnumerator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, IEnumerator
        {
            internal int adjustedId;

            internal CamScript self;

            public FirstStopDodgeEnumerator(int adjustedId, CamScript self_)
            {
                this.adjustedId = adjustedId;
                self = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 0:
                        // State 0 starts BotStopDodge through StartCoroutine_Auto and yields the
                        // Coroutine, so Unity resumes here in state 2 only after it completes.
                        return Yield(2, self.StartCoroutine_Auto(self.BotStopDodge(adjustedId)));
                    case 2:
                        // Ends the run without writing any inputs, so whatever inputs are set at
                        // this point stay as they are.
                        YieldDefault(1);
                        return false;
                    default:
                        return false;
                }
            }
        }
    }

    /// <summary>
    /// Same two-step wrapper around BotStopDodge as FirstStopDodgeGenerator, with its own
    /// enumerator type.
    /// </summary>
    [Serializable]
    internal sealed class SecondStopDodgeGenerator : Boo.Lang.GenericGenerator<Coroutine>
    {
        internal int adjustedId;

        internal CamScript self;

        public SecondStopDodgeGenerator(int adjustedId, CamScript self_)
        {
            this.adjustedId = adjustedId;
            self = self_;
        }

        public override IEnumerator<Coroutine> GetEnumerator()
        {
            return new SecondStopDodgeEnumerator(adjustedId, self);
        }

        [Serializable]
        internal sealed class SecondStopDodgeEnumerator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, IEnumerator
        {
            internal int adjustedId;

            internal CamScript self;

            public SecondStopDodgeEnumerator(int adjustedId, CamScript self_)
            {
                this.adjustedId = adjustedId;
                self = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 0:
                        // Start BotStopDodge and wait on its Coroutine; state 2 then finishes.
                        return Yield(2, self.StartCoroutine_Auto(self.BotStopDodge(adjustedId)));
                    case 2:
                        YieldDefault(1);
                        return false;
                    default:
                        return false;
                }
            }
        }
    }

    /// <summary>
    /// Same two-step wrapper around BotStopDodge as the first and second variants.
    /// </summary>
    [Serializable]
    internal sealed class ThirdStopDodgeGenerator : Boo.Lang.GenericGenerator<Coroutine>
    {
        internal int adjustedId;

        internal CamScript self;

        public ThirdStopDodgeGenerator(int adjustedId, CamScript self_)
        {
            this.adjustedId = adjustedId;
            self = self_;
        }

        public override IEnumerator<Coroutine> GetEnumerator()
        {
            return new ThirdStopDodgeEnumerator(adjustedId, self);
        }

        [Serializable]
        internal sealed class ThirdStopDodgeEnumerator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, IEnumerator
        {
            internal int adjustedId;

            internal CamScript self;

            public ThirdStopDodgeEnumerator(int adjustedId, CamScript self_)
            {
                this.adjustedId = adjustedId;
                self = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 0:
                        // Start BotStopDodge and wait on its Coroutine; state 2 then finishes.
                        return Yield(2, self.StartCoroutine_Auto(self.BotStopDodge(adjustedId)));
                    case 2:
                        YieldDefault(1);
                        return false;
                    default:
                        return false;
                }
            }
        }
    }

    /// <summary>
    /// Arguments for a forward turn that runs until BotStates[adjustedId].targetVec comes in front
    /// of the kar; only the sign of dir is used.
    /// </summary>
    [Serializable]
    internal sealed class ForwardTurnGenerator : Boo.Lang.GenericGenerator<YieldInstruction>
    {
        internal int adjustedId;

        /// <summary>
        /// Turn side: any positive value steers right, and zero or any negative value steers left
        /// (see Steer).
        /// </summary>
        internal float dir;

        internal CamScript self;

        public ForwardTurnGenerator(int adjustedId, float dir, CamScript self_)
        {
            this.adjustedId = adjustedId;
            this.dir = dir;
            self = self_;
        }

        public override IEnumerator<YieldInstruction> GetEnumerator()
        {
            return new ForwardTurnEnumerator(adjustedId, dir, self);
        }

        /// <summary>
        /// States: 0 starts; 2 ends after BotToSafety returns; 3 marks done after the 12-update
        /// wait; 4 resumes the loop after a fixed update; 5 finishes after BotSafe180; 1 means
        /// finished.
        /// </summary>
        [Serializable]
        internal sealed class ForwardTurnEnumerator : Boo.Lang.GenericGeneratorEnumerator<YieldInstruction>, IEnumerator
        {
            /// <summary>
            /// Counts the fixed updates waited through NextUpdate; reaching 120 triggers the
            /// BotSafe180 branch.
            /// </summary>
            internal int updates;

            /// <summary>
            /// Set once the target has come in front and the short settle wait is over; it stops
            /// the loop on the next check.
            /// </summary>
            internal bool done;

            internal int adjustedId;

            internal float dir;

            internal CamScript self;

            public ForwardTurnEnumerator(int adjustedId, float dir, CamScript self_)
            {
                this.adjustedId = adjustedId;
                this.dir = dir;
                self = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 0:
                        updates = 0;
                        done = false;
                        // The turn input is applied at once. ACCEL is left as it was here and is
                        // set by the speed band inside the loop.
                        Steer();
                        KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
                        KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
                        KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
                        break;
                    case 3:
                        done = true;
                        return NextUpdate();
                    case 4:
                        break;
                    case 5:
                        return Finish();
                    default:
                        return false;
                }
                // Loop guard: fewer than 120 updates, not done, and the bot's stored round number
                // still equals CamScript.roundNum. Any failure falls through to the checks below.
                if (updates < 120 && !done && self.BotStates[adjustedId].roundNum == CamScript.roundNum)
                {
                    // Heat above 0.2 hands control to BotToSafety. Its coroutine resumes this one
                    // in state 2, which hits default, so the turn ends there without Finish
                    // clearing inputs.
                    if (CamScript.kars[self.BotStates[adjustedId].myId].heatFactor > 0.2f)
                    {
                        return Yield(2, self.StartCoroutine_Auto(self.BotToSafety(adjustedId)));
                    }
                    // Speed band with hysteresis: throttle off above 50% of maxWheelSpeed, on
                    // below 40%, unchanged in between. Example: with a max of 100, a speed of 45
                    // keeps whatever ACCEL held on the last pass.
                    if (CamScript.kars[self.BotStates[adjustedId].myId].wheelSpeed > CamScript.kars[self.BotStates[adjustedId].myId].maxWheelSpeed * 0.5f)
                    {
                        KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
                    }
                    else if (CamScript.kars[self.BotStates[adjustedId].myId].wheelSpeed < CamScript.kars[self.BotStates[adjustedId].myId].maxWheelSpeed * 0.4f)
                    {
                        KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 1f;
                    }
                    // InverseTransformPoint puts the target in the kar's frame; z > 0 means the
                    // target is ahead of the kar.
                    if (CamScript.kars[self.BotStates[adjustedId].myId].transform.InverseTransformPoint(self.BotStates[adjustedId].targetVec).z > 0)
                    {
                        // Target ahead: cut throttle, re-assert the turn and wait 12 scanned
                        // updates. State 3 then sets done and takes one more counted update before
                        // the loop exits.
                        KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
                        Steer();
                        return Yield(3, self.StartCoroutine_Auto(self.WaitScannedUpdates(adjustedId, 12)));
                    }
                    return NextUpdate();
                }
                // When the loop ended at the 120-update cap, BotSafe180 gets the negated yaw rate
                // as its direction, and state 5 runs Finish once it returns. Exits through done or
                // a round change go straight to Finish.
                if (updates >= 120)
                {
                    return Yield(5, self.StartCoroutine_Auto(self.BotSafe180(adjustedId, -CamScript.kars[self.BotStates[adjustedId].myId].rigidbody.angularVelocity.y)));
                }
                return Finish();
            }

            /// <summary>
            /// Writes both turn inputs from the sign of dir, setting one to 1 and the other to 0 so
            /// they are never held together.
            /// </summary>
            private void Steer()
            {
                if (dir > 0)
                {
                    KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 1f;
                    KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 0;
                }
                else
                {
                    KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 0;
                    KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 1f;
                }
            }

            /// <summary>
            /// Counts the update, refreshes the scan tables, then waits one fixed update and
            /// resumes in state 4, which re-enters the loop check.
            /// </summary>
            private bool NextUpdate()
            {
                updates++;
                self.ScanEnvironment(adjustedId);
                return Yield(4, new WaitForFixedUpdate());
            }

            /// <summary>
            /// Releases throttle, brake, boost charge and grip and parks the state at 1; turn
            /// inputs are not cleared here.
            /// </summary>
            private bool Finish()
            {
                KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
                KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
                KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
                KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
                YieldDefault(1);
                return false;
            }
        }
    }

    /// <summary>
    /// Arguments for a braking turn that runs until targetVec comes in front of the kar; dir maps
    /// to the opposite side from ForwardTurnGenerator.
    /// </summary>
    [Serializable]
    internal sealed class ReverseTurnGenerator : Boo.Lang.GenericGenerator<YieldInstruction>
    {
        internal int adjustedId;

        internal float dir;

        internal CamScript self;

        public ReverseTurnGenerator(int adjustedId, float dir, CamScript self_)
        {
            this.adjustedId = adjustedId;
            this.dir = dir;
            self = self_;
        }

        public override IEnumerator<YieldInstruction> GetEnumerator()
        {
            return new ReverseTurnEnumerator(adjustedId, dir, self);
        }

        /// <summary>
        /// Same state layout as ForwardTurnEnumerator: 2 ends after BotToSafety, 3 sets done after
        /// a 24-update wait, 4 resumes the loop, and 5 finishes after BotSafe180.
        /// </summary>
        [Serializable]
        internal sealed class ReverseTurnEnumerator : Boo.Lang.GenericGeneratorEnumerator<YieldInstruction>, IEnumerator
        {
            internal int updates;

            internal bool done;

            internal int adjustedId;

            internal float dir;

            internal CamScript self;

            public ReverseTurnEnumerator(int adjustedId, float dir, CamScript self_)
            {
                this.adjustedId = adjustedId;
                this.dir = dir;
                self = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 0:
                        updates = 0;
                        done = false;
                        // A negative dir steers right here, and zero or a positive dir steers
                        // left, the reverse of Steer in ForwardTurnEnumerator for the same sign.
                        if (dir < 0)
                        {
                            KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 1f;
                            KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 0;
                        }
                        else
                        {
                            KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 0;
                            KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 1f;
                        }
                        KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
                        // The brake is held at 1 with throttle off for the whole turn; unlike the
                        // forward turn, the loop has no speed band.
                        KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 1f;
                        Debug.Log("Reverse to Target!");
                        KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
                        KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
                        break;
                    case 3:
                        done = true;
                        return NextUpdate();
                    case 4:
                        break;
                    case 5:
                        return Finish();
                    default:
                        return false;
                }
                // Same guard as the forward turn: the 120-update cap, the done flag and a matching
                // round number.
                if (updates < 120 && !done && self.BotStates[adjustedId].roundNum == CamScript.roundNum)
                {
                    if (CamScript.kars[self.BotStates[adjustedId].myId].heatFactor > 0.2f)
                    {
                        return Yield(2, self.StartCoroutine_Auto(self.BotToSafety(adjustedId)));
                    }
                    // Once the target is ahead, wait 24 scanned updates without changing inputs,
                    // twice the forward turn's settle time, then stop on the next check.
                    if (CamScript.kars[self.BotStates[adjustedId].myId].transform.InverseTransformPoint(self.BotStates[adjustedId].targetVec).z > 0)
                    {
                        return Yield(3, self.StartCoroutine_Auto(self.WaitScannedUpdates(adjustedId, 24)));
                    }
                    return NextUpdate();
                }
                // Cap reached: run BotSafe180 with the negated yaw rate, then Finish in state 5.
                if (updates >= 120)
                {
                    return Yield(5, self.StartCoroutine_Auto(self.BotSafe180(adjustedId, -CamScript.kars[self.BotStates[adjustedId].myId].rigidbody.angularVelocity.y)));
                }
                return Finish();
            }

            /// <summary>
            /// Counts the update, scans and waits one fixed update, resuming in state 4.
            /// </summary>
            private bool NextUpdate()
            {
                updates++;
                self.ScanEnvironment(adjustedId);
                return Yield(4, new WaitForFixedUpdate());
            }

            /// <summary>
            /// Clears throttle, brake, boost charge and grip, including the brake held since state
            /// 0; turn inputs stay as set.
            /// </summary>
            private bool Finish()
            {
                KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
                KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
                KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
                KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
                YieldDefault(1);
                return false;
            }
        }
    }

    /// <summary>
    /// Waits a given number of fixed updates and runs ScanEnvironment before each one, so the bot's
    /// sector tables stay current while a caller holds its inputs.
    /// </summary>
    [Serializable]
    internal sealed class WaitScannedUpdatesGenerator : Boo.Lang.GenericGenerator<WaitForFixedUpdate>
    {
        internal int adjustedId;

        /// <summary>
        /// Number of fixed updates to wait; zero or a negative value ends the run on the first
        /// MoveNext with no scan and no wait.
        /// </summary>
        internal int numUpdates;

        internal CamScript self;

        public WaitScannedUpdatesGenerator(int adjustedId, int numUpdates, CamScript self_)
        {
            this.adjustedId = adjustedId;
            this.numUpdates = numUpdates;
            self = self_;
        }

        public override IEnumerator<WaitForFixedUpdate> GetEnumerator()
        {
            return new WaitScannedUpdatesEnumerator(adjustedId, numUpdates, self);
        }

        [Serializable]
        internal sealed class WaitScannedUpdatesEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForFixedUpdate>, IEnumerator
        {
            internal int adjustedId;

            internal int numUpdates;

            internal CamScript self;

            public WaitScannedUpdatesEnumerator(int adjustedId, int numUpdates, CamScript self_)
            {
                this.adjustedId = adjustedId;
                this.numUpdates = numUpdates;
                self = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 0:
                        break;
                    case 2:
                        numUpdates--;
                        break;
                    default:
                        return false;
                }
                // Each pass scans and then yields one WaitForFixedUpdate, and state 2 decrements
                // first. Example: numUpdates 2 gives scan, wait, decrement to 1, scan, wait,
                // decrement to 0, end: two scans and two waits.
                if (numUpdates > 0)
                {
                    self.ScanEnvironment(adjustedId);
                    return Yield(2, new WaitForFixedUpdate());
                }
                YieldDefault(1);
                return false;
            }
        }
    }

    /// <summary>
    /// Holds the arguments for the recovery routine, which steers against a slide until the kar's
    /// friction reaches 0.8 or the round changes.
    /// </summary>
    [Serializable]
    internal sealed class RecoverGenerator : Boo.Lang.GenericGenerator<YieldInstruction>
    {
        internal int adjustedId;

        internal CamScript self;

        public RecoverGenerator(int adjustedId, CamScript self_)
        {
            this.adjustedId = adjustedId;
            self = self_;
        }

        public override IEnumerator<YieldInstruction> GetEnumerator()
        {
            return new RecoverEnumerator(adjustedId, self);
        }

        /// <summary>
        /// States: 0 waits 10 updates; 2 releases inputs and waits 20; 3 logs and enters the loop;
        /// 4 checks for a boost after each fixed update; 5 resumes after the boost.
        /// </summary>
        [Serializable]
        internal sealed class RecoverEnumerator : Boo.Lang.GenericGeneratorEnumerator<YieldInstruction>, IEnumerator
        {
            internal int adjustedId;

            internal CamScript self;

            public RecoverEnumerator(int adjustedId, CamScript self_)
            {
                this.adjustedId = adjustedId;
                self = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 0:
                        // First wait 10 scanned updates with inputs untouched.
                        return Yield(2, self.StartCoroutine_Auto(self.WaitScannedUpdates(adjustedId, 10)));
                    case 2:
                        // Release throttle, brake and grip before a further 20-update wait; boost
                        // charge and the turn inputs are left as they are.
                        KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
                        KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
                        KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
                        return Yield(3, self.StartCoroutine_Auto(self.WaitScannedUpdates(adjustedId, 20)));
                    case 3:
                        Debug.Log("Trying to RECOVER");
                        break;
                    case 4:
                        // self.tempVec still holds the values written in the previous loop pass,
                        // one fixed update earlier. A y below -0.5 means the velocity points
                        // mostly backward relative to the kar, so a boost tap is started.
                        if (self.tempVec.y < -0.5f)
                        {
                            return Yield(5, self.StartCoroutine_Auto(self.BotTapBoost(adjustedId)));
                        }
                        break;
                    case 5:
                        break;
                    default:
                        return false;
                }
                // The loop runs while friction is not at least 0.8 and the round is unchanged.
                // Because the test is written with !, a NaN friction also keeps looping.
                if (!(CamScript.kars[self.BotStates[adjustedId].myId].friction >= 0.8f) && self.BotStates[adjustedId].roundNum == CamScript.roundNum)
                {
                    // tempVec lives on the CamScript rather than the enumerator. x is the sign of
                    // the sideways velocity along transform.right; Mathf.Sign returns 1 for 0, so
                    // no sideways motion counts as positive.
                    self.tempVec.x = Mathf.Sign(Vector3.Dot(CamScript.kars[self.BotStates[adjustedId].myId].transform.right, CamScript.kars[self.BotStates[adjustedId].myId].rigidbody.velocity));
                    // y is forward velocity divided by speed, the cosine between heading and
                    // motion once speed is at least 1. Below that speed the divisor stays 1, so y
                    // shrinks toward 0 instead of dividing by a tiny speed. Example: speed 10
                    // straight backward gives y = -1.
                    self.tempVec.y = Vector3.Dot(CamScript.kars[self.BotStates[adjustedId].myId].transform.forward, CamScript.kars[self.BotStates[adjustedId].myId].rigidbody.velocity) / Mathf.Max(CamScript.kars[self.BotStates[adjustedId].myId].rigidbody.velocity.magnitude, 1f);
                    // Steering flips with the sign of y. Example: x = 1 with forward motion gives
                    // a product of 1 and steers left, while x = 1 moving backward gives -1 and
                    // steers right.
                    if (self.tempVec.x * Mathf.Sign(self.tempVec.y) >= 0)
                    {
                        KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 0;
                        KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 1f;
                    }
                    else
                    {
                        KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 1f;
                        KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 0;
                    }
                    // Scan, wait one fixed update, and resume in state 4.
                    self.ScanEnvironment(adjustedId);
                    return Yield(4, new WaitForFixedUpdate());
                }
                // Loop over: clear throttle, brake, boost charge and grip; turn inputs are left
                // set.
                KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
                KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
                KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
                KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
                YieldDefault(1);
                return false;
            }
        }
    }

    /// <summary>
    /// Holds the arguments for a run that drives the bot toward safe ground, picking a heading from
    /// the scan tables each pass and accelerating until the sampled colours report safe footing or
    /// the round changes.
    /// </summary>
    [Serializable]
    internal sealed class ToSafetyGenerator : Boo.Lang.GenericGenerator<YieldInstruction>
    {
        internal int adjustedId;

        internal CamScript self;

        public ToSafetyGenerator(int adjustedId, CamScript self_)
        {
            this.adjustedId = adjustedId;
            self = self_;
        }

        public override IEnumerator<YieldInstruction> GetEnumerator()
        {
            return new ToSafetyEnumerator(adjustedId, self);
        }

        /// <summary>
        /// States: 0 starts; 2 re-chooses a heading after a boost; 3 drives on after a boost taken
        /// while facing the target; 4 refreshes the colour samples after a fixed update and
        /// re-checks; 1 means finished.
        /// </summary>
        [Serializable]
        internal sealed class ToSafetyEnumerator : Boo.Lang.GenericGeneratorEnumerator<YieldInstruction>, IEnumerator
        {
            internal float elapsed;

            /// <summary>
            /// Chosen sector; it keeps its last value (0 at start) when neither search finds a
            /// candidate.
            /// </summary>
            internal int targetDir;

            internal bool hasTarget;

            /// <summary>
            /// Sector the kar faced when the loop last ran. ChooseHeading also reads it after a
            /// boost, so it may date from before that boost.
            /// </summary>
            internal int currentDir;

            internal int bestDir;

            internal int dirIndex;

            internal float bestValue;

            internal float value;

            internal int adjustedId;

            internal CamScript self;

            public ToSafetyEnumerator(int adjustedId, CamScript self_)
            {
                this.adjustedId = adjustedId;
                self = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 0:
                        elapsed = 0f;
                        targetDir = 0;
                        hasTarget = false;
                        break;
                    case 2:
                        return ChooseHeading();
                    case 3:
                        return DriveOn();
                    case 4:
                        // Refresh the safety and boundary colours at the kar's position, because
                        // the loop check right after depends on them. On the first pass, state 0
                        // skips this and uses whatever BotStates already holds.
                        self.BotStates[adjustedId].safetyColour = self.getSafetyColour(CamScript.kars[self.BotStates[adjustedId].myId].transform.position);
                        self.BotStates[adjustedId].surfaceColour = self.getBoundaryColour(CamScript.kars[self.BotStates[adjustedId].myId].transform.position);
                        break;
                    default:
                        return false;
                }
                // Exit when the round changed, or when surfaceColour.r is not above 0.1 and
                // safetyColour.a is not above 0.5. Example: r 0.05 with a 0.3 ends the run, while
                // r 0.05 with a 0.6 keeps driving.
                if (CamScript.roundNum != self.BotStates[adjustedId].roundNum || !(self.BotStates[adjustedId].surfaceColour.r > 0.1f) && !(self.BotStates[adjustedId].safetyColour.a > 0.5f))
                {
                    KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
                    KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
                    KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
                    KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
                    YieldDefault(1);
                    return false;
                }
                // Current facing sector, shared by the boost test and ChooseHeading.
                currentDir = self.DirToIndex(adjustedId);
                // Tap boost only when heat is over 0.7 and safetyColour.a is over 0.8, and either
                // the current sector's area exceeds 200 or heat is over 0.95; afterwards state 2
                // chooses a heading.
                if (CamScript.kars[self.BotStates[adjustedId].myId].heatFactor > 0.7f && self.BotStates[adjustedId].safetyColour.a > 0.8f && (self.BotArea[adjustedId, currentDir] > 200f || CamScript.kars[self.BotStates[adjustedId].myId].heatFactor > 0.95f))
                {
                    return Yield(2, self.StartCoroutine_Auto(self.BotTapBoost(adjustedId)));
                }
                return ChooseHeading();
            }

            /// <summary>
            /// Picks targetDir as the sector with the smallest BotNearestDirt, or else the sector
            /// opposite the smallest BotArea, then steers toward it and drives on.
            /// </summary>
            private bool ChooseHeading()
            {
                bestDir = -1;
                dirIndex = 0;
                bestValue = 10000000f;
                // A zero that beats the best so far aborts the search by setting dirIndex to 16
                // and dropping bestDir, which forces the area fallback. Example: values 30, 0 pick
                // sector 0 at 30, then the 0 in sector 1 discards it.
                for (dirIndex = 0; dirIndex < 16; dirIndex++)
                {
                    value = self.BotNearestDirt[adjustedId, dirIndex];
                    if (value < bestValue)
                    {
                        if (value == 0f)
                        {
                            dirIndex = 16;
                            bestDir = -1;
                        }
                        else
                        {
                            bestDir = dirIndex;
                            bestValue = value;
                        }
                    }
                }
                // bestDir also stays -1 when no sector's value is under 10000000.
                if (bestDir > -1)
                {
                    hasTarget = true;
                    targetDir = bestDir;
                }
                else
                {
                    bestDir = -1;
                    dirIndex = 0;
                    bestValue = 10000000f;
                    for (dirIndex = 0; dirIndex < 16; dirIndex++)
                    {
                        value = self.BotArea[adjustedId, dirIndex];
                        if (value < bestValue)
                        {
                            bestDir = dirIndex;
                            bestValue = value;
                        }
                    }
                    if (bestDir > -1)
                    {
                        hasTarget = true;
                        // Head opposite the smallest-area sector: +8 of 16 sectors is half a turn.
                        // Example: the smallest area in sector 3 gives targetDir 11.
                        targetDir = (bestDir + 8) % 16;
                    }
                }
                // Already facing the target: straighten, tap boost, and on return state 3 drives
                // on without re-steering.
                if (currentDir == targetDir || currentDir == (targetDir + 16) % 16)
                {
                    KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 0;
                    KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 0;
                    return Yield(3, self.StartCoroutine_Auto(self.BotTapBoost(adjustedId)));
                }
                // A target within the half-circle from currentDir to currentDir + 8, as tested by
                // IsBetween, turns right; any other target turns left.
                if (self.IsBetween(targetDir, currentDir, (currentDir + 8) % 16))
                {
                    KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 0;
                    KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 1f;
                }
                else
                {
                    KarInput.botInputs[adjustedId, (int)Inputs.TURNLEFT] = 1f;
                    KarInput.botInputs[adjustedId, (int)Inputs.TURNRIGHT] = 0;
                }
                return DriveOn();
            }

            /// <summary>
            /// Full throttle with brake, boost charge and grip released, then scan and wait one
            /// fixed update; state 4 then refreshes the colours.
            /// </summary>
            private bool DriveOn()
            {
                KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 1f;
                KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
                KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
                KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
                self.ScanEnvironment(adjustedId);
                return Yield(4, new WaitForFixedUpdate());
            }
        }
    }

    /// <summary>
    /// Half-turn with the throttle released: Bot180 runs with ACCEL at 0, and afterwards every
    /// drive input except the turns is cleared.
    /// </summary>
    [Serializable]
    internal sealed class CoastTurnGenerator : Boo.Lang.GenericGenerator<Coroutine>
    {
        internal int adjustedId;

        internal float dir;

        internal CamScript self;

        public CoastTurnGenerator(int adjustedId, float dir, CamScript self_)
        {
            this.adjustedId = adjustedId;
            this.dir = dir;
            self = self_;
        }

        public override IEnumerator<Coroutine> GetEnumerator()
        {
            return new CoastTurnEnumerator(adjustedId, dir, self);
        }

        [Serializable]
        internal sealed class CoastTurnEnumerator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, IEnumerator
        {
            internal int adjustedId;

            internal float dir;

            internal CamScript self;

            public CoastTurnEnumerator(int adjustedId, float dir, CamScript self_)
            {
                this.adjustedId = adjustedId;
                this.dir = dir;
                self = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 0:
                        KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
                        // ACCEL is set once before Bot180 starts; anything Bot180 writes while it
                        // runs replaces it.
                        return Yield(2, self.StartCoroutine_Auto(self.Bot180(adjustedId, dir)));
                    case 2:
                        // Cleanup after Bot180 returns; the turn inputs are not touched.
                        KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
                        KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
                        KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
                        KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
                        YieldDefault(1);
                        return false;
                    default:
                        return false;
                }
            }
        }
    }

    /// <summary>
    /// Same as CoastTurnGenerator, except that ACCEL is set to 1 before Bot180 starts.
    /// </summary>
    [Serializable]
    internal sealed class ThrottleTurnGenerator : Boo.Lang.GenericGenerator<Coroutine>
    {
        internal int adjustedId;

        internal float dir;

        internal CamScript self;

        public ThrottleTurnGenerator(int adjustedId, float dir, CamScript self_)
        {
            this.adjustedId = adjustedId;
            this.dir = dir;
            self = self_;
        }

        public override IEnumerator<Coroutine> GetEnumerator()
        {
            return new ThrottleTurnEnumerator(adjustedId, dir, self);
        }

        [Serializable]
        internal sealed class ThrottleTurnEnumerator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, IEnumerator
        {
            internal int adjustedId;

            internal float dir;

            internal CamScript self;

            public ThrottleTurnEnumerator(int adjustedId, float dir, CamScript self_)
            {
                this.adjustedId = adjustedId;
                this.dir = dir;
                self = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 0:
                        KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 1f;
                        // Start Bot180 under throttle and wait for it; state 2 clears the inputs
                        // and ends.
                        return Yield(2, self.StartCoroutine_Auto(self.Bot180(adjustedId, dir)));
                    case 2:
                        KarInput.botInputs[adjustedId, (int)Inputs.ACCEL] = 0;
                        KarInput.botInputs[adjustedId, (int)Inputs.BRAKE] = 0;
                        KarInput.botInputs[adjustedId, (int)Inputs.BOOSTCHARGE] = 0;
                        KarInput.botInputs[adjustedId, (int)Inputs.GRIP] = 0;
                        YieldDefault(1);
                        return false;
                    default:
                        return false;
                }
            }
        }
    }

    [Serializable]
    internal sealed partial class HeadingTurnGenerator : Boo.Lang.GenericGenerator<YieldInstruction>
    {
        /// <summary>
        /// Row of KarInput.botInputs and index into BotStates for the bot, as in the other
        /// generators.
        /// </summary>
        internal int adjustedId;

        /// <summary>
        /// Turn direction argument, passed on unchanged to HeadingTurnEnumerator.
        /// </summary>
        internal float dir;

        internal CamScript self;

        public HeadingTurnGenerator(int adjustedId, float dir, CamScript self_)
        {
            this.adjustedId = adjustedId;
            this.dir = dir;
            self = self_;
        }

        /// <summary>
        /// Each call builds a new HeadingTurnEnumerator from the stored arguments, so separate
        /// enumerations do not share state.
        /// </summary>
        public override IEnumerator<YieldInstruction> GetEnumerator()
        {
            return new HeadingTurnEnumerator(adjustedId, dir, self);
        }

        [Serializable]
        internal sealed partial class HeadingTurnEnumerator : Boo.Lang.GenericGeneratorEnumerator<YieldInstruction>, IEnumerator
        {
            internal int counter;

            internal int adjustedId;

            internal float dir;

            internal CamScript self;

            /// <summary>
            /// Stores the arguments; counter starts at 0 as a field default.
            /// </summary>
            public HeadingTurnEnumerator(int adjustedId, float dir, CamScript self_)
            {
                this.adjustedId = adjustedId;
                this.dir = dir;
                self = self_;
            }
        }
    }
}
