/*
 * A Unity component that sets up a match scene and holds state the rest of the game reads through
 * static fields and the singletonCam reference. Awake reads saved preferences, adds one
 * AudioSource per sound, sizes the static and bot arrays, and creates the pooled objects. Those
 * objects are 24 inactive kars, a ball, a flag, a backdrop, a capture flag and a drop target. It
 * also starts one BotAI coroutine per bot slot. colourKar and the weak-spot methods change the
 * pooled kars' materials, and ding/unDing set the beep pitch from where a score sits in the
 * current range. The static methods dereference singletonCam and kars, so they need Awake to have
 * run first.
 */
using UnityEngine;

[System.Serializable]
public partial class CamScript : MonoBehaviour
{
	public bool isDemo;
	public int helpMode;
	public string[] helpTexts;
	public bool pausedSettings;
	public bool antiAliasing;
	public GUISkin mainSkin;
	public Material sandyDropMat;
	public Material standardDropMat;
	public Material titleTextMat;
	public Vector3[] selectPositions;
	public Shader KarShader3;
	public Shader KarShader2;
	public Shader WheelShader3;
	public Shader WheelShader2;
	public Texture textureOne;
	public Texture textureTwo;
	public Texture textureThree;
	public Texture textureFour;
	public Texture textureNoGlow;
	public Texture textureGlow;
	public Texture KarBOOMTitle;
	public Texture KarBOOMOverlay;
	public Color overlayColour;
	public Texture KarBOOMVersion;
	public Texture KlassicTitle;
	public Texture KarBallTitle;
	public Texture GambleTitle;
	public Texture ShowdownTitle;
	public Texture GlowyOutline;
	[System.NonSerialized]
	public static CamScript singletonCam;
	public GameObject thisLevel;
	public Texture iconKey;
	public Texture iconKeyOn;
	public Texture iconGamepad;
	public Texture iconGamepadOn;
	public Texture iconBot;
	public Texture iconBotOn;
	public Texture[] headingTex;
	public Texture h_win;
	public Texture h_score;
	public Texture h_denied;
	public Texture h_bid;
	public Texture h_heat;
	public Texture h_chill;
	public Texture h_klassic;
	public Texture h_showdown;
	public Texture h_gamble;
	public Texture h_karball;
	public Texture h_ante;
	public Texture h_tie;
	public Texture h_tiebreak;
	public Texture h_3;
	public Texture h_2;
	public Texture h_1;
	public Texture h_play;
	public Texture resultsDrop;
	public Texture iconPatch;
	public Texture iconClosed;
	public Texture iconOpen;
	public Texture iconIced;
	public Texture iconOneWay;
	public Texture iconPodium;
	public Texture iconBottleneck;
	public Texture iconKarBall;
	public Texture iconSandstorm;
	public Texture iconTurntable;
	public Texture iconOvergrowth;
	public Texture underIconDark;
	public Texture underIconMedium;
	public Texture underIconLight;
	public string[] levelNames;
	public string[] levelTips;
	public GameObject[] levels;
	public Texture2D[] levelTex;
	public Texture2D[] safetyTex;
	public Renderer[] levelRenderer;
	public Mesh[] levelSpawnMesh;
	public Mesh[] levelNavMesh;
	public Transform[] levelTransform;
	public bool[] levelSplitTeams;
	public int[] levelModeEnabled;
	public Texture2D[] levelClouds;
	public float[] levelFlagY;
	public bool[] levelSpawnCycle;
	public Texture2D[] levelZones;
	public string[] teamColourNames;
	public string[] difficultyHelpers;
	public string[] colourNames;
	public string[] littleColourNames;
	public string[] weightNames;
	public string[] styleNames;
	public string[] controlNames;
	public Color[] teamColours;
	public Color[] teamSecondaryColours;
	public Color[] teamTertiaryColours;
	public Color[] colours;
	public Color[] secondaryColours;
	public Color[] tertiaryColours;
	public KarScript kar;
	public KarScript karSmall;
	public KarScript karBig;
	public BallScript ball;
	public BallScript battleBall;
	public GameObject flag;
	public GameObject flagInstance;
	public BackgroundImageScaler bDrop;
	public BackgroundImageScaler bDropInstance;
	public GameObject botTargetMarker;
	public WinnerCircleScript winnerCircle;
	public CaptureFlagScript captureFlag;
	public CaptureFlagScript captureFlagInstance;
	public DropTargetScript dropTarget;
	public float retreatSpeed;
	public float strafeSpeed;
	public float targetDist;
	public float upperTargetDist;
	public float borderUpper;
	public float borderLower;
	public float borderLeft;
	public float borderRight;
	public float minDist;
	public AudioClip boomFile;
	public AudioClip boostFile;
	public AudioClip rumbleFile;
	public AudioClip beep1File;
	public AudioClip beep2File;
	public AudioClip dingFile;
	public AudioClip unDingFile;
	public bool doDing = true;
	public AudioClip click1File;
	public AudioClip click2File;
	public AudioClip musicFile;	
	public bool musicOn = true;
	public AudioClip introFile;
	public AudioClip introFillFile;
	public AudioClip outroFile;
	public AudioSource boomSource;
	public AudioSource boostSource;
	public AudioSource rumbleSource;
	public AudioSource beepSource;
	public AudioSource musicSource;
	public AudioSource outroSource;
	public float boomPitch;
	public float boostPitch;
	public float rumblePitch;
	/// <summary>
	/// Holds 24 kars after Awake. The index is the PlayerKey value cast to int, so slots 12 to 23
	/// are the ones handed to BotAI.
	/// </summary>
	[System.NonSerialized] public static KarScript[] kars;
	[System.NonSerialized] public static BallScript ballInstance;
	/// <summary>
	/// Awake sets each entry to 1.0 and then to -0.5 before deactivating the kar, so after startup
	/// every entry is -0.5.
	/// </summary>
	[System.NonSerialized] public static float[] karsActive;
	[System.NonSerialized] public static string[] karScoreStrings;
	/// <summary>
	/// Awake fills all 12 entries with -1 except [0] = 0 and [1] = 13. Those are the two kars it
	/// sets up with showScore.
	/// </summary>
	[System.NonSerialized] public static int[] targetIndices;
	[System.NonSerialized] public static float ballActive;
	[System.NonSerialized] public static MenuState mainMenu;
	[System.NonSerialized] public static MenuState mainSubMenu;
	[System.NonSerialized] public static float startupCountdown = 5.0f;
	[System.NonSerialized] public static int roundNum;
	[System.NonSerialized] public static int winnerId = -1;
	[System.NonSerialized] public static GUIContent[] levelSelectContent;
	
	[System.NonSerialized] public static float camShake;
	
	[System.NonSerialized] public static int heatScore;
	[System.NonSerialized] public static int chillScore;
	[System.NonSerialized] public static int heatRoundsWon;
	[System.NonSerialized] public static int chillRoundsWon;
	
	[System.NonSerialized] public static Transform levelParent;

	[System.NonSerialized] public static float[] goodTime;
	[System.NonSerialized] public static float[] badTime;
	[System.NonSerialized] public static float chillGoodTime;
	[System.NonSerialized] public static float chillBadTime;
	[System.NonSerialized] public static float heatGoodTime;
	[System.NonSerialized] public static float heatBadTime;
	[System.NonSerialized] public static float chillLightUp;
	[System.NonSerialized] public static float heatLightUp;
	public float scoreOffsetChillX;
	public float scoreOffsetHeatX;
	public float scoreOffsetChillY;
	public float scoreOffsetHeatY;
	public float[] scoreOffsetY;
	public float[] scoreOffsetX;
	/// <summary>
	/// Awake sizes this to 24, one entry per kar, while scoreLightUp gets 14 entries.
	/// </summary>
	[System.NonSerialized] public static float[] karLightUp;
	[System.NonSerialized] public static float[] scoreLightUp;
	[System.NonSerialized] public static bool levelSpins;
	[System.NonSerialized] public static Vector3 levelSpinVel;
	/// <summary>
	/// These loop counters are shared fields. Awake's loops use the field i, while ding and unDing
	/// declare their own local i.
	/// </summary>
	int i;
	int j;
	int k;
	int l;
	int m;
	int n;
	Vector3 maxScreenPos;
	Vector3 minScreenPos;
	Vector3 tempScreenPos;
	bool isSet;
	Vector3 camVel;
	float temp;
	float temp2;
	[System.NonSerialized] public static Vector3 chillGoalPos;
	[System.NonSerialized] public static Vector3 heatGoalPos;
	[System.NonSerialized] public static float chillGoalRange;
	[System.NonSerialized] public static float heatGoalRange;
	Texture titleCard;	
	public float maxTimeScale = 1.0f;
	[System.NonSerialized] public static bool roundOver;
	[System.NonSerialized] public static bool celebratingGoal;
	public float maxDist;
	[System.NonSerialized] public static int currentLevelIndex;
	[System.NonSerialized] public static bool[] mutators;
	[System.NonSerialized] public static int gameMode;
	[System.NonSerialized] public static int victory;
	[System.NonSerialized] public static float timeLimit;
	[System.NonSerialized] public static int scoreLimit;
	[System.NonSerialized] public static int lifeLimit;
	public float timeChoice;
	public float bonusChoice;
	public float scoreChoice;
	public float lifeChoice;
	public float gambleWinChoice;
	public float gambleLoseChoice;
	public float gambleAnteChoice;
	public int[] timeLimits;
	public int[] flagBonuses;
	public int[] scoreLimits;
	public int[] lifeLimits;
	public int[] gambleWinChoices;
	public int[] gambleLoseChoices;
	public int[] gambleAnteChoices;
	public string[] timeLimitNames;
	public string[] bonusNames;
	public string[] scoreLimitNames;
	public string[] lifeLimitNames;
	public string[] gambleWinNames;
	public string[] gambleLossNames;
	public string[] gambleAnteNames;
	/// <summary>
	/// Awake sets all four confirmation counters to -100.
	/// </summary>
	public int quitConfirm;
	public int restartConfirm;
	public int bidConfirm;
	public int passConfirm;
	/// <summary>
	/// Awake sets this to boostOpaq + 1, so straight after startup the two values never match.
	/// </summary>
	public float lastBoostOpaq;
	public float boostOpaq = 1.0f;
	public bool trained;
	bool showToolTip = true;
	bool showScores = false;
	bool showRounds = false;
	public Texture buttonOff;
	public Texture buttonOver;
	public Texture buttonOn;
	public Texture buttonOnHover;
	public Texture addOff;
	public Texture addHover;
	public Texture addOn;
	public Texture exOff;
	public Texture exHover;
	public Texture exOn;
	public Texture bigOff;
	public Texture bigHover;
	public Texture bigOn;
	public Texture topTex;
	public bool[] cursorActivated;
	public float[] cursorHovering;
	public Texture thatSingleButton;
	public Texture[] cursorTex;
	public Vector2[] cursorPosition;
	public Vector2[] cursorRelPos;
	public Vector2 mousePosition;
	public Texture mouseCursorTex;
	public bool[] configuring;
	public int buttonPressNum;
	public int gamepadResponsible;
	
	public Matrix4x4 swapMat;
	public Vector3 scale;
	public Vector3 offsetVec;
	
	public Texture scoreBar;
	public Texture blankBar;
	public Texture gambleXTex;
	public Texture gamblePassTex;
	public Texture gamblePendTex;
	public Texture gambleBettTex;
	public Texture gambleTargTex;
	public bool gambleResults;
	public int gambleAnte;
	public string gambleHeader;
	public int gambleDealer;
	public int gambleBetter;
	public int gambleWinValue;
	public int gambleLossValue;
	public int gambleTarget;
	public int[] gambleTimes;
	public int[] gambleValues;
	public bool[] gamblePassed;
	public int targetValue;
	public float gambleMenuOffsetConst = 215.0f;
	public float gambleMenuOffsetFactor;
	public float gambleMenuOffsetVel;
	public string gambleTargetString;
	public bool givingAnte;
	public bool gambleWon;
	int lastBeepTrigger;
	int preserveControl;
	public float showdownRoundsChoice= 1.5f;
	public float roundsChoice = 1.5f;
	public bool showdownWinByTwo;
	public string[] roundsStrings;
	public int[] roundsChoices;
	float mainMenuOffsetVel;
	float mainMenuOffset;
	float mainMenuOffsetConstant = 225.0f;
	public int klassicLevelChoice = 1;
	public int showdownLevelChoice;
	public int gambleLevelChoice = 3;
	public int karballLevelChoice = 11;
	public int deltaButtonY;
	public int teamOffsetY;
	public bool teamsPlaying = false;
	
	[System.NonSerialized] public static bool respawnTriggering;
	[System.NonSerialized] public static Vector3 goalPosition;
	[System.NonSerialized] public static bool chillScored;
	[System.NonSerialized] public static Vector3 zeroFlagVec;
	
	public bool mouseLeftUsed;
	public bool[] anyButtonUsed;
	public bool[] anyGamepad;
	/// <summary>
	/// Allocated in Awake as 8 gamepads by 20 buttons.
	/// </summary>
	public bool[,] everyGamepadButton;
	public float lastRealTime;
	public float realDeltaTime;
	public float lastVolume = 1.0f;
	public bool lastMusicOn = true;
	public bool lastDoDing = true;
	public bool lastFullScreen = false;
	public bool isFullScreen;
	public float breakTheTie;
	public Vector3 headingOffset;
	bool isGame;
	bool isTie;
	int currentLeader;
	int currentLeaderScore;
	int runnerUpScore;
	bool winByTwo;
	[System.NonSerialized] public static bool teamEnabled;
	bool storeTeam;
	Color tempColor;
	public bool overtime;
	public bool flagBonusAwarded;
	public bool oldOvertime;
	public int fixedUpdateCycleNum;
	[System.NonSerialized] public static float overGrowthRadius;
	public float[] stratWeights;
	/// <summary>
	/// The bot grids are allocated in Awake as 12 bots by 16 entries. BotThreatDir is the exception
	/// at 12 by 12.
	/// </summary>
	public float[,] BotArea;
	public float[,] BotNearestGrass;
	public float[,] BotNearestDirt;
	public float[,] BotThreatDir;
	public BotState[] BotStates;
	public Vector3[,] BotPaths;
	public Vector3 tempVec;
	public Vector3 tempVec2;
	/// <summary>
	/// Awake sizes this to 24 entries and handyWeightList to 12.
	/// </summary>
	public bool[] handyCheckList;
	public float[] handyWeightList;
	public float targDist;
	public Vector2 genericVec2;
	public int scanRotator;
	public int assessRotator;
	public Vector2[] botScanDirs;
	public Vector3 safetyDir;

	/// <summary>
	/// Swaps the _GlowMap texture on every pooled kar, inactive ones included. Reading
	/// renderer.material gives each kar its own material instance, so the change stays per kar
	/// rather than shared.
	/// </summary>
	public void enableWeakSpot()
	{
		foreach (KarScript karInstance in kars)
			karInstance.renderer.material.SetTexture("_GlowMap", textureGlow);
	}
	/// <summary>
	/// Counterpart of enableWeakSpot that puts textureNoGlow back on every kar.
	/// </summary>
	public void disableWeakSpot()
	{
		foreach (KarScript karInstance in kars)
			karInstance.renderer.material.SetTexture("_GlowMap", textureNoGlow);
	}
	/// <summary>
	/// Picks the team palette by teamColourChoice when teams are on, or the free-for-all palette by
	/// colourChoice otherwise. Styles 1–2 take the secondary colour as _Colour2 and styles 3–4 the
	/// tertiary. Styles above 4 swap roles, so the base colour becomes _Colour2 and another colour
	/// becomes _Colour1. Style 0 leaves _Colour2 as the material already had it.
	/// </summary>
	public void colourKar(int index)
	{
		KarScript karInstance = kars[index];
		Material karMat = karInstance.renderer.material;
		int style = karInstance.styleChoice;
		if (teamEnabled)
		{
			int colourIndex = karInstance.teamColourChoice;
			karMat.SetColor("_Colour1", teamColours[colourIndex]);
			if (style == 1 || style == 2) karMat.SetColor("_Colour2", teamSecondaryColours[colourIndex]);
			else if (style == 3 || style == 4) karMat.SetColor("_Colour2", teamTertiaryColours[colourIndex]);
			else if (style > 4)
			{
				karMat.SetColor("_Colour2", teamColours[colourIndex]);
				// Team colour indices above 7 get their secondary colour scaled to 75 %.
				// Multiplying a Color by a float scales alpha too. For example, style 5 with
				// teamColourChoice 9 gives _Colour2 = teamColours[9] and _Colour1 =
				// teamSecondaryColours[9] * 0.75.
				karMat.SetColor("_Colour1", colourIndex <= 7 ? teamSecondaryColours[colourIndex] : teamSecondaryColours[colourIndex] * 0.75f);
			}
		}
		else
		{
			int colourIndex = karInstance.colourChoice;
			karMat.SetColor("_Colour1", colours[colourIndex]);
			if (style == 1 || style == 2) karMat.SetColor("_Colour2", secondaryColours[colourIndex]);
			else if (style == 3 || style == 4) karMat.SetColor("_Colour2", tertiaryColours[colourIndex]);
			else if (style > 4)
			{
				karMat.SetColor("_Colour2", colours[colourIndex]);
				// Only the KarBall colour choice uses the tertiary colour for the swapped
				// _Colour1, and every other choice uses the secondary.
				karMat.SetColor("_Colour1", colourIndex == (int)ColourChoice.KarBall ? tertiaryColours[colourIndex] : secondaryColours[colourIndex]);
			}
		}
		Texture mainTex;
		// Maps the style to a texture. 1, 3 and 6 get textureTwo; 2, 4 and 5 get textureThree; 7
		// gets textureFour. 0 and any other value get textureOne.
		if (style == 1 || style == 3 || style == 6) mainTex = textureTwo;
		else if (style == 2 || style == 4 || style == 5) mainTex = textureThree;
		else if (style == 7) mainTex = textureFour;
		else mainTex = textureOne;
		karMat.SetTexture("_MainTex", mainTex);
		// The colour is read back after the swap, so for styles above 4 the reflection tint comes
		// from the swapped _Colour1. The whole colour, alpha included, is scaled to 34 %.
		karInstance.dropReflectionInstance.renderer.material.color = karMat.GetColor("_Colour1") * 0.34f;
		// Pushes the saved boost opacity onto this kar's boost effect each time it is recoloured.
		karInstance.dropBoostInstance.renderer.material.SetFloat("_Alpha", boostOpaq);
	}
	/// <summary>
	/// Replaces the kar in a slot with a fresh prefab clone of the chosen weight at the origin.
	/// Unity's Destroy takes effect at the end of the frame. Settings such as colour, team, inputId
	/// and style are not copied to the new clone here, and colourKar is not called.
	/// </summary>
	public void setWeight(int index, int weight)
	{
		Destroy(kars[index].gameObject);
		switch (weight)
		{
		case (int)KartWeight.Small: kars[index] = (KarScript)Instantiate(karSmall, Vector3.zero, Quaternion.identity); break;
		case (int)KartWeight.Medium: kars[index] = (KarScript)Instantiate(kar, Vector3.zero, Quaternion.identity); break;
		case (int)KartWeight.Large: kars[index] = (KarScript)Instantiate(karBig, Vector3.zero, Quaternion.identity); break;
		}
	}

	/// <summary>
	/// The order matters here. The static arrays are allocated before the kar loop, and colourKar
	/// inside that loop needs teamColours and colours set in the inspector. levelTips must be at
	/// least as long as levelNames, and cursorPosition must hold at least 8 entries.
	/// </summary>
	public void Awake()
	{
		Screen.showCursor = false;
		// A missing Fullscreen key reads as 1, so the game starts fullscreen at the desktop
		// resolution unless a 0 has been saved.
		if (PlayerPrefs.GetInt("Fullscreen", 1) > 0)
		{
			Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
			lastFullScreen = isFullScreen = true;
		}
		else lastFullScreen = isFullScreen = false;
		// Each preference only overrides the inspector value when its key exists. MUS turns music
		// on for any nonzero value and off for 0.
		if (PlayerPrefs.HasKey("AA") && PlayerPrefs.GetInt("AA") > 0) antiAliasing = true;
		if (PlayerPrefs.HasKey("VOL")) AudioListener.volume = PlayerPrefs.GetFloat("VOL");
		if (PlayerPrefs.HasKey("MUS")) if (PlayerPrefs.GetInt("MUS") != 0) musicOn = true; else musicOn = false;
		// Forced on at every startup, and not read from preferences.
		doDing = true;
		// BOOST defaults to fully opaque when never saved.
		boostOpaq = PlayerPrefs.GetFloat("BOOST", 1.0f);
		lastBoostOpaq = boostOpaq + 1.0f;
		currentLevelIndex = 0;
		quitConfirm = restartConfirm = bidConfirm = passConfirm = -100;
		BotPaths = new Vector3[12, 16];
		BotStates = new BotState[12];
		BotArea = new float[12, 16];
		BotNearestDirt = new float[12, 16];
		BotNearestGrass = new float[12, 16];
		BotThreatDir = new float[12, 12];
		handyCheckList = new bool[24];
		handyWeightList = new float[12];
		// Each level-select entry pairs a level name with the tip at the same index, used as the
		// GUIContent tooltip.
		levelSelectContent = new GUIContent[levelNames.Length];
		for (i = 0; i < levelNames.Length; i++) levelSelectContent[i] = new GUIContent(levelNames[i], levelTips[i]);
		// Builds a fixed pool of 256 NavTri objects, each with its index equal to its array
		// position.
		NavTri.allTris = new NavTri[256];
		for (i = 0; i < 256; i++)
		{
			NavTri.allTris[i] = new NavTri(i);
			NavTri.allTris[i].index = i;
		}
		// Every sound gets its own AudioSource so they can play at the same time. Only rumble and
		// music loop.
		boomSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
		boomSource.clip = boomFile;
		boomSource.volume = 1.0f;
		boostSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
		boostSource.clip = boostFile;
		boostSource.volume = 0.7f;
		rumbleSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
		rumbleSource.clip = rumbleFile;
		rumbleSource.volume = 0.7f;
		rumbleSource.loop = true;
		beepSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
		beepSource.clip = beep1File;
		beepSource.volume = 1.0f;
		musicSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
		musicSource.clip = musicFile;
		// When music is off it still plays, muted at volume 0. The outro source follows the same
		// volume rule but is not started here.
		musicSource.volume = !musicOn ? 0.0f : 1.0f;
		musicSource.loop = true;
		musicSource.Play();
		outroSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
		outroSource.clip = outroFile;
		outroSource.volume = !musicOn ? 0.0f : 1.0f;
		mainMenu = MenuState.MainMenu;
		kars = new KarScript[24];
		karsActive = new float[24];
		goodTime = new float[24];
		badTime = new float[24];
		karLightUp = new float[24];
		scoreLightUp = new float[14];
		targetIndices = new int[12];
		// Spreads 8 cursors 64 px apart along the bottom edge, centred on the screen. Cursor 0
		// sits at width/2 − 224 and cursor 7 at width/2 + 224, each 32 px above the bottom.
		for (i = 0; i < 8; i++)
		{
			cursorPosition[i].x = Screen.width * 0.5f - 224.0f + (i * 64.0f);
			cursorPosition[i].y = Screen.height - 32.0f;
		}
		for (i = 0; i < 12; i++) targetIndices[i] = -1;
		targetIndices[0] = 0;
		targetIndices[1] = 13;
		
		mutators = new bool[10];
		karScoreStrings = new string[24];
		everyGamepadButton = new bool[8, 20];
		
		// GetComponent on this GameObject returns this component, so singletonCam refers to this
		// instance.
		singletonCam = (CamScript) gameObject.GetComponent(typeof(CamScript));
		
		for (i = 0; i < 24; i++)
		{
			karScoreStrings[i] = "0";
			karsActive[i] = 1.0f;
			kars[i] = (KarScript)Instantiate(kar, Vector3.zero, Quaternion.identity);
			kars[i].showScore = false;
			kars[i].colourChoice = 0;
			// Defaults alternate by slot. Even slots are Heat with team colour 0, and odd slots
			// are Chill with team colour 8.
			if (i % 2 == 0) kars[i].teamChill = false; else kars[i].teamChill = true;
			kars[i].teamColourChoice = (i % 2) * 8;
			kars[i].inputId = (PlayerKey) i;
			kars[i].styleChoice = 0;
			kars[i].weightChoice = (int)KartWeight.Medium;
			// Slots 0 and 13 become the two visible scorers, Heat with team colour 1 and Chill
			// with team colour 9. The integer Random.Range excludes its upper bound, so their
			// style is 0 to 3.
			if (i == 0)
			{
				kars[i].showScore = true;
				kars[i].colourChoice = (int)ColourChoice.Heat;
				kars[i].teamColourChoice = 1;
				kars[i].teamChill = false;
				kars[i].styleChoice = Random.Range(0, 4);
			}
			else if (i == 13)
			{
				kars[i].showScore = true;
				kars[i].colourChoice = (int)ColourChoice.Chill;
				kars[i].teamColourChoice = 9;
				kars[i].teamChill = true;
				kars[i].styleChoice = Random.Range(0, 4);
			}
			colourKar(i);
			// Overwrites the 1.0 set at the top of the loop, so each pooled kar ends inactive with
			// karsActive at -0.5.
			karsActive[i] = -0.5f;
			kars[i].gameObject.SetActive(false);
		}
		for (i = 0; i < 12; i++)
		{
			// One coroutine per bot slot, passing PlayerKey 12 through 23.
			StartCoroutine(BotAI((PlayerKey) (i + 12)));
		}
		// The ball is spawned at (0, 100, −50) and then immediately deactivated, with ballActive
		// set to -0.5 like the kars.
		ballInstance = (BallScript)Instantiate(ball, new Vector3(0.0f, 100.0f, -50.0f), Quaternion.identity);
		ballActive = -0.5f;
		ballInstance.gameObject.SetActive(false);
		flagInstance = (GameObject)Instantiate(flag, Vector3.zero, Quaternion.identity);
		bDropInstance = (BackgroundImageScaler) Instantiate(bDrop, Vector3.zero, Quaternion.identity);
		captureFlagInstance = (CaptureFlagScript) Instantiate(captureFlag, Vector3.zero, Quaternion.identity);
		// Overwrites the dropTarget prefab reference with its clone, so afterwards this field
		// points at the scene instance.
		dropTarget = (DropTargetScript) Instantiate(dropTarget, Vector3.zero, Quaternion.identity);
	}
	public void Start()
	{
	}
	/// <summary>
	/// Plays a pitched ding for a score change. Nothing happens if dings are off or the mode is
	/// Showdown or CTF. The pitch rises with how high the score sits between the lowest and highest
	/// current scores.
	/// </summary>
	public static void ding(int score)
	{
		int i;
		float scoreAlpha = 1.0f;
		if (!singletonCam.doDing || gameMode == (int)GameMode.Showdown || gameMode == (int)GameMode.CTF) return;
		int lowest = 0;
		int highest = 0;
		// Gamble uses its fixed loss and win values as the range. Free-for-all scans the kars with
		// showScore, and both bounds start at 0, so the range always includes 0.
		if (gameMode == (int)GameMode.Gamble) //gambleScoring
		{
			lowest = singletonCam.gambleLossValue;
			highest = singletonCam.gambleWinValue;
		}
		else if (!teamEnabled)
		{
			for (i = 0; i < kars.Length; i++)
				if (kars[i].showScore)
				{
					if (kars[i].score < lowest) lowest = kars[i].score;
					if (kars[i].score > highest) highest = kars[i].score;
				}
		}
		else
		{
			// In team play the lower team score is capped at 0, while the higher one is used as it
			// is.
			lowest = chillScore <= heatScore ? chillScore : heatScore;
			if (lowest > 0) lowest = 0;
			highest = chillScore >= heatScore ? chillScore : heatScore;
		}
		// Gives the score's fraction of the range, with a divisor of at least 1. For example, if
		// the scores run from -2 to 6, a score of 4 gives 6 / 8 = 0.75.
		scoreAlpha = (float) (score - lowest + 0) / Mathf.Max(highest - lowest, 1);
		switch (victory)
		{
		// With the range above (8, alpha 0.75), the gamble case gives min(0.4, 0.5) * 0.75 + 1 =
		// 1.3. Time-limit pitch also grows as timeLimit falls below the chosen limit. The
		// score-limit and life-limit cases ignore scoreAlpha and measure against the limit
		// instead, with the life limit rising half as far. Any other victory value keeps the
		// previous pitch.
		case 3:singletonCam.beepSource.pitch = (Mathf.Min((highest - lowest) * 0.05f, 0.50f)) * scoreAlpha + 1.00f;break;//gamble
		case 0:singletonCam.beepSource.pitch = (1.00f - (timeLimit / singletonCam.timeLimits[Mathf.FloorToInt(singletonCam.timeChoice)])) * scoreAlpha + 1.00f;break;//timeLimit
		case 2:singletonCam.beepSource.pitch = ((float) (score - lowest + 0) / Mathf.Max(scoreLimit - lowest, 1)) + 1.00f;break;//score limit
		case 1:singletonCam.beepSource.pitch = 0.5f * ((float) (score - lowest + 0) / Mathf.Max(lifeLimit - lowest, 1)) + 1.00f;break;//life limit
		}
		singletonCam.beepSource.Stop();
		// The volume follows the global listener volume, at a quarter strength.
		singletonCam.beepSource.PlayOneShot(singletonCam.dingFile, 0.25f * AudioListener.volume);
	}
	/// <summary>
	/// Mirrors ding line for line, except it logs and plays unDingFile. Any change to the pitch
	/// rules has to be made in both methods.
	/// </summary>
	public static void unDing(int score)
	{
		int i;
		float scoreAlpha = 1.0f;
		if (!singletonCam.doDing || gameMode == (int)GameMode.Showdown || gameMode == (int)GameMode.CTF) return;
		Debug.Log("UnDing!");
		int lowest = 0;
		int highest = 0;
		if (gameMode == (int)GameMode.Gamble) //gambleScoring
		{
			lowest = singletonCam.gambleLossValue;
			highest = singletonCam.gambleWinValue;
		}
		else if (!teamEnabled)
		{
			for (i = 0; i < kars.Length; i++)
				if (kars[i].showScore)
				{
					if (kars[i].score < lowest) lowest = kars[i].score;
					if (kars[i].score > highest) highest = kars[i].score;
				}
		}
		else
		{
			lowest = chillScore <= heatScore ? chillScore : heatScore;
			if (lowest > 0) lowest = 0;
			highest = chillScore >= heatScore ? chillScore : heatScore;
		}
		scoreAlpha = (float) (score - lowest + 0) / Mathf.Max(highest - lowest, 1);
		switch (victory)
		{
		case 3:singletonCam.beepSource.pitch = (Mathf.Min((highest - lowest) * 0.05f, 0.50f)) * scoreAlpha + 1.00f;break;//gamble
		case 0:singletonCam.beepSource.pitch = (1.00f - (timeLimit / singletonCam.timeLimits[Mathf.FloorToInt(singletonCam.timeChoice)])) * scoreAlpha + 1.00f;break;//timeLimit
		case 2:singletonCam.beepSource.pitch = ((float) (score - lowest + 0) / Mathf.Max(scoreLimit - lowest, 1)) + 1.00f;break;//score limit
		case 1:singletonCam.beepSource.pitch = 0.5f * ((float) (score - lowest + 0) / Mathf.Max(lifeLimit - lowest, 1)) + 1.00f;break;//life limit
		}
		singletonCam.beepSource.Stop();
		singletonCam.beepSource.PlayOneShot(singletonCam.unDingFile, 0.25f * AudioListener.volume);
	}
	public static bool canFall = false;
}
