/*
 * Runs one race scene: it sets up the UI, cars, pickups and camera, plays a timed intro, keeps the
 * race order while cars report progress, and handles the finish and the winnings. Start launches
 * Init, which waits for cars and, in multiplayer, for all players, and then starts
 * beginRaceCountDown; that coroutine flips ready, and ready gates the follow camera, the race
 * timer and the cars. Cars call SetCarRaceProgress with their marker totals; it re-sorts
 * carRaceData and rebuilds currentCarToRank, and both must stay each other's inverse. Lap
 * completion then leads to LocalPlayerLapComplete or RaceFinish. Much state is static or lives in
 * GameManager and GlobalEventController, so it is shared with other scripts.
 */
using UnityEngine;
using System.Collections;
using System;

using Boo.Lang.Runtime;

[System.Serializable]
public class Base_GameLogic_NEW : MonoBehaviour
{
    /// <summary>
    /// Static flags below are shared through the class, not per instance, and are excluded from
    /// serialization.
    /// </summary>
    [NonSerialized()]
	public static bool reverseTrack = false;

	public bool hasAI = true;
	public bool hasMiniMap = false;
	public bool reverseTrackLocal = false;

    public bool debugOn;
	public GUIText debugLabel;

	public bool ready = false;
	[NonSerialized()]
	public static bool pauseReady = false;

	[NonSerialized()]
	public static bool soundState = true;
	[NonSerialized()]
	public static int maxNoOfMarkers = 13;
	[NonSerialized()]
	public static bool canPause = true;
	/// <summary>
	/// Heading of the follow camera in degrees, set once in beginRaceCountDown; ranges from -90 to
	/// 90.
	/// </summary>
	[NonSerialized()]
	public static float directionOfCamera;

	public Transform mainCam;
	
	
	private Camera mainCamera;
	/// <summary>
	/// World position the follow camera eases toward each frame while ready; rebuilt by
	/// UpdateCamera.
	/// </summary>
	private Vector3 mainCamOffset;
	public float mainCamXOffset = 8.0f;
	public float mainCamYOffset = 12.5f;
	public float mainCamZOffset = 0.0f;
	public int mainCamFOV = 70;
	public float mainCamMaxFOV = 70f;     
	public float mainCamMinFOV = 45f;     
	/// <summary>
	/// Zoom target, refreshed every 30th frame in UpdateCamera and clamped to mainCamMaxFOV.
	/// </summary>
	private float mainCamTargetFOV = 70f; 
	private float maxZoomSpeed = 2f;      
	public int mainCamDamp = 5;
		
	
    public Transform cameraTarget;
	private Vector3 carAccelDir;
	
	private bool dynamicZoom = true;
	
	public Transform[] nitrousSpawns;
	public  GameObject nitrousObject;
	public AudioClip nitrousPickupSound;

    public Transform[] pickupSpawnPoints;
    public GameObject[] pickupObjects;
    public AudioClip[] pickupSounds;
    public int cashPickupsCollected = 0;

    public AudioClip lapCompleteSound;
    public AudioClip finalLapSound;
	public AudioClip newBestLapSound;
	public AudioClip raceCompletedSound;
	public AudioClip raceWonSound;

	private StartSoundHandler startSoundHandler;
	/// <summary>
	/// Set to 1 when the second intro shot begins; Update allows touch pausing only after that.
	/// </summary>
	private int countdownStarted;

	public GameObject startCam0;
	public GameObject startCam1;
    public GameObject startCam2;
    public GameObject[] reverseCams;
    
    public GameObject endCam0;

	private Quaternion camRotReset;

    private int camState;
    /*
			0 == intro start cam0
			1 == intro start cam1
			2 == intro start cam2
			3 == intro done 
		*/
	
	private bool soundOn = true;

    private float screenAspect;

	private bool isQuickRace;

    public float[] AIRubberbandingTargets;

    public GameObject InGameUIPrefab;
    private GameObject UI_InGame;
	[NonSerialized()]
	public static GameUIHandler Script__GameUIHandler;

    private int numberOfAICars;
    private int playerStartPosition;
    private int localPlayerCarID;
    private int totalLaps = 5;

    private bool raceFinished = false;
    public Transform carDir;
    public int raceWinner = -1;
    public GameObject localCarObj;
    public CarBaseLogic localCarBaseLogic;

    public int MPPauseState = 0; 
    public int MPPausedByPlayerID = 0; 
    public string MPPausedByName = string.Empty;

    public float resolutionMultiplier = 1f;

	public virtual void Awake () 
	{
		resolutionMultiplier = 1f;
		// A 960-pixel-wide screen gets a doubling factor; every other width keeps 1.
		if(Screen.width == 960) resolutionMultiplier = 2f;
	}
	
	public virtual IEnumerator Start () 
	{
        pauseReady  = false;
        soundState = true;

        // Audio starts muted and is restored 0.8 s later by StartAudio through Invoke, which looks
        // the method up by name.
        AudioListener.volume = 0.0f;
		Invoke("StartAudio", 0.8f); 

        StartCoroutine(Init());

        // Waits one frame before creating the start sound, so Init has begun before
        // startSoundHandler exists; the handler is used only once the countdown runs.
        yield return null;
		
		Transform startSound = (Transform)Instantiate(Resources.Load("startSound", typeof(Transform)));
		
		startSound.transform.parent = Camera.main.transform;
		
		// The lookup depends on the camera object being named "Main Camera" and on Unity adding
		// "(Clone)" to the instance name.
		startSoundHandler =  GameObject.Find("Main Camera/startSound(Clone)").GetComponent(typeof(StartSoundHandler)) as StartSoundHandler;
	}
	
	public virtual void StartAudio () { AudioListener.volume = 1.0f; }

	public virtual void OnDestroy()
	{
		Debug.Log ("BaseGameLogic:OnDestroy");
	}
	
	public virtual IEnumerator Init()
	{
		Debug.Log ("BaseGameLogic:Init");
		
		// Falls back to a default quick race when the scene is loaded with no mode chosen.
		if(GameManager.game_Mode == gameMode.none) 
			GameManager.initGame(gameMode.quickRace, 0, 5, 1, 6, false);
		
		totalLaps = GameManager.race_NumLaps;
		
		// The UI prefab is placed at x = -100, away from the track.
		UI_InGame = (GameObject)Instantiate(InGameUIPrefab, new Vector3(-100, 0, 0), Quaternion.identity);
		Script__GameUIHandler = (GameUIHandler)UI_InGame.GetComponent(typeof(GameUIHandler));
		
		Script__GameUIHandler.initialiseUI();
		
		Script__GameUIHandler.initialiseLapCounter(totalLaps);
		
		// intitialise progress lists
		for (int i=0; i<Consts.MAX_NUM_CARS; i++) GameManager.race_PlayerInFinishedPosition[i] = -1;
		        
        raceFinished = false;

        // carRaceData is indexed by race rank and currentCarToRank by car number; the loop starts
        // both as the identity, with markersPassed at -1.
        carRaceData = new CarLapInfo[Consts.MAX_NUM_CARS];
        currentCarToRank = new int[Consts.MAX_NUM_CARS];
        
        for (int i=0; i<Consts.MAX_NUM_CARS; i++) 
        {
			carRaceData[i] = new CarLapInfo();
            carRaceData[i].markersPassed = -1;
            carRaceData[i].carNo = i;
            carRaceData[i].index = i;
            currentCarToRank[i] = i;
        }
        carLapStartTime = new float[Consts.MAX_NUM_CARS];
		
        raceWinner = -1;

        print("Application.loadedLevelName = " + Application.loadedLevelName );
        print("GameManager.race_Track = " + GameManager.race_Track);
        // Both race directions of a track share one minimap: race_Track 5 or -5 gives (5-1)/2+1 =
        // 3, and 31 gives 16, which becomes 18.
        int mapnum = (Mathf.Abs(GameManager.race_Track)-1)/2 + 1;
        if(mapnum >= 16) mapnum += 2;
		Script__GameUIHandler.initialiseMiniMap(mapnum);

        mainCamera = mainCam.camera;
		camRotReset = mainCam.rotation;
		dynamicZoom = true;
		
		postRaceCountdownFinished = false;
    
		maxZoomSpeed = 8.5f;
		mainCamYOffset = 18.0f;
		
		mainCamFOV = 55;
		mainCamMaxFOV = 55f;
		mainCamMinFOV = 30f;

        // Offsets are taken from the camera's current rotation: a point 20 units behind it along
        // its view axis, so the camera, kept at that rotation, looks back at the target.
        float cameraDistance = 20.0f;
        Vector3 cameraPos = Vector3.zero + -mainCam.forward * cameraDistance;
        mainCamXOffset = cameraPos.x;
        mainCamYOffset = cameraPos.y;
        mainCamZOffset = cameraPos.z;

		if(P31Prefs.GetInt("soundSlider") != 0) soundOn = true;
		else soundOn = false;
				
		Physics.gravity = new Vector3(0, -12.5f, 0);
    
	    useGUILayout = false;
		
		GameObject Object__Spawner = GameObject.Find("Spawner");
		Spawner Script__Spawner = (Spawner) Object__Spawner.GetComponent(typeof(Spawner));
		// Cars must exist before the tagged search below.
		Script__Spawner.spawnCars();

        StartCoroutine(spawnPickup());

        cashPickupsCollected = 0;
        
        if (GameManager.game_Mode == gameMode.multiplayer)
		{
			GlobalEventController.OnLocalPlayerLoaded();
			// Polls every 0.1 s until all players report loaded, so no one links cars or starts
			// early.
			while (!GlobalEventController.isEveryoneLoaded)
			{
				yield return new WaitForSeconds(0.1f);
			}
		}
        		
        foreach (GameObject car in GameObject.FindGameObjectsWithTag("Car"))
        {
            CarBaseLogic thisCar_CarLogic = (CarBaseLogic) car.GetComponent(typeof(CarBaseLogic));
           
			thisCar_CarLogic.initialiseCarData();
			// if it is the player's car, keep a local reference
            
            
			if(thisCar_CarLogic.isLocalPlayer)
			{
				Script__GameUIHandler.linkCarToMiniMap(thisCar_CarLogic.carNum, car.transform, true); 
				cameraTarget = car.transform;
				localPlayerCarID = thisCar_CarLogic.carNum;
                localCarObj = car;
                localCarBaseLogic = thisCar_CarLogic;
            }
			else Script__GameUIHandler.linkCarToMiniMap(thisCar_CarLogic.carNum, car.transform, false);
            
            // Seeds both lookups from each car's starting grid position, which is 1-based;
            // position 3 puts the car at rank index 2.
            currentCarToRank[thisCar_CarLogic.carNum] = thisCar_CarLogic.race_Position-1;
            carRaceData[thisCar_CarLogic.race_Position-1].carNo = thisCar_CarLogic.carNum;
            GameManager.race_PlayerInFinishedPosition[thisCar_CarLogic.carNum] = -1;
        }
        
        Script__GameUIHandler.updateRacePosition(currentCarToRank[localPlayerCarID]);
		
		canPause = true;
		
        if (GameManager.game_Mode == gameMode.multiplayer)
		{
			// Fixed 4 s pause before announcing readiness, then waits for everyone in the same
			// polling way.
			yield return new WaitForSeconds(4.0f);
			GlobalEventController.OnLocalPlayerReadyToStart();
			
			while (!GlobalEventController.isEveryoneReadyToStart)
			{
				yield return new WaitForSeconds(0.1f);
			}
		}
		else
		{
			// Only show the tutorial  the first time (and NOT in multiplayer)
			if (P31Prefs.GetInt("hasSeenControlsTutorial", 0) == 0) 
			{
				yield return new WaitForSeconds(1f);
				GlobalEventController.PauseGameInTutorialMode();
				Instantiate(Resources.Load("tutorial_controls", typeof(Transform)));
				P31Prefs.SetInt("hasSeenControlsTutorial", 1);
			}
		}
		
		
		StartCoroutine(beginRaceCountDown());
	}

    public virtual void Update()
    {	
		// While racing the camera eases toward mainCamOffset; with mainCamDamp 5 at 60 fps it
		// closes about 8% of the gap per frame. Before that, camState drives the intro dolly
		// moves.
		if (ready) mainCam.position = Vector3.Lerp(mainCam.position, mainCamOffset, Time.deltaTime * mainCamDamp);
		else
		{
			if (camState == 1) mainCam.Translate(-Vector3.forward * (Time.deltaTime * 2));
			if (camState == 2)
			{
				mainCam.Translate(Vector3.forward * (Time.deltaTime * 2));
				mainCam.Translate(Vector3.right * (Time.deltaTime * 2));
			}
		}
		
        UpdateCamera();

        // Scales the pause zone's half-width with screen height: a 640-pixel-high screen gives 60
        // × 2 = 120 pixels.
        float dragHyst = 60 * ((float)Screen.height/(float)320);
        float touch_X, touch_Y;

		foreach(Touch touch in Input.touches)
        {
            touch_X = touch.position.x;
            touch_Y = touch.position.y;

			// A new touch pauses only if it lands in the top quarter (touch y counts from the
			// bottom) and within dragHyst of the horizontal centre, after the countdown began and
			// while pausing is allowed.
			if (!GlobalEventController.isGamePaused && countdownStarted == 1 && touch.phase == TouchPhase.Began && canPause && !(touch_Y <= Screen.height * 0.75f) && !(touch_X <= Screen.width * 0.5f - dragHyst) && !(touch_X >= Screen.width * 0.5f + dragHyst))
			{
				GlobalEventController.PauseGame(true);
				if(soundState)startSoundHandler.pauseAudio();
			}
        
        }

    }

    public virtual void QuitToMain()
    {
		GlobalEventController.PauseGame(false);
		
		GameObject mpMenu = GameObject.Find("MultiplayerMenu");
		// Removes the multiplayer menu object if one exists.
		if (mpMenu) Destroy(mpMenu);
	
		GameManager.showLoadingScreen(GameManager.levelLoadingScreenNameString(0));
	    Application.LoadLevel("Track_Empty");
    }

	public virtual void FixedUpdate()
	{
		// raceTime runs off Time.time from raceStartTime, which the countdown sets.
		if (ready) raceTime = Time.time - raceStartTime;
	}

	public virtual IEnumerator startMPRaceCountdown (double offset)
	{
    	// Starts the intro shortened by the given offset: an offset of 0.4 waits 2.6 s.
    	yield return new WaitForSeconds((float)(3f-offset));

    	StartCoroutine(beginRaceCountDown());
	}
	
	/// <summary>
	/// Intro timeline: shot 0 at 0 s, UI countdown at 2 s, shot 1 with the start sound at 3 s, shot
	/// 2 at 3.9 s, the follow view at 4.8 s, cars released at 5.8 s, timers started at 6.3 s.
	/// Reverse races use reverseCams, which must hold at least three entries.
	/// </summary>
	public virtual IEnumerator beginRaceCountDown() 
	{
		bool isReverse;	
		isReverse = GameManager.race_Reverse;
		
		GameObject tempCam = null;
        
        if(isReverse) tempCam = reverseCams[0];
        else tempCam = startCam0;
        
		mainCam.position = tempCam.transform.position;
		mainCam.rotation = tempCam.transform.rotation;
		mainCam.camera.fieldOfView = tempCam.camera.fieldOfView;
		
		yield return new WaitForSeconds(2);
		StartCoroutine(Script__GameUIHandler.startRaceCountdown());
		yield return new WaitForSeconds(1);

        if (isReverse) tempCam = reverseCams[1];
        else tempCam = startCam1;
		
		// From here touches may pause the game and Update dollies the camera backward.
		countdownStarted = 1;
		startSoundHandler.SoundTrigger();
		
		mainCam.position = tempCam.transform.position;
		mainCam.rotation = tempCam.transform.rotation;
		mainCam.camera.fieldOfView = tempCam.camera.fieldOfView;
		camState = 1;
		
		yield return new WaitForSeconds(0.9f);

        if (isReverse) tempCam = reverseCams[2];
        else tempCam = startCam2;
		
		mainCam.position = tempCam.transform.position;
		mainCam.rotation = tempCam.transform.rotation;
		mainCam.camera.fieldOfView = tempCam.camera.fieldOfView;
		
		camState = 2;
		
		yield return new WaitForSeconds(0.9f);
		
		// A lerp factor of 1 returns mainCamOffset itself, so the camera jumps to the follow
		// position.
		mainCam.position = Vector3.Lerp(mainCam.position, mainCamOffset, 1); 
        Camera.main.fieldOfView = mainCamMinFOV;  
        mainCam.rotation = camRotReset;
		
		camState = 3;
		
		yield return new WaitForSeconds(1);
        
		ready = true;
		pauseReady = true;
       		        
        foreach (GameObject car in GameObject.FindGameObjectsWithTag("Car"))
        {
        	CarBaseLogic thisCar_CarLogic = (CarBaseLogic) car.GetComponent(typeof(CarBaseLogic));
			// Sent by name, so each car's script must have a setReady method or the message goes
			// unhandled.
			thisCar_CarLogic.SendMessage("setReady");
        }
		
		// Heading from the flattened camera forward vector's angle to +Z: facing +Z gives 90,
		// facing ±X gives 0, facing -Z gives -90; left and right are not told apart.
		directionOfCamera = 90 - Vector3.Angle(Vector3.Scale(mainCam.forward, new Vector3(1, 0, 1)), new Vector3 (0, 0, 1) );
		
		yield return new WaitForSeconds(0.5f);

		Script__GameUIHandler.resetTimers();
		Script__GameUIHandler.startTimers();
        
        raceStartTime = Time.time;
        
		// Every lap clock starts at the race start, so each car's first lap time is measured from
		// there.
		for (int carNum=0; carNum<Consts.MAX_NUM_CARS; carNum++) carLapStartTime[carNum] = raceStartTime;		
    }
    
    private float[] carLapStartTime;
    public bool postRaceCountdownFinished = false;

	public virtual void UpdateCamera()
	{
        // Does nothing until Init has found the local car.
        if(cameraTarget == null)return;
        
        if (postRaceCountdownFinished)
        {
			mainCam.position = endCam0.transform.position;
			mainCam.rotation = endCam0.transform.rotation;
		    // screenAspect is refreshed only in SetCarRaceProgress; wide screens of 1.7 or more
		    // (16:9 is about 1.78) get a fixed 35° view.
		    if(screenAspect >= 1.7f)mainCam.camera.fieldOfView = 35;
		    else mainCam.camera.fieldOfView = endCam0.camera.fieldOfView;
		    mainCam.camera.farClipPlane = 150.0f;
        }
	   	else
	   	{
			// Shifts the view sideways with speed up to a cap: speed 15 or more moves it 7.5 units
			// along the car's right.
			float dragAmount = (Mathf.Min(localCarBaseLogic.carCurrentSpeed, 15) * 0.5f);
			mainCamOffset = cameraTarget.position + (cameraTarget.right * dragAmount);
			mainCamOffset.y = cameraTarget.position.y;
	            mainCamOffset.y += mainCamYOffset;
	            mainCamOffset.x += mainCamXOffset;
	            mainCamOffset.z += mainCamZOffset;

			if(ready)
			{
				if(Time.frameCount % 30 == 0)
				{
					// Linear speed-to-zoom map: with Init's 30–55 range, 10 units/s gives
					// 10×0.05×25+30 = 42.5°, and 20 units/s or faster reaches the 55° cap.
					mainCamTargetFOV = cameraTarget.rigidbody.velocity.magnitude * 0.05f * (mainCamMaxFOV - mainCamMinFOV) + mainCamMinFOV;
					if (mainCamTargetFOV > mainCamMaxFOV) mainCamTargetFOV = mainCamMaxFOV;
				}
				if ( dynamicZoom ) mainCamera.fieldOfView = Mathf.SmoothStep(mainCamera.fieldOfView, mainCamTargetFOV, Time.smoothDeltaTime * maxZoomSpeed);
			}
		}
    }
    
    /// <summary>
    /// Rank-ordered progress records; position 0 is the leader once sorted.
    /// </summary>
    public CarLapInfo[]  carRaceData;
    /// <summary>
    /// Car number to rank index, the inverse of carRaceData[rank].carNo.
    /// </summary>
    public int[] currentCarToRank; 
    
    public virtual void initialisePickups()
    {
        int i = 0;
        int j = 0;
        
        // Counts scene objects named PickupZone1, PickupZone2, ... and stops at the first gap, so
        // zone numbering must be contiguous.
        for(;;)
        {
            if(GameObject.Find("PickupZone"+(i+1) )) i++;
            else break;
        }
        
        if(i > 0)
        {
            pickupSpawnPoints = new Transform[i];
            for(j=0;j<i;j++)pickupSpawnPoints[j] = GameObject.Find("PickupZone"+(j+1)).transform;
        }
        else
        {
            pickupSpawnPoints = new Transform[nitrousSpawns.Length];
            for(j=0;j<nitrousSpawns.Length;j++)pickupSpawnPoints[j] = nitrousSpawns[j];
        }
        
        // Hides the spawn markers by disabling the first point's parent; the Transforms still give
        // positions.
        pickupSpawnPoints[0].parent.gameObject.SetActiveRecursively(false);
        
        if(GameManager.pickupPrefab.Length > 0)
        {
            pickupObjects = new GameObject[GameManager.pickupPrefab.Length];
            pickupSounds = new AudioClip[GameManager.pickupSound.Length];
            for(i=0;i<GameManager.pickupPrefab.Length;i++)
            {
                // Each prefab instance is parked below the track, 3.5 units apart, and then
                // disabled.
                pickupObjects[i] = (GameObject)Instantiate(GameManager.pickupPrefab[i], new Vector3(0, -100+i*3.5f, 0), Quaternion.identity);
                pickupSounds[i] = GameManager.pickupSound[i];
            }
            
            Destroy(nitrousObject);
        }
        else
        {
            pickupObjects = new GameObject[1];
            pickupSounds = new AudioClip[1];
            pickupObjects[0] = nitrousObject;
            pickupSounds[0] = nitrousPickupSound;
            // With no configured pickups the probability list is a single 0, so only the nitrous
            // object is drawn.
            GameManager.pickupProbabilityList = new int[1];
            GameManager.pickupProbabilityList[0] = 0;
        }
        
        for(i=0;i<pickupObjects.Length;i++)pickupObjects[i].SetActiveRecursively(false);
    }
    
    public virtual IEnumerator spawnPickup()
    {
        initialisePickups();
        
        int lastSpawn = -1;
        
        while (true)
        {
            int type = 0;
            
            // After three cash pickups the type is forced to index 0.
            if(cashPickupsCollected >= 3)
            {
                type = 0;
                
            }
            else
            {
                // The list holds pickup indices; drawing a random slot weights each type by how
                // often it appears.
                type = GameManager.pickupProbabilityList[UnityEngine.Random.Range(0, GameManager.pickupProbabilityList.Length)];
            }
            
            int spawn = UnityEngine.Random.Range(0, pickupSpawnPoints.Length);
            
            // Avoids repeating the last point: with 5 points, a repeat of 4 becomes (4+2)%5 = 1.
            if(spawn == lastSpawn) spawn = (spawn+2)%pickupSpawnPoints.Length;
            
            pickupObjects[type].transform.position = pickupSpawnPoints[spawn].position;
            pickupObjects[type].SetActiveRecursively(true);
            lastSpawn = spawn;
            
            // The integer Range excludes its upper bound, so a pickup stays 10 to 19 whole seconds
            // before being hidden.
            yield return new WaitForSeconds(UnityEngine.Random.Range(10, 20));
            pickupObjects[type].SetActiveRecursively(false);
        }
    }
    
    
    
	public virtual void initialisePlayerControlUI()
    {
		Script__GameUIHandler.initialiseUI();
    }
    
    private float raceTime;
	private float bestLapTime;
	private float currentLapTime;
	private float raceStartTime;

    public virtual void RaceFinish(int carNo)
    {
        raceFinished = true;
        
        // The finishing slot is the car's current rank; the rank index plus 1 gives its 1-based
        // place.
        GameManager.race_PlayerInFinishedPosition[currentCarToRank[carNo]] = carNo;
        int racePosition = currentCarToRank[carNo] + 1;

        if(racePosition == 1)
        {
            raceWinner = carNo;

            GameManager.MPplayer[carNo].wins+=1;
        }
        
        if(carNo == localPlayerCarID)
        {
        	print("*** local player completed another lap! RACE COMPLETE!!! ***");
            
            Script__GameUIHandler.raceFinished(racePosition);

            if (GameManager.game_Mode == gameMode.career)
            {
                // Keeps the best place of the session, lower being better.
                if(racePosition < GameManager.cupRaceBestPlaceThisSession)
                {
                    GameManager.cupRaceBestPlaceThisSession = racePosition;
                }

                // A stored 0 means no result yet; a new rank is recorded only when it beats the
                // stored one and matches the session best.
                if (GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][GameManager.cupCurrentRace[GameManager.cupCurrentChampionship]] == 0 || racePosition < GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][GameManager.cupCurrentRace[GameManager.cupCurrentChampionship]])
                {
                    if(racePosition <= GameManager.cupRaceBestPlaceThisSession)
                    {
                        print("cupCurrentRace: " + GameManager.cupCurrentRace[GameManager.cupCurrentChampionship] + "   finishRank: " + racePosition);
                        GameManager.cupRaceProgressNewRank[GameManager.cupCurrentChampionship][GameManager.cupCurrentRace[GameManager.cupCurrentChampionship]] = racePosition;
                    }
                }

                int prize = GameManager.cupRacePrize[GameManager.cupCurrentChampionship][GameManager.cupCurrentRace[GameManager.cupCurrentChampionship]];

                if(racePosition == 2)
                {
                    // Places below first are paid a share of the prize, rounded to the nearest 5
                    // through truncation: a prize of 1000 gives 500 for second and 250 for third,
                    // and a prize of 90 gives (45+2.5)/5 = 9, so 45, for second.
                    prize = (int)((prize * 0.5f + 2.5f) / 5);
                    prize = prize * 5;
                }
                else if(racePosition == 3)
                {
                    prize = (int)((prize * 0.25f + 2.5f) / 5);
                    prize = prize * 5;
                }
                else if(racePosition > 3)
                {
                    prize = (int)((prize * 0.125f + 2.5f) / 5);
                    prize = prize * 5;
                }


                print("   race winnings: " + prize);
                print("   pickup cash: " + GameManager.cupPickupCash);

                GameManager.cupRaceCash = prize;

                // Adds cash collected from pickups on top of the placing prize.
                GameManager.cupRaceWinnings += prize + GameManager.cupPickupCash;
                
                print("   total winnings: " + GameManager.cupRaceWinnings);
            }

			AudioSource.PlayClipAtPoint(raceCompletedSound, mainCam.position, GameManager.user_settings_SoundVolume);
	        if(racePosition == 1)AudioSource.PlayClipAtPoint(raceWonSound, mainCam.position, GameManager.user_settings_SoundVolume);

			// The local car is handed to an AI controller after the finish.
			localCarBaseLogic.attachControllerOfType(typeof(CarController_AI));
			mainCam.SendMessage("playWinMusic", SendMessageOptions.DontRequireReceiver);
			
			GameManager.race_PlayerRaceTime[carNo] = bestLapTime;
			GlobalEventController.SendEndOfRaceEvent(carNo, raceTime, GameManager.race_PlayerBestLapTime[carNo]);
        }
        
        // Runs for every finishing car, so the stored race time is the elapsed raceTime at the
        // finish; pausing is then disabled.
        GameManager.race_PlayerRaceTime[carNo] = raceTime;
		pauseReady = false;
    }
    
    /// <summary>
    /// totalMarks is the car's cumulative marker count. Updates are ignored once the stored count
    /// reaches totalMarks × maxNoOfMarkers (2 gives 26) or the car has completed all laps, so a
    /// finished car cannot move in the order or finish twice.
    /// </summary>
    public virtual void SetCarRaceProgress(int carNo, int totalMarks)
	{
        int carCurrentProgress = currentCarToRank[carNo];
        
        if(carRaceData[carCurrentProgress].markersPassed >= (totalMarks * maxNoOfMarkers))
        {
            return;
        }

        if(carRaceData[carCurrentProgress].NumLapsCompleted() == totalLaps)
		{
			return;
		}

		// Remembered before the update, so the lap count after it shows whether this marker closed
		// a lap.
		int currentLap = carRaceData[carCurrentProgress].NumLapsCompleted();
        
		carRaceData[carCurrentProgress].markersPassed = totalMarks;
        // Sorts by CarLapInfo's own comparison, which reorders the rank array; the loop then
        // rebuilds the car-to-rank map and stored indices to match.
        Array.Sort(carRaceData);
        
        for(int i=0;i<Consts.MAX_NUM_CARS;i++)
        {
            currentCarToRank[carRaceData[i].carNo] = i;
            carRaceData[i].index = i;
        }
        
        updateRaceUI_RacePosition();
        
		// The car's rank may have changed during the sort, so it is looked up again.
		carCurrentProgress = currentCarToRank[carNo];
		int nextLap = carRaceData[carCurrentProgress].NumLapsCompleted();

		if(nextLap > currentLap)
		{
			float lapTime = Time.time - carLapStartTime[carNo];
			
			// Best lap is kept per car number.
			if(lapTime < GameManager.race_PlayerBestLapTime[carNo]) GameManager.race_PlayerBestLapTime[carNo] = lapTime;
			
			carLapStartTime[carNo] = Time.time;
			
			if(nextLap < totalLaps)
			{
				if(carNo == localPlayerCarID)
				{
					LocalPlayerLapComplete(nextLap);
					// With 5 laps, completing lap 4 plays the final-lap sound and laps 1 to 3 play
					// the normal one.
					if(nextLap == totalLaps-1)AudioSource.PlayClipAtPoint(finalLapSound, mainCam.position, GameManager.user_settings_SoundVolume);
					else AudioSource.PlayClipAtPoint(lapCompleteSound, mainCam.position, GameManager.user_settings_SoundVolume);
				}
			}
			else if(nextLap == totalLaps)
			{
				RaceFinish(carNo);
			}
		}
		
        screenAspect = (float)Screen.width / (float)Screen.height;        
	}
	
	public virtual void LocalPlayerLapComplete(int numLapsCompleted)
	{
		// The UI is given the number of the lap now starting, one more than the laps completed;
		// the best-lap sound plays when the UI call returns true.
		if(Script__GameUIHandler.lapComplete(numLapsCompleted+1)) AudioSource.PlayClipAtPoint(newBestLapSound, mainCam.position, GameManager.user_settings_SoundVolume);
	}
	
	public virtual void updateRaceUI_RacePosition()
	{
		// While paused the shown position is left as is until the next progress report.
		if(GlobalEventController.isGamePaused) return;
		
		Script__GameUIHandler.updateRacePosition(currentCarToRank[localPlayerCarID]);
		
	}

	public virtual void Main () {}
}
