// Stands in for the Unity scene, which is not part of the scripts: it builds in code what the scene
// file would hold, the camera with CamScript's inspector values, the prefabs and the levels. All art
// is blank placeholders: 1x1 textures, materials of one blank shader, silent clips and empty
// renderers, each named after the field or object that holds it.
//
// Scale: the scripts' own distances (a respawn needs a spawn point more than 40 from every kar,
// CamScript.WinnerAndFixedUpdate.cs; bots look for 160 of open ground) ask for more room than a
// 50 m level gives, so the floors are 120 m square (160 x 100 for KarBall, 200 for Overgrowth) and
// kars are 3 m.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Scene
{
	static Shader shader;
	// The engine averages the two materials of a contact: with pMatUp (upright kars) this leaves
	// all the grip to KarScript; a ball slides on it with its own little friction.
	static PhysicMaterial floorMaterial;

	public static CamScript Build(bool demo)
	{
		Engine.BeginLoad();
		shader = new Shader { name = "blankShader" };
		floorMaterial = new PhysicMaterial("floorMaterial") { dynamicFriction = 0, staticFriction = 0 };
		var camObject = new GameObject("Main Camera") { tag = "MainCamera" };
		// Where setupLevel puts the camera, looking down at the middle of the level (50 degrees).
		camObject.transform.position = new Vector3(0, 600, 500);
		camObject.transform.LookAt(Vector3.zero);
		camObject.AddComponent<Camera>().fieldOfView = 20;
		CamScript cam = camObject.AddComponent<CamScript>();
		cam.isDemo = demo;
		Settings(cam);
		Menus(cam);
		Colours(cam);
		Prefabs(cam);
		Levels(cam);
		Placeholders(cam);
		Engine.EndLoad();
		return cam;
	}

	// For --prototype: instead of the menus (CamScript is switched off), the raycast-wheel prototype
	// kar over the Hangar floor, with four wheels, springs that hold it clear of the floor and a
	// grip table like the kars'. It drives with the arrow keys and brakes with space.
	public static KarScriptBackup Prototype(CamScript cam)
	{
		cam.enabled = false;
		UnityEngine.Object.Instantiate(cam.levels[(int)LevelChoice.Hangar], Vector3.zero, Quaternion.identity);
		var go = new GameObject("karBackup");
		go.SetActive(false);
		go.transform.position = new Vector3(0, 3, -40);
		go.AddComponent<Rigidbody>();
		KarScriptBackup kar = go.AddComponent<KarScriptBackup>();
		kar.wheel = cam.kar.wheel;
		kar.wheels = new Transform[4];
		kar.localPositions = new[] { new Vector3(-1.1f, -0.5f, 1.1f), new Vector3(-1.1f, -0.5f, -1.1f), new Vector3(1.1f, -0.5f, 1.1f), new Vector3(1.1f, -0.5f, -1.1f) };
		kar.hitPositions = new Vector3[4];
		kar.generalVectors = new Vector3[4];
		kar.wheelLengths = new float[4];
		kar.frictionLookup = new[] { 0.8f, 0.6f, 0.4f, 0.25f, 0.15f, 0.1f };
		kar.inverseFrictionScale = 0.25f;
		kar.inverseMoment = 0.02f;
		kar.gravityForce = 0.2f;
		kar.accelerateFactor = 0.2f;
		kar.maxWheelSpeed = 30;
		kar.minWheelSpeed = -12;
		kar.wheelDrag = 0.25f;
		kar.maxSpinSpeed = 0.05f;
		kar.turnRate = 0.01f;
		kar.wheelLength = 1.5f;
		kar.dampingPressureOffset = kar.dampingPressureStrength = kar.dampingCurve = kar.suspensionCurve = 1;
		kar.suspensionPressureStrength = 0.4f;
		kar.minPressureFactor = 0.1f;
		kar.maxPressureFactor = 3;
		go.SetActive(true);
		return kar;
	}

	static void Settings(CamScript cam)
	{
		// The camera framing of CamScript.FixedUpdate: the spread of the kars on screen (viewport
		// units, times 1.35) is kept near targetDist, upperTargetDist when far off; the borders are
		// viewport edges to keep the kars inside; minDist is the closest the nearest kar may come.
		cam.retreatSpeed = 15;
		cam.strafeSpeed = 12;
		cam.targetDist = 0.8f;
		cam.upperTargetDist = 0.9f;
		cam.borderLeft = 0.2f;
		cam.borderRight = 0.8f;
		cam.borderLower = 0.2f;
		cam.borderUpper = 0.75f;
		cam.minDist = 120;
		cam.maxTimeScale = 1;
		cam.boomPitch = cam.rumblePitch = cam.boostPitch = 1;
		cam.antiAliasing = false;
		cam.klassicLevelChoice = (int)LevelChoice.CloverPatch;
		cam.showdownLevelChoice = (int)LevelChoice.Sandstorm;
		cam.gambleLevelChoice = (int)LevelChoice.Hangar;
		cam.karballLevelChoice = (int)LevelChoice.Bottleneck;
		cam.deltaButtonY = 50;
		cam.teamOffsetY = 0;
		cam.gambleMenuOffsetFactor = 0;
		cam.gambleTargetString = cam.gambleHeader = "";
		// The flag starts heat orange; the title overlay is its complement, as postGameToResults
		// works it out: (1 - c / 0.694) * 0.7.
		cam.overlayColour = new Color(0, 0.35f, 0.7f);

		cam.cursorPosition = new Vector2[8];
		cam.cursorRelPos = new Vector2[8];
		cam.cursorActivated = new bool[8];
		cam.cursorHovering = new float[8];
		cam.anyGamepad = new bool[8];
		cam.configuring = new bool[8];
		cam.cursorTex = new Texture[8];
		cam.anyButtonUsed = new bool[20];
		cam.scoreOffsetX = new float[24];
		cam.scoreOffsetY = new float[24];
		cam.gambleTimes = new int[12];
		cam.gambleValues = new int[12];
		cam.gamblePassed = new bool[12];
		cam.stratWeights = new float[6];
		for (int i = 0; i < 8; i++) cam.cursorHovering[i] = 1;
		// Sector i of DirToIndex covers yaws 22.5 i to 22.5 (i + 1) degrees; its scan runs through
		// the middle, as (x, z).
		cam.botScanDirs = new Vector2[16];
		for (int i = 0; i < 16; i++)
		{
			float yaw = (i + 0.5f) * Mathf.PI / 8;
			cam.botScanDirs[i] = new Vector2(Mathf.Sin(yaw), Mathf.Cos(yaw));
		}
		// The middles of the twelve player boxes of the player-select screen (1440 x 1080 layout).
		cam.selectPositions = new Vector3[12];
		for (int i = 0; i < 12; i++) cam.selectPositions[i] = new Vector3(120 + (i % 6) * 240, i < 6 ? 400 : 800, 0);
	}

	static void Menus(CamScript cam)
	{
		cam.helpTexts = new[] {
			"Arrow keys\n\nUp: accelerate\nDown: brake, then reverse\nLeft, Right: steer\nRight Ctrl: handbrake\nRight Shift or Left Shift: hold to charge a boost, let go to fire it\nEscape: pause",
			"WASD\n\nW: accelerate\nS: brake, then reverse\nA, D: steer\nE: handbrake\nQ: hold to charge a boost, let go to fire it\nEscape: pause",
			"IJKL\n\nI: accelerate\nK: brake, then reverse\nJ, L: steer\nO: handbrake\nU: hold to charge a boost, let go to fire it\nEscape: pause",
			"Home keys\n\nHome: accelerate\nEnd: brake, then reverse\nDelete, Page Down: steer\nPage Up: handbrake\nInsert: hold to charge a boost, let go to fire it\nEscape: pause\n\nOr the number pad: 8, 5, 4 and 6, 9 handbrake, 7 boost.",
			"Gamepad\n\nLeft stick: steer, and move your cursor in the menus\nButton 0: accelerate\nButton 1: brake, then reverse\nButton 2: handbrake\nButton 5: hold to charge a boost, let go to fire it\nButton 7: pause\nAny button: press what your cursor is on\n\nChange the buttons with \"configure gamepad\" on the players screen."
		};
		cam.styleNames = new[] { "plain", "stripe", "flame", "dark stripe", "dark flame", "swapped flame", "swapped stripe", "chequer" };
		cam.weightNames = new[] { "-", "light", "medium", "heavy" };
		cam.controlNames = new[] { "arrow keys", "WASD", "IJKL", "home keys" };
		cam.difficultyHelpers = new[] {
			"Scaredy bots keep away from trouble and run from danger.",
			"Balanced bots pick their fights.",
			"Hasty bots charge in and hold a grudge."
		};
		// Each *Choice floors to the default index; the slider of the rules tab covers 0.5 to
		// length - 0.5.
		cam.timeLimits = new[] { 30, 60, 90, 120, 180, 240, 300, 600 };
		cam.timeLimitNames = new string[8];
		for (int i = 0; i < 8; i++) cam.timeLimitNames[i] = cam.timeLimits[i] / 60 + ":" + (cam.timeLimits[i] % 60).ToString("00");
		cam.timeChoice = 3.5f;
		cam.flagBonuses = new[] { 0, 1, 2, 3, 5, 10, 15, 20, 30, 50 };
		cam.bonusNames = Names(cam.flagBonuses, "{0} points");
		cam.bonusNames[0] = "no bonus";
		cam.bonusNames[1] = "1 point";
		cam.bonusChoice = 3.5f;
		cam.scoreLimits = new[] { 1, 3, 5, 10, 15, 20, 25, 30, 50, 75, 100 };
		cam.scoreLimitNames = Names(cam.scoreLimits, "{0} points");
		cam.scoreLimitNames[0] = "1 point";
		cam.scoreChoice = 3.5f;
		cam.lifeLimits = new[] { 1, 2, 3, 4, 5, 7, 10, 20 };
		cam.lifeLimitNames = Names(cam.lifeLimits, "{0} lives");
		cam.lifeLimitNames[0] = "1 life";
		cam.lifeChoice = 2.5f;
		// Index 0 is a single round; the last, shown as a bare count, never ends.
		cam.roundsChoices = new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 9999 };
		cam.roundsStrings = Names(cam.roundsChoices, "{0}");
		cam.roundsStrings[10] = "endless";
		cam.roundsChoice = 0.5f;
		cam.showdownRoundsChoice = 1.5f;
		cam.gambleWinChoices = new[] { 10, 15, 20, 25, 30, 40, 50, 75 };
		cam.gambleWinNames = Names(cam.gambleWinChoices, "{0}");
		cam.gambleWinChoice = 2.5f;
		cam.gambleLoseChoices = new[] { -3, -5, -10, -15, -20, -25, -30, -40, -50 };
		cam.gambleLossNames = Names(cam.gambleLoseChoices, "{0}");
		cam.gambleLoseChoice = 2.5f;
		cam.gambleAnteChoices = new[] { 1, 2, 3, 4, 5, 7, 10, 15 };
		cam.gambleAnteNames = Names(cam.gambleAnteChoices, "{0}");
		cam.gambleAnteChoice = 4.5f;
		// Otherwise set only while the Gamble rules tab is drawn.
		cam.gambleWinValue = cam.gambleWinChoices[Mathf.FloorToInt(cam.gambleWinChoice)];
		cam.gambleLossValue = cam.gambleLoseChoices[Mathf.FloorToInt(cam.gambleLoseChoice)];
		cam.gambleAnte = cam.gambleAnteChoices[Mathf.FloorToInt(cam.gambleAnteChoice)];

		// Indices 0..15 are SkinStyles; the others are the literal indices the menus use.
		string[] extra = { "ButtonLabelOn", "GambleMinus", "GamblePlus", "TabLabel", "Spare20", "Spare21", "Spare22",
			"TimeBox", "GambleScore", "GambleScoreLeft", "GambleScoreShadow", "GambleScoreLeftShadow" };
		int[] sizes = { 28, 30, 36, 36, 40, 56, 36, 24, 24, 56, 56, 56, 48, 48, 48, 30,
			30, 48, 48, 30, 24, 24, 24, 56, 36, 36, 36, 36 };
		cam.mainSkin = new GUISkin { name = "mainSkin", customStyles = new GUIStyle[28] };
		for (int i = 0; i < 28; i++)
			cam.mainSkin.customStyles[i] = new GUIStyle {
				name = i < 16 ? ((SkinStyles)i).ToString() : extra[i - 16],
				fontSize = sizes[i],
				padding = new RectOffset(8, 8, 4, 4)
			};
		cam.mainSkin.customStyles[(int)SkinStyles.Tooltip].padding = new RectOffset(25, 25, 16, 16);
	}

	static string[] Names(int[] values, string format)
	{
		var names = new string[values.Length];
		for (int i = 0; i < values.Length; i++) names[i] = string.Format(format, values[i]);
		return names;
	}

	static void Colours(CamScript cam)
	{
		// 4 is heat red, 9 chill blue, 13 the KarBall grey.
		cam.littleColourNames = new[] { "yellow", "lime", "green", "orange", "red", "pink", "purple", "teal", "cyan", "blue", "brown", "white", "black", "grey" };
		cam.colours = new[] {
			new Color(1, 0.85f, 0.1f), new Color(0.55f, 0.9f, 0.1f), new Color(0.1f, 0.75f, 0.2f), new Color(1, 0.5f, 0.05f),
			new Color(0.9f, 0.1f, 0.1f), new Color(1, 0.45f, 0.7f), new Color(0.55f, 0.2f, 0.85f), new Color(0.1f, 0.7f, 0.65f),
			new Color(0.2f, 0.85f, 1), new Color(0.1f, 0.3f, 0.95f), new Color(0.55f, 0.35f, 0.15f), new Color(0.95f, 0.95f, 0.95f),
			new Color(0.12f, 0.12f, 0.12f), Color.grey
		};
		// Team colours 0..7 are heat's, 8..15 chill's.
		cam.teamColourNames = new[] { "red", "flame", "orange", "amber", "crimson", "rose", "magenta", "rust",
			"blue", "sky", "cyan", "teal", "navy", "violet", "aqua", "ice" };
		cam.teamColours = new[] {
			new Color(0.9f, 0.1f, 0.1f), new Color(1, 0.35f, 0.05f), new Color(1, 0.55f, 0.1f), new Color(1, 0.75f, 0.15f),
			new Color(0.7f, 0.05f, 0.2f), new Color(1, 0.4f, 0.55f), new Color(0.85f, 0.2f, 0.6f), new Color(0.6f, 0.3f, 0.1f),
			new Color(0.1f, 0.3f, 0.95f), new Color(0.25f, 0.6f, 1), new Color(0.2f, 0.85f, 1), new Color(0.1f, 0.7f, 0.65f),
			new Color(0.1f, 0.15f, 0.6f), new Color(0.45f, 0.3f, 0.95f), new Color(0.2f, 0.85f, 0.6f), new Color(0.7f, 0.85f, 1)
		};
		cam.colourNames = new string[14];
		for (int i = 0; i < 14; i++) cam.colourNames[i] = char.ToUpper(cam.littleColourNames[i][0]) + cam.littleColourNames[i].Substring(1);
		cam.secondaryColours = Shade(cam.colours, 0.6f);
		cam.tertiaryColours = Shade(cam.colours, 0.35f);
		cam.teamSecondaryColours = Shade(cam.teamColours, 0.6f);
		cam.teamTertiaryColours = Shade(cam.teamColours, 0.35f);
		cam.headingTex = new Texture[14];
	}

	static Color[] Shade(Color[] colours, float f)
	{
		var shades = new Color[colours.Length];
		for (int i = 0; i < colours.Length; i++) shades[i] = new Color(colours[i].r * f, colours[i].g * f, colours[i].b * f);
		return shades;
	}

	static void Prefabs(CamScript cam)
	{
		// Name, weight, scale, mass, accelerateFactor, maxWheelSpeed, tightSpinSpeed, weakZ,
		// flagScoreRate: light kars accelerate and turn quicker, heavy ones reach a higher speed, hit
		// harder and score the flag faster. weakZ is in the kar's own (unscaled) space, where its
		// sphere has radius 1.5, so the light kar's weak spot is the largest part of it.
		cam.kar = Kar(null, "kar", KartWeight.Medium, 1, 1, 0.8f, 30, 0.1f, -0.95f, 1);
		cam.karSmall = Kar(cam.kar, "karSmall", KartWeight.Small, 0.85f, 0.8f, 0.9f, 28, 0.11f, -0.8f, 0.75f);
		cam.karBig = Kar(cam.kar, "karBig", KartWeight.Large, 1.2f, 1.3f, 0.7f, 32, 0.09f, -1.1f, 1.25f);

		// The battle ball is the heavy one: its respawn clears the kar it marked
		// (CamScript.WinnerAndFixedUpdate.cs), and it sets off no weak spot
		// (KarScript.OnCollisionEnter); the KarBall ball is light.
		cam.ball = Ball("ball", false, 3, 0.5f);
		cam.battleBall = Ball("battleBall", true, 2, 3);
		cam.flag = Shape("flag", new Vector3(1, 4, 2));
		cam.flag.renderer.sharedMaterial.SetColor("_Colour1", new Color(0.694f, 0.35f, 0));
		cam.bDrop = Shape("bDrop", new Vector3(1440, 1080, 0)).AddComponent<BackgroundImageScaler>();
		cam.dropTarget = Shape("dropTarget", new Vector3(1, 0, 1)).AddComponent<DropTargetScript>();
		cam.winnerCircle = Shape("winnerCircle", new Vector3(6, 0, 6)).AddComponent<WinnerCircleScript>();
		cam.botTargetMarker = Shape("botTargetMarker", new Vector3(2, 2, 2));
		// The carried flag: a trigger a kar drives into, the flag body as the last child.
		GameObject captureFlag = Engine.Prefab("captureFlag");
		var trigger = captureFlag.AddComponent<SphereCollider>();
		trigger.isTrigger = true;
		trigger.radius = 3;
		cam.captureFlag = captureFlag.AddComponent<CaptureFlagScript>();
		cam.captureFlag.dropShadow = cam.kar.dropShadow;
		Child(captureFlag, "flagBody", new Vector3(0, 2, 0), new Vector3(1, 4, 2));
	}

	// The parts of the first kar are made here and shared by the others; KarScript.Awake clones
	// each per kar.
	static KarScript Kar(KarScript parts, string name, KartWeight weight, float scale, float mass, float accelerate, float maxSpeed, float spin, float weakZ, float flagRate)
	{
		GameObject go = Shape(name, new Vector3(3, 2, 4));
		go.transform.localScale = Vector3.one * scale;
		go.AddComponent<Rigidbody>().mass = mass;
		var sphere = go.AddComponent<SphereCollider>();
		sphere.radius = 1.5f;
		go.AddComponent<AudioSource>().clip = new AudioClip(name + "Crash");
		go.AddComponent<ParticleSystem>();
		KarScript k = go.AddComponent<KarScript>();
		if (parts == null)
		{
			k.wheel = Shape("wheel", new Vector3(0.4f, 0.9f, 0.9f)).transform;
			k.dropShadow = Shape("dropShadow", new Vector3(3, 0, 4)).transform;
			k.dropReflection = Shape("dropReflection", new Vector3(3, 2, 0)).transform;
			k.dropBoost = Shape("dropBoost", new Vector3(4, 0, 4)).transform;
			k.boostFlash = Shape("boostFlash", new Vector3(2, 2, 0)).AddComponent<BoostScript>();
			k.selector = Shape("selector", new Vector3(4, 4, 0)).AddComponent<SelectFireScript>();
			k.DropProject = Engine.Prefab("DropProject").transform;
			k.DropProject.gameObject.AddComponent<Projector>();
			k.dustEmitter = Engine.Prefab("dustEmitter").AddComponent<ParticleEmitter>();
			k.explosion = Effect("explosion", 8);
			k.shockWave = Effect("shockWave", 20);
			k.delayedDing = Engine.Prefab("delayedDing").AddComponent<DelayedDingScript>();
			// pMatUp takes over while the kar is upright, so KarScript alone grips the ground; the
			// kar starts on pMatDown. Both bounce kars apart a little.
			k.pMatUp = new PhysicMaterial("pMatUp") { dynamicFriction = 0, staticFriction = 0, bounciness = 0.4f };
			k.pMatDown = new PhysicMaterial("pMatDown") { dynamicFriction = 0.6f, staticFriction = 0.6f, bounciness = 0.4f };
			Placeholders(k);
		}
		else
			foreach (FieldInfo f in typeof(KarScript).GetFields())
				if (!f.FieldType.IsValueType && f.GetValue(parts) != null) f.SetValue(k, f.GetValue(parts));
		sphere.material = k.pMatDown;
		k.weightChoice = (int)weight;
		// Wheels 0 and 2 (left and right) are the front pair, which Update steers the same way.
		k.wheels = new Transform[4];
		k.localPositions = new[] { new Vector3(-1.1f, -0.9f, 1.1f), new Vector3(-1.1f, -0.9f, -1.1f), new Vector3(1.1f, -0.9f, 1.1f), new Vector3(1.1f, -0.9f, -1.1f) };
		k.wheelLengths = new[] { 0.45f, 0.45f, 0.45f, 0.45f };
		k.wheelScale = 1;
		// Per fixed step (50 a second), the wheels gain accelerateFactor / 2 while Up is held (Awake
		// halves it), so the medium kar reaches its 30 m/s in 1.5 s and covers about 37 m in 2 s;
		// braking stops it in half a second, letting go in about three.
		k.accelerateFactor = accelerate;
		k.maxWheelSpeed = maxSpeed;
		k.minWheelSpeed = -12;
		k.brakeFactor = 2.4f;
		k.wheelDrop = 0.25f;
		k.engineDrop = 0.5f;
		// The ground pulls the kar's velocity towards the wheels' by friction^1.2 of the gap each
		// step: friction falls from 0.8 with no slip to 0.1 at 20 m/s of slip (index 5 at slip *
		// 0.25), so a kar grips while driving and a boost carries it on for a while.
		k.frictionLookup = new[] { 0.8f, 0.6f, 0.4f, 0.25f, 0.15f, 0.1f };
		k.inverseFrictionScale = 0.25f;
		// Yaw rate is forward speed times spinSpeed, limited by tightSpinSpeed blending to
		// maxSpinSpeed at 160 m/s: about 1 rad/s at 10 m/s and 2.7 at 30 (a turn of 11 m radius).
		k.turnRate = 0.02f;
		k.tightSpinSpeed = spin;
		k.maxSpinSpeed = spin * 0.4f;
		// A boost adds (boostFactor - 0.4 wheel speed) forwards, up to 2.7 times with full heat.
		k.boostFactor = 25;
		// An explosion pushes others by explosionMagnitude / sqrt(distance) / mass: 10 m/s at 16 m.
		k.explosionMagnitude = 40;
		k.weakZ = weakZ;
		// Extra gravity per step (halved in Awake): 10 m/s^2 on top of the engine's 9.81.
		k.gravityForce = 0.4f;
		k.inverseMoment = 0.05f;
		k.spinReduction = 0.5f;
		k.flagScoreRate = flagRate;
		return k;
	}

	static BallScript Ball(string name, bool heavy, float radius, float mass)
	{
		GameObject go = Shape(name, Vector3.one * radius * 2);
		go.AddComponent<Rigidbody>().mass = mass;
		var sphere = go.AddComponent<SphereCollider>();
		sphere.radius = radius;
		// Rolling stands in as sliding with little friction.
		sphere.material = new PhysicMaterial(name + "PhysicMaterial") { dynamicFriction = 0.02f, staticFriction = 0.02f, bounciness = 0.6f };
		BallScript ball = go.AddComponent<BallScript>();
		ball.isHeavy = heavy;
		ball.untouched = true;
		ball.selectorInst = Child(go, "selector", Vector3.zero, Vector3.one * radius * 2.8f).AddComponent<SelectFireScript>();
		ball.selectorInst.renderer.enabled = false;
		return ball;
	}

	// Per LevelChoice index (5 is never offered and stays empty): the floor's size in x and z and
	// where walls stand (rects in x, z).
	static void Levels(CamScript cam)
	{
		cam.levelNames = new[] { "Sandstorm", "Clover Patch", "Crossroads", "Hangar", "KarBall", "", "Turntable", "Overgrowth", "Compression", "Boxindale", "Intercrossing", "Bottleneck" };
		cam.levelTips = new[] {
			"Last kar standing, in the sand.",
			"A wide open field. Nowhere to hide.",
			"Walled in: nobody falls off, so push harder.",
			"A big open hangar floor.",
			"A long pitch with a goal at each end.",
			"",
			"The floor turns faster and faster.",
			"The grass grows out from the middle. Keep off it!",
			"Slippery ice. Brake early.",
			"Boxes to hide behind.",
			"Crossing lanes painted on the floor.",
			"Two ends joined by a narrow gap."
		};
		cam.levels = new GameObject[12];
		cam.levelRenderer = new Renderer[12];
		cam.levelTransform = new Transform[12];
		cam.levelNavMesh = new Mesh[12];
		cam.levelSpawnMesh = new Mesh[12];
		cam.levelTex = new Texture2D[12];
		cam.safetyTex = new Texture2D[12];
		cam.levelZones = new Texture2D[12];
		cam.levelClouds = new Texture2D[12];
		cam.levelSplitTeams = new bool[12];
		cam.levelSpawnCycle = new bool[12];
		cam.levelFlagY = new float[12];

		Level(cam, 0, 120, 120);
		Level(cam, 1, 120, 120);
		Lines(Level(cam, 2, 120, 120,
			new Rect(-63, -63, 3, 126), new Rect(60, -63, 3, 126), new Rect(-60, -63, 120, 3), new Rect(-60, 60, 120, 3)));
		Level(cam, 3, 120, 120);
		Goals(Level(cam, 4, 160, 100), 160);
		Level(cam, 6, 120, 120).AddComponent<DrillScript>();
		Level(cam, 7, 200, 200).AddComponent<OvergrowthScript>();
		Level(cam, 8, 120, 120);
		// Alpha at or below 0.5 is slippery ground (KarScript multiplies the slip by 5).
		cam.levelTex[8].color = new Color(0, 0, 0, 0.25f);
		Level(cam, 9, 120, 120, new Rect(-38, -8, 16, 16), new Rect(22, -8, 16, 16));
		Lines(Level(cam, 10, 120, 120));
		Goals(Level(cam, 11, 160, 100, new Rect(-2, -50, 4, 30), new Rect(-2, 20, 4, 30)), 160);
		cam.levelSplitTeams[4] = cam.levelSplitTeams[11] = true;
	}

	static GameObject Level(CamScript cam, int i, float w, float d, params Rect[] walls)
	{
		string name = cam.levelNames[i].Replace(" ", "");
		GameObject root = Engine.Prefab(name);
		root.tag = "Level";
		root.layer = 12;
		cam.levelRenderer[i] = Paint(root, new Vector3(w, 1, d));
		// The floor: its top at y = 0, 20 m thick. Turntable's turns under DrillScript, on a child
		// tagged "Level" that it keeps tilted -90 degrees, so there the box is in x, -z, y.
		GameObject ground = root;
		if (i == (int)LevelChoice.Turntable)
		{
			ground = Child(root, "turntableFloor", Vector3.zero, new Vector3(w, d, 1));
			ground.tag = "Level";
			ground.layer = 12;
			ground.transform.localEulerAngles = new Vector3(-90, 0, 0);
		}
		var floor = ground.AddComponent<BoxCollider>();
		floor.material = floorMaterial;
		floor.center = ground == root ? new Vector3(0, -10, 0) : new Vector3(0, 0, -10);
		floor.size = ground == root ? new Vector3(w, 20, d) : new Vector3(w, d, 20);
		foreach (Rect r in walls)
		{
			// From the bottom of the floor to 4 m above it.
			GameObject wall = Child(root, "wall", new Vector3(r.center.x, -8, r.center.y), new Vector3(r.width, 24, r.height));
			wall.tag = "Wall";
			wall.AddComponent<BoxCollider>().size = new Vector3(r.width, 24, r.height);
		}
		// The nav and spawn meshes are drawn in the space of this child, tilted as an imported
		// mesh is: a point (x, y, z) of the world is (x, -z, y) in it.
		GameObject layout = Child(root, "layout", Vector3.zero, Vector3.zero);
		layout.transform.localEulerAngles = new Vector3(-90, 0, 0);
		cam.levels[i] = root;
		cam.levelTransform[i] = layout.transform;
		cam.levelNavMesh[i] = NavMesh(name + "NavMesh", w, d, walls);
		cam.levelSpawnMesh[i] = SpawnRing(name + "SpawnMesh", w, d, walls);
		// One colour each: no hot zone (red 0), gripping ground (alpha 1), safe to attack (alpha 0),
		// one zone.
		cam.levelTex[i] = Tex(name + "Tex", new Color(0, 0, 0, 1));
		cam.safetyTex[i] = Tex(name + "SafetyTex", new Color(0, 0, 0, 0));
		cam.levelZones[i] = Tex(name + "Zones", new Color(0, 0, 0, 1));
		cam.levelClouds[i] = Tex(name + "Clouds", Color.white);
		cam.levelSpawnCycle[i] = true;
		cam.levelFlagY[i] = 10;
		return root;
	}

	static void Lines(GameObject level)
	{
		Child(level, "lines", new Vector3(0, 0.01f, 0), new Vector3(100, 0, 100)).AddComponent<LineInitialiserScript>();
	}

	// The KarBall goals, each team's at its own end of x (chill spawns on x > 0), on the floor with
	// a reach of 12 m: a ball or a flag carrier that gets that near scores for the other team.
	static void Goals(GameObject level, float w)
	{
		GoalScript heat = Child(level, "HeatGoal", new Vector3(-w / 2 + 6, 0, 0), Vector3.zero).AddComponent<GoalScript>();
		GoalScript chill = Child(level, "ChillGoal", new Vector3(w / 2 - 6, 0, 0), Vector3.zero).AddComponent<GoalScript>();
		chill.teamChill = true;
		heat.range = chill.range = 12;
	}

	// Two triangles a cell of a grid with lines at most 20 m apart and at each wall's edges, leaving
	// out the cells a wall stands on; corners are shared, so neighbouring triangles link (NavTri
	// allows 256 triangles).
	static Mesh NavMesh(string name, float w, float d, Rect[] walls)
	{
		List<float> xs = GridLines(w, walls, r => r.xMin, r => r.xMax), zs = GridLines(d, walls, r => r.yMin, r => r.yMax);
		int nx = xs.Count - 1, nz = zs.Count - 1;
		var vertices = new Vector3[(nx + 1) * (nz + 1)];
		for (int z = 0; z <= nz; z++)
			for (int x = 0; x <= nx; x++)
				vertices[z * (nx + 1) + x] = Layout(xs[x], 0, zs[z]);
		var triangles = new List<int>();
		for (int z = 0; z < nz; z++)
			for (int x = 0; x < nx; x++)
			{
				var cell = new Rect(xs[x], zs[z], xs[x + 1] - xs[x], zs[z + 1] - zs[z]);
				if (Array.Exists(walls, r => r.Overlaps(cell))) continue;
				int a = z * (nx + 1) + x, c = a + nx + 1;
				triangles.AddRange(new[] { a, c, a + 1, a + 1, c, c + 1 });
			}
		return new Mesh { name = name, vertices = vertices, triangles = triangles.ToArray() };
	}

	// Across a floor of the given size: every 20 m or less, and the walls' edges inside it.
	static List<float> GridLines(float size, Rect[] walls, Func<Rect, float> min, Func<Rect, float> max)
	{
		var lines = new SortedSet<float>();
		int n = Mathf.CeilToInt(size / 20);
		for (int i = 0; i <= n; i++) lines.Add(size * i / n - size / 2);
		foreach (Rect r in walls)
			foreach (float edge in new[] { min(r), max(r) })
				if (Mathf.Abs(edge) < size / 2) lines.Add(edge);
		return new List<float>(lines);
	}

	// Sixteen points round an oval at 0.45 of the floor, 2.5 m up, less those near a wall: 54 m
	// out on a 120 m floor, so that with a dozen kars about one point is still 40 m from them all.
	static Mesh SpawnRing(string name, float w, float d, Rect[] walls)
	{
		var points = new List<Vector3>();
		for (int i = 0; i < 16; i++)
		{
			var p = new Vector2(Mathf.Sin(i * Mathf.PI / 8) * w * 0.45f, Mathf.Cos(i * Mathf.PI / 8) * d * 0.45f);
			if (!Array.Exists(walls, r => new Rect(r.x - 5, r.y - 5, r.width + 10, r.height + 10).Contains(p))) points.Add(Layout(p.x, 2.5f, p.y));
		}
		return new Mesh { name = name, vertices = points.ToArray() };
	}

	static Vector3 Layout(float x, float y, float z) { return new Vector3(x, -z, y); }

	static Texture2D Tex(string name, Color colour)
	{
		return new Texture2D(1, 1) { name = name, color = colour };
	}

	// A prefab with a blank renderer of the given size.
	static GameObject Shape(string name, Vector3 size)
	{
		GameObject go = Engine.Prefab(name);
		Paint(go, size);
		return go;
	}

	static GameObject Child(GameObject parent, string name, Vector3 position, Vector3 size)
	{
		GameObject go = size == Vector3.zero ? Engine.Prefab(name) : Shape(name, size);
		go.transform.parent = parent.transform;
		go.transform.localPosition = position;
		return go;
	}

	static Renderer Paint(GameObject go, Vector3 size)
	{
		var r = go.AddComponent<Renderer>();
		r.sharedMaterial = new Material(shader) { name = go.name + "Material" };
		r.localBounds = new Bounds(Vector3.zero, size);
		return r;
	}

	// Explosions and shock waves end themselves, as their particle effects would.
	static GameObject Effect(string name, float size)
	{
		GameObject go = Shape(name, Vector3.one * size);
		go.AddComponent<Expire>();
		return go;
	}

	sealed class Expire : MonoBehaviour
	{
		public float life = 1.5f;

		void Start() { Destroy(gameObject, life); }
	}

	// Every Texture, Material, AudioClip and Shader field (or array element) still empty gets a
	// blank one named after it.
	static void Placeholders(object target)
	{
		foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (f.FieldType.IsArray && f.GetValue(target) is UnityEngine.Object[] array)
			{
				for (int i = 0; i < array.Length; i++)
					if (array[i] == null) array[i] = Blank(f.FieldType.GetElementType(), f.Name + i);
			}
			else if (f.GetValue(target) == null && Blank(f.FieldType, f.Name) is UnityEngine.Object blank) f.SetValue(target, blank);
		}
	}

	static UnityEngine.Object Blank(Type type, string name)
	{
		if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(1, 1) { name = name };
		if (type == typeof(Material)) return new Material(shader) { name = name };
		if (type == typeof(Shader)) return new Shader { name = name };
		if (type == typeof(AudioClip)) return new AudioClip(name);
		return null;
	}
}
