/*
 * Holds the game's global state and static data tables in static fields, and runs one persistent
 * MonoBehaviour that loads saved settings and career progress at startup. Awake keeps the first
 * instance, and any later one destroys itself. That first instance derives per-launch cup lap
 * counts and prizes through GenerateCups, decodes each championship's digit-string progress save
 * into cupRaceProgress and the unlock counters, and fills quick-race locks, best times and UI
 * fonts. A race is set up through initGame, called directly or through ResetMPGame and
 * InitialiseMPGameToLaunch. initGame resets the per-slot race arrays, builds pickup probabilities
 * and calls GenerateCars to fill the MPplayer slots with the local player and AI opponents. Career
 * results go back through updateCareerModeProgress and saveCareerModeProgress, and several
 * statics, such as initGame and the loading-screen helpers, dereference Script__GameManager, so
 * Awake must have run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[System.Serializable]
		public class GameManager : MonoBehaviour {
	/// <summary>
	/// Platform flags read at startup. isHD makes Awake store the "deviceModeHD" pref and use the
	/// iPad menu loading screen, and adds a "_pad" suffix to leaderboard ids. isPC swaps several
	/// level file names and forces control scheme 1.
	/// </summary>
	static public bool			isHD							= false;
	static public bool			isDroid							= true;
	static public bool			slowHardware					= false;
	static public bool 			isPC							= false;
	/// <summary>
	/// Diagonal screen size in inches. This default is kept only when Screen.dpi reports 0;
	/// otherwise Awake replaces it with the measured diagonal.
	/// </summary>
	static public float			screenPhysicalSize				= 3.5f;
	/// <summary>
	/// When false, Awake halves every car price that is not -1. It also sets
	/// cupRaceWinningsMultiplier to 2 and saves that multiplier together with a "halfPrice" flag.
	/// </summary>
	static public bool			hasStore						= true;
	
	/// <summary>
	/// When true, Awake points the CryptoManager get, set and has delegates at their encrypted
	/// variants before any saved value is read.
	/// </summary>
	static public bool			useEncryption					= false;
	
	static public bool			realHeadlights					= true;
	static public int			headlightShadowQuality			= 1;
	static public float			globalHeadlightRange			= 12;
	static public float			globalHeadlightWidth			= 63;
	static public float			globalHeadlightIntensity		= 2.0f;
	static public float			globalHeadlightNonPlayerRange	= 0.75f;
	
	static public float			globalBrakelightRange			= 1.75f;
	static public float			globalBrakelightIntensity		= 4f;
	static public bool			brakeLights						= false;
	static public bool			brakeLightsPlayerOnly			= false;
	
	/// <summary>
	/// debugOn gates the short trace prints and debugVerbose the detailed ones; neither changes
	/// behaviour.
	/// </summary>
	static public bool			debugOn							= false;
	static public bool			debugVerbose					= false;
	
	/// <summary>
	/// The one persistent instance, set in Awake. Static methods reach instance members through it:
	/// the loading screen controller, the FORCE_ and TEST_ flags, GetUsername and GenerateCars.
	/// Those statics therefore fail before Awake has run.
	/// </summary>
	static public GameManager	Script__GameManager				= null;
	
	/// <summary>
	/// Session state. game_LocalDeviceIsServer is true in every non-multiplayer mode; in
	/// multiplayer it is true only on the network server (see initisaliseGameState and
	/// GenerateCars).
	/// </summary>
	static public gameMode		game_Mode;
	static public bool			game_LocalDeviceIsServer;
	static public bool			game_IsPaused;
	static public int			cup_tracer;
	static public bool			isPurchasing;
	
	static public Player 		localPlayer;
	/// <summary>
	/// One slot per car, sized Consts.MAX_NUM_CARS in Awake. In quick race and career, slot 0 is
	/// the local player and the later slots are AI. InitialiseMPGameToLaunch fills slots in the
	/// order of the lobby list.
	/// </summary>
	static public Player[]		MPplayer;
	static public UnityScript.Lang.Array	mpPlayersReplay;
	static public string 		localPlayerUsername				= "Player";
	static public NetworkPlayer	localPlayerNP;
	static public NetworkViewID	localPlayerCarNVID;
	static public int			localPlayerID					= 0;
	
	/// <summary>
	/// race_Track always holds the track magnitude and race_Reverse the direction. Callers pass
	/// both into initGame as one signed number, with negative meaning reversed.
	/// </summary>
	static public int 			race_Track;
	static public bool			race_Reverse;
	static public int 			race_NumPlayers					= 1;
	static public int 			race_NumLaps					= 5;
	/// <summary>
	/// Opponent count used before any race is set up; initGame, InitialiseMPGameToLaunch and
	/// GenerateCars overwrite it.
	/// </summary>
	static public int 			race_NumCars					= Consts.MAX_NUM_CARS - 2;
	/// <summary>
	/// Per-slot result arrays allocated in Awake with Consts.MAX_NUM_CARS entries. initGame resets
	/// each slot to start position slot+1, finish position -1, race time 0 and best lap 599.
	/// </summary>
	static public int []		race_PlayerStartPosition;
	static public int []		race_PlayerInFinishedPosition;
	static public float []		race_PlayerRaceTime;
	static public float []		race_PlayerBestLapTime;
	static public int			mpRaceDifficultyReplay;
	
	/// <summary>
	/// Read from prefs in Awake with default 1, and forced to 1 on PC.
	/// </summary>
	static public int			user_settings_ControlScheme;
	static public bool			user_settings_ControlFlip		= false;
	static public	bool		user_settings_ControlAutoAccelerate= false;
	static public float			user_settings_SoundVolume;
	static public bool			user_settings_SoundOn;
	static public float			user_settings_MusicVolume;
	static public bool			user_settings_keyboardon		= true;
	/// <summary>
	/// 1 means on; SetAudio() reloads it from PlayerPrefs with default 1.
	/// </summary>
	static public int			user_settings_AudioOn			= 1;
	static public int			user_settings_ShakeOn;
	static public int			user_settings_WheelControl		= 1; 
	static public int			user_settings_RightLeftController= 0;
	static public bool			user_settings_DeviceAsWheel; 
	
	/// <summary>
	/// UI scale and the shared label and button styles, chosen in Awake from the screen width.
	/// </summary>
	static public float			device_UIResolutionMultiplier;
	static public GUIStyle		device_LabelFontStyle;
	static public GUIStyle		device_ButtonFontStyle;
		public GUIStyle			LabelFontStyle;
		public GUIStyle			ButtonFontStyle;
		public Font				iPhone3Font;
		public Font				iPhone4Font;
	
		/// <summary>
		/// Found by the object name "LoadingScreen" in Awake. When it is absent, show and hide
		/// requests do nothing.
		/// </summary>
		GameObject				LoadingScreenControllerObject;
		LoadingScreenController	Script__LoadingScreenController;
	
	/// <summary>
	/// Allocated with 13 empty slots in Awake.
	/// </summary>
	static public Transform[]	lapMarkerTransform;
	
	/// <summary>
	/// Selected championship and cup page. Awake restores them from prefs and
	/// saveCareerModeProgress writes them back.
	/// </summary>
	static public int			cupCurrentChampionship			= 0;
	static public int			currentlySelectedCupPage	    = 0;
	            /// <summary>
	            /// Counts championships already generated; GenerateCups returns at once after this
	            /// reaches numChampionships.
	            /// </summary>
	            int             cupsGenerated                   = 0;
	/// <summary>
	/// GenerateCups overwrites each entry with that championship's number of page names. Awake uses
	/// the array's length as numChampionships.
	/// </summary>
	static public int[]			totalCupPages					= new int[]{5,5,5};
	
	static public int			careerCash;
	static public int			cupRaceCash;
	static public int			cupPickupCash;
	static public int			cupRaceWinnings;
	/// <summary>
	/// Persisted under "cupRaceWinningsMultiplier". It is 2 when there is no store; otherwise it is
	/// the saved value, which starts at 1.
	/// </summary>
	static public float			cupRaceWinningsMultiplier		= 1f;
	/// <summary>
	/// initGame resets this to 9 before each race, so any real finishing place is lower.
	/// </summary>
	static public int			cupRaceBestPlaceThisSession		= 9;
	static public bool fetchedProducts = false;
	
	/// <summary>
	/// Indexed by track number and sized levelFileName.Length - 1 (38). Lap bests persist in prefs;
	/// race bests restart at 599.99 every launch.
	/// </summary>
	static public float[]		bestQRLapTimeForTrack;
	static public float[]		bestQRRaceTimeForTrack;
	
	/// <summary>
	/// Static copies of the inspector arrays, made in Awake so static code can reach them without
	/// an instance.
	/// </summary>
	static public Rigidbody[]	carPrefabObjects;
		public Rigidbody[]		carPrefabs;
	static public bool			mainMenu_LaunchAtQuickRaceTrackSelect;
	static public bool			mainMenu_LaunchAtCareerCupSelect;
		public GameObject[]		pickupPrefabList;
		public AudioClip[]		pickupSoundList;
	static public GameObject[]	pickupPrefab;
	static public AudioClip[]	pickupSound;
	/// <summary>
	/// Rebuilt for each race in initGame: 18 entries in career mode, a single zero otherwise.
	/// </summary>
	static public int[]			pickupProbabilityList;
	
		/// <summary>
		/// Inspector test switches, copied to statics in Awake and again in initGame. TEST_MODE
		/// limits a race to one car running TEST_NUMLAPS laps; TEST_FULLUPGRADES sets the test
		/// upgrade level to 5.
		/// </summary>
		public bool				TEST_MODE;
		public carTypes			TEST_CAR						= carTypes.hatchback;
		public int				TEST_NUMLAPS					= 100;
		public bool				TEST_FULLUPGRADES;
	static public bool			TEST_BalanceTestMode;
	static public float			TEST_AverageLapTime;
	static public int			TEST_LapsCompleted;
	static public int			TEST_UpgradeLevel;
		/// <summary>
		/// Inspector overrides. FORCE_REVERSERACES reverses every race in initGame, and the unlock
		/// flags rewrite saved unlock data in Awake. A positive FORCE_STARTINGCASH replaces the
		/// loaded career cash for the session.
		/// </summary>
		public bool				FORCE_KEYBOARDCONTROL;
	static public bool			FORCE_KeyboardControl;
		public bool				FORCE_REVERSERACES;
		public bool				FORCE_UNLOCKALLTRACKS;
		public bool				FORCE_UNLOCKALLCARS;
	static public bool			global_UNLOCKALLCARS;
		public int				FORCE_STARTINGCASH;
		/// <summary>
		/// Scratch arrays that GenerateCups rebuilds and leaves visible in the inspector.
		/// </summary>
		public int[]			tempRaceContainer;
		public int[]			cupTrack_VisibleInEditor;
		public int[]			cupRaceLaps_VisibleInEditor;
		/// <summary>
		/// Set by OnLevelWasLoaded so that Start, which waits first, knows to stop.
		/// </summary>
		bool					handlingLoadingScreen;
	
	/// <summary>
	/// One page-name list per championship. GenerateCups copies each length (30, 23, 26) into
	/// totalCupPages, and Awake sizes each progress array at four races per page (120, 92, 104).
	/// </summary>
	static public string [][] 	cupSelectionPageNames			= new string [][] {
																 new string [] { "Beginner Cup", "Piston Cup", "Crankshaft Cup", "Fruit Ninja Cup (1/3)", "Fruit Ninja Cup (2/3)",
																				 "Fruit Ninja Cup (3/3)", "Stargazer Cup", "Dusty Cup", "Transaxle Cup", "Overdrive Cup",
																				 "Winter Cup (1/3)", "Winter Cup (2/3)", "Winter Cup (3/3)", "Club Cup (1/2)", "Club Cup (2/2)",
																				 "Driveshaft Cup", "Turbo Cup", "Gearbox Cup (1/2)", "Gearbox Cup (2/2)", "Torque Cup (1/2)",
																				 "Torque Cup (2/2)", "Speed Cup (1/2)", "Speed Cup (2/2)", "Redline Cup (1/2)", "Redline Cup (2/2)",
																				 "Championship Cup (1/5)", "Championship Cup (2/5)", "Championship Cup (3/5)", "Championship Cup (4/5)", "Championship Cup (5/5)"
																				},
																 new string [] { "Welcome Back Cup", "Apex Cup", "Muffler Cup", "Radiator Cup", "Fender Cup",
																				 "Downforce Cup (1/2)", "Downforce Cup (2/2)", "Camshaft Cup", "Fanbelt Cup", "Horsepower Cup (1/2)",
																				 "Horsepower Cup (2/2)", "Odometer Cup (1/2)", "Odometer Cup (2/2)", "Super Cup (1/3)", "Super Cup (2/3)",
																				 "Super Cup (3/3)", "Championship Cup (1/7)", "Championship Cup (2/7)", "Championship Cup (3/7)", "Championship Cup (4/7)",
																				 "Championship Cup (5/7)", "Championship Cup (6/7)", "Championship Cup (7/7)"
																				},
																 new string [] { "Accelerator Cup", "Conrod Cup", "Hubcap Cup", "Globetrotter Cup (1/2)", "Globetrotter Cup (2/2)",
																				 "Manifold Cup", "City Cup", "Ethanol Cup (1/3)", "Ethanol Cup (2/3)", "Ethanol Cup (3/3)",
																				 "Spoiler Cup", "Midnight Cup (1/2)", "Midnight Cup (2/2)", "Spark Plug Cup (1/3)", "Spark Plug Cup (2/3)",
																				 "Spark Plug Cup (3/3)", "Supercharger Cup (1/3)", "Supercharger Cup (2/3)", "Supercharger Cup (3/3)", "Championship Cup (1/7)",
																				 "Championship Cup (2/7)", "Championship Cup (3/7)", "Championship Cup (4/7)", "Championship Cup (5/7)", "Championship Cup (6/7)",
																				 "Championship Cup (7/7)"
																				}
																};
	/// <summary>
	/// Races in each successive cup, in play order. Each row sums to four times its page count
	/// (120, 92, 104), which lets the unlock scan in Awake walk the progress string cup by cup.
	/// </summary>
	static public int [][]		racesInCup						= new int[][] {
																 new int [] { 1, 1, 2, 4, 4, 12, 4, 4, 4, 4, 12, 8, 4, 4, 8, 8, 8, 8, 20 },
																 new int [] { 4, 4, 4, 4, 4, 8, 4, 4, 8, 8, 12, 28 },
																 new int [] { 4, 4, 4, 8, 4, 4, 12, 4, 8, 12, 12, 28 }
																};
	
	static public int [][]		cupMinimumTrophyToPass			= new int[][] {	//expected previous wins to enter next page
																 new int [] { 3,3,3,3,3, 3,3,3,3,3, 3,3,3,3,3, 3,3,3,3 },
																 new int [] { 3,3,3,3,3, 3,3,3,3,3, 3,3 },
																 new int [] { 3,3,3,3,3, 3,3,3,3,3, 3,3,3 }
																};
	
	/// <summary>
	/// Indexed [championship][current race % 4][cup page]. In each 21-character string, the first
	/// digit is the number of AI opponents and digit n+1 is how many AI cars of type n may appear.
	/// For example, "322220..." allows 3 opponents drawn from types 0 to 3, at most 2 of each.
	/// </summary>
	static public string [][][] cupAICarsAllowed				= new string[][][] {
																 new string [][] {
					new string []{"100100000000000000000", "322220000000000000000", "522220111100000000000", "400004000000000000000", "400004000000000000000", "400004000000000000000", "522222222210000000000", "520211032011000000000", "510140011014000000000", "512112212211000000000", "400000000000400000000", "400000000000400000000", "400000000000400000000", "522222222222000000000", "522222222222000000000", "521311122221000000000", "512000201200000000000", "522222222222000000000", "522222222222000000000", "522222222222000000000", "522222222222000000000", "522211212210000000000", "522211212210000000000", "522222222222000000000", "522222222222000000000", "542222222222000000000", "522224222222000000000", "522222222422000000000", "524222222222000000000", "522222422222000000000" },
					new string []{"211000000000000000000", "322220000000000000000", "522220111100000000000", "400004000000000000000", "400004000000000000000", "400004000000000000000", "522222222201000000000", "520211032011000000000", "510140011014000000000", "512112212211000000000", "400000000000400000000", "400000000000400000000", "400000000000400000000", "522222222222000000000", "522222222222000000000", "521311122221000000000", "512000201200000000000", "522222222222000000000", "522222222222000000000", "522222222222000000000", "522222222222000000000", "522211212210000000000", "522211212210000000000", "522222222222000000000", "522222222222000000000", "524222222222000000000", "522222422222000000000", "522222222242000000000", "522422222222000000000", "522222242222000000000" },
					new string []{"310110000000000000000", "522220110000000000000", "522220212100000000000", "400004000000000000000", "400004000000000000000", "400004000000000000000", "522222222211000000000", "520211032011000000000", "510140011014000000000", "512112212211000000000", "400000000000400000000", "400000000000400000000", "400000000000400000000", "522222222222000000000", "522222222222000000000", "521311122221000000000", "512000201200000000000", "522222222222000000000", "522222222222000000000", "522222222222000000000", "522222222222000000000", "522211212210000000000", "522211212210000000000", "522222222222000000000", "522222222222000000000", "522422222222000000000", "522222242222000000000", "522222222224000000000", "522242222222000000000", "522222224222000000000" },
					new string []{"321210000000000000000", "522220001100000000000", "522220121200000000000", "400004000000000000000", "400004000000000000000", "400004000000000000000", "522222222211000000000", "520211032011000000000", "510140011014000000000", "512112212211000000000", "400000000000400000000", "400000000000400000000", "400000000000400000000", "522222222222000000000", "522222222222000000000", "521311122221000000000", "512000201200000000000", "522222222222000000000", "522222222222000000000", "522222222222000000000", "522222222222000000000", "522211212210000000000", "522211212210000000000", "522222222222000000000", "522222222222000000000", "522242222222000000000", "522222224222000000000", "542222222222000000000", "522224222222000000000", "522222222422000000000" }
																 },
																 new string [][] {
					new string []{"100100000000000001000", "322220000000000000000", "522220111100100000000", "522220111111001111110", "522220111111001111110", "522220111111001111110", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "542222222222002222220", "522224222222002222220", "522222222422002222220", "522222222222002422220", "542222222222002222240", "522224222222002222220", "522222222422002222220" },
					new string []{"211000100100000100000", "322220000000000000000", "522220111100100000000", "522220111111001111110", "522220111111001111110", "522220111111001111110", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "524222222222002222220", "522222422222002222220", "522222222242002222220", "522222222222002242220", "524222222222002222220", "522222422222002222220", "522222222242002222220" },
					new string []{"310110001000000010000", "522220110000000000000", "522220212100100000000", "522220111111001111110", "522220111111001111110", "522220111111001111110", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522422222222002222220", "522222242222002222220", "522222222224002222220", "522222222222002224220", "522422222222002222220", "522222242222002222220", "522222222224002222220" },
					new string []{"321210000000000001000", "522220001100000000000", "522220121200100000000", "522220111111001111110", "522220111111001111110", "522220111111001111110", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522242222222002222220", "522222224222002222220", "522222222222004222220", "522222222222002222420", "522242222222002222220", "522222224222002222220", "522222222222004222220" }
				},
																 new string [][] {
					new string []{"100100000000000001000", "322220000000000000000", "522220111100100000000", "522220111111001111110", "522220111111001111110", "522220111111001111110", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "542222222222002222220", "522224222222002222220", "522222222422002222220", "522222222222002422220", "542222222222002222240", "522224222222002222220", "522222222422002222220", "522222222422002222220", "522222222422002222220", "522222222422002222220" },
					new string []{"211000100100000100000", "322220000000000000000", "522220111100100000000", "522220111111001111110", "522220111111001111110", "522220111111001111110", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "524222222222002222220", "522222422222002222220", "522222222242002222220", "522222222222002242220", "524222222222002222220", "522222422222002222220", "522222222242002222220", "522222222422002222220", "522222222422002222220", "522222222422002222220" },
					new string []{"310110001000000010000", "522220110000000000000", "522220212100100000000", "522220111111001111110", "522220111111001111110", "522220111111001111110", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522422222222002222220", "522222242222002222220", "522222222224002222220", "522222222222002224220", "522422222222002222220", "522222242222002222220", "522222222224002222220", "522222222422002222220", "522222222422002222220", "522222222422002222220" },
					new string []{"321210000000000001000", "522220001100000000000", "522220121200100000000", "522220111111001111110", "522220111111001111110", "522220111111001111110", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522222222222002222220", "522242222222002222220", "522222224222002222220", "522222222222004222220", "522222222222002222420", "522242222222002222220", "522222224222002222220", "522222222222004222220", "522222222422002222220", "522222222422002222220", "522222222422002222220" }
																 }
																};
	
	/// <summary>
	/// The magnitude is an index into levelFileName: odd numbers are day tracks and the following
	/// even number is the same track at night. Each row has one entry per career race (120 for
	/// championship 0).
	/// </summary>
	static public int [][]		cupTrack						= new int[][] {	// 0		human player chooses a race to insert
																								// positive	predetermined race
																								// negative	predetermined race, reversed track
																 new int [] { 7, 1, 17, 9, 5, 8, 15, 1, -1, 7, 9, 16, 19, -3, -8, -17, 20, -5, -9, -19, 13, -1, -12, -20, 6, 4,
																				2, 14, 3, 11, 5, 17, 16, 1, -11, -6, -5, 4, -16, 20, 21, 2, 11, -14, 22, 8, 10, -21, 15, -4,
																				-18, -22, 13, 2, -10, 11, -15, -4, 6, -14, -1, -11, -6, 7, -10, 19, -15, -8, 2, 18, 20, 3, 1, 12,
																				-17, -7, 3, -16, -9, -11, -12, -10, -8, -18, -1, -17, 16, 7, 9, 19, -18, -8, 10, -16, -2, -7, 11, 17,
																				15, -10, 8, -9, -11, -17, -13, -16, -3, -1, 5, 12, -4, -19, -6, -20, -15, -7, 14, -18, -2, 10 },
																 new int [] { 29, -2, 5, 27, 8, -15, 23, -17, 25, 9, -11, 1, -12, -1, -13, 28, -19, 7, -4, 30, -26, 2, -16, -29, 24, -27,
																				1, -9, 12, -23, 8, -25, 17, 26, 15, -7, 2, -30, -10, -11, -27, -20, -3, 29, 16, -24, 14, -18, -28, -1,
																				17, 10, 12, -29, -16, -26, 15, -6, -30, 23, 25, -18, -24, 28, 13, -29, 4, 19, -8, 27, 11, 17, -23, 3,
																				26, 1, -5, -12, -25, 30, 6, 20, 15, 7, -14, 18, 2, -10, -28, 16, 9, 24 },
																 new int [] { 35, -10, 15, -24, -30, 34, -1, -5, 27, 18, -8, 31, 35, -13, -2, -26, 12, -17, 23, 30, 38, -16, 33, 7, 32, -23,
																				24, -31, 9, 36, -4, 16, 6, -11, 29, 2, 25, -28, -33, -37, 17, -7, 3, -9, -38, -36, -12, 26, 32,
																				28, -10, -34, 37, -6, -1, -29, -18, -15, 31, -36, -11, 8, -25, -35, -24, 38, -27, -34, -32, -20, -2, -16, 33,
																				37, -10, 36, 31, 24, 28, 17, 34, 25, 30, 1, 5, 15, 12, 7, 18, 38, 3, 27, 35, 26, 29, 10, 19,
																				22, 33, 23, 16, 37, 32, 36 }
																};

	/// <summary>
	/// Placeholder rows; GenerateCups replaces each championship's row with one computed value per
	/// race.
	/// </summary>
	static public int [][]		cupRaceLaps						= new int[][] {
																 new int [] { 4, 2, 3, 2, 5, 4, 3, 3, 4, 6, 4, 5, 5, 4, 3, 3, 4, 6, 4, 5 },
																 new int [] { 4, 2, 3, 2, 5, 4, 3, 3, 4, 6, 4, 5, 5, 4, 3, 3, 4, 6, 4, 5 },
																 new int [] { 4, 2, 3, 2, 5, 4, 3, 3, 4, 6, 4, 5, 5, 4, 3, 3, 4, 6, 4, 5 }
																};

	static public int [][]		cupRacePrize					= new int[][] {
																 new int [] { 100, 125, 150, 200, 150, 175, 200, 250, 150, 175, 200, 250, 150, 175, 200, 250, 200, 225, 250, 300 },
																 new int [] { 100, 125, 150, 200, 150, 175, 200, 250, 150, 175, 200, 250, 150, 175, 200, 250, 200, 225, 250, 300 },
																 new int [] { 100, 125, 150, 200, 150, 175, 200, 250, 150, 175, 200, 250, 150, 175, 200, 250, 200, 225, 250, 300 }
																};

	static public string[]		cupTrackArt						= new string[] {
																"CareerCups_01_Island_day",
																"CareerCups_01_Island_Day",
																"CareerCups_01_Island_Night",
																"CareerCups_02_Desert_Day",
																"CareerCups_02_Desert_Night",
																"CareerCups_03_Alpine_Day",
																"CareerCups_03_Alpine_Night",
																"CareerCups_04_Tarmac_Day",
																"CareerCups_04_Tarmac_Night",
																"CareerCups_05_GrandPrix_Day",
																"CareerCups_05_GrandPrix_Night",
																"CareerCups_07_Ruins_Day",
																"CareerCups_07_Ruins_Night",
																"CareerCups_08_Cliffs_Day",
																"CareerCups_08_Cliffs_Night",
																"CareerCups_09_Docks_Day",
																"CareerCups_09_Docks_Night",
																"CareerCups_10_Safari_Day",
																"CareerCups_10_Safari_Night",
																"CareerCups_11_Garden_Day",
																"CareerCups_11_Garden_Night",
																"CareerCups_12_Xmas_Day",
																"CareerCups_12_Xmas_Night",
																"CareerCups_13_Downtown_Day",
																"CareerCups_13_Downtown_Night",
																"CareerCups_14_GhostTown_Day",
																"CareerCups_14_GhostTown_Night",
																"CareerCups_15_Vineyard_Day",
																"CareerCups_15_Vineyard_Night",
																"CareerCups_16_Suburbia_Day",
																"CareerCups_16_Suburbia_Night",
																"CareerCups_19_Uptown_Day",
																"CareerCups_19_Uptown_Night",
																"CareerCups_20_Speedway_Day",
																"CareerCups_20_Speedway_Night",
																"CareerCups_21_Airport_Day",
																"CareerCups_21_Airport_Night",
																"CareerCups_22_Turnpike_Day",
																"CareerCups_22_Turnpike_Night"
															};
	
	/// <summary>
	/// Replaced in Awake by totalCupPages.Length.
	/// </summary>
	static public int			numChampionships				= 3;
	/// <summary>
	/// Career race index per championship, counted across the whole championship. GenerateCars
	/// reads it for the opponent layout (race % 4) and AI upgrade strength, and initGame reads it
	/// for cash pickups.
	/// </summary>
	static public int [] 		cupCurrentRace					= new int[]{0,0,0}; //current race in the season, intialised to 0 (first race)
	static public int [] 		championshipTrophy				= new int[]{0,0,0};
	/// <summary>
	/// Placeholder one-element rows. Awake resizes them to four entries per page and fills them
	/// from the saved digit string, where 1 to 3 count as finished races and any nonzero value as
	/// an opened race.
	/// </summary>
	static public int [][]		cupRaceProgress					= new int[][] {	//progress through races, 0=not yet started, 9=access opened
																 new int [1],
																 new int [1],
																 new int [1]
																};
	
	static public int [][]		cupRaceProgressNewRank			= new int[][] {
																 new int [1],
																 new int [1],
																 new int [1]
																};
																
	/// <summary>
	/// Computed in Awake by walking the saved progress digits.
	/// </summary>
	static public int [] 		highestUnlockedCup				= new int[]{0,0,0}; //highest Cup number to show on the career screen, this will be populated in Awake()
	static public int [] 		highestUnlockedCupPage			= new int[]{0,0,0}; //highest Cup PAGE number to show on the career screen, will be populated in Awake
	static public int []		racesCompletedInCurrentCup		= new int[]{0,0,0}; //races completed in current cup for the UI
	/// <summary>
	/// Parallel to levelFileName. Entry 0 is the menu loading screen, replaced for HD and PC; entry
	/// n is shown while level n loads.
	/// </summary>
	static public string [] 	loadingScreenName				= new string[]{"MenuScreen_Loading",
																"Loading_01_Island_Forward_Day",
																"Loading_01_Island_Forward_Night",
																"Loading_02_Desert_Forward_Day",
																"Loading_02_Desert_Forward_Night",
																"Loading_03_Alpine_Forward_Day",
																"Loading_03_Alpine_Forward_Night",
																"Loading_04_Tarmac_Forward_Day",
																"Loading_04_Tarmac_Forward_Night",
																"Loading_05_GrandPrix_Forward_Day",
																"Loading_05_GrandPrix_Forward_Night",
																"Loading_07_Ruins_Forward_Day",
																"Loading_07_Ruins_Forward_Night",
																"Loading_08_Cliffs_Forward_Day",
																"Loading_08_Cliffs_Forward_Night",
																"Loading_09_Docks_Forward_Day",
																"Loading_09_Docks_Forward_Night",
																"Loading_10_Safari_Forward_Day",
																"Loading_10_Safari_Forward_Night",
																"Loading_11_Garden_Forward_Day",
																"Loading_11_Garden_Forward_Night",
																"Loading_12_XMas_Forward_Day",
																"Loading_12_XMas_Forward_Night",
																"Loading_13_Metropolis_Forward_Day",
																"Loading_13_Metropolis_Forward_Night",
																"Loading_14_GhostTown_Forward_Day",
																"Loading_14_GhostTown_Forward_Night",
																"Loading_15_Countryside_Forward_Day",
																"Loading_15_Countryside_Forward_Night",
																"Loading_16_Suburbia_Forward_Day",
																"Loading_16_Suburbia_Forward_Night",
																"Loading_19_Uptown_Forward_Day",
																"Loading_19_Uptown_Forward_Night",
																"Loading_20_Speedway_Forward_Day",
																"Loading_20_Speedway_Forward_Night",
																"Loading_21_Airport_Forward_Day",
																"Loading_21_Airport_Forward_Night",
																"Loading_22_Turnpike_Forward_Day",
																"Loading_22_Turnpike_Forward_Night"
															};

	/// <summary>
	/// Index 0 is the menu, and from 1 on the entries come in day/night pairs that match cupTrack's
	/// odd/even numbering. Awake renames several entries on PC.
	/// </summary>
	static public string[] 	levelFileName					= new string[] {"MainMenu", // THESE ALL NEED TO MATCH THE FILENAME OF THE UNITY3D LEVELS
																"Track1",
																"Track1_Night",
																"Track2",
																"Track2_Night",
																"Track3",
																"Track3_Night",
																"Track4",
																"Track4_Night",
																"Track5",
																"Track5_Night",
																"Track7",
																"Track7_Night",
																"Track8",
																"Track8_Night",
																"Track9",
																"Track9_Night",
																"Track10",
																"Track10_Night",
																"Track11",				// Fruit Ninja
																"Track11_Night",		// ..
																"Track12",				// Snowy Alps
																"Track12_Night",
																"Track13",
																"Track13_Night",
																"Track14",
																"Track14_Night",
																"Track15",
																"Track15_Night",
																"Track16",
																"Track16_Night",
																"Track19",
																"Track19_Night",
																"Track20",
																"Track20_Night",
																"Track21",
																"Track21_Night",
																"Track22",
																"Track22_Night"
															};
	/// <summary>
	/// Display names parallel to levelFileName; the array's length (39) sizes quickraceTrackLocked
	/// in Awake.
	/// </summary>
	static public string[]	levelDisplayName =				new string[] {	"Main Menu",
																"Island (Day)",
																"Island (Night)",
																"Desert (Day)",
																"Desert (Night)",
																"Alpine (Day)",
																"Alpine (Night)",
																"Tarmac (Day)",
																"Tarmac (Night)",
																"Grand Prix (Day)",
																"Grand Prix (Night)",
																"Ruins (Day)",
																"Ruins (Night)",
																"Cliffs (Day)",
																"Cliffs (Night)",
																"Docks (Day)",
																"Docks (Night)",
																"Safari (Day)",
																"Safari (Night)",
																"Fruit Ninja (Day)",
																"Fruit Ninja (Night)",
																"Snowy Alps (Day)",
																"Snowy Alps (Night)",
																"Downtown (Day)",
																"Downtown (Night)",
																"Ghost Town (Day)",
																"Ghost Town (Night)",
																"Countryside (Day)",
																"Countryside (Night)",
																"Suburbia (Day)",
																"Suburbia (Night)",
																"Uptown (Day)",
																"Uptown (Night)",
																"Speedway (Day)",
																"Speedway (Night)",
																"Airport (Day)",
																"Airport (Night)",
																"Turnpike (Day)",
																"Turnpike (Night)"
															};
	
	static public float[][] carShaderSettings			= new float[][] { new float[] {0.6f, 0.2f},		// alphaCut, sharpNess values for the alpha shader
													new float[] {0.6f, 0.25f},
													new float[] {0.25f, 0.25f},
													new float[] {0.6f, 0.25f},
													new float[] {0.3f, 0.25f},
													new float[] {0.8f, 0.25f},
													new float[] {0.3f, 0.25f},
													new float[] {0.82f, 0.25f},
													new float[] {0.34f, 0.19f},
													new float[] {0.5f, 0.25f},
													new float[] {0.3f, 0.25f},
													new float[] {0.4f, 0.25f},
													new float[] {0.3f, 0.25f},
													new float[] {0.5f, 0.25f},
													new float[] {0.3f, 0.25f},
													new float[] {0.5f, 0.25f},
													new float[] {0.3f, 0.25f},
													new float[] {0.5f, 0.25f},
													new float[] {0.3f, 0.25f},
													new float[] {0.5f, 0.25f},
													new float[] {0.3f, 0.25f},
													new float[] {0.5f, 0.25f},
													new float[] {0.3f, 0.25f},
													new float[] {0.6f, 0.25f},
													new float[] {0.25f, 0.25f},
													new float[] {0.6f, 0.25f},
													new float[] {0.35f, 0.25f},
													new float[] {0.7f, 0.25f},
													new float[] {0.25f, 0.25f},
													new float[] {0.8f, 0.25f},
													new float[] {0.4f, 0.25f},
													new float[] {0.8f, 0.25f},
													new float[] {0.3f, 0.25f},
													new float[] {0.82f, 0.25f},
													new float[] {0.34f, 0.19f},
													new float[] {0.6f, 0.25f},
													new float[] {0.3f, 0.25f},
													new float[] {0.8f, 0.25f},
													new float[] {0.3f, 0.25f},
		};
	
	static public string[]	quickRaceTrackSelectScreens		= new string[] {
																"QuickRace_01_Island_Day",
																"QuickRace_01_Island_Night",
																"QuickRace_02_Desert_Day",
																"QuickRace_02_Desert_Night",
																"QuickRace_03_Alpine_Day",
																"QuickRace_03_Alpine_Night",
																"QuickRace_04_Tarmac_Day",
																"QuickRace_04_Tarmac_Night",
																"QuickRace_05_GrandPrix_Day",
																"QuickRace_05_GrandPrix_Night",
																"QuickRace_07_Ruins_Day",
																"QuickRace_07_Ruins_Night",
																"QuickRace_08_Cliffs_Day",
																"QuickRace_08_Cliffs_Night",
																"QuickRace_09_Docks_Day",
																"QuickRace_09_Docks_Night",
																"QuickRace_10_Safari_Day",
																"QuickRace_10_Safari_Night",
																"QuickRace_11_Garden_Day",
																"QuickRace_11_Garden_Night",
																"QuickRace_12_XMas_Day",
																"QuickRace_12_XMas_Night",
																"QuickRace_13_Metropolis_Day",
																"QuickRace_13_Metropolis_Night",
																"QuickRace_14_GhostTown_Day",
																"QuickRace_14_GhostTown_Night",
																"QuickRace_15_Countryside_Day",
																"QuickRace_15_Countryside_Night",
																"QuickRace_16_Suburbia_Day",
																"QuickRace_16_Suburbia_Night",
																"QuickRace_19_Uptown_Day",
																"QuickRace_19_Uptown_Night",
																"QuickRace_20_Speedway_Day",
																"QuickRace_20_Speedway_Night",
																"QuickRace_21_Airport_Day",
																"QuickRace_21_Airport_Night",
																"QuickRace_22_Turnpike_Day",
																"QuickRace_22_Turnpike_Night"
															};

	/// <summary>
	/// Initial values only; Awake rebuilds this array from career progress.
	/// </summary>
	static public bool[]	quickraceTrackLocked			= new bool[] {	false,
																false,
																true,
																true,
																false,
																false,
																false,
																false,
																false,
																false,
																true,
																true,
																true,
																true,
																true,
																true,
																false,
																true,
																true,
																true,
																true,
																true,
																true,
																true,
																true,
																true,
																true,
																true,
																true,
																true,
																true,
																true,
																true,
																true,
																true,
																true,
																true,
																true
															};
	/// <summary>
	/// Indexed by car type. Each name plus "_unlocked" forms the save key that marks that car as
	/// unlocked.
	/// </summary>
	static public string[]	carDisplayName					= new string[] {	"Hatchback",
																"Racer",
																"Pickup",
																"BigRig",
																"Fruit Ninja",
																"Sports", // 5
																"Sprint",
																"Buggy",
																"HotRod",
																"Sedan",
																"Bus", // 10
																"Sleigh",
																"LeDorean",
																"4WD",
																"Muscle",
																"Touring", // 15
																"Van",
																"Formula",
																"Supercar",
																"Roadster",
															};
	/// <summary>
	/// In quick race, GenerateCars lets AI drive a -1 car only when that car's unlock key is set.
	/// </summary>
	static public int []	carPurchasePrice				= new int[] {	0,			// 0=free, -1 = special case, it's unlocked somehow else
																0,
																0,
																0,
																-1,
																30000, // 5
																30000,
																30000,
																30000,
																30000,
																30000, // 10
																-1,
																-1,
																15000, // 4wd
																30000,
																-1, // 15
																30000,
																30000,
																30000, // supercar
																-1 // 19 - roadster
															};
	static public int		startingCarWithCash			= 5;	// the first car bought with career cash
	static public float[][]		carBaseStats				= new float[][] {	//array indexed by car, then its stats
																new float [] {0.6f, 3, 1.5f, 13.75f, 4f},
																new float [] {1, 2, 1.55f, 12.5f, 3f},
																new float [] {0.8f, 3, 1.4f, 13, 4.5f},
																new float [] {0.9f, 3, 1.35f, 18, 3f},
																new float [] {0.8f, 3, 1.50f, 16, 3.5f}, // 4

																new float [] {0.9f, 2, 1.6f, 12, 3.3f},
																new float [] {0.5f, 4, 1.8f, 13, 4f},
																new float [] {0.8f, 3, 1.4f, 17, 3.5f}, // 7
																new float [] {0.8f, 3, 1.50f, 17, 2f},
																new float [] {0.8f, 3, 1.35f, 17.5f, 2.2f}, // 9

																new float [] {0.85f, 4, 1.25f, 19, 4f},
																new float [] {0.8f, 3, 1.50f, 17, 2.5f},
																new float [] {0.8f, 5, 1.50f, 17, 2.5f},
																new float [] {0.8f, 4, 1.40f, 16, 3.5f},
																new float [] {0.65f, 3, 1.75f, 13.5f, 3f},

																new float [] {1, 2, 1.55f, 12.5f, 3f},
																new float [] {0.7f, 3, 1.7f, 12, 3f},
																new float [] {1.2f, 2, 1.65f, 11.5f, 3f},
																new float [] {0.9f, 2, 1.65f, 11, 3f},
																new float [] {0.7f, 3, 1.65f, 14.7f, 3f} // 19
															};
	/// <summary>
	/// Caps used by GenerateCars when it spreads upgrade steps over test and AI cars.
	/// </summary>
	static public int [][]		carNumUpgrades					= new int[][] {	//array indexed by car, then its max upgrade levels: {tyres, nitro, accel, max speed}
																new int [] {5, 5, 5, 5},
																new int [] {6, 4, 5, 5},
																new int [] {5, 5, 5, 5},
																new int [] {6, 4, 4, 6},
																new int [] {4, 5, 5, 6}, // 4

																new int [] {5, 3, 6, 6},
																new int [] {4, 4, 6, 6},
																new int [] {4, 5, 5, 6}, // 7
																new int [] {5, 3, 6, 6},
																new int [] {4, 4, 6, 6}, // 9

																new int [] {4, 3, 7, 6},
																new int [] {6, 4, 5, 5},
																new int [] {6, 3, 5, 6},
																new int [] {4, 4, 6, 6},
																new int [] {5, 5, 5, 5},

																new int [] {6, 2, 6, 6},
																new int [] {5, 4, 6, 5},
																new int [] {5, 2, 6, 7},
																new int [] {5, 3, 6, 6},
																new int [] {6, 3, 6, 5} // 19
															};
	static public float[][]		carFullyUpgradedStats			= new float[][] {	//array indexed by car, then its stats: {tyres, nitro, accel, max speed}
																new float [] {1.6f, 8, 2.25f, 21.25f},
																new float [] {2.0f, 6, 2.3f, 20.5f},
																new float [] {1.8f, 8, 2.5f, 19.5f},
																new float [] {1.85f, 7, 2.05f, 26},
																new float [] {1.5f, 8, 2.20f, 23.5f}, // 4

																new float [] {1.9f, 5, 2.4f, 21},
																new float [] {1.45f, 8, 2.45f, 21.5f},
																new float [] {1.65f, 8, 1.75f, 24}, // 7
																new float [] {1.15f, 6, 2.00f, 25.6f},
																new float [] {1.2f, 7, 1.90f, 25.3f}, // 9

																new float [] {1.5f, 7, 2.20f, 25.7f},
																new float [] {1.9f, 7, 1.8f, 21.5f},
																new float [] {1.85f, 8, 1.8f, 22.5f},
																new float [] {1.75f, 8, 1.95f, 20},
																new float [] {1.4f, 8, 2.25f, 22},

																new float [] {1.6f, 4, 2.5f, 23.25f},
																new float [] {1.6f, 7, 2.5f, 21},
																new float [] {2.0f, 4, 2.0f, 23},
																new float [] {1.75f, 5, 2.5f, 22},
																new float [] {1.66f, 6, 2.25f, 25}
															};
	/// <summary>
	/// Type 12 has a single skin, which is why GenerateCars pins that type's skin to 0.
	/// </summary>
	static public int [] 		carSkinCount					= new int[]{4,4,4,4,4,4,4,4,4,4,4,4,1,4,4,4,4,4,4,4};

	static public string [] 	carSkinTextureName				= new string[]{"Car_01_Hatchback",
																"Car_02_LeMans",
																"Car_03_Pickup",
																"Car_04_BigRig",
																"Car_05_FruitNinja",
																"Car_07_Sports",
																"Car_08_Sprint",
																"Car_12_Buggy",
																"Car_10_HotRod",
																"Car_11_Sedan",
																"Car_09_Bus",
																"Car_06_SantasSleigh",
																"Car_13_Time",
																"Car_14_4WD",
																"Car_15_Muscle",
																"Car_16_Touring",
																"Car_17_Van",
																"Car_18_Formula1",
																"Car_19_Supercar",
																"Car_20_Roadster"
															};

	/// <summary>
	/// Indexed [skin][type]: four rows, one per skin, each with one name per car type. GenerateCars
	/// names AI cars from it.
	/// </summary>
	static public string[][] carDriverName					= new string[][] {
																new string [] {"Jason", "M. Webb", "Woody", "Mia", "Shainiel", "Wayne", "Ryan", "Sandra", "Adam", "Elwood", "Daniel", "Santa Claus",
																"Marty", "Potter", "Dukes", "Francesco", "Evel", "Gerhard", "Boris", "Geof"},
																new string [] {"Ryan", "Jaidyn", "Bubba", "Crazy Ivan", "Phil", "P. Daddy", "Alexander", "Jim", "Ray", "Ben", "Troy", "St. Nicholas",
																"Emmett", "Reisman", "Britten", "Seb", "Mikey", "Nigel", "Jimothy", "Patrick"},
																new string [] {"Mark", "Zool", "Bentley", "Gibbo", "Luke", "Steve", "Arnie", "Tamsyn", "Danny", "Skot", "J", "Kris Kringle",
																"McFly", "Lawrence", "Spike", "Dave", "Fred", "Ralf", "Max", "Vinny"},
																new string [] {"Johnson", "Larry", "Cameron", "Timmeh", "Tina", "Ingmar", "Dusty", "Fiddy", "Sam", "Larry L", "Jolene", "Father Christmas",
																"Brown", "Grodin", "Simon", "Dan", "B.A.", "Ayrton", "Olaf", "Brad"}
															};
	
	static public float			MaxPossibleTyres				= 2;
	static public float			MaxPossibleNitro				= 8;
	static public float			MaxPossibleAccel				= 2.5f;
	static public float			MaxPossibleSpeed				= 26f;
	
	/// <summary>
	/// Each level costs twice the one before; for example, the third tyre level costs 800.
	/// </summary>
	static public int[][]		upgradeValue					= new int[][] {
																// Each value is the cost of buying THIS CURRENT upgrade level
																new int [] { 200, 400, 800, 1600, 3200, 6400, 12800, 25600 }, // Tyres
																new int [] { 300, 600, 1200, 2400, 4800, 9600, 19200, 38400 }, // Nitro
																new int [] { 400, 800, 1600, 3200, 6400, 12800, 25600, 51200 }, // Accel
																new int [] { 500, 1000, 2000, 4000, 8000, 16000, 32000, 64000 }, // Speed
															};
															
	/// <summary>
	/// Version strings that SetCurrentLiveVersion and SetMinClientVersion replace at run time.
	/// </summary>
	static public string		gameVersion						= "1.8";
	static public string		currentLiveVersionAndroid		= "-1";
	static public string		minClientVersion				= gameVersion;


	/// <summary>
	/// Builds one championship's per-race lap counts and prizes. It returns at once when
	/// cupsGenerated has reached numChampionships, and each full run increments cupsGenerated.
	/// </summary>
	public void GenerateCups( int championshipToGenerate ) {
		if( debugOn ) print( "GameManager.GenerateCups( " + championshipToGenerate + " )" );
		if( debugVerbose ) print( "cupsGenerated: " + cupsGenerated );
		if( cupsGenerated >= numChampionships )
			return;
		//	GameManager.GenerateCups()
		//	   Generates the race lap counts and prizes for each championship (once per launch)
		if( debugVerbose ) print( "GameManager.GenerateCups()... Passed return" );
		// Lap-distance bounds and per-track speed tables. Entry k of each speed table belongs to
		// level 2k+1 (day) and its night pair 2k+2.
		float		lapDistanceLow		= 60;		// length of a lap (default speed)  --  using numbers from in-game AI timings
		float		lapDistanceHigh		= 0150;
		float[]		averageSpeedDefault= new float[] { 14.39f, 22.83f, 28.79f, 16.07f, 22.51f, 16.29f, 29.96f, 21.24f, 16.86f, 17.72f, 28.79f, 20.68f, 16.28f, 17.52f, 14.32f,
														18.09f, 15.73f, 18.78f, 39.27f };
		float[]		averageSpeedGold	= new float[] { 9.96f, 17.05f, 20.02f, 10.30f, 15.30f, 11.26f, 19.18f, 15.11f, 10.71f, 12.30f, 20.02f, 16.42f, 13.21f, 14.13f, 11.63f,
														10.91f, 9.87f, 12.14f, 27.58f };
		
		// Page count equals the number of page names, e.g. 30 for championship 0.
		totalCupPages[championshipToGenerate] = cupSelectionPageNames[championshipToGenerate].Length;
			
		// Total races is the sum of the racesInCup row, e.g. 120 for championship 0.
		int totalRaces = 0;
		for( int c_counter = 0; c_counter < racesInCup[championshipToGenerate].Length; c_counter++ ) {
			totalRaces += racesInCup[championshipToGenerate][c_counter];
		}
		
		if( debugVerbose ) print( "totalRaces: " + totalRaces );

		print( "championshipToGenerate: " + championshipToGenerate + "   totalRaces: " + totalRaces );
			
		// now generate list of levels
		
		tempRaceContainer		= new int[totalRaces];
			
		cupRaceLaps_VisibleInEditor = new int[totalRaces];
		
		int raceTally = 0;
		int trackTally = 1;
		
		int [][] racesPerEachTrack = new int[][] {	new int [] { 4,2,2,3,3,4,2,3,4,3,1 },
													new int [] { 2,1,1,1,2,2,1,2,2, 2,1,2,2,2, 2 },
													new int [] { 1,1,1,1,2,1,1,2,1,1, 1,2,1,1,1, 0,0,2, 2, 2, 2 } };
																
		int randomTrack = 0;
		int tempTotal = 0;
		int cupPage = 0;
		// Fills tempRaceContainer page by page with four equal blocks: day forward, day reversed,
		// night forward, night reversed, each as long as that page's racesPerEachTrack count. For
		// example, page 0 of championship 0 adds four entries each of 1, -1, 2 and -2.
		while( tempTotal < totalRaces ) {
			for( trackTally = 0; trackTally < racesPerEachTrack[championshipToGenerate][cupPage]; trackTally++ ) {
				tempRaceContainer[tempTotal] = cupPage * 2 + 1; // odd number = day
				tempTotal++;
			}
			for( trackTally = 0; trackTally < racesPerEachTrack[championshipToGenerate][cupPage]; trackTally++ ) {
				tempRaceContainer[tempTotal] = (cupPage * 2 + 1) * -1; // negative = reversed
				tempTotal++;
			}
			for( trackTally = 0; trackTally < racesPerEachTrack[championshipToGenerate][cupPage]; trackTally++ ) {
				tempRaceContainer[tempTotal] = cupPage * 2 + 2; // even number = night
				tempTotal++;
			}
			for( trackTally = 0; trackTally < racesPerEachTrack[championshipToGenerate][cupPage]; trackTally++ ) {
				tempRaceContainer[tempTotal] = (cupPage * 2 + 2) * -1; // negative = reversed
				tempTotal++;
			}
			cupPage++;
			trackTally = tempTotal;
		}
		
		// Counts predetermined races per level and direction: a forward level n goes to slot 2n-2,
		// and a reversed level n goes to slot 2n-1.
		int [] availableRacesCount = new int[(levelFileName.Length - 1) * 2];
		for( raceTally = 0; raceTally < totalRaces; raceTally++ ) {
			if( cupTrack[championshipToGenerate][raceTally] != 0 ) {
				randomTrack = cupTrack[championshipToGenerate][raceTally] * 2 - 1;
				if( cupTrack[championshipToGenerate][raceTally] < 0 ) randomTrack = cupTrack[championshipToGenerate][raceTally] * -2;
				availableRacesCount[randomTrack - 1]++;
			}
		}
		// For each predetermined race in cupTrack, the first matching entry in tempRaceContainer
		// is cleared to 0. What remains are the generated pool entries not already placed by the
		// fixed schedule.
		for( raceTally = 0; raceTally < totalRaces; raceTally++ ) {
			if( cupTrack[championshipToGenerate][raceTally] != 0 ) {
				for( trackTally = 0; trackTally < totalRaces; trackTally++ ) {
					if( tempRaceContainer[trackTally] == cupTrack[championshipToGenerate][raceTally] ) {
						tempRaceContainer[trackTally] = 0; // slightly wasteful loop but that's ok
						break;
					}
				}
			}
		}
			
		if( debugVerbose ) print("races listed");
		
		bool [] empty = new bool[20];
		
		// Fixes the seed of Unity's global generator, so the random draws that follow in this
		// launch, such as opponent selection in GenerateCars, repeat the same sequence unless
		// something reseeds it.
		UnityEngine.Random.seed = -570331738;
		print( "   seed set" );
		
		int fromTop = 0;
		int lappingMultiplier = 0;
		float lapDistance = 0;
		float lapTime = 0;
			
		// now work through the list and set the lap counts
		for( raceTally = 0; raceTally < totalRaces; raceTally++ ) {
			
			int destinationRaceNumber = 0;
			// destinationRaceNumber stays 0 for a free-choice entry. Because (0 - 1) / 2 is 0 in
			// integer division, such races use the first speed entry.
			if( cupTrack[championshipToGenerate][raceTally] != 0 ) destinationRaceNumber = Mathf.Abs( cupTrack[championshipToGenerate][raceTally] ); // so it works for forward or reversed
			// depth rises from 0 at race 8 to 1 at race 112 and is capped at 1. It is negative for
			// races 0 to 7; Mathf.Lerp clamps it to 0 there, but the (depth + 1) term still uses
			// the raw value.
			float depth = Mathf.Min( ( (float) raceTally - 8 ) / ( 112 - 8 ), 1 );
			lappingMultiplier = raceTally % 4;
			// Within each group of four races, the distance grows by 0, 5, 10 or 15 scaled by
			// depth + 1. For race 3, depth is -5/104, so the distance is 60 + 3 * 0.952 * 5, about
			// 74.3.
			lapDistance = Mathf.Lerp( lapDistanceLow, lapDistanceHigh, depth ) + ( ( (float) lappingMultiplier ) * ( depth + 1 ) * 5 );
			// default speed  - more laps as progress
			lapTime = Mathf.Lerp( averageSpeedDefault[ ( destinationRaceNumber - 1 ) / 2 ], averageSpeedGold[ ( destinationRaceNumber - 1 ) / 2 ], depth );
			cupRaceLaps_VisibleInEditor[raceTally] = 0;
			// The lap count is the smallest n with n * lapTime >= lapDistance; every table speed
			// is positive, so the loop ends. Race 0 of championship 0 is level 7 (speed index 3,
			// lapTime 16.07, lapDistance 60): 3 laps give 48.21, which is short, and 4 give 64.28,
			// so 4 laps.
			while( cupRaceLaps_VisibleInEditor[raceTally] * lapTime < lapDistance ) {
				cupRaceLaps_VisibleInEditor[raceTally]++;
			}
		}
		
		if( debugVerbose ) print( "List generated with seed: " + UnityEngine.Random.seed );
		
		cupRaceLaps[championshipToGenerate] = new int[totalRaces];
		cupRacePrize[championshipToGenerate] = new int[totalRaces];
		for( raceTally = 0; raceTally < totalRaces; raceTally++ ) {
			cupRaceLaps[championshipToGenerate][raceTally] = cupRaceLaps_VisibleInEditor[raceTally];
			// Prize is 100, plus 25 per position within the group of four, plus 25 per completed
			// group. Race 9 gives 100 + 1*25 + 2*25 = 175.
			cupRacePrize[championshipToGenerate][raceTally] = 100 + ( raceTally % 4 ) * 25 + ( raceTally / 4 ) * 25;
		}
		
		if( debugOn ) print( "Processing completed" );
			
		cupsGenerated++;
	}


	/// <summary>
	/// Every half second, rotates the screen to match a landscape-left or landscape-right device
	/// reading. Any other device orientation, such as flat or portrait, leaves the screen as it is.
	/// The loop runs for as long as the object lives.
	/// </summary>
	public System.Collections.IEnumerator PollOrientation() {
		while( true ) {
			if( Input.deviceOrientation == DeviceOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeLeft ) {
				Screen.orientation = ScreenOrientation.LandscapeLeft;
			}
			if( Input.deviceOrientation == DeviceOrientation.LandscapeRight && Screen.orientation != ScreenOrientation.LandscapeRight ) {
				Screen.orientation = ScreenOrientation.LandscapeRight;
			}
			yield return new WaitForSeconds( 0.5f );
		}
	}


	public void Awake() {
	
		// Every step before the singleton check runs on each instance, including a duplicate that
		// is destroyed further down.
		StartCoroutine( PollOrientation() );
		
		if( debugOn ) print( "GameManager.Awake()" );
		
		if( isHD )		PlayerPrefs.SetInt( "deviceModeHD", 1 );

		// This must come before every CryptoManager read and write below, so that the whole
		// session uses one encoding.
		if( useEncryption ) {
			CryptoManager.SetInt	= CryptoManager.SetIntEncrypted;
			CryptoManager.GetInt	= CryptoManager.GetIntEncrypted;
			CryptoManager.SetString	= CryptoManager.SetStringEncrypted;
			CryptoManager.GetString	= CryptoManager.GetStringEncrypted;
			CryptoManager.SetFloat	= CryptoManager.SetFloatEncrypted;
			CryptoManager.GetFloat	= CryptoManager.GetFloatEncrypted;
			CryptoManager.HasKey	= CryptoManager.HasKeyEncrypted;
		}
		
		// A random GUID is created once and then kept under "mmr_generated_id".
		if( ! PlayerPrefs.HasKey("mmr_generated_id") )
			PlayerPrefs.SetString( "mmr_generated_id", System.Guid.NewGuid().ToString() );

		if( ! P31Prefs.HasKey("systemDevice") )		P31Prefs.SetString( "systemDevice", SystemInfo.deviceModel );
		
		if( Screen.dpi > 0 ) {
			// Diagonal pixels divided by dots per inch gives inches. At 1920x1080 and 440 dpi:
			// sqrt(1920² + 1080²) ≈ 2202.9, and 2202.9 / 440 ≈ 5.0.
			screenPhysicalSize = Mathf.Sqrt( Screen.width * Screen.width + Screen.height * Screen.height ) / Screen.dpi;
			print( "-------------------------------------                      screen dpi detected - screenPhysicalSize set to " + screenPhysicalSize + " inches" );
		} else {
			print( "-------------------------------------                      screen dpi not available - screenPhysicalSize set to smartphone default (" + screenPhysicalSize + " inches)" );
		}

		if( isHD )	loadingScreenName[0] = "MenuScreen_Loading_iPad";			
		if( isPC )	loadingScreenName[0] = "MenuScreen_Loading_PC";			
		
		if( ! hasStore ) {
			for( int c_loop = 0; c_loop < carPurchasePrice.Length; c_loop++ ) {
				int temp = carPurchasePrice[c_loop];
				// Halving happens only while Script__GameManager is still unset, so only the first
				// instance applies it. 30000 becomes 15000, and special -1 prices are left alone.
				if( temp != -1 && ! Script__GameManager ) carPurchasePrice[c_loop] = temp / 2;
			}
			cupRaceWinningsMultiplier = 2f;
			CryptoManager.SetFloat( "cupRaceWinningsMultiplier", 2f );
			CryptoManager.SetInt( "halfPrice", 1 );
		}

// PC builds load PC versions of the menu and of levels 1, 2, 9, 10, 19 and 20.
if(	isPC ) {
		levelFileName[0			]= "MainMenu_EZGui-PC";
}
if(	isPC ) {		
		levelFileName[1			]= "Track1_PC";
		levelFileName[2			]= "Track1_Night_PC";
		
		levelFileName[19		]= "Track11_PC";
		levelFileName[20		]= "Track11_Night_PC";
		
		levelFileName[9			]= "Track5_PC";
		levelFileName[10		]= "Track5_Night_PC";
}
		
		// Singleton: a second GameManager destroys its GameObject, while the first registers
		// itself and survives scene loads.
		if( Script__GameManager )		Destroy( gameObject );
		else {
			Script__GameManager			= this;
			DontDestroyOnLoad( this );

			// numChampionships is taken from totalCupPages' length, and then lap counts and prizes
			// are generated for each championship.
			numChampionships		= totalCupPages.Length;
			if( cupsGenerated < numChampionships ) {
				for( int championship = 0; championship < numChampionships; championship++ )
					GenerateCups( championship );
			}
			
			TEST_BalanceTestMode	= TEST_MODE;
			FORCE_KeyboardControl	= FORCE_KEYBOARDCONTROL;
			if( TEST_FULLUPGRADES )	TEST_UpgradeLevel = 5;
			else					TEST_UpgradeLevel = 0;
			
			if( Script__GameManager.FORCE_REVERSERACES ) race_Reverse = true;
			
			// On first run the default multiplier 1 is stored; later runs load the saved value. If
			// the no-store branch above has just saved 2, that 2 is read back here.
			if( ! CryptoManager.HasKey( "cupRaceWinningsMultiplier" ) )	CryptoManager.SetFloat( "cupRaceWinningsMultiplier", 1f );
			else														cupRaceWinningsMultiplier = CryptoManager.GetFloat( "cupRaceWinningsMultiplier" );
			
			// Reads with default 1 and writes the default back when the key is missing, so later
			// reads find an explicit value.
			user_settings_ControlScheme = P31Prefs.GetInt( "controlScheme", 1 );
			if( !P31Prefs.HasKey("controlScheme") ) {
				P31Prefs.SetInt( "controlScheme", 1 );
				user_settings_ControlScheme = 1;
			}
			if( isPC )	user_settings_ControlScheme = 1;
			// The parameterless overloads reload the shake and audio flags from PlayerPrefs.
			SetShake();
			SetAudio();
			// Flip is on only for a stored 1 (default 0); auto-accelerate defaults to on.
			user_settings_ControlFlip			= P31Prefs.GetInt( "controlRight", 0 ) == 1;
			user_settings_ControlAutoAccelerate	= P31Prefs.GetInt( "controlAutoAccel", 1 ) == 1;
			if( !P31Prefs.HasKey("controlRight") )		P31Prefs.SetInt( "controlRight", 0 );
			if( !P31Prefs.HasKey("controlAutoAccel") )	P31Prefs.SetInt( "controlAutoAccel", 1 );
			
			carPrefabObjects = new Rigidbody[carPrefabs.Length];
			for( int car_counter = 0; car_counter < carPrefabObjects.Length; car_counter++ ) {
				carPrefabObjects[car_counter] = carPrefabs[car_counter];
			}
			
			pickupPrefab = new GameObject[pickupPrefabList.Length];
			for( int pickup_counter = 0; pickup_counter < pickupPrefab.Length; pickup_counter++ ) {
				pickupPrefab[pickup_counter] = pickupPrefabList[pickup_counter];
			}
			
			pickupSound = new AudioClip[pickupSoundList.Length];
			for( int pickup_counter = 0; pickup_counter < pickupSound.Length; pickup_counter++ ) {
				pickupSound[pickup_counter] = pickupSoundList[pickup_counter];
			}
			
			// Every slot starts empty: id -1, car type and skin 0, start position slot+1, finish
			// position -1, race time 0, and best lap 599 as a value any real lap beats.
			MPplayer						= new Player[ Consts.MAX_NUM_CARS ];
			race_PlayerStartPosition		= new int[ Consts.MAX_NUM_CARS ];
			race_PlayerInFinishedPosition	= new int[ Consts.MAX_NUM_CARS ];
			race_PlayerRaceTime				= new float[ Consts.MAX_NUM_CARS ];
			race_PlayerBestLapTime			= new float[ Consts.MAX_NUM_CARS ];
			for( int temp = 0; temp < Consts.MAX_NUM_CARS; temp++ ) {
				MPplayer[temp].id				= -1;
				MPplayer[temp].carType			= 0;
				MPplayer[temp].carSkin			= 0;
				race_PlayerStartPosition[temp]	= temp+1;
				race_PlayerInFinishedPosition[temp] = -1;
				race_PlayerRaceTime[temp]		= 0;
				race_PlayerBestLapTime[temp]	= 599;
			}

			lapMarkerTransform				= new Transform[13];
			
			if( FORCE_UNLOCKALLTRACKS )
				P31Prefs.SetInt("Unlock_Quickrace", 1);
			
			// For each championship: allocate the progress arrays, make sure a saved progress
			// string exists, apply the force flags, then decode the string and find the highest
			// unlocked cup.
			for( int cup_counter = 0; cup_counter < numChampionships; cup_counter++ ) {
				cupRaceProgress[cup_counter]			= new int[4 * totalCupPages[cup_counter]];
				cupRaceProgressNewRank[cup_counter]		= new int[4 * totalCupPages[cup_counter]];

				// The selection keys are written and read inside this loop, so the same values are
				// loaded on every pass.
				if( !P31Prefs.HasKey("currentlySelectedChampionship") )		P31Prefs.SetInt("currentlySelectedChampionship", 0);
				cupCurrentChampionship			= P31Prefs.GetInt("currentlySelectedChampionship");
				
				if( !P31Prefs.HasKey("currentlySelectedCupPage") )			P31Prefs.SetInt("currentlySelectedCupPage", 0);
				currentlySelectedCupPage		= P31Prefs.GetInt("currentlySelectedCupPage");
				
				// Save keys are "cupRaceProgress", "cupRaceProgress1" and "cupRaceProgress2".
				string saveString = "cupRaceProgress";
				if( cup_counter > 0 ) saveString += cup_counter.ToString();
				if( ! CryptoManager.HasKey( saveString ) ) {
					// A new save opens every race of the first cup: "9" for championship 0 (one
					// race) and "9999" for championships 1 and 2 (four races).
					string defaultProgressString = "9"; // unlock first race
					for( int race_counter = 1; race_counter < racesInCup[cup_counter][0]; race_counter++ ) defaultProgressString += "9"; // rest of first cup all start unlocked
					CryptoManager.SetString( saveString, defaultProgressString );
					print( "defaultProgressString set to " + defaultProgressString );
				}
				
				if( FORCE_UNLOCKALLCARS ) {
					for( int car_counter = 0; car_counter < carDisplayName.Length; car_counter++ ) {
						CryptoManager.SetInt( carDisplayName[car_counter] + "_unlocked", 1 );
					}
				}
				global_UNLOCKALLCARS = FORCE_UNLOCKALLCARS;

				// Force-unlock rewrites the save as one "8" per race, e.g. 120 eights for
				// championship 0, so every race reads as opened but not finished.
				if( FORCE_UNLOCKALLTRACKS ) {
					CryptoManager.SetString( saveString, "" );
					for( int race_counter = 0; race_counter < cupRaceProgress[cup_counter].Length; race_counter++) {
						CryptoManager.SetString(saveString, CryptoManager.GetString(saveString) + "8" );
					}
					if( debugOn ) print( "*************** CUP PROGRESS 100% UNLOCKED ***************" );
				}
				
				string cupRaceProgressString = CryptoManager.GetString( saveString );
				
				int raceCounter = 0;
				int cupCounter = 0;
				highestUnlockedCup[cup_counter] = 0;
				int firstRaceInHighestUnlockedCup = 0;
				if(debugVerbose) print( "highestUnlockedCup = " + highestUnlockedCup[cup_counter] + "   racesInCup = " + racesInCup[cup_counter][highestUnlockedCup[cup_counter]] + "   firstRaceInHighestUnlockedCup = " + firstRaceInHighestUnlockedCup );
				
				// One character per race, and races past the string's end read as 0. A nonzero
				// digit counts as opened (raceCounter) and a digit from 1 to 3 as finished
				// (cupCounter). Once finished races cover the current cup's size, the surplus
				// carries into the next cup and raceCounter restarts. With "339" in championship
				// 0, race 0 finishes cup 0, race 1 finishes cup 1, and race 2 is opened in cup 2.
				// That leaves highestUnlockedCup 2, firstRaceInHighestUnlockedCup 2 and
				// raceCounter 1.
				for( int temp = 0; temp < cupRaceProgress[cup_counter].Length; temp++ ) {
					int convertStringValue = 0;
					if( temp < cupRaceProgressString.Length ) convertStringValue = int.Parse( cupRaceProgressString.Substring(temp, 1) );
					cupRaceProgress[cup_counter][temp] = convertStringValue;
					if( convertStringValue > 0 ) {
						raceCounter++;
						if( convertStringValue < 4 )	cupCounter++;
						if( cupCounter >= racesInCup[cup_counter][highestUnlockedCup[cup_counter]] ) {
							cupCounter -= racesInCup[cup_counter][highestUnlockedCup[cup_counter]];
							firstRaceInHighestUnlockedCup += racesInCup[cup_counter][highestUnlockedCup[cup_counter]];
							highestUnlockedCup[cup_counter]++;
							raceCounter = 0;
							// Past the last cup, the index is stepped back and the counters are
							// set as if that final cup were fully played, which keeps later
							// indexing in range.
							if( highestUnlockedCup[cup_counter] >= racesInCup[cup_counter].Length ) {
								highestUnlockedCup[cup_counter]--;
								firstRaceInHighestUnlockedCup = cupTrack[cup_counter].Length - racesInCup[cup_counter][highestUnlockedCup[cup_counter]];
								raceCounter = racesInCup[cup_counter][highestUnlockedCup[cup_counter]];
								cupCounter = racesInCup[cup_counter][highestUnlockedCup[cup_counter]];
							}
							print( "championship: " + cup_counter + "   highestUnlockedCup = " + highestUnlockedCup[cup_counter] + "   racesInCup = " + racesInCup[cup_counter][highestUnlockedCup[cup_counter]] + "   firstRaceInHighestUnlockedCup = " + firstRaceInHighestUnlockedCup );
						}
						// championshipTrophy keeps the largest digit seen in the save.
						if( cupRaceProgress[cup_counter][temp] > championshipTrophy[cup_counter] ) championshipTrophy[cup_counter] = cupRaceProgress[cup_counter][temp];
					}
				}
				
				// raceCounter / 4 is already integer division, so one opened race in the current
				// cup gives page 0.
				highestUnlockedCupPage[cup_counter] = Mathf.FloorToInt( raceCounter / 4 );
				if( debugVerbose ) print( "   highestUnlockedCup[" + cup_counter + "] = " + highestUnlockedCup[cup_counter] );
				if( debugVerbose ) print( "   firstRaceInHighestUnlockedCup = " + firstRaceInHighestUnlockedCup );
				
				// Counts finished races (digits 1 to 3) inside the highest unlocked cup, adding to
				// the existing counter rather than starting from zero.
				for( int race_counter = 0; race_counter < racesInCup[cup_counter][highestUnlockedCup[cup_counter]]; race_counter++ ) {
					if( cupRaceProgress[cup_counter][firstRaceInHighestUnlockedCup + race_counter] > 0 && cupRaceProgress[cup_counter][firstRaceInHighestUnlockedCup + race_counter] < 4 )
						racesCompletedInCurrentCup[cup_counter]++;
				}
				if( debugVerbose ) print( "   racesCompletedInCurrentCup = " + racesCompletedInCurrentCup[cup_counter] );
			}
			
			GetUsername();
			
			if( iCloudBinding.isiCloudAvailable() ) {
				iCloudBinding.synchronize();
			}
			
			if( CryptoManager.HasKey("careerCash") )	careerCash = CryptoManager.GetInt("careerCash");
			else {
				careerCash = 0;
				CryptoManager.SetInt( "careerCash", careerCash );
			}
			if( FORCE_STARTINGCASH > 0 ) careerCash = FORCE_STARTINGCASH;
			
			// Quick-race tracks start locked. Any level used, in either direction, at an opened
			// career race is then unlocked at index |cupTrack| - 1, so an opened -3 unlocks index
			// 2. Indices 0 and 6 are always open, and a saved Unlock_Quickrace of 1 opens
			// everything.
			quickraceTrackLocked	= new bool[levelDisplayName.Length];
			for( int qrt_counter = 0; qrt_counter < quickraceTrackLocked.Length; qrt_counter++ )
				quickraceTrackLocked[qrt_counter] = true;
			for( int cup_counter = 0; cup_counter < numChampionships; cup_counter++ ) {
				for( int qrt2_counter = 0; qrt2_counter < cupRaceProgress[cup_counter].Length; qrt2_counter++ ) {
					if( cupRaceProgress[cup_counter][qrt2_counter] > 0 ) {
						quickraceTrackLocked[ Mathf.Abs( cupTrack[cup_counter][qrt2_counter] ) -1 ] = false;
					}
				}
			}
			quickraceTrackLocked[0] = false;
			quickraceTrackLocked[6] = false;
			
			if( CryptoManager.HasKey("Unlock_Quickrace") ) {
				if( CryptoManager.GetInt("Unlock_Quickrace") == 1 ) {
					for( int qrt_counter = 0; qrt_counter < quickraceTrackLocked.Length; qrt_counter++ )
						quickraceTrackLocked[qrt_counter] = false;
				}
			}

			bestQRLapTimeForTrack 	= new float[levelFileName.Length - 1];
			bestQRRaceTimeForTrack	= new float[levelFileName.Length - 1];
			for (int track_counter = 0; track_counter < levelFileName.Length - 1; track_counter++){
					// Saved lap records use keys "bestQRLapTimeForTrack" + index with default
					// 599.99, while race records always start at 599.99.
					bestQRLapTimeForTrack[track_counter] =  P31Prefs.GetFloat("bestQRLapTimeForTrack"+track_counter, 599.99f);
					bestQRRaceTimeForTrack[track_counter] = 599.99f;
			}
		
			device_UIResolutionMultiplier = 1f;
			// GUIStyle is a reference type, so these statics share the inspector styles, and the
			// font changes below alter those styles too.
			device_LabelFontStyle = LabelFontStyle;
			device_ButtonFontStyle = ButtonFontStyle;
			device_LabelFontStyle.font = iPhone3Font;
			device_ButtonFontStyle.font = iPhone3Font;
			// Screens at least 960 pixels wide get the second font and half the UI multiplier.
			if( Screen.width >= 960 ) {
				device_UIResolutionMultiplier = 0.5f;
				device_LabelFontStyle.font = iPhone4Font;
				device_ButtonFontStyle.font = iPhone4Font;
			}
			
			// Sound is on only when the saved "soundSlider" value is positive; volume defaults to
			// 1.
			if( P31Prefs.GetInt("soundSlider") > 0 )	user_settings_SoundOn = true;
			else										user_settings_SoundOn = false;
			user_settings_SoundVolume = P31Prefs.GetFloat("soundVolume", 1f);
			
			LoadingScreenControllerObject = GameObject.Find("LoadingScreen");
			if( LoadingScreenControllerObject )		Script__LoadingScreenController = LoadingScreenControllerObject.GetComponent(typeof(LoadingScreenController)) as LoadingScreenController;
			
			// Starts the analytics session, which OnApplicationPause and OnApplicationQuit later
			// end and restart.
			FlurryAndroid.enableAppCircle("YOUR_FLURRY_APPCIRCLE_ID");
			FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY");

			if(!PlayerPrefs.HasKey("newCareerPurshased"))
				PlayerPrefs.SetInt("newCareerPurshased", 0);
		}

	}

	/// <summary>
	/// On pause, the analytics session ends with a 120000 ms continuation window; on resume, a new
	/// session starts.
	/// </summary>
	public void OnApplicationPause( bool paused ) {
		if( paused == true ) {
			FlurryAndroid.setContinueSessionMillis( 120000 ); // 2 minutes
			FlurryAndroid.onEndSession();
		} else FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY");
	}
	
	public void OnApplicationQuit() {
		FlurryAndroid.onEndSession();
	}
	
	/// <summary>
	/// Runs after each scene load: counts plays under a level-and-mode key, marks that it owns the
	/// loading screen, waits, then fades the loading screen out.
	/// </summary>
	public System.Collections.IEnumerator OnLevelWasLoaded() {
		FlurryAndroid.onPageView();
		P31Prefs.synchronize();
		
		//	initialise loading screen
		handlingLoadingScreen = true;
		AudioListener.volume = 1f;
		int timesPlayed;
		// The key is the loaded level name followed by the game mode's name, e.g. "Track1career".
		timesPlayed = P31Prefs.GetInt("" + Application.loadedLevelName + "" + game_Mode, 0);
		timesPlayed++;
		P31Prefs.SetInt("" + Application.loadedLevelName + "" + game_Mode, timesPlayed);
		
		if( mainMenu_LaunchAtQuickRaceTrackSelect ) {
			// The wait is longer when the menu opens straight at quick-race track select.
			yield return new WaitForSeconds( 1.5f );
		} else {
			yield return new WaitForSeconds( 0.5f );
		}
		// Track_Empty is skipped, so the loading screen is not hidden while QuitToMenuMP passes
		// through that level.
		if( Script__LoadingScreenController && Application.loadedLevelName != "Track_Empty" ) hideLoadingScreen();  //hide the default blank loading screen so we don;t see flashes of native black
	}
	
	/// <summary>
	/// Acts only when OnLevelWasLoaded has not taken over. It waits the same delay, checks the flag
	/// again, then waits until PackedManager.unpacked is true.
	/// </summary>
	public System.Collections.IEnumerator Start() {
		if( handlingLoadingScreen ) yield break;

		if( mainMenu_LaunchAtQuickRaceTrackSelect ) {
			yield return new WaitForSeconds( 1.5f );
		} else {
			yield return new WaitForSeconds( 0.5f );
		}
		if( handlingLoadingScreen ) yield break;
		
		while(! PackedManager.unpacked) yield return null;
		
		
	}
	
	/// <summary>
	/// Uses the SocialKit alias, or "Player" when the alias is empty; initGame calls this again
	/// while the name is still "Player".
	/// </summary>
	public void GetUsername() {
		if( debugOn ) print( "attempting to get username from SocialKit..." );
		localPlayerUsername = SocialKit.playerAlias;
		if( localPlayerUsername == string.Empty ) localPlayerUsername = "Player";
		if( debugOn ) print( "...ended up with: " + localPlayerUsername );
	}
	
	static public void showLoadingScreen( string screenName ) {
		// Forces a garbage collection before showing the screen. If no loading screen controller
		// was found, nothing else happens.
		System.GC.Collect();
		if( Script__GameManager.Script__LoadingScreenController ) {
			if( debugOn ) print( "showLoadingScreen(" + screenName + ")");
			Script__GameManager.LoadingScreenControllerObject.active = true;
			Script__GameManager.Script__LoadingScreenController.fadeIn( screenName );
		}
	}
	
	/// <summary>
	/// Shows the menu loading screen and then waits one second; callers must run it through
	/// StartCoroutine.
	/// </summary>
	public System.Collections.IEnumerator showMultiplayerLoadingScreen() {
		showLoadingScreen( levelLoadingScreenNameString( 0 ) );
		yield return new WaitForSeconds( 1 );
	}
	
	static public void hideLoadingScreen() {
		if( Script__GameManager.Script__LoadingScreenController ) {
			if( debugOn ) print( "hideLoadingScreen()" );
			Script__GameManager.Script__LoadingScreenController.fadeOut();
		}
	}

	/// <summary>
	/// Restarts a multiplayer race with the same settings. It folds race_Reverse back into a signed
	/// track, resets each active player's Player state, and keeps win counts because resetWins is
	/// false. race_NumPlayers is also passed as the car count.
	/// </summary>
	static public void ResetMPGame() {
		int tempTrack = race_Track;
		if( race_Reverse )	tempTrack = -tempTrack;
		
		for( int player_count = 0; player_count < race_NumPlayers; player_count++ ) {
			MPplayer[player_count].Reset();
		}
		initGame(
			gameMode.multiplayer,
			tempTrack,
			GameManager.race_NumLaps,
			GameManager.race_NumPlayers,
			GameManager.race_NumPlayers,
			false
		);
	}
	
	
	/// <summary>
	/// Shows the menu loading screen and loads Track_Empty, which OnLevelWasLoaded leaves covered.
	/// </summary>
	static public void QuitToMenuMP() {
		showLoadingScreen( levelLoadingScreenNameString( 0 ) );
		Application.LoadLevel("Track_Empty");
	}


	/// <summary>
	/// Multiplayer setup from lobby data. The track's sign gives the direction, the list length
	/// sets both player and car counts, and list order sets slot indices. The list must therefore
	/// hold no more than Consts.MAX_NUM_CARS entries.
	/// </summary>
	static public void InitialiseMPGameToLaunch(		int raceSettingsTrack,
														int	raceSettingsNumLaps,
														int raceSettingsDifficulty,
														UnityScript.Lang.Array mpPlayers
	) {
		// sanitise in initGame
		game_Mode		= gameMode.multiplayer;	

		race_Track		= Mathf.Abs( raceSettingsTrack );
		race_Reverse	= false;
		if( raceSettingsTrack < 0 ) race_Reverse = true;
		race_NumLaps	= raceSettingsNumLaps;

		race_NumPlayers	= mpPlayers.length;
		race_NumCars	= mpPlayers.length;
		mpRaceDifficultyReplay = raceSettingsDifficulty;
		// The upgrade budget is floor(difficulty * 2.5); difficulty 3 gives 7.
		int DYNAMIC_UPGRADE_BUDGET = Mathf.FloorToInt( raceSettingsDifficulty * 2.5f );
		
		int counter = 0;
		foreach( object person in mpPlayers ) {
			MPplayer[counter].Init(
				person as NetworkPlayerDesc,
				DYNAMIC_UPGRADE_BUDGET,
				counter
			);
			counter++;
		}

		initGame(
			gameMode.multiplayer,
			raceSettingsTrack,
			GameManager.race_NumLaps,
			GameManager.race_NumPlayers,
			mpPlayers.length,
			false
		);
	}

	/// <summary>
	/// Sets mode, server flag, track, direction, laps and counts without touching the per-slot
	/// arrays or generating cars.
	/// </summary>
	static public void initisaliseGameState(
			gameMode setGameMode,
			int setTrack,
			int setLaps,
			int setPlayers
	) {
		// sanitise in initGame
		game_Mode							= setGameMode;
		if( game_Mode == gameMode.multiplayer ) {
			if( Network.peerType == NetworkPeerType.Server ) {
				game_LocalDeviceIsServer	= true;
			} else {
				game_LocalDeviceIsServer	= false;
			}
		} else {
			game_LocalDeviceIsServer		= true;
		}

		race_Track							= Mathf.Abs( setTrack );
		race_Reverse						= false;
		if( setTrack < 0 ) race_Reverse		= true;
		race_NumLaps						= setLaps;

		race_NumPlayers						= setPlayers;
		race_NumCars						= setPlayers;
	}
	
	/// <summary>
	/// Main race setup. It needs Script__GameManager and the arrays allocated in Awake.
	/// </summary>
	static public void initGame(	gameMode setGameMode,
									int setTrack,
									int setLaps,
									int setPlayers,
									int setTotalCars,
									bool resetWins
	) {
		print( "GameManager.initGame()" );
		// sanitise in initGame
		game_Mode			= setGameMode;
		race_NumPlayers		= setPlayers;

		race_Track			= Mathf.Abs( setTrack );
		race_Reverse		= false;
		if( setTrack < 0 )	race_Reverse = true;
		// After the sign is decoded, FORCE_REVERSERACES still turns every race to reversed.
		if( Script__GameManager.FORCE_REVERSERACES ) race_Reverse = true;
		race_NumLaps		= setLaps;
		race_NumCars		= setTotalCars;
		
		cupRaceBestPlaceThisSession	= 9;
		
		for( int player_count = 0; player_count < Consts.MAX_NUM_CARS; player_count++ ) {
			// Outside multiplayer, every slot's identity is cleared because GenerateCars refills
			// it. In multiplayer, the slots set by InitialiseMPGameToLaunch or setPlayer are kept.
			if( game_Mode != gameMode.multiplayer ) {
				MPplayer[player_count].id 		= -1;
				MPplayer[player_count].carType	= 0;
				MPplayer[player_count].carSkin	= 0;
			}
			race_PlayerStartPosition[player_count] = player_count+1;
			race_PlayerInFinishedPosition[player_count] = -1;
			race_PlayerRaceTime[player_count]		= 0;
			race_PlayerBestLapTime[player_count]	= 599;
		}
		
		TEST_BalanceTestMode = Script__GameManager.TEST_MODE;
		if( Script__GameManager.TEST_FULLUPGRADES )	TEST_UpgradeLevel = 5;
		else										TEST_UpgradeLevel = 0;
		
		// A balance test runs one car for TEST_NUMLAPS laps, overriding the caller's values. This
		// is set before GenerateCars, so only the player slot is filled.
		if( TEST_BalanceTestMode ) {
			race_NumLaps = Script__GameManager.TEST_NUMLAPS;  // test with many laps to see how speeds and stats perform over longer period
			race_NumCars = 1;
		}
		
		print( "                                           race_NumLaps = " + race_NumLaps );

		if( resetWins ) {
			for( int player_count = 0; player_count < Consts.MAX_NUM_CARS; player_count++ ) {
				MPplayer[player_count].wins		= 0;
			}
		}


		if( localPlayerUsername == "Player" ) Script__GameManager.GetUsername();
		// Fills MPplayer for quick race and career; in other modes the slots are left as they are.
		Script__GameManager.GenerateCars();

		// Generating pickup probabilities
		if( game_Mode == gameMode.career ) {
			// 18 pickup slots, of which only 2, 5, 8, 11, 14 and 17 get a cash strength. The
			// strengths come from a window of six consecutive cashPickupStrength entries whose
			// start moves up with career progress.
			pickupProbabilityList = new int[18];
			for( int pickup_counter = 0; pickup_counter < 18; pickup_counter++ )			pickupProbabilityList[pickup_counter] = 0;
			int [] cashPickupStrength = new int[] { 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 2, 3, 3, 3 };
			// 9 * race / 100 is integer division done before FloorToInt. The start is capped at 9
			// so that +5 stays inside the 15 entries. At race 45, 405 / 100 = 4, giving strengths
			// 1, 1, 1, 2, 2, 2.
			int cashPickupMap = Mathf.Min( Mathf.FloorToInt( 9 * cupCurrentRace[cupCurrentChampionship] / 100 ), 9 );
			pickupProbabilityList[2]	= cashPickupStrength[cashPickupMap+0];
			pickupProbabilityList[5]	= cashPickupStrength[cashPickupMap+1];
			pickupProbabilityList[8]	= cashPickupStrength[cashPickupMap+2];
			pickupProbabilityList[11]	= cashPickupStrength[cashPickupMap+3];
			pickupProbabilityList[14]	= cashPickupStrength[cashPickupMap+4];
			pickupProbabilityList[17]	= cashPickupStrength[cashPickupMap+5];
			
			print( "   cash pickup levels set: " + pickupProbabilityList[2] + ", " + pickupProbabilityList[5] + ", " + pickupProbabilityList[8] + ", " + pickupProbabilityList[11] + ", " + pickupProbabilityList[14] + ", " + pickupProbabilityList[17] );
			
			// Session cash counters restart for the race.
			cupRaceCash = 0;
			cupPickupCash = 0;
		} else {
			pickupProbabilityList = new int[1];
			pickupProbabilityList[0] = 0;
		}
	}
		


	/// <summary>
	/// Fills MPplayer for quick race and career. Slot 0 is the local player, the AI slots are
	/// picked by weighted random draws, and the slots are then adjusted so no two share a car type
	/// and skin.
	/// </summary>
	public void GenerateCars() {
		int maxSkinNumber = 0;
		print( "GameManager.GenerateCars()" );
		
		int numCarTypes = carPrefabObjects.Length;
		// With no car prefabs, the count falls back to 4 types.
		if( numCarTypes == 0 ) numCarTypes = 4;
		
		print( "*** initGame()   numCarTypes = " + numCarTypes );
		
		int [] carTypeChanceLink = new int[numCarTypes];
		int [] carTypeNumberAllowed = new int[numCarTypes];
		bool carGeneratedOk = false;
		int generatedCarrType = 0;
		int chanceOfCarType = 0;
		
		// make sure no duplicate cars are being used
		int [] checkCarWithSkin = new int[ Consts.MAX_NUM_CARS ];
		bool isDuplicate = true;
		int updatedSkinID = 0;
		
		print("                                                 game_Mode = " + game_Mode);
		if( game_Mode == gameMode.quickRace ) {
			//randomly select cars and upgrade
			game_LocalDeviceIsServer = true;
			race_PlayerStartPosition[0] = 1;
			
			if( TEST_BalanceTestMode )	MPplayer[0].carType = (int) TEST_CAR;
			else						MPplayer[0].carType = localPlayer.carType;
			MPplayer[0].carSkin 		= P31Prefs.GetInt("QRSkinTemp", 0);
				
			// Test upgrades take TEST_UpgradeLevel * 4 steps, filling tyres to the car's cap, then
			// nitro, accel and speed in that order. Level 5 on type 0 (caps 5, 5, 5, 5) ends at 5
			// in every stat. Steps left over once all four are capped do nothing.
			if( TEST_BalanceTestMode || TEST_UpgradeLevel > 0 ) {
				//upgrade the player car
				MPplayer[0].upgradeLevel_Tyres = 0;
				MPplayer[0].upgradeLevel_Accel = 0;
				MPplayer[0].upgradeLevel_Speed = 0;
				MPplayer[0].upgradeLevel_Nitro = 0;
				int maxedOutCounter = 0;
				for( int upgradeAmounter = 0; upgradeAmounter < TEST_UpgradeLevel * 4; upgradeAmounter++ ) {
					int upgradeStat = maxedOutCounter;
					if( upgradeStat == 0 ) {
						MPplayer[0].upgradeLevel_Tyres++;
						if( MPplayer[0].upgradeLevel_Tyres == carNumUpgrades[MPplayer[0].carType][0] )
							maxedOutCounter++;
					} else if( upgradeStat == 1 ) {
						MPplayer[0].upgradeLevel_Nitro++;
						if( MPplayer[0].upgradeLevel_Nitro == carNumUpgrades[MPplayer[0].carType][1] )
							maxedOutCounter++;
					} else if( upgradeStat == 2 ) {
						MPplayer[0].upgradeLevel_Accel++;
						if( MPplayer[0].upgradeLevel_Accel == carNumUpgrades[MPplayer[0].carType][2] )
							maxedOutCounter++;
					} else if( upgradeStat == 3 ) {
						MPplayer[0].upgradeLevel_Speed++;
						if( MPplayer[0].upgradeLevel_Speed == carNumUpgrades[MPplayer[0].carType][3] )
							maxedOutCounter++;
					}
				}
			} else {
				MPplayer[0].upgradeLevel_Tyres 	= 2;
				MPplayer[0].upgradeLevel_Accel 	= 2;
				MPplayer[0].upgradeLevel_Speed 	= 2;
				MPplayer[0].upgradeLevel_Nitro 	= 2;
			}
			
			MPplayer[0].username = localPlayerUsername;
			
			//decide how many quantities allowed of each car

			for( int carCounter = 1; carCounter < numCarTypes; carCounter++ ) {
				carTypeNumberAllowed[carCounter] = 100;
			}
			carTypeNumberAllowed[MPplayer[0].carType] = 50;
			for( int playerNum = 1; playerNum < race_NumCars; playerNum++ ) {
				race_PlayerStartPosition[playerNum] = playerNum+1;
			
				carGeneratedOk = false;
				while( ! carGeneratedOk ) {
					generatedCarrType = UnityEngine.Random.Range( 0, numCarTypes );
					chanceOfCarType = UnityEngine.Random.Range( 1, 100 );
					if( chanceOfCarType < carTypeNumberAllowed[generatedCarrType] ) {
						// A type also needs a price of 0 or more, or a set unlock key.
						if( carPurchasePrice[generatedCarrType] > -1 || CryptoManager.GetInt( carDisplayName[generatedCarrType] + "_unlocked" ) != 0 ) {
							carGeneratedOk = true;
							if( carTypeNumberAllowed[generatedCarrType] == 100 )	carTypeNumberAllowed[generatedCarrType] = 50;
							else if( carTypeNumberAllowed[generatedCarrType] == 50 )	carTypeNumberAllowed[generatedCarrType] = 10;
							else if( carTypeNumberAllowed[generatedCarrType] == 10 )	carTypeNumberAllowed[generatedCarrType] = 1;
							else						carTypeNumberAllowed[generatedCarrType] = 0;
						}
					}
				}
				
				MPplayer[playerNum].carType = generatedCarrType;
				// Type 12 has one skin; the other types take a skin from 0 to 3.
				if( MPplayer[playerNum].carType == 12 )	MPplayer[playerNum].carSkin = 0;
				else										MPplayer[playerNum].carSkin = UnityEngine.Random.Range( 0, 4 );
					
				MPplayer[playerNum].upgradeLevel_Tyres 	= 2;
				MPplayer[playerNum].upgradeLevel_Accel 	= 2;
				MPplayer[playerNum].upgradeLevel_Speed 	= 2;
				MPplayer[playerNum].upgradeLevel_Nitro 	= 2;
			}
				
			// Each car and skin is encoded as type * 100 + skin, so type 5 with skin 2 gives 502.
			// On a clash the car moves to the next skin, and past the last skin to skin 0 of the
			// next type, wrapping round to type 0.
			checkCarWithSkin = new int[ Consts.MAX_NUM_CARS ];
			checkCarWithSkin[0] = ( MPplayer[0].carType * 100 ) + MPplayer[0].carSkin;
			for( int playerNum = 1; playerNum < race_NumCars; playerNum++ ) {
				isDuplicate = true;
				while( isDuplicate ) {
					isDuplicate = false;
					int currentCarWithSkin = ( MPplayer[playerNum].carType * 100 ) + MPplayer[playerNum].carSkin;
					for( int carCheck = 0; carCheck < playerNum; carCheck++ ) {
						if( currentCarWithSkin == checkCarWithSkin[carCheck] ) isDuplicate = true;
					}
					if( isDuplicate ) {
						MPplayer[playerNum].carSkin++;
						if( MPplayer[playerNum].carSkin > 3 || ( MPplayer[playerNum].carType == 12 && MPplayer[playerNum].carSkin > 0 ) ) {
							MPplayer[playerNum].carSkin = 0;
							MPplayer[playerNum].carType++;
							if( MPplayer[playerNum].carType > numCarTypes - 1 ) MPplayer[playerNum].carType = 0;
						}
					} else {
						checkCarWithSkin[playerNum] = currentCarWithSkin;
					}
				}
				// The driver name is looked up by [skin][type].
				MPplayer[playerNum].username = carDriverName[MPplayer[playerNum].carSkin][MPplayer[playerNum].carType];
			}
		} else if( game_Mode == gameMode.career ) { // CAREER MODE
			print( "game_Mode == gameMode.career" );
			game_LocalDeviceIsServer = true;
			
			// generate the players first
			race_PlayerStartPosition[0] 				= 1;
			MPplayer[0].carType 						= localPlayer.carType;
			// The stored skin is 1-based with default 1, so 1 is subtracted.
			MPplayer[0].carSkin 						= P31Prefs.GetInt( "car_" + localPlayer.carType + "_presentSkin", 1 ) - 1;
			// Upgrade keys use the 1-based car number; type 0 reads "car1Tires".
			MPplayer[0].upgradeLevel_Tyres 				= CryptoManager.GetInt( "car" + ( localPlayer.carType + 1 ) + "Tires" );
			MPplayer[0].upgradeLevel_Accel 				= CryptoManager.GetInt( "car" + ( localPlayer.carType + 1 ) + "Accel" );
			MPplayer[0].upgradeLevel_Speed 				= CryptoManager.GetInt( "car" + ( localPlayer.carType + 1 ) + "Speed" );
			MPplayer[0].upgradeLevel_Nitro 				= CryptoManager.GetInt( "car" + ( localPlayer.carType + 1 ) + "Nitro" );
			
			MPplayer[0].username = localPlayerUsername;

			// check what cars are allowed

			string allowedCars = cupAICarsAllowed[cupCurrentChampionship][cupCurrentRace[cupCurrentChampionship]%4][currentlySelectedCupPage];
			race_NumCars = int.Parse( allowedCars.Substring(0, 1) ) + 1;
			print( "*** initGame()   race_NumCars = " + race_NumCars );
			int totalNumberOfRacers = 0;
			// Digit n+1 is the count cap for type n. A nonzero cap gives weight 10000. A zero cap
			// gives 1, a one-in-10000 chance, or 0 for the locked special types 4, 11, 12 and 15.
			// The blocks below zero locked types 4, 11 and 15 outside particular championship and
			// page ranges, and always zero locked type 12.
			for( int carCounter = 0; carCounter < numCarTypes; carCounter++ ) {
				carTypeChanceLink[carCounter] = int.Parse( allowedCars.Substring( carCounter + 1, 1 ) );
				if( carTypeChanceLink[carCounter] == 0 ) {
					carTypeNumberAllowed[carCounter] = 1;
					if( carCounter == 4 && P31Prefs.GetInt( carDisplayName[carCounter] + "_unlocked", 0 ) == 0 ) carTypeNumberAllowed[carCounter] = 0;
					else if( carCounter == 11 && P31Prefs.GetInt( carDisplayName[carCounter] + "_unlocked", 0 ) == 0 ) carTypeNumberAllowed[carCounter] = 0;
					else if( carCounter == 12 && P31Prefs.GetInt( carDisplayName[carCounter] + "_unlocked", 0 ) == 0 ) carTypeNumberAllowed[carCounter] = 0;
					else if( carCounter == 15 && P31Prefs.GetInt( carDisplayName[carCounter] + "_unlocked", 0 ) == 0 ) carTypeNumberAllowed[carCounter] = 0;
				} else carTypeNumberAllowed[carCounter] = 10000;
				if( carCounter == 4 && P31Prefs.GetInt( carDisplayName[carCounter] + "_unlocked", 0 ) == 0 ) {
					if( cupCurrentChampionship != 0 || currentlySelectedCupPage <= 2 || currentlySelectedCupPage >= 6 ) {
						carTypeNumberAllowed[carCounter] = 0;
					}
				}
				if( carCounter == 11 && P31Prefs.GetInt( carDisplayName[carCounter] + "_unlocked", 0 ) == 0 ) {
					if( cupCurrentChampionship != 0 || currentlySelectedCupPage <= 9 || currentlySelectedCupPage >= 13 ) {
						carTypeNumberAllowed[carCounter] = 0;
					}
				}
				if( carCounter == 12 && P31Prefs.GetInt( carDisplayName[carCounter] + "_unlocked", 0 ) == 0 ) {
					carTypeNumberAllowed[carCounter] = 0;
				} else if( carCounter == 15 && P31Prefs.GetInt( carDisplayName[carCounter] + "_unlocked", 0 ) == 0 ) {
					if( cupCurrentChampionship != 1 || currentlySelectedCupPage <= 15 )
						carTypeNumberAllowed[carCounter] = 0;
				}
				print( "   carTypeNumberAllowed[" + carCounter + "] = " + carTypeChanceLink[carCounter] );
				totalNumberOfRacers += carTypeChanceLink[carCounter];
			}
			// The player's own type is capped at weight 5000.
			if( carTypeNumberAllowed[ MPplayer[0].carType ] > 5000 ) carTypeNumberAllowed[ MPplayer[0].carType ] = 5000;
			// If the caps add up to fewer opponents than planned, the race shrinks to the caps'
			// total plus the player.
			if( totalNumberOfRacers < race_NumCars - 1 ) race_NumCars = totalNumberOfRacers + 1;

			// -------------------------------------------------------------------------------------------------
			// generate the AI
			for( int playerNum = 1; playerNum < race_NumCars; playerNum++ ) {
				print("   generating AI car no. " + playerNum);
				race_PlayerStartPosition[playerNum] = playerNum+1;
				
				int loopCounter = 0;
				carGeneratedOk = false;
				// The inner loop draws a type with positive weight, switching from random draws to
				// stepping through the types after 250 misses so it cannot spin forever. The outer
				// check accepts with probability weight/10000 and lowers the weight 10000, 5000,
				// 1000, 100, 0.
				while( ! carGeneratedOk ) {
					bool matchedCarFlag = false;
					while( ! matchedCarFlag ) {
						//	careful!! - easy to end up in deadlock loop: cupAICarsAllowed set to all 0?
						if( loopCounter < 250 ) generatedCarrType = UnityEngine.Random.Range( 0, numCarTypes );
						else generatedCarrType = ( generatedCarrType + 1 ) % numCarTypes;
						loopCounter++;
						if( carTypeNumberAllowed[generatedCarrType] > 0 ) {
							matchedCarFlag = true;
							loopCounter = 0;
						}
					}
					chanceOfCarType = UnityEngine.Random.Range( 0, 10000 );
					if( chanceOfCarType < carTypeNumberAllowed[generatedCarrType] || loopCounter > 260 ) {
						carGeneratedOk = true;
						if( carTypeNumberAllowed[generatedCarrType] >= 10000 )	carTypeNumberAllowed[generatedCarrType] = 5000;
						else if( carTypeNumberAllowed[generatedCarrType] >= 5000 )	carTypeNumberAllowed[generatedCarrType] = 1000;
						else if( carTypeNumberAllowed[generatedCarrType] >= 1000 )	carTypeNumberAllowed[generatedCarrType] = 100;
						else 													carTypeNumberAllowed[generatedCarrType] = 0;
					} else loopCounter++;
				}
				
				MPplayer[playerNum].carType						= generatedCarrType;
				
				maxSkinNumber									= 4;
				if( MPplayer[playerNum].carType == 12 ) maxSkinNumber	= 1;
				MPplayer[playerNum].carSkin						= UnityEngine.Random.Range( 0, maxSkinNumber );


				// AI cars start with penalties: accel and speed at -2 (four penalty points) for
				// races 0 to 3, and -1 (two points) for races 4 to 7. From race 8 on, and always
				// in championships 1 and 2, both start at 0 with no penalty points.
				MPplayer[playerNum].upgradeLevel_Tyres 			= 0;
				MPplayer[playerNum].upgradeLevel_Accel 			= -2;
				MPplayer[playerNum].upgradeLevel_Speed 			= -2;
				MPplayer[playerNum].upgradeLevel_Nitro 			= 0;
				int upgradingPenalties							= 4;
				if( cupCurrentRace[cupCurrentChampionship] > 3 ) {
					MPplayer[playerNum].upgradeLevel_Accel 		= -1;
					MPplayer[playerNum].upgradeLevel_Speed 		= -1;
					upgradingPenalties							= 2;
				}
				if( cupCurrentRace[cupCurrentChampionship] > 7 ) {
					MPplayer[playerNum].upgradeLevel_Accel 		= 0;
					MPplayer[playerNum].upgradeLevel_Speed 		= 0;
					upgradingPenalties							= 0;
				}
				
				if( cupCurrentChampionship == 1 || cupCurrentChampionship == 2 ) {
					MPplayer[playerNum].upgradeLevel_Accel 		= 0;
					MPplayer[playerNum].upgradeLevel_Speed 		= 0;
					upgradingPenalties							= 0;
				}
				
					print("   upgradePenalties: " + upgradingPenalties);
					// For championship 0 the row has 120 races, so difficultyRating is 5.4 and
					// upgradesAvailable is floor((race + 1) / 5.4) + 1; race 26 gives floor(27 /
					// 5.4) + 1 = 6. Championships 1 and 2 instead scale from 0 to 20 with progress
					// through the row's total races. Race 45 of 92 gives floor(20 * 46 / 92) = 10.
					float difficultyRating = cupTrack[cupCurrentChampionship].Length * 0.045f;
					print("   difficulty: " + (difficultyRating/5.4f) );
					int trackPosition = cupCurrentRace[cupCurrentChampionship] + 1;
					int totalTracks = 0;
					for( int temp = 0; temp < racesInCup[cupCurrentChampionship].Length; temp++ ) {
						totalTracks = totalTracks + racesInCup[cupCurrentChampionship][temp];
					}
					float career_TrackNumberInverse = 1f * trackPosition / totalTracks;

					int upgradesAvailable = Mathf.FloorToInt( trackPosition / difficultyRating ) + 1;
					if( cupCurrentChampionship == 1 ) upgradesAvailable = Mathf.FloorToInt( Mathf.Lerp( 0, 20, career_TrackNumberInverse) );
					else if (cupCurrentChampionship == 2 ) upgradesAvailable = Mathf.FloorToInt( Mathf.Lerp( 0, 20, career_TrackNumberInverse) );
					print( "   applying " + upgradesAvailable + " upgrades..." );
					loopCounter = 0;
					for( int counter = 0; counter < upgradesAvailable; counter++ ) {
						loopCounter = 0;;
						bool upgradeSelected = false;
						// Each upgrade point picks a random stat. While penalty points remain,
						// only a negative stat may rise, and each rise that ends at 0 or below
						// uses one point. After that, tyres, nitro and accel may reach their cap +
						// 1 and speed its cap. After 50 misses only nitro is tried, and after 60
						// the point is dropped.
						while( ! upgradeSelected ) {
							int upgradeCategory = 0;
							if( loopCounter > 60 )	break;
							else if( loopCounter > 50 ) upgradeCategory++;
							else			upgradeCategory = UnityEngine.Random.Range( 0, 4 );
							switch( upgradeCategory ) {
							case 0:
								if( ( upgradingPenalties > 0	&&	MPplayer[playerNum].upgradeLevel_Tyres < 0 )
									||	( upgradingPenalties == 0	&&	MPplayer[playerNum].upgradeLevel_Tyres < carNumUpgrades[MPplayer[playerNum].carType][0] + 1 ) )
								{
									MPplayer[playerNum].upgradeLevel_Tyres++;
									upgradeSelected = true;
									if( MPplayer[playerNum].upgradeLevel_Tyres <= 0 ) upgradingPenalties--;
								} else loopCounter++;
								break;
							case 1:
								if( ( upgradingPenalties > 0	&&	MPplayer[playerNum].upgradeLevel_Nitro < 0 )
									||	( upgradingPenalties == 0	&&	MPplayer[playerNum].upgradeLevel_Nitro < carNumUpgrades[MPplayer[playerNum].carType][1] + 1 ) )
								{
									MPplayer[playerNum].upgradeLevel_Nitro++;
									upgradeSelected = true;
									if( MPplayer[playerNum].upgradeLevel_Nitro <= 0 ) upgradingPenalties--;
								} else loopCounter++;
								break;
							case 2:
								if( ( upgradingPenalties > 0	&&	MPplayer[playerNum].upgradeLevel_Accel < 0 )
								  ||  ( upgradingPenalties == 0	&&	MPplayer[playerNum].upgradeLevel_Accel < carNumUpgrades[MPplayer[playerNum].carType][2] + 1 ) )
								{
									MPplayer[playerNum].upgradeLevel_Accel++;
									upgradeSelected = true;
									if( MPplayer[playerNum].upgradeLevel_Accel <= 0 ) upgradingPenalties--;
								} else loopCounter++;
								break;
							case 3:
								if( ( upgradingPenalties > 0	&&	MPplayer[playerNum].upgradeLevel_Speed < 0 )
								  ||  ( upgradingPenalties == 0	&&	MPplayer[playerNum].upgradeLevel_Speed < carNumUpgrades[MPplayer[playerNum].carType][3] ) )
								{
									MPplayer[playerNum].upgradeLevel_Speed++;
									upgradeSelected = true;
									if( MPplayer[playerNum].upgradeLevel_Speed <= 0 ) upgradingPenalties--;
								} else loopCounter++;
								break;
							}
						}
					}
				
				print("   applied upgrades - tyres: " + MPplayer[playerNum].upgradeLevel_Tyres + "   nitro: " + MPplayer[playerNum].upgradeLevel_Nitro + "   accel: " + MPplayer[playerNum].upgradeLevel_Accel + "   speed: " + MPplayer[playerNum].upgradeLevel_Speed );
				
				// reduce number available of this type by 1
				carTypeChanceLink[generatedCarrType]--;
				print( "one car of type: " + generatedCarrType + " chosen, with skin: " + MPplayer[playerNum].carSkin );
				if( carTypeChanceLink[generatedCarrType] == 0 ) {
					carTypeNumberAllowed[generatedCarrType] = 1;
					print("   - no more of type: " + generatedCarrType + " allowed" );
				}
			}

			// make sure no duplicate cars are being used
			checkCarWithSkin = new int[ Consts.MAX_NUM_CARS ];
			checkCarWithSkin[0] = ( MPplayer[0].carType * 100 ) + MPplayer[0].carSkin;
			
			print("now testing for duplicate entries..");
			// Uses the same type * 100 + skin check as quick race, but skins wrap within the type.
			// Once this slot has clashed more than four times, every further clash also moves it
			// to the next type. At 300 retries the slot takes a random type from 0 to 9 and a skin
			// from 0 to 3 without a check.
			for( int playerNum = 1; playerNum < race_NumCars; playerNum++ ) {
				isDuplicate = true;
				int skinTries = 0;
				int retries = 0;
				while( isDuplicate ) {
					isDuplicate = false;
					int currentCarWithSkin = ( MPplayer[playerNum].carType * 100 ) + MPplayer[playerNum].carSkin;
					for( int carCheck = 0; carCheck < playerNum; carCheck++ ) {
						if( currentCarWithSkin == checkCarWithSkin[carCheck] ) isDuplicate = true;
					}
					if( isDuplicate ) {
						print("car " + playerNum + " rejected - Type: " + MPplayer[playerNum].carType + "   Skin: " + MPplayer[playerNum].carSkin );
						MPplayer[playerNum].carSkin++;
						maxSkinNumber = 4;
						if( MPplayer[playerNum].carType == 12 ) maxSkinNumber = 1;
						if( MPplayer[playerNum].carSkin >= maxSkinNumber ) MPplayer[playerNum].carSkin = 0;
						{
							skinTries++;
							if(skinTries > 4)
							{
								MPplayer[playerNum].carSkin = 0;
								MPplayer[playerNum].carType++;
								if( MPplayer[playerNum].carType > numCarTypes - 1 ) MPplayer[playerNum].carType = 0;
							}
						}
						retries++;
						if( retries > 100 && retries % 50 == 0 ) {
							print("retries = " + retries);
							if( retries > 250 ) {
								MPplayer[playerNum].carType		= UnityEngine.Random.Range( 0, 10 );
								MPplayer[playerNum].carSkin		= UnityEngine.Random.Range( 0, 4 );
								isDuplicate = false;
								print("timed out - forced car " + playerNum + " to Type: " + MPplayer[playerNum].carType + "   Skin: " + MPplayer[playerNum].carSkin ); 
								checkCarWithSkin[playerNum] = ( MPplayer[playerNum].carType * 100 ) + MPplayer[playerNum].carSkin;
								retries = 0;
							}
						}
					} else {
						print("car " + playerNum + " accepted - Type: " + MPplayer[playerNum].carType + "   Skin: " + MPplayer[playerNum].carSkin );
						checkCarWithSkin[playerNum] = currentCarWithSkin;
						retries = 0;
					}
				}
				MPplayer[playerNum].username = carDriverName[MPplayer[playerNum].carSkin][MPplayer[playerNum].carType];
				
				print("username set to " + MPplayer[playerNum].username );


			}
		}
	}
        
        /// <summary>
        /// Writes one multiplayer slot's id, name, car, skin and upgrade levels, and sets its cash
        /// to 0.
        /// </summary>
        static public void setPlayer( int playerNo, int setID, string setName, NetworkPlayer setNP, NetworkViewID setCarNVID,
        								int setCarType, int setCarSkin, int setUpgradeLevel_Tyres,
        								int setUpgradeLevel_Accel, int setUpgradeLevel_Speed, int setUpgradeLevel_Nitro ) {
			print("setPlayer " + playerNo);
			MPplayer[playerNo].id 					= setID;
			MPplayer[playerNo].username				= setName;
			MPplayer[playerNo].carType				= setCarType;
			MPplayer[playerNo].carSkin				= setCarSkin;
			MPplayer[playerNo].upgradeLevel_Tyres	= setUpgradeLevel_Tyres;
			MPplayer[playerNo].upgradeLevel_Accel	= setUpgradeLevel_Accel;
			MPplayer[playerNo].upgradeLevel_Speed	= setUpgradeLevel_Speed;
			MPplayer[playerNo].upgradeLevel_Nitro	= setUpgradeLevel_Nitro;
			MPplayer[playerNo].cash					= 0;
		}

	/// <summary>
	/// Counts finished races (digits 1 to 3) in the current championship. It then opens, by setting
	/// to 9, every unplayed race whose index is at most that count, so 5 finished races open
	/// indices 0 to 5, and saves.
	/// </summary>
	static public void updateCareerModeProgress() {
		if( debugVerbose ) print( "updateCareerModeProgress()" );
		int tracksFinished = 0;
		for( int race_counter = 0; race_counter < cupRaceProgress[cupCurrentChampionship].Length; race_counter++ ) {
			if( cupRaceProgress[cupCurrentChampionship][race_counter] == 0 ) {
			} else if( cupRaceProgress[cupCurrentChampionship][race_counter] < 4 )	tracksFinished++;
			championshipTrophy[cupCurrentChampionship] = 0;
			if( cupRaceProgress[cupCurrentChampionship][race_counter] > championshipTrophy[cupCurrentChampionship] ) championshipTrophy[cupCurrentChampionship] = cupRaceProgress[cupCurrentChampionship][race_counter];
		}
		if( debugVerbose ) print("tracksFinished: " + tracksFinished);
		for( int race_counter = 0; race_counter < cupRaceProgress[cupCurrentChampionship].Length; race_counter++ ) {
			if( cupRaceProgress[cupCurrentChampionship][race_counter] == 0 && race_counter <= tracksFinished ) {
				cupRaceProgress[cupCurrentChampionship][race_counter] = 9;
				if( debugVerbose ) print( "+++ new race (" + race_counter + ") unlocked" );
			}
		}
		
		saveCareerModeProgress();
	}

	/// <summary>
	/// Writes the current championship's progress as one digit per race under its save key, and
	/// recomputes championshipTrophy as the largest digit. It also stores the selection and career
	/// cash, then flushes prefs. Awake reads back one character per race, so each value must stay
	/// between 0 and 9.
	/// </summary>
	static public void saveCareerModeProgress() {
		if( debugVerbose ) print( "saveCareerModeProgress()" );
		string saveString = "";
		championshipTrophy[cupCurrentChampionship] = 0;
		for( int race_counter = 0; race_counter < cupRaceProgress[cupCurrentChampionship].Length; race_counter++ ) {
			saveString += "" + cupRaceProgress[cupCurrentChampionship][race_counter];
			if( cupRaceProgress[cupCurrentChampionship][race_counter] > championshipTrophy[cupCurrentChampionship] ) championshipTrophy[cupCurrentChampionship] = cupRaceProgress[cupCurrentChampionship][race_counter];
		}
		
		string tempSaveString = "cupRaceProgress";
		if( cupCurrentChampionship > 0 ) tempSaveString += cupCurrentChampionship.ToString();

		CryptoManager.SetString( tempSaveString, saveString );
		P31Prefs.SetInt("currentlySelectedChampionship", cupCurrentChampionship);
		P31Prefs.SetInt("currentlySelectedCupPage", currentlySelectedCupPage);
		
		CryptoManager.SetInt( "careerCash", careerCash );
		
		P31Prefs.synchronize();
	}
	

	/// <summary>
	/// Opens every unplayed race in all championships, then saves championships 0, 1 and 2 by
	/// switching cupCurrentChampionship. The selected championship is restored and saved last, so
	/// the stored selection stays the same.
	/// </summary>
	public void UnlockAllCareerCups() {
		for( int c = 0; c < numChampionships; c++ )
			for( int race_counter = 0; race_counter < cupRaceProgress[c].Length; race_counter++ )
				if( cupRaceProgress[c][race_counter] == 0 ) cupRaceProgress[c][race_counter] = 9;
		int selectedChampionship = cupCurrentChampionship;
		cupCurrentChampionship = 0;
		saveCareerModeProgress();
		cupCurrentChampionship = 1;
		saveCareerModeProgress();
		cupCurrentChampionship = 2;
		saveCareerModeProgress();
		cupCurrentChampionship = selectedChampionship;
		saveCareerModeProgress();
	}

	/// <summary>
	/// Only mode 2 (quick race) records anything. When the time beats the stored best, it updates
	/// the array, saves under "bestQRLapTimeForTrack" + track and returns true; every other case
	/// returns false.
	/// </summary>
	static public bool submitNewBestLapTime(int forGameMode, int trackNum, float timeToSubmit){
			switch(forGameMode){
				case 1: 
					break;
				case 2: //quickrace
					if(timeToSubmit < bestQRLapTimeForTrack[trackNum]){
						bestQRLapTimeForTrack[trackNum] = timeToSubmit;
						P31Prefs.SetFloat("bestQRLapTimeForTrack"+trackNum, timeToSubmit);
						return true;
					}
					else
						return false;
				case 4: //multiplayer
					break;
			}//end switch
			return false;

		
	}
		
	/// <summary>
	/// Race bests are kept in memory only. A new best goes to the leaderboard named after the
	/// loaded level (with "_pad" in HD) in hundredths, so 83.456 seconds becomes 8345.
	/// </summary>
	static public bool submitNewBestRaceTime(int forGameMode, int trackNum, float timeToSubmit){
			switch(forGameMode){
				case 1: 
					break;
				case 2: //quickrace
					if(timeToSubmit < bestQRRaceTimeForTrack[trackNum]){
						bestQRRaceTimeForTrack[trackNum] = timeToSubmit;
						string leaderboardId = "" + Application.loadedLevelName;
						if( isHD ) leaderboardId += "_pad";
						print( "attempting to send race time to SocialKit/OF leaderboards: " + leaderboardId + "..." );
						SocialKit.SubmitHighScore( (long) (timeToSubmit*100), leaderboardId );
						return true;
					}
					else
						return false;
				case 4: //multiplayer
					break;
			}//end switch
			return false;

		
	}
	
	//***********************************************************************************************************
	
	static public string carTypeString( int carType ) {
		return carDisplayName[carType];

	}

	/// <summary>
	/// Abs lets a reversed, negative track number map to the same level; -3 gives "Track2".
	/// </summary>
	static public string levelFileNameString( int levelNum ) {
		return levelFileName[Mathf.Abs(levelNum)];
	}
	
	static public string levelDisplayNameString( int levelNum ) {
		return levelDisplayName[Mathf.Abs(levelNum)];
	}
	
	static public string levelLoadingScreenNameString( int levelNum ) {
		return loadingScreenName[Mathf.Abs(levelNum)];
	}
	
	/// <summary>
	/// Names levels 0 to 2; any other value falls through to the fallback string.
	/// </summary>
	static public string powerLevelString( int level ) {
		switch( level ) {
		case 0:
			return "Slow";
		case 1:
			return "Medium";
		case 2:
			return "Fast";
		}
		return "whoops";
	}
	
	/// <summary>
	/// Stores and applies the shake setting; SetShake() reloads it with default 0.
	/// </summary>
	static public void SetShake( int state ) {
		if( state == 1 ) print("Set to ON"); else print("Set to OFF");
		user_settings_ShakeOn = state;
		PlayerPrefs.SetInt("user_settings_ShakeOn", state);
	}
	
	static public void SetShake() {
		user_settings_ShakeOn = PlayerPrefs.GetInt("user_settings_ShakeOn");
	}
	
	/// <summary>
	/// Stores the audio setting and changes the main camera's AudioSource, so it needs Camera.main
	/// with an audio component.
	/// </summary>
	static public void SetAudio( int state ) {
		if( state == 1 ) print("Set to ON"); else print("Set to OFF");
		user_settings_AudioOn = state;
		PlayerPrefs.SetInt("user_settings_AudioOn", state);
		if( user_settings_AudioOn == 1 ) { //on
			Camera.main.audio.enabled = false;
		}
		else //off
		{
			Camera.main.audio.playOnAwake = true;
			Camera.main.audio.enabled = true;
		}
	}
	
	static public void SetAudio() {
		user_settings_AudioOn = PlayerPrefs.GetInt("user_settings_AudioOn", 1);
	}

	/// <summary>
	/// Expects at least two entries: the game version, then the Android live version.
	/// </summary>
	public void SetCurrentLiveVersion( string[] versionInfo ) {
		gameVersion = versionInfo[0];
		currentLiveVersionAndroid = versionInfo[1];
	}
	
	/// <summary>
	/// Keeps only the first two dot-separated parts, so "2.3.1" becomes "2.3". A single part still
	/// gets the dot, so "2" becomes "2.".
	/// </summary>
	public void SetMinClientVersion(string newMinClientVersion) {
		string version = null;
		string[] minClientArray = newMinClientVersion.Split('.');
		for (int counter = 0; counter < Mathf.Min(minClientArray.Length, 2); counter++) {
			version += minClientArray[counter];
			if (counter == 0) version += ".";
		}
		minClientVersion = version;
	}
}
