/*
 * Drives the in-race heads-up display and the hand-off to the post-race results screen. An
 * external game-logic script calls initialiseUI first, then the lap, position, timer, nitro and
 * mini-map methods while the race runs. raceFinished switches the HUD to a finish view and starts
 * a countdown. FixedUpdate runs that countdown, then spawns a mode-specific results menu. After
 * that, Update feeds finishers into the menu each frame. Race position and lap digits are drawn by
 * shifting the UV coordinates of quad meshes across a digit texture strip, using defaults cached
 * in initialiseUI and one shared scratch array.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GameUIHandler : MonoBehaviour {
	// Multi-touch
	private int inputSteeringTouchIndex = -1;
	private float inputSteeringTouchStartX = -1;
	private float inputMaxLeftSteerBuffer = 30;
	/// <summary>
	/// Initial steering position for the wheel display, in degrees and wrapped to about [-180,
	/// 180]; computed in Awake and passed on divided by -180.
	/// </summary>
	private float controlWheelAngle = 0f;
	
	//vars setup in Awake()
	private Transform UI_Root;
	
	// GameObject members refrencing UI displays
	private GameObject UI_display_RacePosition;
	private GameObject UI_display_RacePositionTH;
	private GameObject UI_display_LapCounter_CurrentLaps;
	private GameObject UI_display_LapCounter_TotalLaps;
	private GameObject UI_display_LapCounter_CurrentLaps_Tens;
	private GameObject UI_display_LapCounter_TotalLaps_Tens;
	private GameObject UI_display_Flags;
	private GameObject UI_display_RaceComplete_Position;
	
	// Public game objects for sub-displays
	public GameObject UI_object_Inputs;
	public GameObject UI_object_Timer_LapTimer;
	public GameObject UI_object_Timer_RaceTimer;
	public GameObject UI_object_Timer_BestLap;
	public GameObject UI_object_RaceCountdown;
	public GameObject UI_object_MiniMap;
	
	// Private UI Handler script objects;
	private UIRaceCountdownHandler Script__UIRaceCountdownHandler;
	private UITimerHandler Script__UILapTimerHandler;
	private UITimerHandler Script__UIRaceTimerHandler;
	private UITimerHandler Script__UIBestLapHandler;
	private UIUserInputs Script__UIInputHandler;
	private UIMiniMapHandler Script__UIMiniMapHandler;
	
	// Public game objects for number displays
	public GameObject UI_object_RacePos;
	public GameObject UI_object_RacePosTH;
	private Mesh Mesh__RacePos;
	private Mesh Mesh__RacePosTH;
	public GameObject UI_object_CurrentLap;
	public GameObject UI_object_TotalLaps;
	private GameObject UI_object_CurrentLap_Tens;
	private GameObject UI_object_TotalLaps_Tens;
	private Mesh Mesh__CurrentLap;
	private Mesh Mesh__TotalLaps;
	private Mesh Mesh__CurrentLap_Tens;
	private Mesh Mesh__TotalLaps_Tens;
	
	// Other private stuff
	private Vector2[] uvs;
	private Vector2[] uvs_default_RacePos;
	private Vector2[] uvs_default_RacePosTH;
	/// <summary>
	/// Height in UV space of one cell of the race-position digit strip, taken from the default quad
	/// in initialiseUI.
	/// </summary>
	private float uvs_RacePos_Vsize;
	private Vector2[] uvs_default_CurrentLap;
	private Vector2[] uvs_default_TotalLaps;
	private Vector2[] uvs_default_CurrentLap_Tens;
	private Vector2[] uvs_default_TotalLaps_Tens;
	/// <summary>
	/// Width in UV space of one cell of the lap digit strip; lap digits move horizontally while
	/// position digits move vertically.
	/// </summary>
	private float uvs_LapNum_Usize;
	
	public GameObject UI_object_PositionPanel;
	
	private ParticleEmitter UI_hud_Particles_NewBestLap;
	
	private bool raceIsFinished;
	/// <summary>
	/// Player's finishing rank (1 = first); stays -1 until raceFinished sets it, and the results
	/// menus receive it minus one.
	/// </summary>
	private int finalRank = -1;
	/// <summary>
	/// Fixed-update steps left before the results menu appears; raceFinished sets it to 150, and a
	/// value at or below zero lets Update poll results.
	/// </summary>
	private int postRaceCountdown = 300;
	
	private bool changeTrackForNextRace = false;
		
	private float zoomFactor				= 1;
	
	private GameObject hidePanel;
	
	private Base_GameLogic_NEW GameLogic;
	public GameObject pauseMenuPrefab;
	public GameObject raceResultsMenuPrefab;
	public Camera hudCamera;
	
	private RaceResults_EZ Script__RaceResultsMenu;
	private CupResults_EZ Script__CupRaceResultsMenu;
	private MPRaceResults_EZ Script__MPRaceResultsMenu;
	
	/// <summary>
	/// Number of finish positions already sent to the results menu, so updateResultsList only adds
	/// new rows.
	/// </summary>
	private int playersFinishedLastUpdate;
	
	/// <summary>
	/// Set by raceFinished from GameManager's submit calls and shown as record flags on the
	/// quick-race results menu.
	/// </summary>
	private bool bestRaceTimeThisRace = false;
	private bool bestLapTimeThisRace = false;
	
	/// <summary>
	/// Width divided by height; Awake overwrites this default, and initialiseUI uses it to place
	/// panels near the screen edges.
	/// </summary>
	private float screenAspect = 1.5f;
	
	private Spawner spawner;
	
	/// <summary>
	/// Static handle to the live instance, set in Awake and cleared in OnDestroy, so it is null
	/// outside the component's lifetime.
	/// </summary>
	[NonSerialized] public static GameUIHandler selfReference;

	/// <summary>
	/// Unity calls this as a coroutine when the app loses or regains focus; going to background
	/// pauses the game only while the race is unfinished and the logic reports pauseReady.
	/// </summary>
	public virtual IEnumerator OnApplicationPause(bool paused) {


	      if( !raceIsFinished && Base_GameLogic_NEW.pauseReady == true && paused == true )     
	             GlobalEventController.PauseGame(true);

		else if (paused == false) {
			// On Android resume, texture atlasing is redone between two one-frame yields rather
			// than in the same frame as the resume.
			if (GameManager.isDroid) {
				yield return null;
				spawner.AtlasGameObjectTextures();
				yield return null;
			}			
		}
	}

	/// <summary>
	/// Caches scene objects by name, so Spawner, GameLogic, the best-lap particle emitter,
	/// RaceSpawn1, RaceSpawn_Reverse1 and Main Camera must exist or the lookups throw.
	/// </summary>
	public virtual void Awake() {
		selfReference = this;

		spawner=(Spawner)GameObject.Find("Spawner").GetComponent(typeof(Spawner));
        GameLogic=(Base_GameLogic_NEW)GameObject.Find("GameLogic").GetComponent(typeof(Base_GameLogic_NEW));
		UI_hud_Particles_NewBestLap = GameObject.Find("ParticleEmitter_NewBestLap").GetComponent<ParticleEmitter>();
		zoomFactor = 1;
		
		// The root scale is set to zoomFactor, which is fixed at 1 here, so the scale currently
		// stays at 1 on x and y.
		UI_Root = this.transform.Find("UI_InGame_08");
		Vector3 rootScale = UI_Root.localScale;
		rootScale.x = zoomFactor;
		rootScale.y = zoomFactor;
		UI_Root.localScale = rootScale;
		
		// The start pad's yaw is truncated to an int, so only exactly 0 or 180 select the first
		// branches; any other angle falls to the last two.
		int StartingPositionPadByAngle = (int)GameObject.Find("RaceSpawn1").transform.parent.localEulerAngles.y;
		
		// Each branch takes the camera yaw minus (spawn yaw + 90) minus the spawn parent's and
		// grandparent's yaws; reverse races measure from RaceSpawn_Reverse1 and forward races from
		// RaceSpawn1.
		if (GameManager.race_Reverse == true && StartingPositionPadByAngle==0) 
			controlWheelAngle = GameObject.Find("Main Camera").transform.localEulerAngles.y - (GameObject.Find("RaceSpawn_Reverse1").transform.localEulerAngles.y+90) - GameObject.Find("RaceSpawn_Reverse1").transform.parent.localEulerAngles.y - GameObject.Find("RaceSpawn_Reverse1").transform.parent.parent.localEulerAngles.y;
			if (GameManager.race_Reverse == true && StartingPositionPadByAngle==180) 
				controlWheelAngle = GameObject.Find("Main Camera").transform.localEulerAngles.y - (GameObject.Find("RaceSpawn_Reverse1").transform.localEulerAngles.y+90) - GameObject.Find("RaceSpawn_Reverse1").transform.parent.localEulerAngles.y - GameObject.Find("RaceSpawn_Reverse1").transform.parent.parent.localEulerAngles.y;
			if (GameManager.race_Reverse == false && StartingPositionPadByAngle==0) 
				controlWheelAngle = GameObject.Find("Main Camera").transform.localEulerAngles.y - (GameObject.Find("RaceSpawn1").transform.localEulerAngles.y+90) - GameObject.Find("RaceSpawn1").transform.parent.localEulerAngles.y - GameObject.Find("RaceSpawn_Reverse1").transform.parent.parent.localEulerAngles.y;			
				if (GameManager.race_Reverse == false && StartingPositionPadByAngle==180) 
					controlWheelAngle = GameObject.Find("Main Camera").transform.localEulerAngles.y - (GameObject.Find("RaceSpawn1").transform.localEulerAngles.y+90) - GameObject.Find("RaceSpawn1").transform.parent.localEulerAngles.y - GameObject.Find("RaceSpawn_Reverse1").transform.parent.parent.localEulerAngles.y;
				if (GameManager.race_Reverse == true && StartingPositionPadByAngle!=0 && StartingPositionPadByAngle!=180) 
					controlWheelAngle = GameObject.Find("Main Camera").transform.localEulerAngles.y - (GameObject.Find("RaceSpawn_Reverse1").transform.localEulerAngles.y+90) - GameObject.Find("RaceSpawn_Reverse1").transform.parent.localEulerAngles.y - GameObject.Find("RaceSpawn_Reverse1").transform.parent.parent.localEulerAngles.y;
					if (GameManager.race_Reverse == false && StartingPositionPadByAngle!=0 && StartingPositionPadByAngle!=180) 
						controlWheelAngle = GameObject.Find("Main Camera").transform.localEulerAngles.y - (GameObject.Find("RaceSpawn1").transform.localEulerAngles.y+90) - GameObject.Find("RaceSpawn1").transform.parent.localEulerAngles.y - GameObject.Find("RaceSpawn_Reverse1").transform.parent.parent.localEulerAngles.y;

	  	// Only one wrap is applied: 270 becomes -90 and -200 becomes 160, while a value beyond
	  	// ±540 would stay out of range.
	  	if (!(controlWheelAngle <= 180)) controlWheelAngle -= 360;
		else if (!(controlWheelAngle >= -180)) controlWheelAngle += 360;
		// The multiply by 1.0f forces float division; with int division a 1024x768 screen would
		// give 1 instead of 1.333.
		screenAspect = (1.0f * Screen.width) / Screen.height;
		
		// Desktop players hide the on-screen touch controls and the pause button, because input
		// comes from elsewhere there.
		if (Application.platform==RuntimePlatform.OSXPlayer || Application.platform==RuntimePlatform.WindowsPlayer)
		{
			GameObject.Find("UI_button_Accelerator").renderer.enabled=false;
			GameObject.Find("UI_button_TurnRight").renderer.enabled=false;
			GameObject.Find("UI_button_TurnLeft").renderer.enabled = false;
			GameObject.Find("UI_button_AnalogueSlider").renderer.enabled=false;
			GameObject.Find("UI_button_DirectionalWheel").renderer.enabled=false;
			GameObject.Find("UI_hud_SliderBar").renderer.enabled=false;
			GameObject.Find("UI_button_Pause").renderer.enabled=false;
		}
		
		print("GameUI Awake() completed");
	}
	
	/// <summary>
	/// Per-race flags are cleared here. With control scheme 1 the wheel is drawn at its starting
	/// angle, for example 90 degrees / -180 = -0.5.
	/// </summary>
	public virtual void Start() {
		changeTrackForNextRace = false;
		bestRaceTimeThisRace = false;
		bestLapTimeThisRace = false;		
		// This calls into Script__UIInputHandler, which is only assigned in initialiseUI, so that
		// method must already have run by the time Start executes.
		if (GameManager.user_settings_ControlScheme==1) updateControlsUI(controlWheelAngle / -180, false, false);
		print("GameUI Start() completed");
	}	
	
	public virtual void Update() {
		// Once the countdown is over (0 or -1), results are polled every frame so late finishers
		// appear as they cross the line.
		if (raceIsFinished && postRaceCountdown <= 0) updateResultsList();
	}
	
	public virtual void FixedUpdate() {
		// Counts down in fixed steps rather than frames, so the delay before results does not
		// depend on frame rate.
		if (raceIsFinished && postRaceCountdown > 0) {
			postRaceCountdown--;
			if (postRaceCountdown == 0) {
				// The finish banner and large position display are hidden before the results menu
				// is spawned on top.
				UI_display_Flags.active = false;
				UI_display_RaceComplete_Position.active = false;
				UI_object_RacePos.active = false;
				UI_object_RacePosTH.active = false;
				GameLogic.postRaceCountdownFinished=true;
                
				String displayName = String.Empty;
                bool isDayRace = false;
                displayName+=GameManager.levelDisplayName[GameManager.race_Track];
                // Splits the level name on '(' so that "Name (Day)" yields "Name " and "Day)"; the
                // trailing space is then cut off. Names must contain '(' or index 1 throws.
                string[] parenthesisSplit = displayName.Split("("[0]);
                displayName = parenthesisSplit[0].Substring(0,parenthesisSplit[0].Length-1);
                if (parenthesisSplit[1].IndexOf("Day") != -1) isDayRace = true;
                string menu_prefab_name = null;
                // The prefab name is built from a base plus optional "_iPad" and "-Droid"
                // suffixes. Each menu is spawned at x = -500 and its logic is found by the name
                // Result-Logic.
                if (GameManager.game_Mode == gameMode.quickRace) {
                    menu_prefab_name="Race-Results";
                    if (GameManager.isHD) menu_prefab_name+="_iPad";
                    if (GameManager.isDroid) menu_prefab_name+="-Droid";
                    Instantiate(Resources.Load(menu_prefab_name), new Vector3(-500,0,0), Quaternion.identity);
					Script__RaceResultsMenu = (RaceResults_EZ)GameObject.Find("Result-Logic").GetComponent(typeof(RaceResults_EZ));
					// Record arrays are indexed race_Track - 1, while levelDisplayName above uses
					// race_Track directly.
					Script__RaceResultsMenu.showRecords(Utils.ReturnTimeFloatAsFormattedString(GameManager.bestQRLapTimeForTrack[GameManager.race_Track-1]),bestLapTimeThisRace,Utils.ReturnTimeFloatAsFormattedString(GameManager.bestQRRaceTimeForTrack[GameManager.race_Track-1]),bestRaceTimeThisRace);
					Script__RaceResultsMenu.setTrophy(finalRank - 1);
					Script__RaceResultsMenu.setTrack(displayName,isDayRace,GameManager.race_Reverse);
                }
                else if (GameManager.game_Mode == gameMode.career) {
                    menu_prefab_name="Race-ResultsCup";
                    if (GameManager.isHD) menu_prefab_name+="_iPad";
                    if (GameManager.isDroid) menu_prefab_name+="-Droid";
                    Instantiate(Resources.Load(menu_prefab_name), new Vector3(-500,0,0), Quaternion.identity);
					Script__CupRaceResultsMenu = (CupResults_EZ)GameObject.Find("Result-Logic").GetComponent(typeof(CupResults_EZ));
					// The cup menu gets fixed record strings here rather than the track's stored
					// times.
					Script__CupRaceResultsMenu.showRecords("9:99:99",true,"9:99.99",false);
					Script__CupRaceResultsMenu.setTrophy(finalRank - 1);
					Script__CupRaceResultsMenu.setTrack(displayName,isDayRace,GameManager.race_Reverse);
					string winningsString = String.Empty;
					// Each amount is left-padded to three characters, two spaces under 100 and one
					// more under 10. For 50 prize cash and 5 pickup cash this gives "  $50 +    $5
					// =   $55".
					if(GameManager.cupRaceCash*GameManager.cupRaceWinningsMultiplier < 100) winningsString += "  ";
					if(GameManager.cupRaceCash*GameManager.cupRaceWinningsMultiplier < 10) winningsString += " ";
					winningsString += "$" + (GameManager.cupRaceCash*GameManager.cupRaceWinningsMultiplier) + " + ";
					if(GameManager.cupPickupCash < 100) winningsString += "  ";
					if(GameManager.cupPickupCash < 10) winningsString += " ";
					winningsString += "$" + GameManager.cupPickupCash + " = ";
					if(GameManager.cupRaceCash*GameManager.cupRaceWinningsMultiplier + GameManager.cupPickupCash < 100) winningsString += "  ";
					if(GameManager.cupRaceCash*GameManager.cupRaceWinningsMultiplier + GameManager.cupPickupCash < 10) winningsString += " ";
					winningsString += "$" + (GameManager.cupRaceCash*GameManager.cupRaceWinningsMultiplier + GameManager.cupPickupCash);
					Script__CupRaceResultsMenu.showPrize(winningsString);
					// Pickup cash is cleared only after it has been shown, so the next cup race
					// starts from zero.
					GameManager.cupPickupCash = 0;
                }
                if (GameManager.game_Mode == gameMode.multiplayer) {
                    menu_prefab_name="Race-ResultsMP";
                    if (GameManager.isHD) menu_prefab_name+="_iPad";
                    if (GameManager.isDroid) menu_prefab_name+="-Droid";
                    Instantiate(Resources.Load(menu_prefab_name), new Vector3(-500,0,0), Quaternion.identity);
					Script__MPRaceResultsMenu = (MPRaceResults_EZ)GameObject.Find("Result-Logic").GetComponent(typeof(MPRaceResults_EZ));
					Script__MPRaceResultsMenu.setTrophy(finalRank - 1);
					Script__MPRaceResultsMenu.setTrack(displayName,isDayRace,GameManager.race_Reverse);
					}
				
				// Runs right after the results menu is created, to drop assets the hidden HUD no
				// longer references.
				killHUD();				
			}
		}
	}
	
	/// <summary>
	/// race_PlayerInFinishedPosition[x] holds the player index that finished in position x, or -1
	/// if none yet. Every filled slot is counted, but only slots at or beyond
	/// playersFinishedLastUpdate are sent as new rows.
	/// </summary>
	public virtual void updateResultsList() {
		//get total results shown number
		int resultsListed = 0;
		for (int x=0;x<GameManager.race_NumCars;x++) {
			if (GameManager.race_PlayerInFinishedPosition[x]>-1) {
				if (x > playersFinishedLastUpdate - 1) {
					// we have a new result to list !!
                    var player = GameManager.race_PlayerInFinishedPosition[x];
					float lapTimeToShow = GameManager.race_PlayerBestLapTime[player];
                    float raceTimeToShow = GameManager.race_PlayerRaceTime[player];
                    bool newBestLap = false;
					// Player index 0 outside multiplayer takes its lap time from the HUD best-lap
					// timer and is flagged as a best lap. Everyone else uses
					// race_PlayerBestLapTime.
					if (GameManager.race_PlayerInFinishedPosition[x] == 0 && GameManager.game_Mode != gameMode.multiplayer) {
						newBestLap = true;
						lapTimeToShow = Script__UIBestLapHandler.getTime();
					} else lapTimeToShow = GameManager.race_PlayerBestLapTime[GameManager.race_PlayerInFinishedPosition[x]];

					// Quick race and career show the GameManager times, while multiplayer uses
					// times stored by GlobalEventController and keys them by player index.
					if(GameManager.game_Mode == gameMode.quickRace) Script__RaceResultsMenu.showResult(x + 1, GameManager.MPplayer[player].username, GameManager.carDisplayName[GameManager.MPplayer[player].carType], Utils.ReturnTimeFloatAsFormattedString(lapTimeToShow), Utils.ReturnTimeFloatAsFormattedString(raceTimeToShow), newBestLap);
					else if(GameManager.game_Mode == gameMode.career) Script__CupRaceResultsMenu.showResult(x + 1, GameManager.MPplayer[player].username, GameManager.carDisplayName[GameManager.MPplayer[player].carType], Utils.ReturnTimeFloatAsFormattedString(lapTimeToShow), Utils.ReturnTimeFloatAsFormattedString(raceTimeToShow), newBestLap);
					else if(GameManager.game_Mode == gameMode.multiplayer) Script__MPRaceResultsMenu.showResult(x + 1, GameManager.MPplayer[player].username, GameManager.carDisplayName[GameManager.MPplayer[player].carType], Utils.ReturnTimeFloatAsFormattedString(GlobalEventController.lapStore[player]), Utils.ReturnTimeFloatAsFormattedString(GlobalEventController.raceStore[player]), newBestLap);
				}
				
				resultsListed =  resultsListed + 1;
			}
		}
		
		// Example: with 2 rows shown and a third finisher now filled, row 3 is added above and
		// showResults(3) runs. If no one new finished, nothing is refreshed.
		if (resultsListed == playersFinishedLastUpdate) return;
		
		if (GameManager.game_Mode == gameMode.quickRace) Script__RaceResultsMenu.showResults(resultsListed);
		else if (GameManager.game_Mode == gameMode.career) Script__CupRaceResultsMenu.showResults(resultsListed);
		else if (GameManager.game_Mode == gameMode.multiplayer) Script__MPRaceResultsMenu.showResults(resultsListed);		
		
		playersFinishedLastUpdate = resultsListed;
	}
	
	// ------------------------------ public virtual functions, PREFERABLY ONLY CALLED by MAIN GAME LOGIC script ---------------------------------
	
	public virtual void initialiseUI() {
		print("++ initialise UI ++");
		
		// Scratch buffer of four UVs, one per quad corner, refilled before each digit mesh update.
		uvs = new Vector2[4];
		uvs_default_RacePos = new Vector2[4];
		uvs_default_RacePosTH = new Vector2[4];
		
		UI_display_Flags = GameObject.Find("UI_hud_Flags");
		UI_display_RaceComplete_Position = GameObject.Find("UI_hud_RaceComplete_Position");
		UI_display_Flags.active = false;
		UI_display_RaceComplete_Position.active = false;
		
		// Link scripts to public game object script DLLs - must be done in Start() or later
		Script__UIRaceCountdownHandler = (UIRaceCountdownHandler)UI_object_RaceCountdown.GetComponent(typeof(UIRaceCountdownHandler));
		Script__UILapTimerHandler = (UITimerHandler)UI_object_Timer_LapTimer.GetComponent(typeof(UITimerHandler));
		Script__UIRaceTimerHandler = (UITimerHandler)UI_object_Timer_RaceTimer.GetComponent(typeof(UITimerHandler));
		Script__UIBestLapHandler = (UITimerHandler)UI_object_Timer_BestLap.GetComponent(typeof(UITimerHandler));
		Script__UIInputHandler = (UIUserInputs)UI_object_Inputs.GetComponent(typeof(UIUserInputs));
		Script__UIMiniMapHandler = (UIMiniMapHandler)UI_object_MiniMap.GetComponent(typeof(UIMiniMapHandler));
		
		Mesh__RacePos = ((MeshFilter)UI_object_RacePos.GetComponent(typeof(MeshFilter))).mesh;
		Mesh__RacePosTH = ((MeshFilter)UI_object_RacePosTH.GetComponent(typeof(MeshFilter))).mesh;
		
		uvs_default_RacePos = Mesh__RacePos.uv;
		uvs_default_RacePosTH = Mesh__RacePosTH.uv;
		// Corner 0 minus corner 3 on y gives one digit cell's height. updateRacePosition moves all
		// four corners by whole multiples of it.
		uvs_RacePos_Vsize = uvs_default_RacePos[0].y - uvs_default_RacePos[3].y;
		
		uvs_default_CurrentLap = new Vector2[4];
		uvs_default_TotalLaps = new Vector2[4];
		uvs_default_CurrentLap_Tens = new Vector2[4];
		uvs_default_TotalLaps_Tens = new Vector2[4];
		
		Mesh__CurrentLap = ((MeshFilter)UI_object_CurrentLap.GetComponent(typeof(MeshFilter))).mesh;
		Mesh__TotalLaps = ((MeshFilter)UI_object_TotalLaps.GetComponent(typeof(MeshFilter))).mesh;
		
		uvs_default_CurrentLap = Mesh__CurrentLap.uv;
		uvs_default_TotalLaps = Mesh__TotalLaps.uv;
		
		// Corner 3 minus corner 0 on x gives one lap-digit cell's width, used for every lap
		// counter shift.
		uvs_LapNum_Usize = uvs_default_CurrentLap[3].x - uvs_default_CurrentLap[0].x;
		
		raceIsFinished = false;
		
		// On PC the position panel is shrunk to 70% and moved 0.56 left and 1.2 up.
		if (GameManager.isPC) {
			UI_object_PositionPanel.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			UI_object_PositionPanel.transform.position = new Vector3(UI_object_PositionPanel.transform.position.x - 0.56f, UI_object_PositionPanel.transform.position.y, UI_object_PositionPanel.transform.position.z);
			UI_object_PositionPanel.transform.position = new Vector3(UI_object_PositionPanel.transform.position.x, UI_object_PositionPanel.transform.position.y + 1.2f, UI_object_PositionPanel.transform.position.z);
		}
		//*** FOR HD: FIX UI FOR REPOSITIONED INPUTS & NEW MINI-MAP
		if (GameManager.isHD) {
			// HD uses a larger orthographic size and moves the panels by fixed offsets, the pause
			// button going up 6 units.
			hudCamera.orthographicSize = 19.2f;
			UI_object_PositionPanel.transform.position = new Vector3(UI_object_PositionPanel.transform.position.x - 1.4f, UI_object_PositionPanel.transform.position.y, UI_object_PositionPanel.transform.position.z);
			UI_object_PositionPanel.transform.position = new Vector3(UI_object_PositionPanel.transform.position.x, UI_object_PositionPanel.transform.position.y + 3, UI_object_PositionPanel.transform.position.z);
			UI_object_MiniMap.transform.position = new Vector3(UI_object_MiniMap.transform.position.x + 1.4f, UI_object_MiniMap.transform.position.y, UI_object_MiniMap.transform.position.z);
			UI_object_MiniMap.transform.position = new Vector3(UI_object_MiniMap.transform.position.x, UI_object_MiniMap.transform.position.y + 3, UI_object_MiniMap.transform.position.z);
			UI_object_Inputs.transform.position = new Vector3(UI_object_Inputs.transform.position.x, UI_object_Inputs.transform.position.y - 3, UI_object_Inputs.transform.position.z);
			GameObject.Find("UI_button_Pause").transform.position = new Vector3(GameObject.Find("UI_button_Pause").transform.position.x, GameObject.Find("UI_button_Pause").transform.position.y + 6, GameObject.Find("UI_button_Pause").transform.position.z);
		} else {
			//*** OTHERS
			hudCamera.orthographicSize = 16.0f;
			// With size 16 the view is 32 units high, and at aspect 1.5 it is 48 wide. The
			// position panel then sits at x = 24 - 6.2 = 17.8 and the mini-map at -17.8.
			float viewHeight = hudCamera.orthographicSize * 2;
			float viewWidth = screenAspect * viewHeight;
			print("viewHeight = " + viewHeight + "  viewWidth = " + viewWidth);
			UI_object_PositionPanel.transform.localPosition = new Vector3(viewWidth/2 - 6.2f, UI_object_PositionPanel.transform.localPosition.y, UI_object_PositionPanel.transform.localPosition.z);
			UI_object_MiniMap.transform.localPosition = new Vector3(viewWidth/-2 + 6.2f, UI_object_MiniMap.transform.localPosition.y, UI_object_MiniMap.transform.localPosition.z);
		}

		// Inputs are initialised last, after the HD branch may have moved UI_object_Inputs.
		Script__UIInputHandler.initialise();

		print ("GameUI initialiseUI() completed");
	}

	/// <summary>
	/// Hides the HUD camera and spawns a pause menu. The Android prefab takes precedence over the
	/// HD one, and other devices get the iPhone prefab.
	/// </summary>
	public virtual void pauseUI() {
		print("++ pause UI ++");
		
		hudCamera.enabled = false;
		if (GameManager.isDroid) Instantiate(Resources.Load("Pause-Menu-Droid"), new Vector3(-500,0,0), Quaternion.identity);
		else if (GameManager.isHD) Instantiate(Resources.Load("Pause-Menu"), new Vector3(-500,0,0), Quaternion.identity);
		else Instantiate(Resources.Load("Pause-Menu_iPhone"), new Vector3(-500,0,0), Quaternion.identity);
	}
	
	/// <summary>
	/// Hides the HUD without spawning a pause menu; unpauseUI restores the camera in both cases.
	/// </summary>
	public virtual void pauseUIForTutorial() {
		print("++ pause UI ++");
		
		hudCamera.enabled = false;
	}

	public virtual void unpauseUI() {
		print("++ unpause UI ++");
		
		hudCamera.enabled = true;
	}

	/// <summary>
	/// Flip and auto-accelerate are applied before the scheme is chosen.
	/// </summary>
	public virtual void setControlScheme(int selectedScheme, bool controlsFlipped, bool autoAccelerate, int maxNitros) {
		Script__UIInputHandler.flipControls(controlsFlipped);
		Script__UIInputHandler.autoAccelerate(autoAccelerate);
		Script__UIInputHandler.setControlScheme(selectedScheme);
	}

	public virtual void updateControlsUI(float steeringPosition, bool accelDown, bool nitroDown) {
		Script__UIInputHandler.updateControls(steeringPosition, accelDown, nitroDown);
	}
	
	/// <summary>
	/// Also clears the best-lap timer, which startTimers never starts; it only changes through
	/// setTime.
	/// </summary>
	public virtual void resetTimers() {
		Script__UILapTimerHandler.resetTimer();
		Script__UIRaceTimerHandler.resetTimer();
		Script__UIBestLapHandler.resetTimer();
	}
	
	public virtual void startTimers() {
		Script__UILapTimerHandler.startTimer();
		Script__UIRaceTimerHandler.startTimer();
	}
	
	public virtual void pauseTimers() {
	}
	
	public virtual void resumeTimers() {
	}
	
	public virtual void stopTimers() {
		Script__UILapTimerHandler.stopTimer();
		Script__UIRaceTimerHandler.stopTimer();
	}
	
	/// <summary>
	/// racePos is a cell index into the strip. Example: racePos 5 moves the number quad 5 cells,
	/// while the suffix is clamped to cell 3.
	/// </summary>
	public virtual void updateRacePosition(int racePos) {
		float shiftUV = racePos * uvs_RacePos_Vsize;
		
		uvs[0] = new Vector2(uvs_default_RacePos[0].x, uvs_default_RacePos[0].y + shiftUV);
		uvs[1] = new Vector2(uvs_default_RacePos[1].x, uvs_default_RacePos[1].y + shiftUV);
		uvs[2] = new Vector2(uvs_default_RacePos[2].x, uvs_default_RacePos[2].y + shiftUV);
		uvs[3] = new Vector2(uvs_default_RacePos[3].x, uvs_default_RacePos[3].y + shiftUV);
		
		Mesh__RacePos.uv = uvs;

		// Positions 3 and above all share suffix cell 3 of the suffix strip.
		if (racePos > 3) racePos = 3;
		shiftUV = racePos * uvs_RacePos_Vsize;
		
		uvs[0] = new Vector2(uvs_default_RacePosTH[0].x, uvs_default_RacePosTH[0].y + shiftUV);
		uvs[1] = new Vector2(uvs_default_RacePosTH[1].x, uvs_default_RacePosTH[1].y + shiftUV);
		uvs[2] = new Vector2(uvs_default_RacePosTH[2].x, uvs_default_RacePosTH[2].y + shiftUV);
		uvs[3] = new Vector2(uvs_default_RacePosTH[3].x, uvs_default_RacePosTH[3].y + shiftUV);
		
		Mesh__RacePosTH.uv = uvs;
	}
	
	/// <summary>
	/// Laps above 9 clone the ones-digit objects to make tens digits 0.97 units to the left. The
	/// label moves 1.94 units to make room for both new digits.
	/// </summary>
	public virtual void initialiseLapCounter(int totalLaps) {
		print("initialise LapCounter: " + totalLaps);
		if (totalLaps > 9) {
			UI_object_TotalLaps_Tens = (GameObject)Instantiate(UI_object_TotalLaps, UI_object_TotalLaps.transform.position, UI_object_TotalLaps.transform.rotation);
			UI_object_TotalLaps_Tens.name = "UI_hud_LapCounter_TotalLaps_Tens";
			UI_object_TotalLaps_Tens.transform.parent = UI_object_TotalLaps.transform.parent;
			UI_object_TotalLaps_Tens.transform.position = new Vector3(UI_object_TotalLaps_Tens.transform.position.x - 0.97f, UI_object_TotalLaps_Tens.transform.position.y, UI_object_TotalLaps_Tens.transform.position.z);
			GameObject.Find("UI_hud_LapCounter_Slash").transform.position = new Vector3(GameObject.Find("UI_hud_LapCounter_Slash").transform.position.x - 0.97f, GameObject.Find("UI_hud_LapCounter_Slash").transform.position.y, GameObject.Find("UI_hud_LapCounter_Slash").transform.position.z);
			UI_object_CurrentLap.transform.position = new Vector3(UI_object_CurrentLap.transform.position.x - 0.97f, UI_object_CurrentLap.transform.position.y, UI_object_CurrentLap.transform.position.z);
			UI_object_CurrentLap_Tens = (GameObject)Instantiate(UI_object_CurrentLap, UI_object_CurrentLap.transform.position, UI_object_CurrentLap.transform.rotation);
			UI_object_CurrentLap_Tens.name = "UI_hud_LapCounter_CurrentLap_Tens";
			UI_object_CurrentLap_Tens.transform.parent = UI_object_CurrentLap.transform.parent;
			UI_object_CurrentLap_Tens.transform.position = new Vector3(UI_object_CurrentLap_Tens.transform.position.x - 0.97f, UI_object_CurrentLap_Tens.transform.position.y, UI_object_CurrentLap_Tens.transform.position.z);
			// The current-lap tens digit stays hidden until lapComplete reaches lap 10 or more.
			UI_object_CurrentLap_Tens.active = false;
			GameObject.Find("UI_hud_LapCounter_Lap").transform.position = new Vector3(GameObject.Find("UI_hud_LapCounter_Lap").transform.position.x - 1.94f, GameObject.Find("UI_hud_LapCounter_Lap").transform.position.y, GameObject.Find("UI_hud_LapCounter_Lap").transform.position.z);
			Mesh__CurrentLap_Tens = ((MeshFilter)UI_object_CurrentLap_Tens.GetComponent(typeof(MeshFilter))).mesh;
			Mesh__TotalLaps_Tens = ((MeshFilter)UI_object_TotalLaps_Tens.GetComponent(typeof(MeshFilter))).mesh;
			uvs_default_CurrentLap_Tens = Mesh__CurrentLap_Tens.uv;
			uvs_default_TotalLaps_Tens = Mesh__TotalLaps_Tens.uv;
		}
		
		// The current lap display starts at digit 1.
		float shiftUV = 1 * uvs_LapNum_Usize;
		uvs[0] = new Vector2(uvs_default_CurrentLap[0].x + shiftUV, uvs_default_CurrentLap[0].y);
		uvs[1] = new Vector2(uvs_default_CurrentLap[1].x + shiftUV, uvs_default_CurrentLap[1].y);
		uvs[2] = new Vector2(uvs_default_CurrentLap[2].x + shiftUV, uvs_default_CurrentLap[2].y);
		uvs[3] = new Vector2(uvs_default_CurrentLap[3].x + shiftUV, uvs_default_CurrentLap[3].y);
		Mesh__CurrentLap.uv = uvs;
		
		// The ones digit is totalLaps % 10 and the tens digit is totalLaps / 10. For 12 laps these
		// are cells 2 and 1.
		shiftUV = (totalLaps % 10) * uvs_LapNum_Usize;
		uvs[0] = new Vector2(uvs_default_TotalLaps[0].x + shiftUV, uvs_default_TotalLaps[0].y);
		uvs[1] = new Vector2(uvs_default_TotalLaps[1].x + shiftUV, uvs_default_TotalLaps[1].y);
		uvs[2] = new Vector2(uvs_default_TotalLaps[2].x + shiftUV, uvs_default_TotalLaps[2].y);
		uvs[3] = new Vector2(uvs_default_TotalLaps[3].x + shiftUV, uvs_default_TotalLaps[3].y);
		Mesh__TotalLaps.uv = uvs;
		if (totalLaps > 9 ) {
			shiftUV = (totalLaps/10) * uvs_LapNum_Usize;
			uvs[0] = new Vector2(uvs_default_TotalLaps_Tens[0].x + shiftUV, uvs_default_TotalLaps_Tens[0].y);
			uvs[1] = new Vector2(uvs_default_TotalLaps_Tens[1].x + shiftUV, uvs_default_TotalLaps_Tens[1].y);
			uvs[2] = new Vector2(uvs_default_TotalLaps_Tens[2].x + shiftUV, uvs_default_TotalLaps_Tens[2].y);
			uvs[3] = new Vector2(uvs_default_TotalLaps_Tens[3].x + shiftUV, uvs_default_TotalLaps_Tens[3].y);
			Mesh__TotalLaps_Tens.uv = uvs;
		}
	}
	
	/// <summary>
	/// Precondition: updateLap above 9 needs an earlier initialiseLapCounter with more than 9 laps,
	/// since only that creates the tens mesh and object.
	/// </summary>
	public virtual bool lapComplete(int updateLap) {
		bool bestLapTimeEver = false;
		float shiftUV = (updateLap % 10) * uvs_LapNum_Usize;

		uvs[0] = new Vector2(uvs_default_CurrentLap[0].x + shiftUV, uvs_default_CurrentLap[0].y);
		uvs[1] = new Vector2(uvs_default_CurrentLap[1].x + shiftUV, uvs_default_CurrentLap[1].y);
		uvs[2] = new Vector2(uvs_default_CurrentLap[2].x + shiftUV, uvs_default_CurrentLap[2].y);
		uvs[3] = new Vector2(uvs_default_CurrentLap[3].x + shiftUV, uvs_default_CurrentLap[3].y);
		
		Mesh__CurrentLap.uv = uvs;
		
		if (updateLap > 9) {
			shiftUV = (updateLap/10) * uvs_LapNum_Usize;
			uvs[0] = new Vector2(uvs_default_CurrentLap_Tens[0].x + shiftUV, uvs_default_CurrentLap_Tens[0].y);
			uvs[1] = new Vector2(uvs_default_CurrentLap_Tens[1].x + shiftUV, uvs_default_CurrentLap_Tens[1].y);
			uvs[2] = new Vector2(uvs_default_CurrentLap_Tens[2].x + shiftUV, uvs_default_CurrentLap_Tens[2].y);
			uvs[3] = new Vector2(uvs_default_CurrentLap_Tens[3].x + shiftUV, uvs_default_CurrentLap_Tens[3].y);
			Mesh__CurrentLap_Tens.uv = uvs;
			UI_object_CurrentLap_Tens.active = true;
		}
		
		float lapTime = Script__UILapTimerHandler.getTime();
		// A best-lap time of 0 means none recorded yet, so the first completed lap always becomes
		// the best. A new best emits 24 particles and returns true.
		if (lapTime < Script__UIBestLapHandler.getTime() || Script__UIBestLapHandler.getTime() == 0) {
			Script__UIBestLapHandler.setTime(lapTime);
			UI_hud_Particles_NewBestLap.Emit(24);
			bestLapTimeEver = true;
		}
		
		Script__UILapTimerHandler.resetTimer();
		
		if (GameManager.TEST_BalanceTestMode) {
			GameManager.TEST_LapsCompleted++;
			// Running mean: the old average times (n - 1), plus this lap, divided by n. After laps
			// of 60 and 62 seconds it becomes 61.
			GameManager.TEST_AverageLapTime = ((GameManager.TEST_AverageLapTime * (GameManager.TEST_LapsCompleted - 1)) + lapTime) / GameManager.TEST_LapsCompleted;
		}
		
		return bestLapTimeEver;
	}
	
	/// <summary>
	/// The last lap gets the same best-lap check as lapComplete before the timers stop. Best lap
	/// and race time are then submitted to GameManager by mode and zero-based track index.
	/// </summary>
	public virtual void raceFinished(int playerRank) {
		print ("-- RACE Complete --");
		float lapTime = Script__UILapTimerHandler.getTime();
		bool bestLapTimeEver;
		if (lapTime < Script__UIBestLapHandler.getTime() || Script__UIBestLapHandler.getTime() == 0) {
			Script__UIBestLapHandler.setTime(lapTime);
			UI_hud_Particles_NewBestLap.Emit(24);
			bestLapTimeEver = true;
		}
		Script__UILapTimerHandler.stopTimer();
		Script__UIRaceTimerHandler.stopTimer();
		bestLapTimeThisRace = GameManager.submitNewBestLapTime((int)GameManager.game_Mode,GameManager.race_Track-1, Script__UIBestLapHandler.getTime());
		bestRaceTimeThisRace = GameManager.submitNewBestRaceTime((int)GameManager.game_Mode,GameManager.race_Track-1, Script__UIRaceTimerHandler.getTime());
		
		if (GameManager.TEST_BalanceTestMode) {
			GameManager.TEST_LapsCompleted++;
			// The final test average is total race time divided by laps counted, replacing the
			// running mean.
			GameManager.TEST_AverageLapTime = Script__UIRaceTimerHandler.getTime() / GameManager.TEST_LapsCompleted;
			print ("******************* TEST COMPLETE *******************");
			print ("* Test Track: " + GameManager.levelDisplayName[GameManager.race_Track]);
			print ("* Test Vehicle: " + GameManager.carTypeString(GameManager.MPplayer[0].carType));
			print ("* Laps completed: " + GameManager.TEST_LapsCompleted);
			// Example: 83.456 seconds gives hundreds 45, seconds 23 and minutes 1, printed as "
			// 1:23.45".
			int hundreds = Mathf.FloorToInt(GameManager.TEST_AverageLapTime * 100) % 100;
			int seconds  = Mathf.FloorToInt(GameManager.TEST_AverageLapTime) % 60;
			int minutes  = (int)(GameManager.TEST_AverageLapTime / 60);
			string hundredsStr = String.Empty;
			string secondsStr = String.Empty;
			string minutesStr = String.Empty;
			if (hundreds < 10) hundredsStr = "0" + hundreds; else hundredsStr = String.Empty + hundreds;
			if (seconds < 10) secondsStr = "0" + seconds; else secondsStr = String.Empty + seconds;
			if (minutes < 10) minutesStr = " " + minutes; else minutesStr = String.Empty + minutes;
			print ("* Total Race Time: " + Script__UIRaceTimerHandler.GetTimeAsFormattedString());
			print ("* Best Lap Time: " + Script__UIBestLapHandler.GetTimeAsFormattedString());
			print ("* Average Lap Time: " + minutesStr + ":" + secondsStr + "." + hundredsStr);			
			print ("*****************************************************");
			GameManager.TEST_LapsCompleted = 0;
		}
		
		UI_display_Flags.active = true;
		UI_display_RaceComplete_Position.active = true;
		Script__UIInputHandler.disable();
		// The mini-map and position panel are switched off with their children. The race position
		// digit is reparented under the finish flags at local (0, 2), with an HD override.
		UI_object_MiniMap.SetActiveRecursively(false);
		UI_object_PositionPanel.SetActiveRecursively(false);
		UI_object_RacePos.active = true;
		UI_object_RacePos.transform.parent = UI_display_Flags.transform;
		Vector3 racePosLocal = UI_object_RacePos.transform.localPosition;
		racePosLocal.x = 0;
		racePosLocal.y = 2;
		UI_object_RacePos.transform.localPosition = racePosLocal;
		if (GameManager.isHD) {
			racePosLocal = UI_object_RacePos.transform.localPosition;
			racePosLocal.x = -18.48357f;
			racePosLocal.y = -8.935624f;
			UI_object_RacePos.transform.localPosition = racePosLocal;
		}
		UI_object_RacePosTH.active = true;
		finalRank = playerRank;
		
		raceIsFinished = true;
		// 150 fixed steps pass before FixedUpdate shows the results menu; pausing is blocked from
		// here on.
		postRaceCountdown = 150;
		
		Base_GameLogic_NEW.canPause=false;
		
		if (finalRank == 1) {
			if (GameManager.game_Mode == gameMode.career) {
				// Each achievement is requested only while its stored preference key does not mark
				// it as unlocked.
				if (!P31Prefs.HasKey("achievmentUnlocked_First") || P31Prefs.GetInt("achievmentUnlocked_First") == 0) {
					print ("Attempting to unlock GameCenter achievement 'First'...");
					SocialKit.UnlockAchievement ("First");
				}
			}
			if (GameManager.game_Mode == gameMode.multiplayer) {
				print ("Attempting to unlock GameCenter achievement 'Pwned'...");
				if(P31Prefs.GetInt("achievmentUnlocked_Pwned") != 1)
					SocialKit.UnlockAchievement ("Powned");
			}
		}
		if(GameManager.game_Mode == gameMode.multiplayer)
		{
			if(P31Prefs.GetInt("achievmentUnlocked_Tourer") != 1) {
				print ("Attempting to unlock GameCenter achievement 'Tourer'...");
				SocialKit.UnlockAchievement ("Tourer");
			}
		}
	}
	
	/// <summary>
	/// Coroutine: starts the countdown display, then after 3 seconds redraws the wheel at its
	/// starting angle with accelerator and nitro released.
	/// </summary>
	public virtual IEnumerator startRaceCountdown() {
		Script__UIRaceCountdownHandler.startCountdown();
		yield return new WaitForSeconds(3);
		updateControlsUI(controlWheelAngle / -180, false, false);
	}

	/// <summary>
	/// initialiseMiniMap, linkCarToMiniMap and the nitro methods below just forward to the mini-map
	/// or input handlers cached in initialiseUI.
	/// </summary>
	public virtual void initialiseMiniMap(int map) {
		Script__UIMiniMapHandler.initialise(map);
	}
	
	public virtual void linkCarToMiniMap(int car, Transform tf, bool local) {
		Script__UIMiniMapHandler.linkCarToMiniMap(car, tf, local);
	}
	
	public virtual void fireNitro() {
		Script__UIInputHandler.fireNitro();
	}
	
	public virtual void endNitro() {
		Script__UIInputHandler.endNitro();
	}
	
	public virtual void addNitro() {
		Script__UIInputHandler.addNitro();
	}
	
	public virtual void setAvailableNitros(int nitros) {
		Script__UIInputHandler.setAvailableNitros(nitros);
	}
	
	public virtual void setMaxNitros(int maxNitros) {
		Script__UIInputHandler.setMaxNitros(maxNitros);
	}
	
	/// <summary>
	/// Removes any MultiplayerMenu object, shows the level-0 loading screen and disconnects with a
	/// 200 ms timeout. After one second it loads level 0.
	/// </summary>
	public virtual IEnumerator QuitToMainAndDisconnect() {
		GameObject multiplayerMenu = GameObject.Find("MultiplayerMenu"); 
		if(multiplayerMenu) Destroy(multiplayerMenu);
	
		GameManager.showLoadingScreen(GameManager.levelLoadingScreenNameString(0));
		
		Network.Disconnect(200);
		yield return new WaitForSeconds(1);

		Application.LoadLevel(GameManager.levelFileNameString(0));
	}

	/// <summary>
	/// Setting -1 stops FixedUpdate's countdown branch, but Update still polls results because -1
	/// is at or below zero.
	/// </summary>
	public virtual void endRaceResultsList() {
		postRaceCountdown = -1;
	}
	
	/// <summary>
	/// Frees assets nothing references any more, then forces a managed garbage collection; both
	/// calls can cause a noticeable frame hitch.
	/// </summary>
	public virtual void killHUD() {
		Debug.Log("################################ About To kill the hud!! ##########################################");
		
		Resources.UnloadUnusedAssets();
		GC.Collect();

		Debug.Log("################################ Finished killing the hud!! ##########################################");
	}
	
	/// <summary>
	/// Clears the static handle so other scripts do not keep using a destroyed component.
	/// </summary>
	public virtual void OnDestroy() {
		selfReference = null;
		Debug.Log("In-game UI destroyed");
	}
}
