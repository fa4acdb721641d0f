/*
 * Resets a round and places the kars around the current level, using the level's spawn mesh as an
 * ordered ring of spawn points. sortSpawnMesh reorders that mesh's vertices by angle around the
 * level, so that evenly spaced vertex indices land at evenly spread positions; initialiseKars
 * relies on this and calls it before placing anyone. respawnAllKars is a coroutine that pauses
 * after a goal and then calls initialiseKars, unless the match has already been decided.
 * initialiseKars resets scores, limits, kar physics, the ball and the flag height, and spreads the
 * active kars over the sorted vertices. spawnPos picks the vertex farthest from every active kar,
 * for a single kar that needs a place.
 */
using UnityEngine;
 using System.Collections;

public partial class CamScript : MonoBehaviour {

    /// <summary>
    /// Widens a running screen-space bounding box with tempScreenPos, which the caller must set
    /// before each call. Because the checks use else-if, a value that raises the max in an axis is
    /// not also tested against the min. For z, only the minimum is tracked.
    /// </summary>
    public virtual void CalculateScreenPositions() {
        if (tempScreenPos.x >= maxScreenPos.x)
            maxScreenPos.x = tempScreenPos.x;
        else if (tempScreenPos.x < minScreenPos.x)
            minScreenPos.x = tempScreenPos.x;

        if (tempScreenPos.y >= maxScreenPos.y)
            maxScreenPos.y = tempScreenPos.y;
        else if (tempScreenPos.y < minScreenPos.y)
            minScreenPos.y = tempScreenPos.y;

        if (tempScreenPos.z < minScreenPos.z)
            minScreenPos.z = tempScreenPos.z;
    }
    /// <summary>
    /// Sorts the current level's spawn vertices in place by their angle around the level origin.
    /// Teams off, level yaw 0: (1,1,0) gives atan2 45 minus 45 = 0, and (-1,0,0) gives -90 minus 45
    /// = -135, which wraps to 225.
    /// </summary>
    public virtual void sortSpawnMesh() {
        // Mesh.vertices hands back an array, so the sort works on that array and is stored back
        // into the mesh at the end.
        Vector3[] linearMesh = levelSpawnMesh[currentLevelIndex].vertices;
        float[] linearAngle = new float[linearMesh.Length];
        for (i = 0; i < linearMesh.Length; i++) {
            // Atan2 takes the vertex x and y, in degrees. Without teams, 45 is subtracted. The
            // level's own Y rotation is also subtracted. Repeat wraps the result into [0, 360), so
            // the order starts at a fixed heading.
            linearAngle[i] = Mathf.Repeat(Mathf.Atan2(linearMesh[i].x, linearMesh[i].y) * 180 / Mathf.PI- (teamEnabled ? 0 : 45) - levelTransform[currentLevelIndex].eulerAngles.y, 360);
        }
        // Insertion sort, with j marking the end of the sorted prefix and k walking the newest
        // element backwards.
        int j = 1;
        int k = 1;
        while (j < linearMesh.Length) {
            // The k != 0 test stops the walk at the front of the array before k - 1 would go out
            // of range.
            if (k != 0 && linearAngle[k] < linearAngle[k - 1]) {
                float dumAngle = linearAngle[k];
                Vector3 dumVec = linearMesh[k];
                linearAngle[k] = linearAngle[k - 1];
                linearAngle[k - 1] = dumAngle;
                linearMesh[k] = linearMesh[k - 1];
                linearMesh[k - 1] = dumVec;
                // After a swap, the same element is compared against its new left neighbour.
                k--;
            } else {
                // Once the element is in place, the next unsorted element is taken, and k restarts
                // from there.
                j++;
                k = j;
            }
        }
        // Without this write-back, the mesh would keep its unsorted order.
        levelSpawnMesh[currentLevelIndex].vertices = linearMesh;
    }

    /// <summary>
    /// A coroutine that runs after a goal: it shows a countdown, waits, restores normal time and
    /// audio, and respawns everyone.
    /// </summary>
    public virtual IEnumerator respawnAllKars() {
        // Set first, so the goal that started this coroutine cannot trigger it again while it
        // runs.
        respawnTriggering = false;
        CamScript.celebratingGoal = true;
        // If either team has reached scoreLimit in a points match, or the match is in overtime,
        // the coroutine stops here. It leaves celebratingGoal set and does not respawn.
        if (victory == (int)VictoryType.Points) {
            if (CamScript.chillScore >= scoreLimit || CamScript.heatScore >= scoreLimit) {
                yield break;
            }
        } else if (overtime) {
            yield break;
        }
        startupCountdown = 3;
        // Two waits run back to back, for 1 and then 2 seconds as WaitForRealSeconds counts them,
        // while startupCountdown shows 3.
        yield return StartCoroutine(WaitForRealSeconds(1));
        yield return StartCoroutine(WaitForRealSeconds(2));
        boomSource.Stop();
        boostSource.Stop();
        celebratingGoal = false;
        // Time.timeScale is set back to 1 here, after the waits.
        Time.timeScale = 1;
        startupCountdown = 3;
        // Kars are only respawned when a match is being played or is paused. The camera is then
        // moved to its fixed start position.
        if (mainMenu == MenuState.Playing || mainMenu == MenuState.Paused) {
            initialiseKars();
            transform.position = new Vector3(0, 600, 500);
        }
    }

	/// <summary>
	/// Prepares a round. When both team scores are zero it is treated as the start of a new match,
	/// so the time limit, the level setup and the starting scores are only set then. Later rounds
	/// keep them.
	/// </summary>
	public virtual void initialiseKars() {
        musicSource.Stop();
        // The intro clip is played at zero volume when music is off, so it still plays but cannot
        // be heard.
        musicSource.PlayOneShot(introFile, musicOn ? 1f * AudioListener.volume : 0);
        if (mutators[(int)MutatorChoice.WeakSpot])
            enableWeakSpot();
        else
            disableWeakSpot();
        if (heatScore == 0 && chillScore == 0)
            timeLimit = (gameMode == (int)GameMode.Gamble) ? (targetValue) : (timeLimits[Mathf.FloorToInt(timeChoice)]);
        // Score and life limits are refreshed every round from their floored menu choices.
        scoreLimit = scoreLimits[Mathf.FloorToInt(scoreChoice)];
        lifeLimit = lifeLimits[Mathf.FloorToInt(lifeChoice)];
        thisLevel.gameObject.SetActive(true);
        if (heatScore == 0 && chillScore == 0)
            setupLevel(currentLevelIndex);

        // This must run before placement: the evenly spaced indices used below only spread the
        // kars around the level if the vertices are in angular order.
        sortSpawnMesh();

        roundOver = false;
        overtime = false;
        flagBonusAwarded = false;
        // roundNum counts calls, so it grows on every respawn as well as on match start.
        roundNum++;
        camShake = 0;
        winnerId = -1;

        if (heatScore == 0 && chillScore == 0) {
            // In Classic mode with lives, both teams start with lifeLimit. Otherwise they start at
            // 0. 3.5 gives a longer first countdown than the 3 used between rounds.
            chillScore = heatScore = (gameMode == (int)GameMode.Classic && victory == (int)VictoryType.Lives) ? lifeLimit : 0;
            startupCountdown = 3.5f;
        }
        int numKars = 0;
        int numChill = 0;
        int numHeat = 0;
        // Counts the kars that take part (showScore) per team and resets per-kar round state. i is
        // a member field here, not a local variable.
        for (i = 0; i < kars.Length; i++) {
            // Gamble keeps each kar's existing score. Classic with lives starts each kar at its
            // own lives, and all other cases start it at 0.
            if (gameMode != (int)GameMode.Gamble)
                kars[i].score = (gameMode == (int)GameMode.Classic && victory == (int)VictoryType.Lives) ? kars[i].lives : 0;
            karScoreStrings[i] = kars[i].score.ToString();
            karLightUp[i] = 0;
            if (kars[i].showScore) {
                ++numKars;
                if (kars[i].teamChill)
                    ++numChill;
                else
                    ++numHeat;
            }
            // The drop projector is tinted blue for chill, orange for heat, or black without
            // teams. The selector colour later reads this tint back.
            if (teamEnabled) {
                if (kars[i].teamChill)
                    ((Projector)kars[i].DropProject.gameObject.GetComponent(typeof(Projector))).material.color =
                        new Color(0, 0.25f, 0.75f, 1);
                else
                    ((Projector)kars[i].DropProject.gameObject.GetComponent(typeof(Projector))).material.color =
                        new Color(0.75f, 0.25f, 0, 1);
            } else
                ((Projector)kars[i].DropProject.gameObject.GetComponent(typeof(Projector))).material.color =
                    Color.black;
        }

        Debug.Log(string.Empty + numKars + " kars spawning...");
        float curSpawnIndex = 0;
        float deltaSpawn = 0;
        int j = 0;
        int k = 0;
        int startSpawnIndex = 0;
        int numToSkip = 0;
        int numSkipped = 0;
		// No kar is moved or reactivated while mainMenu is Gambling.
		if (mainMenu != MenuState.Gambling) { //Skip this during gamble
            // All kars are deactivated first, because the pickers below use activeSelf to tell
            // which kars are already placed.
            for (i = 0; i < kars.Length; i++)
                if (kars[i].gameObject.activeSelf)
                    kars[i].gameObject.SetActive(false);

            if (teamEnabled) {
                // Random start and skip count shuffle the spawn order. Each pick walks forward
                // from j and takes the (numToSkip + 1)th kar that is shown, on the team and not
                // yet active.
                startSpawnIndex = Random.Range(0, kars.Length);
                numToSkip = Random.Range(0, numChill);
                // On split levels, chill fills the first half of the sorted ring and heat the
                // second half.
                if (levelSplitTeams[currentLevelIndex]) {
                    // Chill kars sit at equal gaps inside the first half, not touching its ends.
                    // With 20 vertices and 3 chill: gap 10/4 = 2.5, giving indices 2, 5 and 7.
                    deltaSpawn = levelSpawnMesh[currentLevelIndex].vertices.Length * 0.5f / (numChill + 1);
                    curSpawnIndex = deltaSpawn;
                    j = startSpawnIndex;
                    for (i = 0; i < kars.Length; i++) {
                        // numSkipped starts at -1, so the loop stops on the (numToSkip + 1)th
                        // eligible kar.
                        numSkipped = -1;
                        k = 0;
                        while (numSkipped < numToSkip) {
                            j = (j + 1) % kars.Length;
                            ++k;
                            if (kars[j].showScore && kars[j].teamChill && !kars[j].gameObject.activeSelf)
                                ++numSkipped;
                            // If no eligible kar is left, for example once every chill kar is
                            // placed or numChill is 0, the walk goes past kars.Length squared
                            // steps. It then gives up, and the outer loop ends too.
                            if (k > kars.Length * kars.Length) {
                                break;
                            }
                        }
                        if (k > kars.Length * kars.Length) {
                            break;
                        }
                        if (kars[j].showScore && kars[j].teamChill) {
                            karsActive[j] = 1;
                            kars[j].gameObject.SetActive(true);
                            kars[j].transform.position =
                                levelTransform[currentLevelIndex].TransformPoint(
                                    levelSpawnMesh[currentLevelIndex].vertices[Mathf.FloorToInt(curSpawnIndex)]);
                            Debug.Log(Mathf.FloorToInt(curSpawnIndex).ToString());
                            // Clamped so the index never passes the last vertex.
                            curSpawnIndex = Mathf.Min(curSpawnIndex + deltaSpawn, levelSpawnMesh[currentLevelIndex].vertices.Length - 1);
                            kars[j].rigidbody.velocity = Vector3.zero;
                            kars[j].rigidbody.angularVelocity = Vector3.zero;
                            kars[j].boostPower = 100;
                            if (kars[j].boostFlashInst != null) {
                                kars[j].boostFlashInst.intensity = 0;
                                kars[j].boostFlashInst.renderer.enabled = false;
                            }
                            kars[j].wheelSpeed = 0;
                            kars[j].engineSpeed = 0;
                            kars[j].spinSpeed = 0;
                            kars[j].lastAggressor = null;
                            kars[j].timeForAggressorCredit = 0;
                            // Each kar faces the level's centre axis at its own height, with its
                            // motion and round state cleared.
                            kars[j].transform.LookAt(new Vector3(0, kars[j].transform.position.y, 0));
                            kars[j].heatFactor = -0.5f;
                            kars[j].nearestTri = -1;
                            kars[j].wheelHeat = 0;
                            kars[j].justHadTheFlag = false;
                        }
                    }
                    startSpawnIndex = Random.Range(0, kars.Length);
                    numToSkip = Random.Range(0, numHeat);
                    deltaSpawn = levelSpawnMesh[currentLevelIndex].vertices.Length * 0.5f / (numHeat + 1);
                    // Heat starts one gap past the midpoint. With 20 vertices and 2 heat: gap 10/3
                    // ≈ 3.33, giving indices 13 and 16.
                    curSpawnIndex = levelSpawnMesh[currentLevelIndex].vertices.Length * 0.5f + deltaSpawn;
                    j = startSpawnIndex;
                    for (i = 0; i < kars.Length; i++) {
                        numSkipped = -1;
                        k = 0;
                        while (numSkipped < numToSkip) {
                            j = (j + 1) % kars.Length;
                            ++k;
                            if (kars[j].showScore && !kars[j].teamChill && !kars[j].gameObject.activeSelf)
                                ++numSkipped;
                            if (k > kars.Length * kars.Length) {
                                break;
                            }
                        }
                        if (k > kars.Length * kars.Length) {
                            break;
                        }
                        if (kars[j].showScore && !kars[j].teamChill) {
                            karsActive[j] = 1;
                            kars[j].gameObject.SetActive(true);
                            kars[j].transform.position =
                                levelTransform[currentLevelIndex].TransformPoint(
                                    levelSpawnMesh[currentLevelIndex].vertices[Mathf.FloorToInt(curSpawnIndex)]);
                            Debug.Log(Mathf.FloorToInt(curSpawnIndex).ToString());
                            curSpawnIndex = Mathf.Min(curSpawnIndex + deltaSpawn, levelSpawnMesh[currentLevelIndex].vertices.Length - 1);
                            kars[j].rigidbody.velocity = Vector3.zero;
                            kars[j].rigidbody.angularVelocity = Vector3.zero;
                            kars[j].boostPower = 100;
                            if (kars[j].boostFlashInst != null) {
                                kars[j].boostFlashInst.intensity = 0;
                                kars[j].boostFlashInst.renderer.enabled = false;
                            }
                            kars[j].wheelSpeed = 0;
                            kars[j].engineSpeed = 0;
                            kars[j].spinSpeed = 0;
                            kars[j].lastAggressor = null;
                            kars[j].timeForAggressorCredit = 0;
                            kars[j].transform.LookAt(new Vector3(0, kars[j].transform.position.y, 0));
                            kars[j].heatFactor = -0.5f;
                            kars[j].nearestTri = -1;
                            kars[j].wheelHeat = 0;
                            kars[j].justHadTheFlag = false;
                        }
                    }
                } else {
                    // Without a split, the ring is divided into numKars equal gaps. Chill take the
                    // first consecutive slots, and heat carry on from where chill stopped, because
                    // curSpawnIndex is not reset between the two passes. With 12 vertices and 2
                    // per team: chill get 0 and 3, heat get 6 and 9.
                    deltaSpawn = (levelSpawnMesh[currentLevelIndex].vertices.Length + 0f) / (numKars);
                    curSpawnIndex = 0;
                    startSpawnIndex = Random.Range(0, kars.Length);
                    numToSkip = Random.Range(0, numChill);
                    j = startSpawnIndex;
                    for (i = 0; i < kars.Length; i++) {
                        numSkipped = -1;
                        k = 0;
                        while (numSkipped < numToSkip) {
                            j = (j + 1) % kars.Length;
                            ++k;
                            if (kars[j].showScore && kars[j].teamChill && !kars[j].gameObject.activeSelf)
                                ++numSkipped;
                            if (k > kars.Length * kars.Length) {
                                break;
                            }
                        }
                        if (k > kars.Length * kars.Length) {
                            break;
                        }
                        if (kars[j].showScore && kars[j].teamChill) {
                            karsActive[j] = 1;
                            kars[j].gameObject.SetActive(true);
                            kars[j].transform.position =
                                levelTransform[currentLevelIndex].TransformPoint(
                                    levelSpawnMesh[currentLevelIndex].vertices[Mathf.FloorToInt(curSpawnIndex)]);
                            Debug.Log(Mathf.FloorToInt(curSpawnIndex).ToString());
                            curSpawnIndex = Mathf.Min(curSpawnIndex + deltaSpawn, levelSpawnMesh[currentLevelIndex].vertices.Length - 1);
                            kars[j].rigidbody.velocity = Vector3.zero;
                            kars[j].rigidbody.angularVelocity = Vector3.zero;
                            kars[j].boostPower = 100;
                            if (kars[j].boostFlashInst != null) {
                                kars[j].boostFlashInst.intensity = 0;
                                kars[j].boostFlashInst.renderer.enabled = false;
                            }
                            kars[j].wheelSpeed = 0;
                            kars[j].engineSpeed = 0;
                            kars[j].spinSpeed = 0;
                            kars[j].lastAggressor = null;
                            kars[j].timeForAggressorCredit = 0;
                            kars[j].transform.LookAt(new Vector3(0, kars[j].transform.position.y, 0));
                            kars[j].heatFactor = -0.5f;
                            kars[j].nearestTri = -1;
                            kars[j].wheelHeat = 0;
                            kars[j].justHadTheFlag = false;
                        }
                    }
                    startSpawnIndex = Random.Range(0, kars.Length);
                    numToSkip = Random.Range(0, numHeat);
                    j = startSpawnIndex;
                    for (i = 0; i < kars.Length; i++) {
                        numSkipped = -1;
                        k = 0;
                        while (numSkipped < numToSkip) {
                            j = (j + 1) % kars.Length;
                            ++k;
                            if (kars[j].showScore && !kars[j].teamChill && !kars[j].gameObject.activeSelf)
                                ++numSkipped;
                            if (k > kars.Length * kars.Length) {
                                break;
                            }
                        }
                        if (k > kars.Length * kars.Length) {
                            break;
                        }
                        if (kars[j].showScore && !kars[j].teamChill) {
                            karsActive[j] = 1;
                            kars[j].gameObject.SetActive(true);
                            kars[j].transform.position =
                                levelTransform[currentLevelIndex].TransformPoint(
                                    levelSpawnMesh[currentLevelIndex].vertices[Mathf.FloorToInt(curSpawnIndex)]);
                            Debug.Log(Mathf.FloorToInt(curSpawnIndex).ToString());
                            curSpawnIndex = Mathf.Min(curSpawnIndex + deltaSpawn, levelSpawnMesh[currentLevelIndex].vertices.Length - 1);
                            kars[j].rigidbody.velocity = Vector3.zero;
                            kars[j].rigidbody.angularVelocity = Vector3.zero;
                            kars[j].boostPower = 100;
                            if (kars[j].boostFlashInst != null) {
                                kars[j].boostFlashInst.intensity = 0;
                                kars[j].boostFlashInst.renderer.enabled = false;
                            }
                            kars[j].wheelSpeed = 0;
                            kars[j].engineSpeed = 0;
                            kars[j].spinSpeed = 0;
                            kars[j].lastAggressor = null;
                            kars[j].timeForAggressorCredit = 0;
                            kars[j].transform.LookAt(new Vector3(0, kars[j].transform.position.y, 0));
                            kars[j].heatFactor = -0.5f;
                            kars[j].nearestTri = -1;
                            kars[j].wheelHeat = 0;
                            kars[j].justHadTheFlag = false;
                        }
                    }
                }
            } else {
                // On a cycling level, numKars gaps spread the kars round the whole loop. Otherwise
                // numKars - 1 gaps are used, so the first and last kars sit at both ends. With 10
                // vertices and 3 kars: gap 5 gives 0, 5, and then 10 clamped to 9.
                deltaSpawn = (levelSpawnMesh[currentLevelIndex].vertices.Length + 0f) /
                             (numKars - (levelSpawnCycle[currentLevelIndex] ? 0 : 1));
                curSpawnIndex = 0;
                startSpawnIndex = Random.Range(0, kars.Length);
                numToSkip = Random.Range(0, numKars);
                j = startSpawnIndex;
                for (i = 0; i < kars.Length; i++) {
                    numSkipped = -1;
                    k = 0;
                    while (numSkipped < numToSkip) {
                        j = (j + 1) % kars.Length;
                        ++k;
                        if (kars[j].showScore && !kars[j].gameObject.activeSelf)
                            ++numSkipped;
                        if (k > kars.Length * kars.Length) {
                            break;
                        }
                    }
                    if (k > kars.Length * kars.Length) {
                        break;
                    }
                    if (kars[j].showScore) {
                        karsActive[j] = 1;
                        kars[j].gameObject.SetActive(true);
                        kars[j].transform.position =
                            levelTransform[currentLevelIndex].TransformPoint(
                                levelSpawnMesh[currentLevelIndex].vertices[Mathf.FloorToInt(curSpawnIndex)]);
                        Debug.Log(Mathf.FloorToInt(curSpawnIndex).ToString());
                        curSpawnIndex = Mathf.Min(curSpawnIndex + deltaSpawn,
                            levelSpawnMesh[currentLevelIndex].vertices.Length - 1);
                        kars[j].rigidbody.velocity = Vector3.zero;
                        kars[j].rigidbody.angularVelocity = Vector3.zero;
                        kars[j].boostPower = 100;
                        if (kars[j].boostFlashInst != null) {
                            kars[j].boostFlashInst.intensity = 0;
                            kars[j].boostFlashInst.renderer.enabled = false;
                        }
                        kars[j].wheelSpeed = 0;
                        kars[j].engineSpeed = 0;
                        kars[j].spinSpeed = 0;
                        kars[j].lastAggressor = null;
                        kars[j].timeForAggressorCredit = 0;
                        kars[j].transform.LookAt(new Vector3(0, kars[j].transform.position.y, 0));
                        kars[j].heatFactor = -0.5f;
                        kars[j].nearestTri = -1;
                        kars[j].wheelHeat = 0;
                        kars[j].justHadTheFlag = false;
                    } else
                        kars[j].gameObject.SetActive(false);
                }
            }
        }

        // && binds tighter than ||. The ball is reset in CTF mode when the CTF mutator is off, or
        // when BattleBall is on in any mode other than Showdown, Gamble or CTF.
        if (!mutators[(int)MutatorChoice.CTF] && gameMode == (int)GameMode.CTF || (mutators[(int)MutatorChoice.BattleBall] && gameMode != (int)GameMode.Showdown && gameMode != (int)GameMode.Gamble && gameMode != (int)GameMode.CTF)) { 
			ballActive = 1;
			ballInstance.gameObject.SetActive(true);
            // The ball is dropped from above the centre with no motion. Its heat values are
            // cleared in both the shader and the script.
            ballInstance.transform.position = new Vector3(0, 100, 0);
            ballInstance.rigidbody.velocity = new Vector3(0, 0, 0);
            ballInstance.rigidbody.angularVelocity = Vector3.zero;
            if (ballInstance.selectorInst != null)
                ballInstance.selectorInst.renderer.enabled = false;
            ballInstance.renderer.material.SetFloat("_HeatFactor", 0);
            ballInstance.renderer.material.SetFloat("_OverHeatFactor", 0);
            ballInstance.heatFactor = 0;
            ballInstance.untouched = true;
        }
        // Resets selection and selector colour for every participating kar. With teams, the
        // projector tint set above is doubled.
        foreach (KarScript singleKar in kars) {
            if (!singleKar.showScore)
                continue;
            singleKar.selected = false;
            if (!teamEnabled) {
                singleKar.selectorInst.renderer.material.SetColor("_Colour1",
                    colours[singleKar.colourChoice]);
            } else {
                singleKar.selectorInst.renderer.material.SetColor("_Colour1",
                    ((Projector)singleKar.DropProject.gameObject.GetComponent(typeof(Projector)))
                        .material.GetColor("_Color") * 2);
            }
            if (mutators[(int)MutatorChoice.WeakSpot])
                singleKar.renderer.material.SetTexture("_GlowMap", textureGlow);
        }
        System.GC.Collect();
        // The flag reference point starts at the level's flag height above the origin. If a
        // downward ray within 500 units hits layer 12, it is lowered by the hit distance, onto
        // that surface.
        zeroFlagVec = new Vector3(0, levelFlagY[currentLevelIndex], 0);
        RaycastHit testHit = new RaycastHit();
        if (Physics.Raycast(zeroFlagVec, -Vector3.up, out testHit, 500, 1 << 12))
            zeroFlagVec.y -= testHit.distance;
    }

    /// <summary>
    /// Returns, for one kar, the world position of the spawn vertex whose nearest active kar is
    /// farthest away, with that distance in w. Ties keep the lower index.
    /// </summary>
    public virtual Vector4 spawnPos(int spawnKarIndex) {
        //Find firthestSpawnIndex
        int n;
        n = 0;
        int furthestSpawnIndex = 0;
        float maxDistToSpawn = 0;
        float nearestKarDist = 0;
        for (n = 0; n < levelSpawnMesh[currentLevelIndex].vertices.Length; n++) {
            nearestKarDist = float.MaxValue;
            tempVec = levelTransform[currentLevelIndex].TransformPoint(levelSpawnMesh[currentLevelIndex].vertices[n]);
            // On split-team levels, chill may only use vertices with world x > 0 and heat only
            // those with x <= 0.
            if (teamEnabled && levelSplitTeams[currentLevelIndex] && (kars[spawnKarIndex].teamChill && tempVec.x <= 0 || (!kars[spawnKarIndex].teamChill && tempVec.x > 0)))
                continue;

            foreach (KarScript xKar in kars) {
                //How close is xKar to this vert?
                temp = Vector3.Distance(xKar.transform.position, tempVec);
                // Only kars whose karsActive entry, indexed by inputId, is positive count. The
                // spawning kar counts too if it is active.
                if (temp < nearestKarDist && karsActive[(int)xKar.inputId] > 0) //We been actively checking?
                    nearestKarDist = temp;
            }
            // When no kar is active, nearestKarDist stays float.MaxValue, so the first allowed
            // vertex wins with w = MaxValue. When every vertex is skipped, vertex 0 is returned
            // with w = 0.
            if (nearestKarDist > maxDistToSpawn) {
                //New winner
                maxDistToSpawn = nearestKarDist;
                furthestSpawnIndex = n;
            }
        }
        Vector3 dumVec = levelTransform[currentLevelIndex].TransformPoint(levelSpawnMesh[currentLevelIndex].vertices[furthestSpawnIndex]);
        return new Vector4(dumVec.x, dumVec.y, dumVec.z, maxDistToSpawn);
    }
}
