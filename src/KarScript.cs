/*
 * Drives one vehicle, player or bot, each moved by a Rigidbody. Awake scales a few tuning values,
 * then clones the wheels, shadow, reflection, boost glow, selector and dust emitter and attaches
 * them to it. Each physics step, FixedUpdate turns input into wheel speed, steering spin, heat and
 * boost. It then pulls the body's horizontal velocity toward the wheel-driven velocity by a
 * friction value from a lookup table. Collision callbacks set the touchingGround and tipped flags,
 * which FixedUpdate reads and clears, so each step sees contacts reported since the last one.
 * explode pushes nearby bodies, routes score changes and deactivates the object; shared match
 * state lives in static CamScript fields indexed by inputId.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Uses the Rigidbody, Renderer, AudioSource and ParticleSystem on its own GameObject through
/// Unity's component shorthand properties.
/// </summary>
[System.Serializable]
public class KarScript : MonoBehaviour
{
	public PhysicMaterial pMatDown;
	/// <summary>
	/// Assigned to the collider during each play step in which the up vector's y is at least 0.5.
	/// </summary>
	public PhysicMaterial pMatUp;
	/// <summary>
	/// Holds a prefab until Awake, which replaces it with a child instance whose Projector gets its
	/// own copy of DropProjectMat.
	/// </summary>
	public Transform DropProject;
	public Material DropProjectMat;
	public Transform wheel;
	/// <summary>
	/// Needs at least four slots; Awake fills them, and indices 2 and 3 get an extra 180 degree yaw
	/// in Update.
	/// </summary>
	public Transform [] wheels;
	public Transform dropShadow;
	/// <summary>
	/// This and the other Instance fields below are created in Awake, parented to the kar, and
	/// repositioned each frame in LateUpdate.
	/// </summary>
	public Transform dropShadowInstance;
	public Transform dropReflection;
	public Transform dropReflectionInstance;
	public Transform dropBoost;
	public Transform dropBoostInstance;
	public BoostScript boostFlash;
	public BoostScript boostFlashInst;
	public SelectFireScript selector;
	public SelectFireScript selectorInst;
	public GameObject explosion;
	public GameObject shockWave;
	/// <summary>
	/// Awake swaps the prefab for an unparented clone kept across scene loads, so OnDestroy
	/// destroys it explicitly.
	/// </summary>
	public ParticleEmitter dustEmitter;
	public Material dustMat;
	public Material iceMat;
	public DelayedDingScript delayedDing;
	public DelayedDingScript delayedDingInst;
	public Material dropMatNormal;
	public Material dropMatChill;
	public Material dropMatHeat;
	public Material dropMatCharged;
	public AudioClip boostSound;
	public AudioClip boomSound;

	/// <summary>
	/// Set when an opposing kar hits this one; explode gives that kar a point in modes that use
	/// aggressor credit.
	/// </summary>
	public KarScript lastAggressor = null;
	/// <summary>
	/// Set to 120 on a hit and reduced by max(friction, 0.25) each grounded step while heatFactor
	/// is at most 0, so at friction 0.25 the credit lasts 480 such steps.
	/// </summary>
	public float timeForAggressorCredit = 0;

	public float [] wheelLengths; 
	/// <summary>
	/// Needs at least four entries, one local position per wheel.
	/// </summary>
	public Vector3 [] localPositions;
	/// <summary>
	/// Needs at least six entries, because GetFriction blends entries 0 to 5.
	/// </summary>
	public float [] frictionLookup;//friction ranges from 0 to 5
	/// <summary>
	/// Default inverse moment for the three-argument ApplyPointVelocity.
	/// </summary>
	public float inverseMoment;
	/// <summary>
	/// Multiplies the inertia tensor once in Awake, so values below 1 make the body easier to spin.
	/// </summary>
	public float spinReduction;
	public float flagScoreRate;

	/// <summary>
	/// Divided by the square root of distance (at least 1) and by the target's mass to give each
	/// pushed body's velocity change.
	/// </summary>
	public float explosionMagnitude;
	/// <summary>
	/// Local z threshold: an opponent contact point with a smaller local z sets off the weak-spot
	/// explosion.
	/// </summary>
	public float weakZ;
	public float wheelScale;
	/// <summary>
	/// Halved in Awake, then subtracted from vertical velocity every play step.
	/// </summary>
	public float gravityForce;
	/// <summary>
	/// Converts slip speed into a table position: at 0.1, a slip of 23 reads position 2.3.
	/// </summary>
	public float inverseFrictionScale;

	/// <summary>
	/// Halved in Awake, along with brakeFactor and gravityForce, so these Inspector values are
	/// twice what play uses.
	/// </summary>
	public float accelerateFactor;
	public float brakeFactor;
	public float maxWheelSpeed;
	public float minWheelSpeed;
	public float wheelDrag;
	public float engineDrop;
	public float wheelDrop;
	/// <summary>
	/// The steering spin limit blends from tightSpinSpeed at wheel speed 0 to maxSpinSpeed at wheel
	/// speed 160 or above.
	/// </summary>
	public float maxSpinSpeed;
	public float tightSpinSpeed;
	public float turnRate;
	public float boostFactor;

	public float engineSpeed;
	public float wheelSpeed;
	/// <summary>
	/// Forward component of the body's horizontal velocity, taken relative to the level's spin
	/// velocity while grounded.
	/// </summary>
	public float targetWheelSpeed;
	public float spinSpeed;
	public float driveInput;
	public float turnInput;
	/// <summary>
	/// Result of GetFriction on the last grounded step; it also gates dust and scales
	/// aggressor-credit decay.
	/// </summary>
	public float friction;
	public float spinFriction;
	public Vector3 localVel;
	public Vector3 worldCenterOfMass;
	/// <summary>
	/// Set by collision callbacks and cleared at the end of each play step.
	/// </summary>
	private bool touchingGround;
	private bool tipped;
	/// <summary>
	/// Public copies taken at the start of a play step, so other scripts can read them after the
	/// private flags are cleared.
	/// </summary>
	public bool isGrounded;
	public bool isTipped;
	/// <summary>
	/// Set on an upright ground contact and not cleared by this class; explode only pushes kars
	/// with it set.
	/// </summary>
	public bool touchedGround;

	public bool showScore;
	public int score;
	public int lives;
	public int roundsWon;

	public int colourChoice=0;
	public int teamColourChoice=0; // 0 (CHILL:BLUE) to  1 (HEAT:RED)
	public int styleChoice=0;
	public int weightChoice;
	/// <summary>
	/// Index into CamScript's per-kar arrays; values of 12 and up also index BotStates at inputId
	/// minus 12.
	/// </summary>
	public PlayerKey inputId = PlayerKey.Keyboard1;

	public bool teamAware = false;
	public bool teamChill = false;
	/// <summary>
	/// Up-vector y from the last play step; collisions damp spin when it was above 0.9.
	/// </summary>
	public float lastUp;
	private float temp=0;
	public Vector3 tempV;
	/// <summary>
	/// Mass captured in Awake; selection adds 0.75 on top, and deselection restores it.
	/// </summary>
	private float baseMass;
	public GameObject myExplosion;
	public bool exploded=false;

	/// <summary>
	/// Ranges 0 to 100; a boost needs and spends 60 and regains 0.25 per non-boosting step, so
	/// going from 40 back to 60 takes 80 steps.
	/// </summary>
	public float boostPower;
	/// <summary>
	/// Overheat level: it rises 0.008 per step in a hot zone or when tipped, otherwise falls 0.016
	/// per step to a floor of -0.5, and reaching 1 explodes the kar; from -0.5 that takes 188
	/// heating steps.
	/// </summary>
	public float heatFactor=0;
	/// <summary>
	/// Boost charge: it grows 0.016 per held step to a cap of 1 (63 steps) and is spent when the
	/// key is released.
	/// </summary>
	public float wheelHeat=0;
	/// <summary>
	/// Equals wheelHeat plus non-negative heatFactor, clamped to 0..1; it tints the wheels and
	/// scales boost strength.
	/// </summary>
	public float totalHeat=0;
	/// <summary>
	/// Boundary colour under the kar: red above 0.5 heats it, alpha at most 0.5 multiplies slip by
	/// 5, and alpha above 0.5 allows dust.
	/// </summary>
	public Color posColour;

	/// <summary>
	/// When true it shows the selector ring, raises the render queue, adds mass and skips weak-spot
	/// checks.
	/// </summary>
	public bool selected = false;
	/// <summary>
	/// Compared with CamScript.roundNum in Update to detect the start of a new round.
	/// </summary>
	public int roundNum;
	public int nearestTri;

	public float timeOfDeath;
	/// <summary>
	/// Caches score, so the shared score string is only rebuilt when score changes.
	/// </summary>
	public int lastScore;

	/// <summary>
	/// Loop counter shared as a field by Awake, Update and FixedUpdate.
	/// </summary>
	private int i=0;

	/// <summary>
	/// Set per crash in OnCollisionEnter and multiplied by Time.timeScale in Update, so slow motion
	/// lowers crash pitch.
	/// </summary>
	private float basePitch = 1.0f;

	/// <summary>
	/// Toggled by entering and leaving triggers tagged Hill, and cleared at a new round.
	/// </summary>
	public bool inHill = false;
	/// <summary>
	/// True for twelve physics steps after this kar loses the flag in a collision. Both kars get
	/// OnCollisionEnter, and the other kar checks this flag, so the flag is not handed straight
	/// back within the same hit.
	/// </summary>
	public bool justHadTheFlag = false;
	private Color tempColor;
	/// <summary>
	/// Grows by 2 for each stay contact facing a wall and decays by 0.5 per play step, never below
	/// 0.
	/// </summary>
	public float goingAgainstAWall=0.0f;

	/// <summary>
	/// Runs once per instance. Besides the scaling below, it builds every child visual, and it
	/// keeps both the kar and its dust emitter alive across scene loads.
	/// </summary>
	public virtual void Awake() {
		nearestTri = -1;
		timeOfDeath = 0;

		// clear credit
		lastAggressor = null;
		timeForAggressorCredit = 0;
		// Done before baseMass is read; only the spin response changes, not the mass.
		rigidbody.inertiaTensor *= spinReduction;
		baseMass = rigidbody.mass;
		boostPower = 100;

		accelerateFactor = accelerateFactor * 0.5f;
		brakeFactor = brakeFactor * 0.5f;
		gravityForce = gravityForce * 0.5f;

		// instantiate wheels
		for (i = 0; i < 4; i++) {
			// Each wheel is cloned at the kar's pose, then parented, so the localPosition and
			// localScale that follow are relative to the kar.
			wheels[i] = (Transform)Object.Instantiate(
				wheel, transform.position, transform.rotation
			);

			wheels[i].transform.parent = transform;
			wheels[i].transform.localPosition = localPositions[i];
			wheels[i].transform.localScale = new Vector3(wheelScale, wheelScale, wheelScale);
		} // right wheels need 180 degree y rotations
		float tempy;
		Vector3 tempv;

		// The yaw is taken from wheel 3 and written to both right wheels, so they share one
		// flipped heading.
		tempy = wheels[3].transform.localEulerAngles.y + 180;
		tempv = wheels[3].transform.localEulerAngles;
		tempv.y = tempy;
		wheels[3].transform.localEulerAngles = tempv;
		tempv = wheels[2].transform.localEulerAngles;
		tempv.y = tempy;
		wheels[2].transform.localEulerAngles = tempv;

		// Placed at the mirrored height -y; LateUpdate keeps it there.
		dropReflectionInstance = (Transform)Object.Instantiate(dropReflection, new Vector3(transform.position.x, -transform.position.y, transform.position.z), Quaternion.identity);
		dropReflectionInstance.transform.parent = transform;
		dropReflectionInstance.transform.eulerAngles = new Vector3(50f, 0, 0);
		dropReflectionInstance.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);

		dropBoostInstance = (Transform)Object.Instantiate(dropBoost, new Vector3(transform.position.x, -0.1f, transform.position.z), Quaternion.identity);
		dropBoostInstance.transform.parent = transform;
		dropBoostInstance.transform.eulerAngles = new Vector3(0, 0, 0);

		boostFlashInst = (BoostScript)Object.Instantiate(boostFlash, new Vector3(transform.position.x, -0.1f, transform.position.z), Quaternion.identity);
		boostFlashInst.transform.parent = transform;
		boostFlashInst.transform.localPosition = new Vector3(0, 0, -1.5f);

		selectorInst = (SelectFireScript)Object.Instantiate(selector, transform.position, Quaternion.identity);
		selectorInst.transform.parent = transform;
		selectorInst.transform.localPosition = Vector3.zero;
		selectorInst.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
		selectorInst.renderer.enabled = false;

		DropProject = (Transform)Object.Instantiate(DropProject, transform.position, Quaternion.identity);
		DropProject.parent = transform;
		(DropProject).transform.eulerAngles = new Vector3(0, 0, 0);
		Projector proj = (Projector)DropProject.GetComponent(typeof(Projector));
		// A fresh Material, so changes to this projector's material do not alter the shared asset.
		proj.material = new Material(DropProjectMat);
		// The projector size follows the kar's world scale: at a scale of 2 it becomes 5.5.
		proj.orthographicSize = transform.lossyScale.x * 2.75f;

		heatFactor = 0;
		particleSystem.enableEmission = false;

		dustEmitter = (ParticleEmitter)Object.Instantiate(dustEmitter, Vector3.zero, Quaternion.identity);
		dustEmitter.enabled = true;
		// Emission stays zero until Update finds slippery ground.
		dustEmitter.maxEmission = 0;
		dustEmitter.minEmission = 0;
		DontDestroyOnLoad(dustEmitter);

		roundNum = CamScript.roundNum; // this be a thing to make sure nothing carries over into new level


		DontDestroyOnLoad(gameObject);
	}
	
	/// <summary>
	/// Editor drawing: for each of the 12 bot slots whose myId equals this inputId, draws a closed
	/// outline at y 0 joining the bot's nearest-grass distance along each of 16 scan directions.
	/// </summary>
	public virtual void OnDrawGizmos() {
		int j = 0;
		int endTri = 0;

		NavTri.WhitenAll();
		for (int botInd = 0; botInd < 12;botInd++) {
			if(CamScript.singletonCam.BotStates[botInd].myId !=((int)inputId))continue;
			endTri = NavTri.FindTri(new Vector2(transform.position.x, transform.position.z));
			
			Gizmos.color = CamScript.singletonCam.colours[colourChoice];
			// Index 15 wraps to 0, so the last segment closes the loop.
			for (j = 0; j < 16; j++) {
				Gizmos.DrawLine(new Vector3(transform.position.x + CamScript.singletonCam.botScanDirs[j].x * CamScript.singletonCam.BotNearestGrass[botInd, j], 0, transform.position.z + CamScript.singletonCam.botScanDirs[j].y * CamScript.singletonCam.BotNearestGrass[botInd, j]),
				                new Vector3(transform.position.x + CamScript.singletonCam.botScanDirs[j ==15?0:j+1].x * CamScript.singletonCam.BotNearestGrass[botInd, (j==15?0:j+1)], 0, transform.position.z + CamScript.singletonCam.botScanDirs[(j == 15 ? 0 : j + 1)].y * CamScript.singletonCam.BotNearestGrass[botInd, (j == 15 ? 0 : j + 1)]));
			}
			
		}
	}
	
	/// <summary>
	/// Per-frame visuals: wheel steering angles, dust rate, round-change resets, render queues,
	/// audio pitch and heat shading. The Loading state instead deactivates the kar and marks its
	/// slot inactive.
	/// </summary>
	public virtual void Update() {
		if (CamScript.mainMenu == MenuState.Loading) {
			dustEmitter.maxEmission = 0;
			dustEmitter.minEmission = 0;
			gameObject.SetActive(false);
			CamScript.karsActive[(int)inputId] = 0;
		}
		else {
			// Wheel yaw is spinSpeed times 500 degrees, with opposite signs on each pair: at
			// spinSpeed 0.05, wheels 0 to 3 get 25, -25, 205 and 155.
			float ouch = spinSpeed * 500;
			Vector3 tempVec = wheels[0].transform.localEulerAngles;
	
			tempVec.y = ouch;
			wheels[0].transform.localEulerAngles = tempVec;

			ouch = -spinSpeed * 500;
			tempVec = wheels[1].transform.localEulerAngles;
			tempVec.y = ouch;
			wheels[1].transform.localEulerAngles = tempVec;

			ouch = 180 + spinSpeed * 500;
			tempVec = wheels[2].transform.localEulerAngles;
			tempVec.y = ouch;
			wheels[2].transform.localEulerAngles = tempVec;

			ouch = 180 - spinSpeed * 500;
			tempVec = wheels[3].transform.localEulerAngles;
			tempVec.y = ouch;
			wheels[3].transform.localEulerAngles = tempVec;

			// Dust needs ground contact, friction below 0.65 and boundary alpha above 0.5; the
			// rate is speed times 0.2 clamped to 10..100, so speed 200 gives 40 (min 32) and speed
			// 20 gives 10.
			if (touchingGround == false) {
				dustEmitter.maxEmission = 0;
				dustEmitter.minEmission = 0;
			}
			else if (friction < 0.65f && posColour.a > 0.5f) {
				dustEmitter.maxEmission = Mathf.Clamp(rigidbody.velocity.magnitude * 0.2f, 10.0f, 100.0f);
				dustEmitter.minEmission = dustEmitter.maxEmission * 0.8f;
			}
			else {
				dustEmitter.maxEmission = 0;
				dustEmitter.minEmission = 0;
			}

			// On a round change this resets emission, audio, hill state and heat, and reapplies
			// team or personal colours; the KarBall choice uses grey.
			if (roundNum != CamScript.roundNum) { // starting a new round
				roundNum = CamScript.roundNum;
				inHill = false;
				dustEmitter.maxEmission = 0;
				dustEmitter.minEmission = 0;
				dustEmitter.ClearParticles();
				audio.Stop();
				for (i = 0; i < 4; i++) {
					if (CamScript.teamEnabled)
						wheels[i].renderer.material.SetColor("_Colour1", CamScript.singletonCam.teamColours[teamColourChoice]);
					else
						wheels[i].renderer.material.SetColor("_Colour1", (colourChoice != (int)ColourChoice.KarBall) ? (CamScript.singletonCam.colours[colourChoice]) : (Color.grey));
				}
				if (CamScript.teamEnabled)
					renderer.material.SetColor("_Light", CamScript.singletonCam.teamColours[teamColourChoice]);
				else
					renderer.material.SetColor("_Light", (colourChoice != (int)ColourChoice.KarBall) ? (CamScript.singletonCam.colours[colourChoice]) : (Color.grey));

				wheelHeat = 0;
				heatFactor = 0;
			}

			// Raises wheelHeat to at least 0.016 in the frame loop, so totalHeat below is above
			// zero on the frame boost is held with 60 or more power.
			if (((inputId == (PlayerKey.Keyboard1)) && !KarInput.blocked && Input.GetKey(KeyCode.LeftShift) && boostPower >= 60) || (KarInput.GetKeyHard(inputId, KarKey.Boost) && !(boostPower < 60)))
				wheelHeat = Mathf.Max(wheelHeat, 0.016f);

			// Render queue 4501 in player select, 2005 when selected and 2003 otherwise; a higher
			// queue draws later.
			if (CamScript.mainMenu == MenuState.PlayerSelect) {
				renderer.material.renderQueue = 4501;
				wheels[0].renderer.material.renderQueue = 4501;
				wheels[1].renderer.material.renderQueue = 4501;
				wheels[2].renderer.material.renderQueue = 4501;
				wheels[3].renderer.material.renderQueue = 4501;
			}
			else if (selected) {
				selectorInst.renderer.enabled = true;
				renderer.material.renderQueue = 2005;
				wheels[0].renderer.material.renderQueue = 2005;
				wheels[1].renderer.material.renderQueue = 2005;
				wheels[2].renderer.material.renderQueue = 2005;
				wheels[3].renderer.material.renderQueue = 2005;
				rigidbody.mass = baseMass + 0.75f;
			}
			else {
				selectorInst.renderer.enabled = false;
				renderer.material.renderQueue = 2003;
				wheels[0].renderer.material.renderQueue = 2003;
				wheels[1].renderer.material.renderQueue = 2003;
				wheels[2].renderer.material.renderQueue = 2003;
				wheels[3].renderer.material.renderQueue = 2003;
				rigidbody.mass = baseMass;
			}
			audio.pitch = Time.timeScale * basePitch;
			if (lastScore != score) {
				lastScore = score;
				CamScript.karScoreStrings[(int)inputId] = score.ToString();
			}
			// Negative heatFactor shows as zero heat, so the cooling floor of -0.5 is never
			// visible.
			temp = Mathf.Max(heatFactor, 0.0f);
			renderer.material.SetFloat("_HeatFactor", temp);
			renderer.material.SetFloat("_LightFactor", CamScript.karLightUp[(int)inputId]);
			totalHeat = Mathf.Clamp(wheelHeat + temp, 0.0f, 1.0f);
			for (i = 0; i < 4; i++) {
				wheels[i].renderer.material.SetFloat("_HeatFactor", totalHeat);
				wheels[i].renderer.material.SetFloat("_LightFactor", CamScript.karLightUp[(int)inputId]);
			}
		}
	}

	public virtual void OnDestroy() {
		// if dust emitter exists, destroy it
		if (dustEmitter != null) Object.Destroy(dustEmitter.gameObject);
	}

	public virtual void OnTriggerEnter(Collider collision){
		if (collision.gameObject.CompareTag("Hill"))inHill = true;
	}

	public virtual void OnTriggerExit(Collider collision) {
		if (collision.gameObject.CompareTag("Hill")) inHill = false;
	}


	/// <summary>
	/// Physics step. Menu states other than Playing, Paused and PlayerSelect, or showScore false,
	/// deactivate the kar. Player select freezes it facing a fixed point. Otherwise it checks
	/// deaths, updates heat and boost, works out wheel and spin speeds, and blends velocity by
	/// friction. It clears the contact flags last.
	/// </summary>
	public virtual void FixedUpdate(){
		// The wall counter decays first, so only contacts that keep pressing keep it above zero.
		goingAgainstAWall = Mathf.Max(goingAgainstAWall-0.5f,0.0f);
		if ((CamScript.mainMenu != MenuState.Playing) && (CamScript.mainMenu != MenuState.Paused) && (CamScript.mainMenu != MenuState.PlayerSelect)
		   || showScore == false) {
			dustEmitter.maxEmission = 0;
			dustEmitter.minEmission = 0;
			gameObject.SetActive(false);
			CamScript.karsActive[(int)inputId] = 0;
		}
		else {
			if (CamScript.mainMenu == MenuState.PlayerSelect) {
				renderer.material.SetFloat("_HeatFactor", 0);
				for (i = 0; i < 4; i++)
					wheels[i].renderer.material.SetFloat("_HeatFactor", 0);
				heatFactor = 0;
				wheelHeat = 0;
				dustEmitter.maxEmission = 0;
				dustEmitter.minEmission = 0;
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
				transform.LookAt(new Vector3(transform.position.x + 300, transform.position.y, 400));
			}
			else {
				Vector3 up = transform.up;

				float uk = KarInput.GetKeyAdjusted(inputId, KarKey.Up);
				float dk = KarInput.GetKeyAdjusted(inputId, KarKey.Down);
				
				// The fall threshold is redrawn each step between -25 and -50. CamScript.canFall
				// is cleared before exploding, so this check explodes no other kar until the flag
				// is set again.
				if (CamScript.canFall){
					if (transform.position.y < -25 - Random.Range(0f, 25f)) {// you die
						CamScript.canFall = false;
						Debug.Log("Out of bounds!");
						explode();
					}
				}
				
				// Death by lives: the kar's own lives, or, in team Classic with Lives victory, its
				// team's score reaching zero.
				if ((lives <= 0 && this.gameObject.activeSelf == true) || (CamScript.teamEnabled && CamScript.gameMode == (int)GameMode.Classic && CamScript.victory == (int)VictoryType.Lives &&
				                                                            ((teamChill == true && CamScript.chillScore <= 0) || (teamChill == false && CamScript.heatScore <= 0)))) {// you die
					// you ded
					lives = 0;
					explode();
				}
				
				if (touchingGround) {
					isGrounded = true;
				} else {
					isGrounded = false;
				}
				if (tipped) {
					isTipped = true;
				} else {
					isTipped = false;
				}

				// Aggressor credit only runs down while grounded and not overheated; when it
				// reaches zero the credit is dropped.
				if (lastAggressor != null && heatFactor <= 0 && touchingGround) {
					timeForAggressorCredit -= Mathf.Max(friction, 0.25f);
				}
				if (timeForAggressorCredit <= 0) {
					lastAggressor = null;
				}

				posColour = CamScript.singletonCam.getBoundaryColour(rigidbody.position);
				// In a red zone while touching ground or tipped, heat climbs from at least 0.008;
				// tipped alone adds 0.008. Otherwise it cools, unless boost charge has reached 1.
				if ((touchingGround || tipped) && posColour.r > 0.5f) { // overheating in your teams hot zone
					heatFactor = Mathf.Max(heatFactor + 0.008f, 0.008f);
				}
				else if (tipped == true){
					heatFactor = heatFactor+0.008f;
				}
				else if (wheelHeat < 1) {
					heatFactor = Mathf.Max(heatFactor - 0.016f, -0.5f);
				}
				 

				if (heatFactor >= 1.0f) { // you explode
					// you ded
					Debug.Log("Overheated!");
					explode();
				}

				// While boost is held, the charge builds; once full it also feeds heatFactor, so
				// holding too long can overheat the kar.
				if ((inputId == PlayerKey.Keyboard1) && (Input.GetKey(KeyCode.LeftShift) && boostPower >= 60) || (KarInput.GetKeyHard(inputId, KarKey.Boost) && !(boostPower < 60))) {
					wheelHeat = wheelHeat + 0.016f;
					if (wheelHeat >= 1) {
						heatFactor = Mathf.Max(heatFactor + 0.008f, 0.008f);
					}
					wheelHeat = Mathf.Min(wheelHeat, 1);
				}
				else {
					// Releasing boost with any charge fires it once, costing 60 power.
					if (wheelHeat > 0 && !KarInput.blocked) {// BOOST TIMING

						if (CamScript.mutators[(int)MutatorChoice.SlowMotion]) {
							Time.timeScale = 0.1f;
						}

						CamScript.singletonCam.boostPitch = 1 + Mathf.Sqrt(Random.Range(0.0f, 1.0f));
						CamScript.singletonCam.boostSource.Play();
						boostFlashInst.bangOffset = Random.Range(0f, 1f);
						boostFlashInst.renderer.material.SetFloat("_UVOffset2", Random.Range(0f, 1f));
						boostFlashInst.intensity = Mathf.Lerp(5f, 7f, totalHeat);
						boostFlashInst.renderer.enabled = true;
						boostPower = boostPower - 60;
						// The added speed is (boostFactor minus 0.4 times wheelSpeed) times
						// Lerp(1, 2.7, totalHeat squared): with boostFactor 100, wheelSpeed 50 and
						// totalHeat 0.5, that is 80 times 1.425, or 114 along forward.
						rigidbody.velocity = rigidbody.velocity + rigidbody.transform.forward * (boostFactor - wheelSpeed * 0.4f) * Mathf.Lerp(1, 2.7f, Mathf.Pow(totalHeat,2));
						wheelHeat = 0;
					}
					// Regenerates by at most 0.25 and never past 100.
					boostPower = boostPower + Mathf.Min(0.25f, 100 - boostPower);
					wheelHeat = Mathf.Max(wheelHeat - 0.032f, 0); // just cooling off with boost goes here
				}
				// The boost glow shows power as 0..1 and adds heat glow only when a boost is
				// affordable.
				dropBoostInstance.renderer.material.SetFloat("_Intensity", boostPower * 0.01f);
				dropBoostInstance.renderer.material.SetFloat("_ExtraGlow", (boostPower < 60 ? 0 : totalHeat));

				driveInput = uk - dk;
				// Handbrake on the ground sets uk to 1 with zero drive, which sends the speed
				// logic below down the branch that zeroes wheelSpeed.
				if (touchingGround && (KarInput.GetKey(inputId, KarKey.HandBrake) != 0)) {
					driveInput = 0;
					uk = 1;
					dk = 1;
				}

				// Subtracting the level's spin velocity makes the wheel speed match motion
				// relative to the spinning ground.
				if (touchingGround) {
					tempV = GetLocalVel();
					targetWheelSpeed = (rigidbody.velocity.x - tempV.x) * rigidbody.transform.forward.x +
							(rigidbody.velocity.z - tempV.z) * rigidbody.transform.forward.z;
				}
				else {
					 targetWheelSpeed = wheelSpeed;
				}

				// No drive: coast to the ground speed, or stop the wheels if both keys are held.
				if (driveInput == 0) {
					if (uk == 0) {
						if (touchingGround) {
							wheelSpeed = targetWheelSpeed;
							wheelSpeed = Mathf.Clamp(wheelSpeed, minWheelSpeed, maxWheelSpeed);
							// Sheds wheelDrop toward zero without crossing it: a speed of 0.3 with
							// wheelDrop 1 becomes 0.
							wheelSpeed -= Mathf.Sign(wheelSpeed) * Mathf.Min(Mathf.Abs(wheelSpeed), wheelDrop);
						}
						engineSpeed -= Mathf.Sign(engineSpeed) * Mathf.Min(Mathf.Abs(engineSpeed), engineDrop);
					}
					else {
						wheelSpeed = 0;
						engineSpeed -= Mathf.Sign(engineSpeed) * Mathf.Min(Mathf.Abs(engineSpeed), engineDrop);
					}
				}
				else if ((Mathf.Abs(targetWheelSpeed) > Mathf.Abs(wheelSpeed)) && (Mathf.Sign(targetWheelSpeed) * Mathf.Sign(driveInput) >= 0)) {
					wheelSpeed = targetWheelSpeed + driveInput * accelerateFactor;
					wheelSpeed = Mathf.Clamp(wheelSpeed, minWheelSpeed, maxWheelSpeed);
					engineSpeed = Mathf.Min(engineSpeed + accelerateFactor * Mathf.Abs(driveInput), Mathf.Abs(wheelSpeed));
				}
				else if ((wheelSpeed < 0 && driveInput > 0) || (wheelSpeed > 0 && driveInput < 0)) {
					wheelSpeed -= Mathf.Sign(wheelSpeed) * brakeFactor;
					engineSpeed -= Mathf.Sign(engineSpeed) * Mathf.Min(Mathf.Abs(engineSpeed), engineDrop);
				}
				else {
					engineSpeed = Mathf.Min(engineSpeed + accelerateFactor * Mathf.Abs(driveInput), Mathf.Abs(wheelSpeed));
					wheelSpeed += driveInput * accelerateFactor;
					wheelSpeed = Mathf.Clamp(wheelSpeed, minWheelSpeed, maxWheelSpeed);
				}
				turnInput = KarInput.GetKeyAdjusted(inputId, KarKey.Right) - KarInput.GetKeyAdjusted(inputId, KarKey.Left);
				spinSpeed += turnInput * turnRate;
				// The spin limit scales with steering input, so with no steering spinSpeed is
				// clamped to 0; with tight 0.02, max 0.06 and wheel speed 80, the limit is 0.04.
				temp = Mathf.Lerp(tightSpinSpeed, maxSpinSpeed, Mathf.Abs(wheelSpeed) / 160) * Mathf.Abs(turnInput);
				spinSpeed = Mathf.Clamp(spinSpeed, -temp, temp);

				if (touchingGround) {
					// World-space velocity the wheels would give, along the kar's forward axis.
					localVel = rigidbody.transform.forward * wheelSpeed;
					// Slip is the horizontal gap between wheel velocity and ground-relative
					// velocity, multiplied by 5 where boundary alpha is at most 0.5.
					friction = GetFriction(
						(new Vector3(localVel.x, 0, localVel.z) - new Vector3(rigidbody.velocity.x - tempV.x, 0f, rigidbody.velocity.z - tempV.z)).magnitude *
							(posColour.a <= 0.5f ? 5.0f : 1.0f) // more frictionless if boosting
					);
					// Used as a Lerp weight, which clamps to 0..1, so any friction of 1 or more
					// snaps velocity fully to the wheel velocity.
					temp = Mathf.Pow(friction, 1.2f);
					spinFriction = temp;
					Vector3 vel = rigidbody.velocity;
					vel.x = Mathf.Lerp(vel.x, localVel.x + tempV.x, temp);
					vel.z = Mathf.Lerp(vel.z, localVel.z + tempV.z, temp);
					rigidbody.velocity = vel;
					Vector3 angVel = rigidbody.angularVelocity;
					// Yaw rate is pulled toward forward speed times spinSpeed, minus the level's
					// spin, at the same friction weight.
					angVel.y = Mathf.Lerp(angVel.y, Vector3.Dot(rigidbody.transform.forward,
						rigidbody.velocity - tempV) * spinSpeed - GetAngleVel().y, spinFriction);
					rigidbody.angularVelocity = angVel;
				}

				Vector3 fallVel = rigidbody.velocity;
				fallVel.y -= gravityForce;
				rigidbody.velocity = fallVel;
				if (up.y >= 0.5f) {
					// floor check for ground material override
					rigidbody.collider.material = pMatUp;
				}

				// Cleared after use; the collision callbacks that follow this step's physics set
				// them again for the next step.
				touchingGround = false;
				tipped = false;

				lastUp = up.y;

				// Rotates the local centre of mass into world orientation and offsets it by the
				// body position; GetLocalVel and the tipped corrections read it.
				worldCenterOfMass = transform.TransformDirection(rigidbody.centerOfMass);
				worldCenterOfMass += rigidbody.position;

				CamScript.karsActive[(int)inputId] = 1;
			}
		}
	}


	/// <summary>
	/// Ground velocity from level spin, found as the cross product of the world centre of mass and
	/// the spin vector; it is zero when the level does not spin.
	/// </summary>
	public virtual Vector3 GetLocalVel() {
		if (!CamScript.levelSpins) return Vector3.zero;
		return Vector3.Cross(worldCenterOfMass, GetAngleVel());
	}

	public virtual Vector3 GetAngleVel() {
		if (!CamScript.levelSpins) return Vector3.zero;
		return CamScript.levelSpinVel;

	}
	/// <summary>
	/// Runs after motion, so visuals follow the final pose. The reflection is mirrored below the
	/// floor, pushed 10 units farther along the camera ray, and faded with height.
	/// </summary>
	public virtual void LateUpdate(){
		dropReflectionInstance.transform.eulerAngles = new Vector3(50, 0, 0);
		DropProject.transform.eulerAngles = new Vector3(90f, transform.rotation.eulerAngles.y + 90, 0);
		DropProject.position = transform.position;
		dropReflectionInstance.transform.position = new Vector3(transform.position.x, -transform.position.y, transform.position.z);
		dropReflectionInstance.transform.position += (dropReflectionInstance.transform.position - Camera.main.transform.position).normalized * 10;
		// Alpha is 0.75 up to a height of 10, then 0.75 divided by (height/10): 0.25 at height 30.
		float temp = 0.75f / Mathf.Max(transform.position.y * 0.1f, 1);
		Color tempColor = dropReflectionInstance.renderer.material.color;
		tempColor.a = temp;
		dropReflectionInstance.renderer.material.color = tempColor;

		// bit outta the way so the camera doesn't clip
		dropBoostInstance.transform.position = new Vector3(transform.position.x, transform.position.y - 4, transform.position.z);
		dropBoostInstance.transform.eulerAngles = new Vector3(0, 0, 0);
		boostFlashInst.transform.LookAt(Camera.main.transform.position);
		selectorInst.transform.LookAt(Camera.main.transform.position);

		dustEmitter.transform.position = transform.position;
		// Emitter velocity is body velocity plus level ground velocity, minus wheel motion along
		// forward.
		dustEmitter.worldVelocity = rigidbody.velocity + GetLocalVel() - transform.forward * wheelSpeed;
	}

	/// <summary>
	/// Records the time and clears heat before any early return. Outside play it only hides the
	/// kar. In play it plays the boom, spawns effects, pushes bodies away, routes score or lives by
	/// game mode, clears aggressor credit and deactivates the kar.
	/// </summary>
	public virtual void explode() {
		timeOfDeath = Time.fixedTime;
		dustEmitter.maxEmission = 0;
		// always reset heat when exploding, it's polite
		dustEmitter.minEmission = 0;
		wheelHeat = 0;
		heatFactor = 0;
		if (rigidbody == null)return;
		if (CamScript.mainMenu != MenuState.Playing && CamScript.mainMenu != MenuState.Paused) {// final scream before dieing
			dustEmitter.ClearParticles();
			gameObject.SetActive(false);
			return;
		}
		Debug.Log((string.Empty + (inputId)) + " exploding!");
		// Boom pitch falls between 0.5 and 1.
		CamScript.singletonCam.boomPitch = 0.5f + Mathf.Sqrt(Random.Range(0.0f, 1.0f)) * 0.5f;
		CamScript.singletonCam.boomSource.Play();
		engineSpeed = 0;
		wheelSpeed = 0;
		// spawn explosion

		Vector3 temp = new Vector3();
		float temp2 = 0;
		myExplosion = (GameObject)Object.Instantiate(
			explosion, rigidbody.position, Quaternion.identity
		);
		if (CamScript.teamEnabled)
			myExplosion.renderer.material.SetColor("_Colour1", CamScript.singletonCam.teamColours[teamColourChoice]);
		else
			myExplosion.renderer.material.SetColor("_Colour1", CamScript.singletonCam.colours[colourChoice]);
		Object.Instantiate(
			shockWave, rigidbody.position, Quaternion.identity
		);
		// The push is explosionMagnitude divided by max(1, square root of distance) and by mass:
		// at distance 16 the divisor is 4. This kar's own entry has zero offset, which Normalize
		// leaves at zero, so it gets no push.
		foreach (KarScript kar in CamScript.kars) {
			if (kar.gameObject.activeSelf && kar.touchedGround) {
				temp = kar.rigidbody.position - transform.position;
				temp2 = Mathf.Max(1, Mathf.Pow(temp.magnitude, 0.5f));
				temp.Normalize();
				kar.rigidbody.velocity = kar.rigidbody.velocity + (temp * (explosionMagnitude / temp2 / kar.rigidbody.mass));
			}
		}

		// The ball gets half the push a kar would get at the same distance and mass.
		temp = CamScript.ballInstance.rigidbody.position - transform.position;
		temp2 = Mathf.Max(1, Mathf.Pow(temp.magnitude, 0.5f));
		temp.Normalize();
		CamScript.ballInstance.rigidbody.velocity = CamScript.ballInstance.rigidbody.velocity + (temp * 0.5f * (explosionMagnitude / temp2) / CamScript.ballInstance.rigidbody.mass);

		if (!CamScript.roundOver) {
			if (CamScript.gameMode == (int)GameMode.Classic || CamScript.gameMode == (int)GameMode.KOTH) {// tag or pushball
				delayedDingInst = 
					(DelayedDingScript)Object.Instantiate(delayedDing, rigidbody.position, Quaternion.identity);
				// Lives victory: the delayed ding takes a point and a life from this kar, stopping
				// at zero.
				if (CamScript.gameMode == (int)GameMode.Classic && CamScript.victory == (int)VictoryType.Lives){
					// only gets minused
					delayedDingInst.deltaScore = -1;
					delayedDingInst.index = (int)inputId;
					delayedDingInst.unDing = true;
					delayedDingInst.stopAtZero = true;
					delayedDingInst.livesToo = true;
				}
				else if (lastAggressor != null){
					delayedDingInst.deltaScore = 1;
					delayedDingInst.index = (int)lastAggressor.inputId;
				}
				else{
					delayedDingInst.deltaScore = -1;
					delayedDingInst.index = (int)inputId;
					delayedDingInst.unDing = true;
				}
			}
			else if (CamScript.gameMode == (int)GameMode.Showdown) {
				if (lives > 0)
					lives -= 1;
			}
		}

		timeForAggressorCredit = 0;
		lastAggressor = null;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Waits twelve physics steps, then lets this kar receive the flag again.
	/// </summary>
	public virtual IEnumerator JustHadTheFlag(){
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		justHadTheFlag = false;
	}

	/// <summary>
	/// On a kar or light ball it plays a crash, damps tilt spin and updates aggressor, bot and flag
	/// state, then runs weak-spot checks. Level contacts set ground or tipped state and check
	/// goals.
	/// </summary>
	public virtual void OnCollisionEnter(Collision collision) {
		KarScript kar = null;
		BallScript ball = null;
		
		Vector3 normal = new Vector3();
		
		float temp = 0;
		
		bool groundHit = collision.gameObject.CompareTag("Level");

		if ((collision.contacts.Length > 0) && !groundHit) { // play crash
			// Volume is the squared clamp of the normal closing speed times 0.005: speed 100 gives
			// 0.25. Pitch is 1/mass plus a quarter of how head-on the hit is, so 0.75 for a
			// head-on hit at mass 2.
			audio.volume = Mathf.Pow(Mathf.Clamp(Vector3.Dot(collision.contacts[0].normal, collision.relativeVelocity) * 0.005f, 0, 1), 2);
			basePitch = 1 / rigidbody.mass + Mathf.Abs(Vector3.Dot(collision.contacts[0].normal, rigidbody.transform.forward)) * 0.25f;
			audio.Play();
		}

		kar = collision.gameObject.GetComponent(typeof(KarScript)) as KarScript;
		ball = collision.gameObject.GetComponent(typeof(BallScript)) as BallScript;
		// Heavy balls count as neither kar nor ball here.
		if (kar != null || (ball != null && !ball.isHeavy)) {// if you hit a kar or non-heavy ball

			// A null ball means the other body is a kar; roll and pitch spin drop to 10%.
			if (ball == null) {
				Vector3 angVel = rigidbody.angularVelocity;
				angVel.x = angVel.x*0.1f;
				angVel.z = angVel.z*0.1f;
				rigidbody.angularVelocity = angVel;

				// Only an opponent (a different colour, or a different team with teams on) gains
				// aggressor credit.
				if ((!CamScript.teamEnabled && colourChoice != kar.colourChoice) || 
				    (CamScript.teamEnabled && kar.teamChill != teamChill)) {
					lastAggressor = kar;
					timeForAggressorCredit = 120;
					// A bot with a current target reacts: EASY resets its courage, HARD adds 2
					// courage and targets the hitter.
					if ((int)inputId >= 12 && CamScript.singletonCam.BotStates[(int)inputId - 12].targetId >= 0) { // 'Tis a bot
						switch (CamScript.singletonCam.BotStates[(int)inputId - 12].botDifficulty) {
						case (int)AIDifficulty.EASY:
							CamScript.singletonCam.BotStates[(int)inputId - 12].courage = CamScript.singletonCam.BotStates[(int)inputId - 12].baseCourage;
							break;
						case (int)AIDifficulty.HARD:
							CamScript.singletonCam.BotStates[(int)inputId - 12].courage = CamScript.singletonCam.BotStates[(int)inputId - 12].courage + 2; // they NEED to revenge
							CamScript.singletonCam.BotStates[(int)inputId - 12].targetId = (int)kar.inputId;
							break;
						}
					}
				}

				// The flag moves to the other kar unless that kar lost it within the last twelve
				// steps.
				if (CamScript.singletonCam.captureFlagInstance.followTarget == (int)inputId && !(kar.justHadTheFlag)) {
					justHadTheFlag = true;
					StartCoroutine(JustHadTheFlag());
					CamScript.singletonCam.captureFlagInstance.followTarget = (int)kar.inputId;

					tempColor = !CamScript.teamEnabled ? CamScript.singletonCam.colours[CamScript.kars[(int)kar.inputId].colourChoice] :
						CamScript.singletonCam.teamColours[CamScript.kars[(int)kar.inputId].teamColourChoice];


					// Rescales the new holder's colour to length 0.694 and caps green at 0.5,
					// except for black or KarBall colours.
					temp = Mathf.Sqrt(tempColor.r * tempColor.r + tempColor.g * tempColor.g + tempColor.b * tempColor.b);
					if (temp > 0 && CamScript.kars[(int)kar.inputId].colourChoice != (int)ColourChoice.KarBall) {
						temp = 0.694f / temp;
						tempColor.r = tempColor.r * temp;
						tempColor.g = tempColor.g * temp;
						tempColor.b = tempColor.b * temp;
						tempColor.g = Mathf.Min(tempColor.g, 0.5f);
					}

					CamScript.singletonCam.captureFlagInstance.myChild.renderer.material.SetColor("_Colour1", tempColor);
					if (CamScript.teamEnabled)
						CamScript.singletonCam.captureFlagInstance.myChild.renderer.material.SetColor("_Light", CamScript.singletonCam.teamColours[kar.teamColourChoice]);
					else
						CamScript.singletonCam.captureFlagInstance.myChild.renderer.material.SetColor("_Light", (kar.colourChoice != (int)ColourChoice.KarBall) ? (CamScript.singletonCam.colours[kar.colourChoice]) : (Color.grey));
					CamScript.karLightUp[(int)kar.inputId] = 1;

					// The former holder is knocked directly away from the new one at 75 units per
					// second.
					normal = transform.position - kar.transform.position;
					normal.Normalize();
					rigidbody.velocity = rigidbody.velocity + (normal * 75);

					if (!CamScript.teamEnabled && (kar.colourChoice != colourChoice) || CamScript.teamEnabled && kar.teamChill != teamChill) {
						if(CamScript.victory != (int)VictoryType.Lives)
							CamScript.singletonCam.captureFlagInstance.scoreGiveTimer = 0; }
				}
			}
			
			
			// then do weak spot checks
			if (CamScript.mutators[(int)MutatorChoice.WeakSpot] && !selected){
				// For a ball or an opposing kar, the first contact point behind weakZ explodes
				// this kar once.
				if ((ball != null || (!CamScript.teamEnabled && kar.colourChoice != colourChoice) || (kar != null && CamScript.teamEnabled && kar.teamChill != teamChill))) {
					foreach (ContactPoint cp in collision.contacts) {
						if (transform.InverseTransformPoint(cp.point).z < weakZ) {
							// explode
							// while we're exploding, knock the component of the ball's velocity away (could not be technically accurate but won't
							// allow the player to be awesome)
							if (ball != null && collision.contacts.Length > 0) {
								// Removes the ball's horizontal closing velocity along the first
								// contact normal.
								normal = collision.contacts[0].normal * Vector3.Dot(collision.contacts[0].normal, collision.relativeVelocity);
								normal.y = 0;
								collision.rigidbody.velocity -= normal;
							}

							Debug.Log("Weak spot!");
							explode();
							break;
						}
					}
				}
			}
		}
		else if (groundHit) {
			if (rigidbody.transform.up.y > 0.5f) {
				touchingGround = true;
				touchedGround = true;
			}
			else{
				// Tipped on the level: the contact point is nudged toward the ground's own
				// velocity, and yaw is pulled toward the level's counter-spin.
				tipped = true;
				// dampen spin on tipped
				
				// find the difference in velocity at my mass centre and the contact point
				normal = Vector3.Cross(rigidbody.angularVelocity, collision.contacts[0].point - worldCenterOfMass) + rigidbody.velocity;
				
				// Correction strength is max(0.1, 0.75 times the downward up component): 0.75
				// upside down, 0.1 on a side; the 0.05 inverse moment limits the spin this adds.
				ApplyPointVelocity(rigidbody, collision.contacts[0].point, (GetLocalVel() - normal) * Mathf.Max(0.1f, -transform.up.y * 0.75f), 0.05f);
				temp = Mathf.Lerp(rigidbody.angularVelocity.y, -GetAngleVel().y, 0.5f);
				Vector3 angVel = rigidbody.angularVelocity;
				angVel.y = temp;
				rigidbody.angularVelocity = angVel;
				
			}
			
			// check for score
			checkKarBallGoals();
		}
		
		// A kar that was upright before hitting a kar or ball keeps only a quarter of its spin.
		if (lastUp > 0.9f) {
			if(kar != null || ball != null)
				rigidbody.angularVelocity = rigidbody.angularVelocity * 0.25f;
		}
	}


	/// <summary>
	/// Capture-the-flag scoring: only the holder counts, and only within its team's goal range.
	/// Each goal calls ding with the old score, explodes the holder, then raises the score and
	/// starts the goal and respawn sequence.
	/// </summary>
	public virtual void checkKarBallGoals(){
		if (CamScript.roundOver) return;
		if (CamScript.gameMode == (int)GameMode.CTF && CamScript.mutators[(int)MutatorChoice.CTF]) { // CAPTURE THE FLAG
				if (CamScript.singletonCam.captureFlagInstance.followTarget == (int)inputId) {// you have le ball
					if (teamChill) {// blue on HEAT goal g o a a a a a a a a a a a a l
						if (Vector3.Magnitude(rigidbody.position - CamScript.chillGoalPos) <= CamScript.chillGoalRange) {
							CamScript.chillGoodTime = Time.time;
							CamScript.chillLightUp = 1.0f;
							CamScript.ding(CamScript.chillScore);
							explode();
							CamScript.chillScore = CamScript.chillScore+1;
							CamScript.camShake = 15;
							CamScript.chillScored = true;
							CamScript.respawnTriggering = true;
							CamScript.celebratingGoal = true;
							Debug.Log(CamScript.chillGoalPos.ToString());
							Debug.Log(Vector3.Magnitude(rigidbody.position - CamScript.chillGoalPos));
							Debug.Log(CamScript.chillGoalRange.ToString());
						}
					}
					else {// red on chill goal g o a a a a a a a a a a a a a a a  l
						if (Vector3.Magnitude(rigidbody.position - CamScript.heatGoalPos) <= CamScript.heatGoalRange) {
							CamScript.heatGoodTime = Time.time;
							CamScript.heatLightUp = 1.0f;
							CamScript.ding(CamScript.heatScore);
							explode();
							CamScript.heatScore = CamScript.heatScore+1;
							CamScript.camShake = 15;
							CamScript.chillScored = false;
							CamScript.respawnTriggering = true;
							CamScript.celebratingGoal = true;
							Debug.Log(CamScript.heatGoalPos.ToString());
							Debug.Log(Vector3.Magnitude(rigidbody.position - CamScript.heatGoalPos));
							Debug.Log(CamScript.heatGoalRange.ToString());
						}
					}
				}
		}
	}


	/// <summary>
	/// Called on every step of contact. Walls feed the push counter; level contacts refresh the
	/// ground and tipped flags with the same tipped correction as on first contact, and goals are
	/// checked each time.
	/// </summary>
	public virtual void OnCollisionStay(Collision collision) {
		
		if (collision.gameObject.CompareTag("Wall")) {
			// Counts only when forward points into the wall within about 45 degrees; net growth is
			// 1.5 per step against the decay.
			if (Vector3.Dot(collision.contacts[0].normal, transform.forward) < -0.7f) goingAgainstAWall+=2;
		}
		else if (collision.gameObject.CompareTag("Level")) {
			if (rigidbody.transform.up.y > 0.5f) {
				touchingGround = true;
			}
			else{
				tipped = true;
				tempV = Vector3.Cross(rigidbody.angularVelocity, collision.contacts[0].point-worldCenterOfMass) + rigidbody.velocity;
				ApplyPointVelocity(rigidbody, collision.contacts[0].point, (GetLocalVel() - tempV) * Mathf.Max(0.1f, -transform.up.y * 0.75f), 0.05f);
				temp = Mathf.Lerp(rigidbody.angularVelocity.y, -GetAngleVel().y, 0.5f);
				Vector3 angVel = rigidbody.angularVelocity;
				angVel.y = temp;
				rigidbody.angularVelocity = angVel;
			}
			
			// check for score
			checkKarBallGoals();
		}
	}

	public virtual void ApplyPointVelocity(Rigidbody rigidbody, Vector3 position, Vector3 velocity) {
		ApplyPointVelocity(rigidbody, position, velocity, inverseMoment);
	}

	/// <summary>
	/// Splits a requested point velocity into linear and angular changes, scaled by |v| divided by
	/// (|angular change| times lever length plus |v|). At lever 2, |v| 1 and inverse moment 0.05,
	/// the angular change is 0.1 and the scale is 1/1.2, giving a 0.833 linear and 0.083 angular
	/// change. A zero request adds nothing.
	/// </summary>
	public virtual void ApplyPointVelocity(Rigidbody rigidbody, Vector3 position, Vector3 velocity, float inverseMoment) {
		Vector3 pointPos = position - worldCenterOfMass;
		Vector3 angleVelAdd = Vector3.Cross(pointPos, velocity) * inverseMoment;
		
		float angleVelAddMag = angleVelAdd.magnitude * pointPos.magnitude + velocity.magnitude;
		float velMag = velocity.magnitude;
		
		if (angleVelAddMag != 0) {
			velMag /= angleVelAddMag;
		}
		else {
			velMag = 1;
		}
		
		rigidbody.velocity = rigidbody.velocity + velocity * velMag ;
		rigidbody.angularVelocity = rigidbody.angularVelocity + angleVelAdd * velMag;
	}


	/// <summary>
	/// Blends the two table entries around the scaled slip: 2.3 gives 0.7 of entry 2 plus 0.3 of
	/// entry 3. Positions of 5 or more return entry 5.
	/// </summary>
	public virtual float GetFriction(float diff) {
		float fric = 0;
		diff *= inverseFrictionScale;
		int diffInd = Mathf.FloorToInt(diff);
		diff -= diffInd;
		if (diffInd >= 5) {
			fric = frictionLookup[5];
		}
		else {
			fric = frictionLookup[diffInd] * (1 - diff) + frictionLookup[diffInd + 1] * diff;
		}
		return fric;
	}
}
