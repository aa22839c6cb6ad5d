/*
 * Drives one race car in a Unity scene. Awake caches child transforms, scene particle emitters,
 * the camera and the game logic object. initialiseCarData then reads the car's
 * GameManager.MPplayer entry, applies upgrades through setUpgrades, initialisePhysicsProperties
 * and updatePhysicsProperties, and attaches a CarControllerLogic component that supplies steering
 * and accelerator values. Each FixedUpdate measures speed and, once setReady has set ready,
 * updateControls turns controller output into forces, wheel poses, nitro and skid audio. Each
 * Update runs particles, engine sound, roll checks, shadow placement and a throttled ground
 * raycast, and crash or roll timeouts call resetCar to move the car to respawnPoint.
 */
using UnityEngine;
using System;
using System.Collections;
 
[Serializable]
public class CarBaseLogic : MonoBehaviour
{
	
	//components
	public Rigidbody rigidBody;
	public Transform carTrans;
	public GameObject carObj;

	//car params
	public int carNum = -1;
	public carTypes carType;
	public int carSkin;
	/// <summary>
	/// Instance mesh of the CarBody child and its UVs, both captured in Awake.
	/// </summary>
	private Mesh Mesh__CarBody;
	private Vector2[] uvsReset;

	//upgrade params	
	public int upgrade_Tyres;
	public int upgrade_Accel;
	public int upgrade_Speed;
	public int upgrade_Nitro;
	
	public GameObject[] ControllerPrefab;
	public GameObject Object__CarController;
	/// <summary>
	/// The car's single active controller; attachControllerOfType destroys the previous one before
	/// adding a replacement, and updateControls reads its outputs every physics step.
	/// </summary>
	public CarControllerLogic Script__ControllerLogic;

	//car stats
	public float vehicle_BaseAccel = 1.5f;
	public float vehicle_BaseSpeed = 12.5f;
	public float vehicle_BaseGrip = 0.6f;
	public float vehicle_BaseNitro = 4.5f;
	
	/// <summary>
	/// Set per car type; rigidbody mass is 0.1 times this and every drive force is multiplied by
	/// it, so acceleration is the same across types (a truck at 4.2 has mass 0.42 and 4.2 times the
	/// force of a 1.0 scale).
	/// </summary>
	public float carMassMultiplier = 2;
	private float carDrag = 0.2f;
	public float carSteerSpeed = 3.8f;
	private float carMinSteeringDrag = 15;
	private float carMaxSteeringDrag = 15;
	/// <summary>
	/// carAcceleration and carMaxSpeed are derived in initialisePhysicsProperties; carCurrentSpeed
	/// is in units per second and comes from the rigidbody for the local car or from position
	/// deltas otherwise.
	/// </summary>
	public float carAcceleration;
	public float carCurrentSpeed;
	public Vector3 carPreviousPos;
	public float carMaxSpeed;

	/// <summary>
	/// Nitro charges; nitroActivated is true while a burst is pushing, nozLeft counts the physics
	/// steps left in that burst, and nitrousLive blocks a new burst until delayNitrous or getPickup
	/// re-arms it.
	/// </summary>
	public float carNitrosRemaining;
	private bool nitroActivated = false;
	private int nozLeft = 0;
	private float nitrousPower;
	public bool nitroPossible;

	private bool nitrousLive = true;
	public int nitrousDelay = 2;
	/// <summary>
	/// Set to 50 when nitro fires and decremented once per updateControls; while above zero the
	/// flame trail replaces skidmarks, and reaching zero tells the UI the nitro has ended.
	/// </summary>
	public int nitrousFlameCountdown;

	public int race_Position;
	public int race_Lap;
	public int race_LastCheckpoint;
	
	/// <summary>
	/// A private empty transform created in Awake; setRespawnPoint copies poses into it, so later
	/// moves of the source checkpoint do not affect it.
	/// </summary>
	public Transform respawnPoint;
	
	public bool ready;

	/// <summary>
	/// Order is front left, front right, back left, back right; skidmarks and flames use indices 2
	/// and 3.
	/// </summary>
	public Transform[] carTyres;
	public Transform[] carSteeringPivot;
	public float[] frontTyresResetAngle;
	
	public float frontTyresMaxSteer = 55.0f;

	/// <summary>
	/// Seconds of grace: without ground contact for maximumRollTime checkForRoll respawns the car,
	/// and hasCrashed may only trigger after maximumCrashTime; noGroundTime and noCrashTime hold
	/// the matching absolute Time.time deadlines, refreshed on every ground hit.
	/// </summary>
	public float maximumRollTime = 5.0f;
	public float maximumCrashTime = 2.5f;
	private float noCrashTime = 0;
	private float noGroundTime = 0;

	/// <summary>
	/// currentTerrain indexes particleEmitterHolder and terrainSkidSound; prevTerrain lets
	/// RevertTerrainType step back once; the grip and drag factors multiply friction and drag in
	/// updatePhysicsProperties.
	/// </summary>
	public int currentTerrain = 0;
	public float currentTerrainGripFactor = 1.0f;
	public float currentTerrainDragFactor = 1.0f;
	public float[] terrainGripFactor;
	public float[] terrainDragFactor;
	public int prevTerrain;
	public int terrainTransitionCount;
	
	/// <summary>
	/// isResetting is true for the one frame resetCar spends respawning; crashed stays true while
	/// the crash coroutine runs, so hasCrashed starts it only once.
	/// </summary>
	bool isResetting = false;
	bool crashed = false;
	public bool carGrounded = true;
	/// <summary>
	/// Last steering value from the controller, reused for the downward force, wheel pivots and
	/// yaw.
	/// </summary>
	public float control_Steering;
	bool isSkidding = false;
	float wheelRotation;
	public bool isPlayerCar;
	public bool isLocalPlayer;
	
	public Transform carShadow;
	
	public string divider_Audio = "--------------- AUDIO ---------------";
	
	public AudioSource carAudio;
	private float carAudioMinVol = 0.1f;
	private float carAudioMaxVol = 0.35f;

		public AudioSource carAudio_Skidding;
	public float carAudioMinPitch = 0.5f;
    public float carAudioMaxPitch = 2.0f;
		public AudioSource carAudio_Nitro;
	public AudioClip nitrousSound;
	public AudioClip[] terrainSkidSound;
	AudioClip nitrousPickupSound;
   	
	public float directionOfCar;
	public GUIText MP_NameObject;
	public Transform MP_NameObjectTransform;
	
	public Camera mainCam;
	
	//scripts
	public GameUIHandler Script__GameUIHandler;
	public CarBodyRoll Script__BodyRoll;
	public Renderer refCarBodyRenderer;
	bool controlledByAI = false;
	Transform dustEmitSource;
	public ParticleEmitter dustEmitter;
	public Transform dustEmitterTransform;
	/// <summary>
	/// Fractional accumulators; UpdateParticleEffects adds to them each frame and emits one
	/// particle whenever one reaches 1, keeping the remainder.
	/// </summary>
	float dustEmitCount;
	float skidEmitCount;
	ParticleEmitter skidEmitter;
	Transform skidEmitterTransform;
	ParticleEmitter flameEmitter;
	Transform flameEmitterTransform;
	ParticleEmitter nitroBurstEmitter;
	Transform nitroBurstEmitterTransform;
	/// <summary>
	/// Emitters indexed by terrain type, so valid terrain types are 0 to 3.
	/// </summary>
	ParticleEmitter[] particleEmitterHolder;
	Base_GameLogic_NEW Script__GameLogic;
	public Camera refMainCamera;

	int pickupTute;

	/// <summary>
	/// Physics solver iteration counts: the local car uses minIterations normally and maxIterations
	/// during a nitro burst, while other cars use aiIterations.
	/// </summary>
	private int minIterations = 6;
	private int maxIterations = 8;
	private bool slowHardware;
	private int aiIterations = 3;
	public float prevTargetRotForce;
	/// <summary>
	/// Request flag set by FireNitro and consumed in the next updateControls.
	/// </summary>
	public bool control_FireNitro;
	public Transform refMainCameraTrans;
	
	/// <summary>
	/// Repeats the field defaults and sets the three flags declared at the bottom of the class;
	/// Unity applies serialized inspector values to public fields after construction.
	/// </summary>
	public CarBaseLogic()
	{
		carNum = -1;
			
		//car stats
		vehicle_BaseAccel = 1.5f;
		vehicle_BaseSpeed = 12.5f;
		vehicle_BaseGrip = 0.6f;
		vehicle_BaseNitro = 4.5f;
		
		carMassMultiplier = 2;
		carDrag = 0.2f;
		carSteerSpeed = 3.8f;
		carMinSteeringDrag = 15;
		carMaxSteeringDrag = 15;
		
		nitrousLive = true;
		nitrousDelay = 2;

		frontTyresMaxSteer = 55.0f;

		maximumRollTime = 5.0f;
		maximumCrashTime = 2.5f;		

		currentTerrainGripFactor = 1.0f;
		currentTerrainDragFactor = 1.0f;
		
		carGrounded = true;
		divider_Audio = "--------------- AUDIO ---------------";
	
		carAudioMinVol = 0.1f;
		carAudioMaxVol = 0.35f;

		carAudioMinPitch = 0.5f;
		carAudioMaxPitch = 2.0f;

		minIterations = 6;
		maxIterations = 8;
		aiIterations = 3;
		emitFrame = true;
		skidMarkSafe = true;
		bTerrainCheck = true;
	}

	/// <summary>
	/// Requires child objects CarBody, SteeringPivot_Left and SteeringPivot_Right with their
	/// wheels, Wheel_BackLeft, Wheel_BackRight, DustEmitPoint and LogicCollider, plus the named
	/// emitters, Main Camera, GameLogic and UI_InGame(Clone) in the scene.
	/// </summary>
	public virtual void Awake()
	{
		//get PlayerPref for this one
		pickupTute = P31Prefs.GetInt("hasSeenPickupTutorial", 0);
		
		gameObject.tag  = "Car";
		
		//get components
		rigidBody = transform.rigidbody;
		carTrans = transform;
		carObj = gameObject;
		Mesh__CarBody = ((MeshFilter)transform.Find("CarBody").gameObject.GetComponent(typeof(MeshFilter))).mesh;
		refCarBodyRenderer = (Renderer)transform.Find("CarBody").gameObject.GetComponent(typeof(Renderer));
		uvsReset = new Vector2[Mesh__CarBody.vertices.Length];
		// Mesh.uv returns a copy, so uvsReset keeps the UVs as they were at Awake.
		uvsReset = Mesh__CarBody.uv;
		

		carTyres = new Transform[4];
		carTyres[0] = carTrans.Find("SteeringPivot_Left/Wheel_Left").transform;
		carTyres[1] = carTrans.Find("SteeringPivot_Right/Wheel_Right").transform;
		carTyres[2] = carTrans.Find("Wheel_BackLeft").transform;
		carTyres[3] = carTrans.Find("Wheel_BackRight").transform;
		carSteeringPivot = new Transform[2];
		carSteeringPivot[0] = carTrans.Find("SteeringPivot_Left").transform;
		carSteeringPivot[1] = carTrans.Find("SteeringPivot_Right").transform;
		
		// Slot 0 is the tarmac dust, slots 1 and 2 both use DustEmitter, and slot 3 is the water
		// splash.
		particleEmitterHolder = new ParticleEmitter[4];
		particleEmitterHolder[0] = GameObject.Find("TarmacDustEmitter").particleEmitter;
		particleEmitterHolder[1] = GameObject.Find("DustEmitter").particleEmitter;
		particleEmitterHolder[2] = GameObject.Find("DustEmitter").particleEmitter;
		particleEmitterHolder[3] = GameObject.Find("WaterSplashEmitter").particleEmitter;
		
		dustEmitter = particleEmitterHolder[0];
		dustEmitterTransform = dustEmitter.transform;
		dustEmitSource = transform.Find("DustEmitPoint");
		skidEmitter =  GameObject.Find("SkidMarkEmitter").particleEmitter;
		skidEmitterTransform = skidEmitter.transform;
		flameEmitter =  GameObject.Find("FlameTrailEmitter").particleEmitter;
		flameEmitterTransform = flameEmitter.transform;
		nitroBurstEmitter =  GameObject.Find("NitroBurstEmitter").particleEmitter;
		nitroBurstEmitterTransform = nitroBurstEmitter.transform;
		
		// Resting z angles of the two front wheels as placed in the prefab.
		frontTyresResetAngle = new float[2];
		frontTyresResetAngle[0] = carTyres[0].localEulerAngles.z;
		frontTyresResetAngle[1] = carTyres[1].localEulerAngles.z;
		
		respawnPoint = new GameObject().transform;
		
		carCurrentSpeed = 0;
									
		// Sets gravity for the whole scene, not only this car.
		Physics.gravity = new Vector3(0, -12.5f, 0);
		
		// Starts high and is lowered to 0.5 by setReady when the race begins.
		rigidBody.collider.material.staticFriction2 = 1.5f;
		
		refMainCamera = GameObject.Find("Main Camera").camera;
		refMainCameraTrans = refMainCamera.transform;

		carNum = -1;
		carDrag = 0.2f;
		carSteerSpeed = 3.8f;
		
		mainCam = GameObject.Find("Main Camera").camera;
		Script__GameLogic = ((Base_GameLogic_NEW)GameObject.Find("GameLogic").GetComponent(typeof(Base_GameLogic_NEW)));
		nitrousPickupSound = Script__GameLogic.nitrousPickupSound;
		// True only for the listed race_Track ranges while terrain is 0 at Awake; emitDust then
		// emits only while skidding. For example track 14 gives true and track 11 gives false.
		bTerrainCheck = (
			(GameManager.race_Track >= 7 && GameManager.race_Track <= 10 ) ||  
			(GameManager.race_Track >= 13 && GameManager.race_Track <= 16) ||  
			(GameManager.race_Track >= 19 && GameManager.race_Track <= 20) ||  
			(GameManager.race_Track >= 23 && GameManager.race_Track <= 24) ||  
			(GameManager.race_Track >= 29 && GameManager.race_Track <= 32) ||  
			(GameManager.race_Track >= 35 && GameManager.race_Track <= 38) 
		) && currentTerrain == 0;
		Script__GameUIHandler = (GameUIHandler)GameObject.Find("UI_InGame(Clone)").GetComponent(typeof(GameUIHandler));
		Script__BodyRoll = (CarBodyRoll)GetComponent(typeof(CarBodyRoll));
	}


	/// <summary>
	/// Must run after Awake and, outside multiplayer, after carNum is set, because carNum indexes
	/// MPplayer. In multiplayer it scans the four slots for the one whose carObject is this car
	/// with id above -1, takes carNum, skin, upgrades, name label and start position from it, and
	/// marks the car local when the slot's netID equals NetService.netID.
	/// </summary>
	public virtual new void initialiseCarData()
	{
		Debug.Log("CarBaseLogic.initialiseCarData()");
		
		//hande multiplayer initialisation
		if (GameManager.game_Mode == gameMode.multiplayer)
		{
			for (int i = 0; i < 4; i++)
			{
				if (GameManager.MPplayer[i].carObject == gameObject && GameManager.MPplayer[i].id > -1)
				{
					if (GameManager.MPplayer[i]._netID == NetService.netID)
					{
						Debug.Log("**initialiseCarData. Activate isLocalPlayer for id = " + NetService.netID);
						isLocalPlayer = true;
					}
					setCarID(GameManager.MPplayer[i].id);
					setSkin(GameManager.MPplayer[i].carSkin);
					setUpgrades(GameManager.MPplayer[i].upgradeLevel_Tyres,GameManager.MPplayer[i].upgradeLevel_Accel,GameManager.MPplayer[i].upgradeLevel_Speed,GameManager.MPplayer[i].upgradeLevel_Nitro);
					GameManager.MPplayer[i].carObject = gameObject;
					//find name text and assign
					MP_NameObjectTransform = GameObject.Find("MPNameText" + carNum).transform;
					if(MP_NameObjectTransform)
					{
						MP_NameObjectTransform.guiText.font = GameManager.device_LabelFontStyle.font;
						MP_NameObjectTransform.guiText.text = GameManager.MPplayer[i].username;
					}
					
					race_Position = GameManager.race_PlayerStartPosition[i];
				}
			}


		}
		else
		{
			// Outside multiplayer car 0 is always the human player.
			if (carNum == 0) isLocalPlayer = true;
			setSkin(GameManager.MPplayer[carNum].carSkin);
			setUpgrades(GameManager.MPplayer[carNum].upgradeLevel_Tyres,GameManager.MPplayer[carNum].upgradeLevel_Accel,GameManager.MPplayer[carNum].upgradeLevel_Speed,GameManager.MPplayer[carNum].upgradeLevel_Nitro);
			GameManager.MPplayer[carNum].carObject = gameObject;
		}
		
		Debug.Log("car num = " + carNum);

		// Each car has its own shadow plane named by car number; UpdateShadow does nothing while
		// this is null.
		carShadow = GameObject.Find("ShadowPlane" + carNum).transform;
		if(carShadow) Debug.Log("shadow exists"); else Debug.Log("shadow doesn't exist");
		UpdateShadow();
		DetectGround();

        //setup ending crash test for Track8
        maximumRollTime = 6.0f;
		maximumCrashTime = 2.5f;
        string track = "Track8"; 
        if (Application.loadedLevelName == (System.String.IsNullOrEmpty(track) ? "Track8_Night" : track))
        maximumCrashTime = 4.0f;
        
		respawnPoint.name = "Car" + carNum + "RespawnPoint";
		
		CarLapCounterHandler Script__LapCounter;
		Script__LapCounter = (CarLapCounterHandler)transform.Find("LogicCollider").GetComponent(typeof(CarLapCounterHandler));
		Script__LapCounter.Initialise();
		
		// Starts on terrain 0 and resets both terrain factors so updatePhysicsProperties applies
		// the car's base grip and drag.
		SetTerrainType(0);
		
		currentTerrainGripFactor = 1.0f;
		currentTerrainDragFactor = 1.0f;
		
		updatePhysicsProperties();
		setShaderParams(transform.Find("CarBody").renderer.material);
		
		
		//attach controller object - multiplayer: user or network object
		if (GameManager.game_Mode == gameMode.multiplayer)
		{
			if (isLocalPlayer)
			{
				Debug.Log("**** Adding user controller");
				attachControllerOfType(typeof(CarController_UserInput));
			}
			else
			{
				Debug.Log("---- Adding network controller");
 				attachControllerOfType(typeof(CarController_Network));
				
				//remove physics materials (avoids lockups).
				rigidBody.collider.material.dynamicFriction = 0;
				rigidBody.collider.material.dynamicFriction2 = 0;
				rigidBody.collider.material.staticFriction = 0;
				rigidBody.collider.material.staticFriction2 = 0;
			}
			
			//setup networking

			Debug.Log("Enable network rigid body");
			// Live mode enables NetCarSync keyed by the hash of the player's netID; MasterServer
			// mode parses minClientVersion with the invariant culture and picks NetworkRigidbody15
			// for 1.5 or lower (for example "1.4") and NetworkRigidbody16 above (for example
			// "1.6").
			if (NetService.connectionMode == NetService.ConnectionMode.Live)
			{
				NetCarSync thisScript = (NetCarSync)carObj.GetComponent(typeof(NetCarSync));
				thisScript.SetLocalPlayerFlag(isLocalPlayer);
				thisScript.netIDHash = GameManager.MPplayer[carNum]._netID.GetHashCode();
				thisScript.enabled = true;
				thisScript.SetTransformMPPlayerName(MP_NameObjectTransform);
			}
			else if (NetService.connectionMode == NetService.ConnectionMode.MasterServer)
			{
				if(double.Parse(GameManager.minClientVersion, System.Globalization.CultureInfo.InvariantCulture) <= (1.5f))
				{
				var thisScript15 = carObj.GetComponent(typeof(NetworkRigidbody15)) as NetworkRigidbody15;
				Debug.Log(((thisScript15==null)).ToString() + " THAT THE THING IS NULL");
				thisScript15.SetTransformMPPlayerName(MP_NameObjectTransform);
				thisScript15.enabled = true;
				}
			
				else
				{
					var thisScript16 = carObj.GetComponent(typeof(NetworkRigidbody16)) as NetworkRigidbody16;
					thisScript16.SetTransformMPPlayerName(MP_NameObjectTransform);
					thisScript16.enabled = true;
					
					
				}
			}
		}
		else //single player or time trial
		{
			// Car 0 gets player input through DetermineControlSource; every other car gets the AI
			// controller.
			if (carNum == 0)
				DetermineControlSource(GameManager.FORCE_KeyboardControl); //let game determine player control source
			else //if this is an AI player
				attachControllerOfType(typeof(CarController_AI));
		}
		
		// Only the local car carries the audio listener, so sound is heard from its position.
		if (isLocalPlayer)
			gameObject.AddComponent(typeof(AudioListener));

		// Non-local cars on non-Droid builds use the lower AI solver iteration count; on Droid the
		// frame-rate check starts instead.
		if (!GameManager.isDroid && !isLocalPlayer)
			rigidBody.solverIterationCount = aiIterations;

		if(GameManager.isDroid)
			StartCoroutine(CheckFrameRate());
	}

	/// <summary>
	/// Ignores forceKeyboardControl and always attaches user input.
	/// </summary>
	public virtual void DetermineControlSource(bool forceKeyboardControl)
	{
		attachControllerOfType(typeof(CarController_UserInput));
	}

	/// <summary>
	/// Expects "carNo;totalMarks", e.g. "2;37" forwards car 2 with 37 marks; strings with any other
	/// number of parts are ignored, and non-integer parts make Int32.Parse throw.
	/// </summary>
	[RPC]
	public virtual void SetCarRaceProgress(string data)
	{
		string[] vals = data.Split(';');
		if (vals.Length == 2)
		{
			int carNo = System.Int32.Parse(vals[0]);
			int totalMarks = System.Int32.Parse(vals[1]);
			
			Script__GameLogic.SetCarRaceProgress(carNo, totalMarks);
		}
	}

	/// <summary>
	/// Remote cars are moved by the network, so their speed comes from position change instead of
	/// the rigidbody. hasCrashed is called here for its side effect as well as its result: it may
	/// start the crash sequence.
	/// </summary>
	public virtual void FixedUpdate()
	{
		if (isLocalPlayer)
			carCurrentSpeed = rigidBody.velocity.magnitude;
		else
			UpdateNetworkPlayerSpeed();
		
		if (ready && !hasCrashed())
			updateControls();
	}
	
	/// <summary>
	/// Particles wait for setReady, and roll checks are skipped during the frame a reset is in
	/// progress.
	/// </summary>
	public virtual void Update()
	{
		if (ready)
			UpdateParticleEffects();
		updateEngineSound();
		if (!isResetting)
			checkForRoll();
		UpdateShadow();
		DetectGround();
	}

	/// <summary>
	/// Runs once per physics step, so distance over fixedDeltaTime gives speed; moving 0.5 units
	/// with a 0.02 step gives 25.
	/// </summary>
	public virtual void UpdateNetworkPlayerSpeed()
	{
		Vector3 currentPos = transform.position;

		carCurrentSpeed = Vector3.Distance( carPreviousPos, currentPos) / Time.fixedDeltaTime;
		carPreviousPos = currentPos;
	}
	
	/// <summary>
	/// After a 4 second wait it counts frames in 3 second windows; framesCounted * 0.33
	/// approximates frames per second, so 90 frames (29.7) counts as slow while 91 (30.03) does
	/// not. A slow window ends the loop for good, marks slowHardware and turns off skidmarks on
	/// non-local cars; otherwise it keeps polling.
	/// </summary>
	public new IEnumerator CheckFrameRate()
	{
		MonoBehaviour.print("**************** Now polling framerate ****************");
		yield return new WaitForSeconds(4);
		
		int framesCounted = 0;
		float loopStartTime = 0;
		loopStartTime = Time.time;
		while(true)
		{
			framesCounted++;
			if (Time.time - loopStartTime > 3) //3 second  loop
			{
				if (framesCounted * 0.33f < 30) //if ( < 30fps)
					break;
				loopStartTime = Time.time; //reset time
				framesCounted = 0;
			}
			yield return null;
		}
		slowHardware = true;
		
		//disable skidmarks if it's an AI car
		if(!isLocalPlayer)
		{
			skidMarkSafe = false;	
		}
	}
	
	/// <summary>
	/// Rates are scaled by 60 * deltaTime so they are per 60th of a second: at speed 20 dust adds
	/// 0.25, one puff every 4 such frames, and skids add 0.75, about three of every four. At most
	/// one of each is emitted per frame.
	/// </summary>
	public virtual new void UpdateParticleEffects()
	{
		dustEmitCount += (0.05f+(carCurrentSpeed*0.01f))*60*Time.deltaTime;
		skidEmitCount += 0.75f * 60 * Time.deltaTime;
		
		if (!hasCrashed() )
		{
			if (skidEmitCount >= 1.0f)
			{
				if (nitrousFlameCountdown > 0) //nitro flametrail
					makeFlametrail();
				else
					if (carGrounded && currentTerrain == 0 && isSkidding && skidMarkSafe)
						makeSkidmarks();
				skidEmitCount--;
			}
			
			if (carGrounded && dustEmitCount >= 1.0f)
			{
				emitDust();
				dustEmitCount--;
			}
		}
	}
	
	/// <summary>
	/// Hides this car's shadow and name label when its player leaves.
	/// </summary>
	public virtual new void Disconnected()
	{
		MonoBehaviour.print("*** car disconnected ***");
		if (carShadow && carShadow.gameObject)
			carShadow.gameObject.active = false;
		if (MP_NameObjectTransform)
		    MP_NameObjectTransform.gameObject.active = false;

	}
	
	public virtual new void setCarID(int num)
	{
		carNum = num;
		
	}
	
	public virtual new int getCarID()
	{
		return carNum;
	}

	public virtual new bool getLocalPlayer()
	{
		return isLocalPlayer;
	}
	
	/// <summary>
	/// The new controller starts enabled only when it replaces an existing one; a first controller
	/// stays disabled until setReady enables it. For the local car the LogicCollider tag records
	/// whether it is under AI or player control.
	/// </summary>
	public virtual new void attachControllerOfType(Type controller)
	{
		bool enableState = false;
		if (Script__ControllerLogic)
		{
			Destroy(Script__ControllerLogic);
			enableState = true; //previous state requires this state
		}
		
		Script__ControllerLogic = gameObject.AddComponent(controller) as CarControllerLogic;
		Script__ControllerLogic.enabled = enableState;

		if (controller == typeof(CarController_AI) && enableState == false)
		{
			float aiStartDelay = ((AIManager)GameObject.Find("GameLogic").GetComponent(typeof(AIManager))).aiStartDelayTime;
		}
		controlledByAI = controller == typeof(CarController_AI);
		if (isLocalPlayer)
			if (controlledByAI)
				transform.Find("LogicCollider").tag = "IgnoreMe";
			else
				transform.Find("LogicCollider").tag = "PlayerCar";
	}

	
	/// <summary>
	/// Rotate uses local axes, and the car yaws about its local z, so a reverse race turns the
	/// respawn pose 180 degrees around.
	/// </summary>
	public virtual new void setRespawnPoint(Transform newPoint)
	{	
		respawnPoint.position = newPoint.position;
		respawnPoint.rotation = newPoint.rotation;
		
		if (GameManager.race_Reverse) respawnPoint.Rotate(Vector3.forward * 180);

		if (Script__ControllerLogic)
			Script__ControllerLogic.setRespawnNavPoint();
	}
	
	/// <summary>
	/// Requires a controller to be attached. Resetting both deadlines gives a car that starts in
	/// the air a full grace period before roll or crash checks.
	/// </summary>
	public virtual new void setReady()
	{
		rigidBody.collider.material.staticFriction2 = 0.5f;
		ready = true;
		carGrounded = true;
		noGroundTime = Time.time + maximumRollTime;
		noCrashTime = Time.time + maximumCrashTime;
		crashed = false;
		Script__ControllerLogic.enabled = true;
	}
	
	/// <summary>
	/// Upright cars sit with eulerAngles.x between 220 and 320 (e.g. 270 passes), while 200 or 330
	/// counts as tipped. A tipped, airborne, ready car past its grace time starts crash() and
	/// reports true only on that call.
	/// </summary>
	public virtual new bool hasCrashed() 
	{
		if (carGrounded == false && crashed == false && isResetting == false && ready == true && Time.time > noCrashTime)
		{
			if ((carTrans.eulerAngles.x < 220) || (carTrans.eulerAngles.x > 320))
			{
				crashed = true;
				StartCoroutine(crash());
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Called each physics step, where Time.deltaTime equals the fixed step. The first force pushes
	/// along local -forward, the same direction DetectGround treats as down, by speed * maxSpeed *
	/// 0.01 * |steering|; speed 10, max 15 and full lock give 1.5.
	/// </summary>
	public virtual new void updateControls()
	{
		if (!isResetting && carGrounded)
			rigidBody.AddRelativeForce(-Vector3.forward * carCurrentSpeed * (carMaxSpeed * 0.01f) * Mathf.Abs(control_Steering));
		
		//logic for skidding effects.
		if (carGrounded && !isResetting && Mathf.Abs(Script__BodyRoll.drift) > 15.0f && carCurrentSpeed > 1.0f)
			isSkidding = true;
		else if (!carGrounded || isResetting || Mathf.Abs(Script__BodyRoll.drift) < 8.0f)
			isSkidding = false;

		// Drift 25 gives t = 0.5; 50 or more gives 1.
		float t = Mathf.Clamp01(Mathf.Abs(Script__BodyRoll.drift) * 0.02f);
		if (carAudio_Skidding.isPlaying)
		{
			if (!isSkidding)
			{
				// AudioSource clamps volume at zero, so repeated fades reach exactly 0 and the
				// clip stops.
				carAudio_Skidding.volume -= 0.02f;
				carAudio_Skidding.pitch -= 0.005f;
				if (carAudio_Skidding.volume == 0) carAudio_Skidding.Stop();
			}
			else
			{
				// With t = 0.5 and speed 20 this is 0.1 + 0.5 * 0.5 * 1.5 = 0.475, scaled by the
				// user volume.
				carAudio_Skidding.volume = (0.1f + t * 0.5f * (carCurrentSpeed * 0.075f)) * GameManager.user_settings_SoundVolume;
				carAudio_Skidding.pitch = 1.0f + t * 0.15f;
			}
		}
		else if (isSkidding == true)
		{
			carAudio_Skidding.Play();
		}

		//handles logic for nitros.
		if (carGrounded && !isResetting && !nitroActivated && nitrousLive && carNitrosRemaining > 0)
			nitroPossible = true;
		else nitroPossible = false;

		// After 50 physics steps the flame trail ends and the UI refreshes the remaining charge
		// count.
		if (nitrousFlameCountdown > 0)
		{
			nitrousFlameCountdown--;
			if (nitrousFlameCountdown == 0 && isLocalPlayer)
			{
				Script__GameUIHandler.endNitro();
				Script__GameUIHandler.setAvailableNitros((int)carNitrosRemaining);
			}
		}
		
		//get control inputs from ControllerScript
		control_Steering = Script__ControllerLogic.output_Steering;
		float control_Accelerator = Script__ControllerLogic.output_Accelerator;
		
		//if nitro fired, enable nitrotrail and decrement nitros.
		if (control_FireNitro)
		{
			nitroActivated = true;
			if (isLocalPlayer)
				rigidBody.solverIterationCount = maxIterations;
			
			carAudio_Nitro.volume = GameManager.user_settings_SoundVolume;
			carAudio_Nitro.Play();
			
			emitNitroBurst();
			nitrousFlameCountdown = 50;
			carNitrosRemaining--;
			if (carNitrosRemaining < 0) carNitrosRemaining = 0;
			control_FireNitro = false;
		}
			
			
		//logic for nitros.
		float XSpeedThreshold = (carMaxSpeed + 1.2f - carCurrentSpeed) * 5 / carMaxSpeed;
		if (XSpeedThreshold > 1.0f) XSpeedThreshold = 1.0f;
		
		
		// A burst forces full throttle and pushes along local right, the car's drive axis.
		// Starting from nozLeft 10 it lasts 11 steps, ending when nozLeft drops to -1;
		// delayNitrous then blocks the next burst for 0.1 seconds.
		if (nitroActivated && !isResetting)
		{
			control_Accelerator = 1.0f;
			//keeps add force to the car after it has exceeded top speed.
			rigidBody.AddRelativeForce(Vector3.right * carAcceleration * nitrousPower * carMassMultiplier);
			nozLeft--;
			if (nozLeft < 0)
			{
				if (isLocalPlayer)
					rigidBody.solverIterationCount = minIterations;
				
				nitroActivated = false;
				StartCoroutine(delayNitrous());
			}
		}
		
		
		// Forward drive applies only below top speed while grounded; accelerator values at or
		// below -0.5 add no force here.
		if (control_Accelerator > -0.5f && carCurrentSpeed < carMaxSpeed && carGrounded && !isResetting)
			rigidBody.AddRelativeForce(Vector3.right * carAcceleration * XSpeedThreshold * carMassMultiplier * control_Accelerator);

		
		turnWheels(control_Steering);
		// Wheels spin speed * 100 degrees per second, wrapped to 0-360.
		wheelRotation = (wheelRotation + Time.deltaTime * carCurrentSpeed * 100) % 360;
		spinWheels();
		
		
		// Yaw is applied directly about local z: steering 1 at steer speed 3.8 with a 0.02 step
		// turns 3.8 * 1.2 = 4.56 degrees per step on the ground and a tenth of that in the air.
		if (carGrounded)
		{
			float steeredAngle = carTrans.localEulerAngles.z + control_Steering * carSteerSpeed*(Time.deltaTime*60);
			Vector3 carAngles = carTrans.localEulerAngles;
			carAngles.z = steeredAngle;
			carTrans.localEulerAngles = carAngles;
		}
		else
		{
			float steeredAngle = carTrans.localEulerAngles.z + control_Steering * carSteerSpeed * 0.1f*(Time.deltaTime*60);
			Vector3 carAngles = carTrans.localEulerAngles;
			carAngles.z = steeredAngle;
			carTrans.localEulerAngles = carAngles;
		}
	}

	/// <summary>
	/// Only raises the request; updateControls acts on it in the next physics step.
	/// </summary>
	public virtual void FireNitro()
	{
		control_FireNitro = true;
		
		if (GameManager.game_Mode == gameMode.multiplayer)
			GlobalEventController.OnLocalPlayerFireNitro();
	}
	
	/// <summary>
	/// Counts calls so the raycast runs on every fourth call; between raycasts carGrounded keeps
	/// its last value.
	/// </summary>
	public int _detectGroundFrequency;
	/// <summary>
	/// Casts 2 units along local -forward from 0.25 above the car, against layer 16 only. A hit
	/// refreshes both grace deadlines; a miss lets them run out.
	/// </summary>
	public virtual new void DetectGround()
	{
		if (_detectGroundFrequency < 3)
			_detectGroundFrequency++;
		else {
			_detectGroundFrequency = 0;
			int layermask = 1 << 16;
			const float distance = 2.0f;
			RaycastHit result;
			Vector3 rayStart = carTrans.position + new Vector3(0,0.25f,0);
			float curTime = Time.time;
			
			carGrounded = Physics.Raycast(rayStart, -carTrans.forward, out result, distance, layermask);
			if (carGrounded) {
				noGroundTime = curTime + maximumRollTime;
				noCrashTime = curTime + maximumCrashTime;
			}
		}

	}


	/// <summary>
	/// Hides the shadow by zero scale when the body is not visible. Otherwise the ray direction
	/// blends from the camera view mirrored below the horizon (normalFactor 0) to straight down
	/// (normalFactor 1): a camera looking 45 degrees down gives 0.29 / 0.225 - 2, clamped to 0, and
	/// one with forward.y above -0.325 gives 1.
	/// </summary>
	public virtual new void UpdateShadow()
	{
		if (carShadow == null) return;

		if(!refCarBodyRenderer.isVisible){
			carShadow.localScale = Vector3.zero;
		} else {
			RaycastHit result;
			Vector3 rayDist = new Vector3(0.0f,0.25f,0.0f);
			float rayLength = rayDist.magnitude;
			float maxDistance = 4.0f;
			float minDistance = 1.0f;
			float shadowBoundary = 16.0f;
			float nullHeight = 0.1f;

			Vector3 rayStart = carTrans.position + rayDist;
			int layermask = 1 << 16;
			Vector3 groundNormal = new Vector3(0,1,0);

			float startAlpha = 1.0f;

			const float normalLightLevel = 0.225f;
			const float cameraNormalFactor = 2.0f;
			
			Vector3 surfaceViewVector = Vector3.Reflect(refMainCameraTrans.forward, -Vector3.up);
			float cameraNormalAngle = 1.0f - Vector3.Dot(surfaceViewVector, Vector3.up);
			float normalFactor = Mathf.Clamp01(cameraNormalAngle/normalLightLevel - cameraNormalFactor);
			
			Vector3 rayDirection = Vector3.Lerp(surfaceViewVector, Vector3.up, normalFactor);

			if (Physics.Raycast(rayStart, -rayDirection, out result, shadowBoundary, layermask)){
			Vector3 newPos = result.point;
			newPos.y += nullHeight;
			groundNormal = result.normal;
			// Fades with ground distance: a hit 2.5 units away gives 1 - 0.5 / 6 = 0.92, used as
			// the shadow's scale.
			startAlpha = 1.0f - (result.distance - minDistance) / (maxDistance - minDistance)/6;
			if (startAlpha < 0)
				startAlpha = 0;
			carShadow.position = newPos;
			carShadow.rotation = Quaternion.LookRotation(groundNormal, -carTrans.up);
			carShadow.localScale = new Vector3(startAlpha, startAlpha, startAlpha);
			} else 
				carShadow.localScale = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Pitch and volume rise linearly with speed and reach carAudioMaxPitch and carAudioMaxVol at
	/// speed 20; pausing mutes the engine.
	/// </summary>
	public virtual new void updateEngineSound()
	{
		if (GlobalEventController.isGamePaused)
			carAudio.volume = 0.0f;
		else {
			carAudio.pitch = carCurrentSpeed * 0.05f * (carAudioMaxPitch - carAudioMinPitch)  + carAudioMinPitch;
			carAudio.volume = (carCurrentSpeed * 0.05f * (carAudioMaxVol - carAudioMinVol)  + carAudioMinVol) * GameManager.user_settings_SoundVolume;
		}
	}
	
	/// <summary>
	/// Re-arms after 0.1 seconds with a fresh 10-step burst only if charges remain; otherwise
	/// getPickup re-arms it when the count returns to 1.
	/// </summary>
	public virtual new IEnumerator delayNitrous()
	{	
		nitrousLive = false;
		yield return new WaitForSeconds(0.1f);
		
		if (carNitrosRemaining > 0) {
			nitrousLive = true;
			nozLeft = 10;
		}
		
	}
	
	/// <summary>
	/// Type 0 adds a nitro charge capped at the base charge count plus the nitro upgrade level, the
	/// same as the starting count, and re-arms nitro when the count goes from 0 to 1. Types 1 to 3
	/// add 50, 100 or 150 cup cash for the local player only. The pickup sound array is indexed by
	/// pickupType.
	/// </summary>
	public virtual new void getPickup(int pickupType)
	{
		//nitro pickup
		if (pickupType == 0)
		{
			carNitrosRemaining += 1;
			if (carNitrosRemaining > GameManager.carBaseStats[GameManager.MPplayer[carNum].carType][1] + GameManager.MPplayer[carNum].upgradeLevel_Nitro)
				carNitrosRemaining = GameManager.carBaseStats[GameManager.MPplayer[carNum].carType][1] + GameManager.MPplayer[carNum].upgradeLevel_Nitro;
			else if (carNitrosRemaining == 1)
			{
				nitrousLive = true;
				nozLeft = 10;
			}
			
			if (isLocalPlayer)
			{
				Script__GameUIHandler.addNitro();
				Script__GameUIHandler.setAvailableNitros((int)carNitrosRemaining);
			}

			
		}
		else if (pickupType == 1 && isLocalPlayer == true)
		{
			GameManager.cupPickupCash += 50;
			Script__GameLogic.cashPickupsCollected += 1;
		}
		else if (pickupType == 2 && isLocalPlayer == true)
		{
			GameManager.cupPickupCash += 100;
			Script__GameLogic.cashPickupsCollected += 1;
		}
		else if (pickupType == 3 && isLocalPlayer == true)
		{
			GameManager.cupPickupCash += 150;
			Script__GameLogic.cashPickupsCollected += 1;
		}

		if (isLocalPlayer)
			AudioSource.PlayClipAtPoint(GameManager.pickupSound[pickupType],transform.position,GameManager.user_settings_SoundVolume);
	}
	
	
	/// <summary>
	/// dir of 0.5 turns both front pivots 27.5 degrees about z.
	/// </summary>
	public virtual new void turnWheels(float dir)
	{
		Vector3 pivotAngles = carSteeringPivot[0].localEulerAngles;
		pivotAngles.z = dir * frontTyresMaxSteer;
		carSteeringPivot[0].localEulerAngles = pivotAngles;
		pivotAngles = carSteeringPivot[1].localEulerAngles;
		pivotAngles.z = dir * frontTyresMaxSteer;
		carSteeringPivot[1].localEulerAngles = pivotAngles;
	}

	/// <summary>
	/// Sets the spin angle on all four wheels from wheelRotation.
	/// </summary>
	public virtual new void spinWheels()
	{
		for (int i = 0; i < 4; i++)
		{
			Vector3 tyreAngles = carTyres[i].localEulerAngles;
			tyreAngles.y = wheelRotation;
			carTyres[i].localEulerAngles = tyreAngles;
		}
	}

	/// <summary>
	/// Disables input for 0.1 seconds, then starts the respawn and re-enables control.
	/// </summary>
	public virtual IEnumerator crash()
	{
		Script__ControllerLogic.enabled = false;
		yield return new WaitForSeconds(0.1f);
		
		StartCoroutine(resetCar());

		Script__ControllerLogic.enabled = true;
		crashed = false;
	}
	
	/// <summary>
	/// Respawns once the car has gone maximumRollTime without a ground hit.
	/// </summary>
	public virtual new void checkForRoll()
	{
		if (Time.time > noGroundTime && ready) {
			StartCoroutine(resetCar());
			crashed = false;
		}
	}
	
	/// <summary>
	/// The isResetting guard ignores overlapping calls. The car is placed 1 unit above the respawn
	/// pose with zero velocity, and the flag clears after one frame, during which controls and roll
	/// checks are skipped.
	/// </summary>
	public virtual new IEnumerator resetCar()
	{

		if (isResetting == false)
		{
			if (GameManager.debugOn) MonoBehaviour.print("* respawning car " + carNum + " *");
			
			isResetting = true;
	
			Vector3 tempPos = respawnPoint.position;
			tempPos.y += 1.0f;
			carTrans.position = tempPos;
			rigidBody.velocity = Vector3.zero;

			carTrans.rotation = respawnPoint.rotation;
			
			noGroundTime = Time.time + maximumRollTime;
			noCrashTime = Time.time + maximumCrashTime;
			
			Script__ControllerLogic.respawned();
		
			yield return null;
			isResetting = false;
		}
	}

	

	public virtual new void setSkin(int newSkin)
	{

	}

	/// <summary>
	/// A value of -10 or lower leaves that level unchanged; all four stats are then recomputed.
	/// </summary>
	public virtual new void setUpgrades(int newTyreLevel, int newAccelerationLevel, int newTopSpeedLevel, int newNitroLevel)
	{
		MonoBehaviour.print("- setUpgrades()");
		if (newTyreLevel > -10) 	upgrade_Tyres = newTyreLevel;
		if (newAccelerationLevel > -10) 	upgrade_Accel = newAccelerationLevel;
		if (newTopSpeedLevel > -10) 	upgrade_Speed = newTopSpeedLevel;
		if (newNitroLevel > -10) 	upgrade_Nitro = newNitroLevel;
		
		initialisePhysicsProperties();
	}

	/// <summary>
	/// Sets mass and centre of mass per car type, and the truck also sets its ride height; a type
	/// with no case keeps the previous mass values.
	/// </summary>
	public virtual new void initialisePhysicsProperties()
	{
		switch (carType)
		{
				case carTypes.hatchback:
					MonoBehaviour.print(" - hatchback");
					carMassMultiplier = 2;
					rigidBody.centerOfMass = new Vector3(0, 0.0f, -0.12f);
					rigidBody.mass = 0.1f * carMassMultiplier;
					break;
				case carTypes.lemans:
					MonoBehaviour.print(" - lemans");
					carMassMultiplier = 2;
					rigidBody.centerOfMass = new Vector3(0, 0.0f, -0.14f);
					rigidBody.mass = 0.1f * carMassMultiplier;
					break;
				case carTypes.stockcar:
					MonoBehaviour.print(" - pickup");
					carMassMultiplier = 2.8f;
					rigidBody.centerOfMass = new Vector3(0, 0.0f, -0.11f);
					rigidBody.mass = 0.1f * carMassMultiplier;
					break;
				case carTypes.truck:
					MonoBehaviour.print(" - bigrig");
					carMassMultiplier = 4.2f;
					rigidBody.centerOfMass = new Vector3(0.2f, 0.0f, -0.09f);
					rigidBody.mass = 0.1f * carMassMultiplier;
					Script__BodyRoll.setRideHeight(0.14f);
					break;
				case carTypes.fruitninja:
					MonoBehaviour.print(" - fruitninja");
					carMassMultiplier = 2.4f;
					rigidBody.centerOfMass = new Vector3(0, 0.0f, -0.14f);
					rigidBody.mass = 0.1f * carMassMultiplier;
					break;
				case carTypes.sports:
					MonoBehaviour.print(" - sports");
					carMassMultiplier = 2;
					rigidBody.centerOfMass = new Vector3(0, 0.0f, -0.14f);
					rigidBody.mass = 0.1f * carMassMultiplier;
					break;
				case carTypes.sprint:
					MonoBehaviour.print(" - sprint");
					carMassMultiplier = 1.7f;
					rigidBody.centerOfMass = new Vector3(0, 0.0f, -0.12f);
					rigidBody.mass = 0.1f * carMassMultiplier;
					break;
				case carTypes.buggy:
					MonoBehaviour.print(" - buggy");
					carMassMultiplier = 2;
					rigidBody.centerOfMass = new Vector3(0, 0.0f, -0.14f);
					rigidBody.mass = 0.1f * carMassMultiplier;
					break;
				case carTypes.hotrod:
					MonoBehaviour.print(" - hotrod");
					carMassMultiplier = 2.4f;
					rigidBody.centerOfMass = new Vector3(0, 0.0f, -0.12f);
					rigidBody.mass = 0.1f * carMassMultiplier;
					break;
				case carTypes.sedan:
					MonoBehaviour.print(" - sedan");
					carMassMultiplier = 2.4f;
					rigidBody.centerOfMass = new Vector3(0, 0.0f, -0.12f);
					rigidBody.mass = 0.1f * carMassMultiplier;
					break;
				case carTypes.bus:
					MonoBehaviour.print(" - bus");
					carMassMultiplier = 4.4f;
					rigidBody.centerOfMass = new Vector3(0, 0.0f, -0.12f);
					rigidBody.mass = 0.1f * carMassMultiplier;
					break;
				case carTypes.santa:
					MonoBehaviour.print(" - santa");
					carMassMultiplier = 1.8f;
					rigidBody.centerOfMass = new Vector3(0, 0.0f, -0.14f);
					rigidBody.mass = 0.1f * carMassMultiplier;
					break;
				case carTypes.ledorean:
					MonoBehaviour.print(" - ledorean");
					carMassMultiplier = 2;
					rigidBody.centerOfMass = new Vector3(0, 0.0f, -0.12f);
					rigidBody.mass = 0.1f * carMassMultiplier;
					break;
				case carTypes.fourwd:
					MonoBehaviour.print(" - 4wd");
					carMassMultiplier = 2;
					rigidBody.centerOfMass = new Vector3(0, 0.0f, -0.10f);
					rigidBody.mass = 0.1f * carMassMultiplier;
					break;
				case carTypes.muscle:
					MonoBehaviour.print(" - muscle");
					carMassMultiplier = 2.2f;
					rigidBody.centerOfMass = new Vector3(0, 0.0f, -0.12f);
					rigidBody.mass = 0.1f * carMassMultiplier;
					break;
				case carTypes.touring:
					MonoBehaviour.print(" - touring");
					carMassMultiplier = 2;
					rigidBody.centerOfMass = new Vector3(0, 0.0f, -0.14f);
					rigidBody.mass = 0.1f * carMassMultiplier;
					break;
				case carTypes.van:
					MonoBehaviour.print(" - van");
					carMassMultiplier = 2.8f;
					rigidBody.centerOfMass = new Vector3(0, 0.0f, -0.12f);
					rigidBody.mass = 0.1f * carMassMultiplier;
					break;
				case carTypes.formula:
					MonoBehaviour.print(" - formula");
					carMassMultiplier = 1.6f;
					rigidBody.centerOfMass = new Vector3(0, 0.0f, -0.16f);
					rigidBody.mass = 0.1f * carMassMultiplier;
					break;
				case carTypes.supercar:
					MonoBehaviour.print(" - supercar");
					carMassMultiplier = 2;
					rigidBody.centerOfMass = new Vector3(0, 0.0f, -0.14f);
					rigidBody.mass = 0.1f * carMassMultiplier;
					break;
				case carTypes.roadster:
					MonoBehaviour.print(" - roadster");
					carMassMultiplier = 2.1f;
					rigidBody.centerOfMass = new Vector3(0, 0.0f, -0.16f);
					rigidBody.mass = 0.1f * carMassMultiplier;
					break;
			}

		// carBaseStats columns as read here: 0 grip, 1 nitro charges, 2 acceleration, 3 top speed,
		// 4 nitro power.
		vehicle_BaseAccel = GameManager.carBaseStats[(int)carType][2];
		vehicle_BaseSpeed = GameManager.carBaseStats[(int)carType][3];
		vehicle_BaseGrip = GameManager.carBaseStats[(int)carType][0];
		vehicle_BaseNitro = GameManager.carBaseStats[(int)carType][4];

		// Linear per level: base 12.5, fully upgraded 16.5 and 4 upgrade steps at level 2 give
		// 12.5 + 2 * 4 / 4 = 14.5.
		carAcceleration =	vehicle_BaseAccel
						+ (upgrade_Accel
				*		(GameManager.carFullyUpgradedStats[(int)carType][2] - GameManager.carBaseStats[(int)carType][2])
				/		GameManager.carNumUpgrades[(int)carType][2]);

		carMaxSpeed =		vehicle_BaseSpeed
						+ (upgrade_Speed
				*		(GameManager.carFullyUpgradedStats[(int)carType][3] - GameManager.carBaseStats[(int)carType][3])
				/		GameManager.carNumUpgrades[(int)carType][3]);
		
		updatePhysicsProperties();
		
		nitrousPower = vehicle_BaseNitro;
		carNitrosRemaining =	GameManager.carBaseStats[(int)carType][1]
							+	upgrade_Nitro ;
		
		nitrousLive = true;
		nozLeft = 10;
		
		//set UI nitro bars
		if (isLocalPlayer)
			Script__GameUIHandler.setMaxNitros((int)carNitrosRemaining);
		
		((CarBodyRoll)gameObject.GetComponent(typeof(CarBodyRoll))).SetTyresUpgradeLevel(upgrade_Tyres);
	}
	

	/// <summary>
	/// Friction is (grip + 0.2 * tyre level - 0.075 * acceleration) times the terrain factor,
	/// capped at 1.5; grip 0.6, tyres 2 and acceleration 3 give 0.775. Angular drag and solver
	/// iterations depend on whether the car is local and on the track.
	/// </summary>
	public virtual new void updatePhysicsProperties()
	{
		rigidBody.collider.material.dynamicFriction = (vehicle_BaseGrip + (upgrade_Tyres * 0.2f) - carAcceleration * 0.075f) * currentTerrainGripFactor;

		if (rigidBody.collider.material.dynamicFriction > 1.5f)
			rigidBody.collider.material.dynamicFriction = 1.5f;
		rigidBody.collider.material.staticFriction = 0.1f;
		rigidBody.maxAngularVelocity = carSteerSpeed;
		
		rigidBody.drag = carDrag * currentTerrainDragFactor;
		if (isLocalPlayer)
		{
			rigidBody.angularDrag = 2.0f;
		
			if(GameManager.race_Track == 3 || GameManager.race_Track == 4 || GameManager.race_Track == 5 || GameManager.race_Track == 6 ||
			   GameManager.race_Track == 7 || GameManager.race_Track == 8 || GameManager.race_Track == 15 || GameManager.race_Track == 16)
			   	rigidBody.angularDrag = 4.0f;
			rigidBody.solverIterationCount = minIterations;
		}
		else
		{
			rigidBody.angularDrag = 0.05f;
			rigidBody.solverIterationCount = aiIterations;
		}
		
		// On Track2 levels the local car uses 12 iterations for both minIterations and
		// maxIterations, so a nitro burst does not change them.
		if (Application.loadedLevelName == "Track2" || Application.loadedLevelName == "Track2_Night")
		if (isLocalPlayer)
		{
			minIterations = 12;
			maxIterations = 12;
			rigidBody.solverIterationCount = minIterations;
			rigidBody.angularDrag = 8.0f;
		}
			
	}
	
	/// <summary>
	/// Remembers the old terrain for RevertTerrainType and swaps the dust emitter and skid clip;
	/// terrainType must index both arrays. Grip and drag factors are not changed here.
	/// </summary>
	public virtual new void SetTerrainType(int terrainType)
	{
		prevTerrain = currentTerrain;
		currentTerrain = terrainType;
		
		dustEmitter = particleEmitterHolder[currentTerrain];
		dustEmitterTransform = particleEmitterHolder[currentTerrain].transform;
		
		carAudio_Skidding.clip = terrainSkidSound[currentTerrain];
		
		terrainTransitionCount = 0;
	}
	
	/// <summary>
	/// Same as SetTerrainType but leaves prevTerrain unchanged.
	/// </summary>
	public virtual new void RevertTerrainTypeExplicit(int terrainType)
	{
		currentTerrain = terrainType;
		
		dustEmitter = particleEmitterHolder[currentTerrain];
		dustEmitterTransform = particleEmitterHolder[currentTerrain].transform;
		carAudio_Skidding.clip = terrainSkidSound[currentTerrain];
		
		terrainTransitionCount = 0;
	}
	
	/// <summary>
	/// Ignores its argument and returns to prevTerrain; a second call stays there because
	/// prevTerrain is not updated.
	/// </summary>
	public virtual new void RevertTerrainType(int terrainType)
	{
		currentTerrain = prevTerrain;
		
		dustEmitter = particleEmitterHolder[currentTerrain];
		dustEmitterTransform = particleEmitterHolder[currentTerrain].transform;
		carAudio_Skidding.clip = terrainSkidSound[currentTerrain];
		
		terrainTransitionCount = 0;
	}
	
	/// <summary>
	/// Nothing is emitted below speed 2. On slow hardware emitFrame alternates, halving the dust.
	/// </summary>
	public virtual new void emitDust()
	{
		if (carCurrentSpeed >= 2)
		{
			if(bTerrainCheck && !isSkidding ) return; 
			dustEmitterTransform.position = dustEmitSource.position;
			if (slowHardware)
				emitFrame = !emitFrame;
			
			if (emitFrame)
				dustEmitter.Emit(1);

		}
	}
	
	public virtual new void emitNitroBurst()
	{
		nitroBurstEmitterTransform.position = dustEmitSource.position;
		nitroBurstEmitter.Emit(1);

	}
	
	/// <summary>
	/// Emit places particles at the emitter's position, so the shared emitter is moved under each
	/// back wheel, 0.3 lower, before each call.
	/// </summary>
	public virtual new void makeSkidmarks()
	{
		Vector3 skidPos = carTyres[2].position;
		skidPos.y -= 0.3f;
		skidEmitterTransform.position = skidPos;
		if (skidMarkSafe)
			skidEmitter.Emit(1);
		skidPos = carTyres[3].position;
		skidPos.y -= 0.3f;
		skidEmitterTransform.position = skidPos;
		if (skidMarkSafe)
			skidEmitter.Emit(1);
		
	}
	
	/// <summary>
	/// One flame particle 0.3 below each back wheel, moving the shared emitter before each Emit.
	/// </summary>
	public virtual new void makeFlametrail()
	{
		Vector3 flamePos = carTyres[2].position;
		flamePos.y -= 0.3f;
		flameEmitterTransform.position = flamePos;
		flameEmitter.Emit(1);
		flamePos = carTyres[3].position;
		flamePos.y -= 0.3f;
		flameEmitterTransform.position = flamePos;
		flameEmitter.Emit(1);
	}
	
	/// <summary>
	/// emitFrame toggles in emitDust, skidMarkSafe is cleared for non-local cars on slow hardware,
	/// and bTerrainCheck is computed in Awake.
	/// </summary>
	bool emitFrame = true;
	bool skidMarkSafe = true;

	bool bTerrainCheck = true;
	
	public virtual new void setShaderParams(Material carMat)
	{
	}	
}
