/*
 * Turns touch, keyboard, gamepad and device-shake input into the steering, accelerator and nitro
 * outputs of the inherited car controller, and mirrors that state to the in-game UI. Awake works
 * out the screen aspect, a per-track heading offset and an initial wheel angle. Each unpaused
 * Update resets the per-frame flags, reads user settings, handles shake, keys and buttons, and
 * then sends each active touch to the handler for the selected control scheme. A finger claimed as
 * the steering finger stays claimed until it ends, and every other touch falls through to
 * accelerator or nitro hit-testing. The resulting steeringTorque, accelerator and nitro state are
 * written to the output fields at the end of the frame.
 */
using System;
using UnityEngine;

[Serializable]
public class CarController_UserInput : CarControllerLogic
{

	public int playerControlScheme;

	/// <summary>
	/// Finger id of the touch that owns steering, or -1 when no finger has claimed it; a finger is
	/// claimed only while this is -1.
	/// </summary>
	private int inputSteeringTouchIndex = -1;
	private float inputSteeringTouchStartX = -1;
	private int input_controlScheme;
	/// <summary>
	/// Normalised x/y thresholds below are multiplied by inverseAspect so that a zone's width
	/// matches the same fraction of screen height, e.g. at 1920x1080, 0.75 * 0.5625 = 0.42 of the
	/// width = 810 px = 0.75 of the height.
	/// </summary>
	private float input_controlSensitivity = 1f;
	private bool input_controlFlip;
	private bool input_controlAutoAccelerate;
	private bool input_controlAutoAccelerateActive;
	private GameUIHandler Script__GameUIHandler;

	/// <summary>
	/// Per-track angle in degrees that the full-wheel scheme subtracts, together with the camera
	/// direction, when turning the wheel touch into a steering error.
	/// </summary>
	private float directionalOffset;
	private float controlWheelAngle;
	/// <summary>
	/// Current steering value in the range -1..1; it persists between frames so the button schemes
	/// and the decay in Update can ramp it by 0.1 per frame.
	/// </summary>
	private float steeringTorque;

	private bool UI_controls_Accel_down;
	private bool UI_controls_Nitro_down;
	private bool fireNitro;
	private float screenAspect = 1.5f;
	private float inverseAspect = 0.666667f;
	private float viewHeight = 16;
	private float viewWidth = 24;

	private bool boostOn;

	private bool ismac;
	private bool iswindows;

	/// <summary>
	/// Low-pass filtered accelerometer axes, used as the baseline that shake detection compares raw
	/// readings against.
	/// </summary>
	private float smoothedAccelX, smoothedAccelY, smoothedAccelZ;

	private bool allowUnpause = true;



	public float rightstickDeadZone = 0.125f;

	public override void Awake() 
	{
		if (Application.platform == RuntimePlatform.WindowsPlayer) 
		 {
			iswindows = true;
			playerControlScheme = 1;
		}

		if(Application.platform == RuntimePlatform.OSXPlayer) 
		{
			ismac = true;
			playerControlScheme = 1;
		}

		// Requires the instantiated in-game UI object to exist when Awake runs; its camera is read
		// again below for viewHeight.
		Script__GameUIHandler = (GameUIHandler)GameObject.Find ("UI_InGame(Clone)").GetComponent (typeof(GameUIHandler));
		
		directionalOffset = 0;
		
		
		// Offsets are looked up by scene name and by race direction; any scene not listed keeps
		// the 0 set above.
		if(!GameManager.race_Reverse)
		{
			if(Application.loadedLevelName == "Track3_Night")
				directionalOffset = 90f;
			else if(Application.loadedLevelName == "Track4_Night")
				directionalOffset = -45f;
			else if(Application.loadedLevelName == "Track5_Night" || Application.loadedLevelName == "Track5_Night_PC")
				directionalOffset = -75f;
			else if(Application.loadedLevelName == "Track7")
				directionalOffset = 30f;
			else if(Application.loadedLevelName == "Track7_Night")
				directionalOffset = -10f;
			else if(Application.loadedLevelName == "Track13_Night")
				directionalOffset = 0;
			else if(Application.loadedLevelName == "Track14_Night" || Application.loadedLevelName == "Track14_Night_PC")
				directionalOffset = 52f;
			else if(Application.loadedLevelName == "Track14")
				directionalOffset = 0;
			else if(Application.loadedLevelName == "Track15_Night")
				directionalOffset = 180f;
			else if(Application.loadedLevelName == "Track16_Night")
				directionalOffset = 35f;
			else if(Application.loadedLevelName == "Track20")
				directionalOffset = -135f;
			else if(Application.loadedLevelName == "Track21_Night")
				directionalOffset = 20f;
		
		}	
		else // (GameManager.race_Reverse)
		{
			if(Application.loadedLevelName == "Track3_Day")
				directionalOffset = -90f;
			else if(Application.loadedLevelName == "Track4")
				directionalOffset = 180f;
			else if(Application.loadedLevelName == "Track4_Night")
				directionalOffset = 150f;
			else if(Application.loadedLevelName == "Track5_Night" || Application.loadedLevelName == "Track5_Night_PC")
				directionalOffset = -145f;
			else if(Application.loadedLevelName == "Track7")
				directionalOffset = 110f;
			else if(Application.loadedLevelName == "Track7_Night")
				directionalOffset = 5f;
			else if(Application.loadedLevelName == "Track8")
				directionalOffset = 80f;
			else if(Application.loadedLevelName == "Track9")
				directionalOffset = 75f;
			else if(Application.loadedLevelName == "Track10")
				directionalOffset = 90f;
			else if(Application.loadedLevelName == "Track12")
				directionalOffset = -90f;
			else if(Application.loadedLevelName == "Track14_Night" || Application.loadedLevelName == "Track14_Night_PC")
				directionalOffset = 80f;
			else if(Application.loadedLevelName == "Track15_Night")
				directionalOffset = -90f;
			else if(Application.loadedLevelName == "Track19")
				directionalOffset = -40f;
			else if(Application.loadedLevelName == "Track19_Night")
				directionalOffset = 5f;
			else if(Application.loadedLevelName == "Track20")
				directionalOffset = -5f;
			else if(Application.loadedLevelName == "Track21")
				directionalOffset = 55f;
			else if(Application.loadedLevelName == "Track21_Night")
				directionalOffset = 120f;
			else if(Application.loadedLevelName == "Track22")
				directionalOffset = 55f;
			else if(Application.loadedLevelName == "Track22_Night")
				directionalOffset = 5f;
		}
		
		
		// Initial wheel angle is the camera yaw minus the first spawn point's yaw (plus 90) and
		// the yaw of that spawn's grandparent, so the wheel UI starts aligned before any steering
		// touch arrives.
		if (GameManager.race_Reverse)
			controlWheelAngle = GameObject.Find ("Main Camera").transform.localEulerAngles.y - (GameObject.Find ("RaceSpawn_Reverse1").transform.localEulerAngles.y + 90) - GameObject.Find ("RaceSpawn_Reverse1").transform.parent.parent.localEulerAngles.y;
		else
			controlWheelAngle = GameObject.Find ("Main Camera").transform.localEulerAngles.y - (GameObject.Find ("RaceSpawn1").transform.localEulerAngles.y + 90) - GameObject.Find ("RaceSpawn1").transform.parent.parent.localEulerAngles.y;
		
		// Wraps the angle into -180..180, e.g. 250 becomes -110 and -200 becomes 160.
		if (controlWheelAngle > 180)
			controlWheelAngle = controlWheelAngle - 360;
		else if (controlWheelAngle < -180)
			controlWheelAngle = controlWheelAngle + 360;
		
		
		
		// Multiplying by 1.0f forces float division so that integer pixel sizes do not truncate
		// the ratio.
		screenAspect = (1.0f * Screen.width) / Screen.height;
		inverseAspect = (1.0f * Screen.height) / Screen.width;
		
		viewHeight = GameObject.Find ("UI_InGame(Clone)").camera.orthographicSize;
		viewWidth = screenAspect * viewHeight;
		
		
		// Runs the base initialisation only after this class's own fields are set.
		base.Awake(); 
		
	}  	



	/// <summary>
	/// Slider steering: a touch in the lower corner on the steering side claims the finger, and its
	/// horizontal position along the slider maps linearly to -1..1.
	/// </summary>
	public virtual void UpdateControlSchemeAnalogueSlider(Touch touch, float touch_X, float touch_Y) 
	{	
		if (inputSteeringTouchIndex == -1)
		{
			if(GameManager.isHD)
			{
				if (!input_controlFlip && (touch_X < (0.365f * inverseAspect)) && (touch_Y < 0.26f)) 
					inputSteeringTouchIndex = touch.fingerId;
				else if (input_controlFlip && (touch_X > (1f - (0.365f * inverseAspect))) && (touch_Y < 0.26f)) 
					inputSteeringTouchIndex = touch.fingerId;
			}
			else
			{
				if (!input_controlFlip && (touch_X < (0.75f * inverseAspect)) && (touch_Y < 0.5f)) 
					inputSteeringTouchIndex = touch.fingerId;
			else if (input_controlFlip && (touch_X > (1f - (0.75f * inverseAspect))) && (touch_Y < 0.5f)) 
					inputSteeringTouchIndex = touch.fingerId;
				
			}
		}
		
		if (touch.fingerId == inputSteeringTouchIndex)
		{
			
			float sens = 3.8f;
			float deadZone = 0.1f;
			// The dead zone is trimmed from both ends of the slider, so the usable length is the
			// zone width minus twice this value.
			float deadZone_X = 0.1f * inverseAspect;
			
			float multiplier = 1f;
			
			float sliderLength = 0.75f*inverseAspect * multiplier - deadZone_X*2;
			
			if(GameManager.isHD)
			{
				deadZone_X = 0.052f * inverseAspect;
				sliderLength = 0.3125f*inverseAspect * multiplier - deadZone_X*2;
			}
			
			// Example at 16:9 on non-HD: inverseAspect 0.5625, deadZone_X 0.05625, sliderLength
			// 0.309, midpoint 0.211; a touch at x 0.366 gives (0.155 / 0.309) * 2 = 1.0, full
			// right.
			float sliderMidPoint = sliderLength/2 + deadZone_X ;
			if (input_controlFlip)
				sliderMidPoint =  1f - sliderMidPoint;
			
			steeringTorque = (((touch_X - sliderMidPoint)/sliderLength)/multiplier) *2;
			
			// Values within 0.1 of centre snap to zero and anything beyond the slider ends is
			// clamped to ±1.
			if (steeringTorque > 0)
			{
				if (steeringTorque < deadZone / multiplier)
					steeringTorque = 0;
				else if (steeringTorque > 1)
					steeringTorque = 1;
			}
			else
			{
				if (steeringTorque > -deadZone / multiplier)
					steeringTorque = 0;
				else if (steeringTorque < -1)
					steeringTorque = -1;
			} 
		}
		else
		{
			// A touch that is not the steering finger is tested against the accelerator and nitro
			// zones instead.
			Accelerate(touch, touch_X, touch_Y);
			
		}
		
	}
	
	/// <summary>
	/// Wheel steering: the angle of the touch around a fixed wheel centre in the steering corner is
	/// compared with the car's right vector to produce a steering value.
	/// </summary>
	public virtual void UpdateControlSchemeFullWheel(Touch touch, float touch_X, float touch_Y) 
	{
		float wheelMidPoint_X = 0.25f * inverseAspect;
		float wheelMidPoint_Y = 0.25f ;
		
		if (input_controlFlip)
			wheelMidPoint_X = 1 - (0.25f * inverseAspect);
		
		if(GameManager.isHD)
		{
			wheelMidPoint_X = 0.135f * inverseAspect;
			
			if (input_controlFlip)
				wheelMidPoint_X = 1 - (0.135f * inverseAspect);
			wheelMidPoint_Y = 0.21f;
		}
		
		
		// The claim region is a corner rectangle around the wheel centre, mirrored to the right
		// side when controls are flipped.
		if (inputSteeringTouchIndex == -1)
		{
			if(GameManager.isHD)
			{
				if (!input_controlFlip)
				{
					if ((touch_X < (0.271f) * inverseAspect) && (touch_Y < 0.344f))
					{
						inputSteeringTouchIndex = touch.fingerId; 
					}
				}
				else if (input_controlFlip && (touch_X > 1 - ((0.271f) * inverseAspect)) && (touch_Y < 0.344f))
				{
					inputSteeringTouchIndex = touch.fingerId; 
				}
			}
			else
			{
				if (!input_controlFlip)
				{
					if ((touch_X < (0.5f) * inverseAspect) && (touch_Y < 0.5f))
					{
						inputSteeringTouchIndex = touch.fingerId; 
					}
				}
				else if (input_controlFlip && (touch_X > 1 - ((0.5f) * inverseAspect)) && (touch_Y < 0.5f))
				{
					inputSteeringTouchIndex = touch.fingerId; 
				}
			}
		}
		
		if (touch.fingerId == inputSteeringTouchIndex)
		{
			
			
			
			float sens = 60f;
			
			// Maps the screen offset from the wheel centre onto the XZ plane (up on screen to -X,
			// right to +Z) so the XZ angle helper can measure it.
			Vector3 inputTouchPos = new Vector3(wheelMidPoint_Y - touch_Y, 0, touch_X - wheelMidPoint_X);	
			
			// Stored for the wheel UI, which Update scales by -1/180 into a -1..1 display value.
			controlWheelAngle = -Utils.GetSignedXZAngle(inputTouchPos, new Vector3(-1, 0, 0));
			
			Vector3 leftPoint = (transform.right);
			
			// Steering error is the touch direction relative to the car's right vector, corrected
			// by the camera's heading and the track offset from Awake, then wrapped to -180..180.
			float deltaAngle = Utils.GetSignedXZAngle(leftPoint, inputTouchPos) - Base_GameLogic_NEW.directionOfCamera - directionalOffset;
			if (deltaAngle > 180f){
				deltaAngle -= 360f;
			}else if (deltaAngle < -180f){
				deltaAngle += 360f;
			}
			
			
			// A 60 degree error gives full lock; e.g. an error of -30 gives a torque of 0.5.
			steeringTorque = Mathf.Clamp(-deltaAngle/sens,-1,1);
			
		}
		else
		{
			Accelerate(touch, touch_X, touch_Y);
		}
		
	}
	
	/// <summary>
	/// Two-button steering: left or right of a midpoint in the steering corner ramps the torque
	/// toward that side, and the band around the midpoint returns it toward zero.
	/// </summary>
	public virtual void UpdateControlSchemeDigitalButtons(Touch touch, float touch_X, float touch_Y) 
	{		
		
		float sliderMidPoint = 120;
		// Each of the four branches sets the midpoint and the claim rectangle for HD or standard
		// layouts, mirrored when flipped.
		if(GameManager.isHD)
			
			if (input_controlFlip)
			{
				sliderMidPoint = 1-(0.2f*inverseAspect);
				if(inputSteeringTouchIndex == -1 && (touch_X > 1-(0.4167f*inverseAspect)) && (touch_Y < 0.3125f))
					inputSteeringTouchIndex = touch.fingerId;
			}
			else
			{
				sliderMidPoint = (0.2f*inverseAspect);
				if(inputSteeringTouchIndex == -1 && (touch_X < (0.4167f*inverseAspect)) && (touch_Y < 0.3125f))
					inputSteeringTouchIndex = touch.fingerId;
			}   
		else
			if (input_controlFlip)
			{
				sliderMidPoint = 1-(0.375f*inverseAspect);
				if(inputSteeringTouchIndex == -1 && (touch_X > 1-(0.75f*inverseAspect)) && (touch_Y < 0.3f))
					inputSteeringTouchIndex = touch.fingerId;
			}
			else
			{
				sliderMidPoint = (0.375f*inverseAspect);
				
				
				if(inputSteeringTouchIndex == -1 && (touch_X < (0.75f*inverseAspect)) && (touch_Y < 0.3f))
					inputSteeringTouchIndex = touch.fingerId;
			}  
		
		if (touch.fingerId == inputSteeringTouchIndex)
		{
			
			float sens = 3.8f;
			
			float deadZone = 0.026f * inverseAspect;
			
			if(GameManager.isHD)
				deadZone = 0.026f * inverseAspect;
			else
				deadZone = 0.03125f * inverseAspect;
			
			float multiplier = 1f;
			
			
			// Pressing the opposite side first zeroes any torque in the other direction, then
			// ramps by 0.1 per frame, so full lock takes 10 frames.
			if(touch_X < (sliderMidPoint - deadZone))
			{
				if(steeringTorque > 0)
					steeringTorque = 0;
				
				steeringTorque -= 0.1f;
				
				if(steeringTorque < -1)
					steeringTorque = -1;
			}
			else if(touch_X > (sliderMidPoint + deadZone))
			{
				if(steeringTorque < 0)
					steeringTorque = 0;
				
				steeringTorque += 0.1f;
				
				if(steeringTorque > 1)
					steeringTorque = 1;
			}
			else
			{
				if(steeringTorque > 0)
				{
					steeringTorque -= 0.1f;
					if(steeringTorque < 0)
						steeringTorque = 0;
				}
				else if(steeringTorque < 0)
				{		
					steeringTorque += 0.1f;
					
					if(steeringTorque > 0)
						steeringTorque = 0;
				}
			}
			
		}
		else
		{
			Accelerate(touch, touch_X, touch_Y);
		}
		
		
	}
	
	/// <summary>
	/// Split steering: a touch in either lower corner claims the finger, and the left half of the
	/// screen steers left while the right half steers right.
	/// </summary>
	public virtual void UpdateControlSchemeDigitalButtonsCombined(Touch touch, float touch_X, float touch_Y) 
	{
		
		if (inputSteeringTouchIndex == -1)
		{
			if(GameManager.isHD)
			{
				if((touch_Y < 0.247f))
				{
					if ((touch_X < 0.26f * inverseAspect) || (touch_X > (1 - (0.26f * inverseAspect))) )	
						inputSteeringTouchIndex = touch.fingerId;
				}
			}
			else
			{
				if((touch_Y < 0.3f))
				{
					if ((touch_X < 0.375f * inverseAspect) || (touch_X > (1 - (0.375f * inverseAspect))) )	
						inputSteeringTouchIndex = touch.fingerId;
				}
			}
		}
		
		if (touch.fingerId == inputSteeringTouchIndex)
		{
			
			float sens = 3.8f;
			float deadZone = 0;
			
			float multiplier = 1f;
			
			// There is no neutral band here, so a held steering finger always ramps toward one
			// side by 0.1 per frame up to ±1.
			if(touch_X < 0.5f)
			{
				if(steeringTorque > 0)
					steeringTorque = 0;
				
				steeringTorque -= 0.1f;
				
				if(steeringTorque < -1)
					steeringTorque = -1;
			}
			else
			{
				if(steeringTorque < 0)
					steeringTorque = 0;
				
				steeringTorque += 0.1f;
				
				if(steeringTorque > 1)
					steeringTorque = 1;
				
			}
			
			
			
		}
		else
		{
			
			// Non-steering touches only trigger nitro in this scheme; acceleration is forced on in
			// Update for scheme 3.
			if(GameManager.isHD)
			{
				if (((touch_X < (0.286f * inverseAspect)) || (touch_X > 1 - (0.286f * inverseAspect))) && (touch_Y > 0.26f))
				{	
					UI_controls_Nitro_down = true;
					// Nitro fires only on the frame the touch begins and only when the car reports
					// nitro as available, so holding the zone does not refire it.
					if (Script__CarBaseLogic.nitroPossible && (touch.phase == TouchPhase.Began)) 
					{
						fireNitro = true; 
						Script__GameUIHandler.fireNitro();
					}
				}
			}
			else
			{
				if ((touch_X > (0.375f * inverseAspect)) && (touch_X < (1 - (0.375f *  inverseAspect))) && (touch_Y < 0.3f))
				{	
					UI_controls_Nitro_down = true;
					if (Script__CarBaseLogic.nitroPossible && (touch.phase == TouchPhase.Began)) 
					{
						fireNitro = true; 
						Script__GameUIHandler.fireNitro();
					}
				}
			}
			
		}
		
		
		
	}
	
	
	
	/// <summary>
	/// Per-frame input pipeline; while paused it only releases the steering finger so that a stale
	/// finger id is not kept after resuming.
	/// </summary>
	public virtual void Update ()
	{
		
		const bool pause = true;
		
		if (GlobalEventController.isGamePaused == true)
			inputSteeringTouchIndex = -1;
		else
		{  
			// These flags are cleared each frame and set again by whichever inputs are active this
			// frame.
			fireNitro = false;
			
			UI_controls_Accel_down = false;
			UI_controls_Nitro_down = false;
			
			// Settings are re-read every frame, so a change to the control scheme or flip applies
			// immediately.
			playerControlScheme = GameManager.user_settings_ControlScheme;
			input_controlFlip = GameManager.user_settings_ControlFlip;
			input_controlAutoAccelerateActive = GameManager.user_settings_ControlAutoAccelerate;


			// Exponential smoothing with weight 0.1 on each new reading; the difference from raw
			// below isolates sudden movement.
			smoothedAccelX = Input.acceleration.x * 0.1f + smoothedAccelX * (1.0f - 0.1f);
			smoothedAccelY = Input.acceleration.y * 0.1f + smoothedAccelY * (1.0f - 0.1f);
			smoothedAccelZ = Input.acceleration.z * 0.1f + smoothedAccelZ * (1.0f - 0.1f);
			
			float deltaX = Input.acceleration.x - smoothedAccelX;
			float deltaY = Input.acceleration.y - smoothedAccelY;
			float deltaZ = Input.acceleration.z - smoothedAccelZ;
			
			float shake_magnitude = Mathf.Sqrt(deltaX * deltaX + deltaY * deltaY + deltaZ * deltaZ);
			
			
			// A jolt of at least 1.5 in acceleration magnitude triggers a boost, only when nitros
			// remain, the shake setting is on and no shake boost is already pending.
			if(shake_magnitude >= 1.5f && UIUserInputs.nitrosRemaining != 0 && boostOn == false && GameManager.user_settings_ShakeOn == 1)
			{
				boostOn = true;
				controlBoost();
			}


			// With no steering finger the torque decays by 0.1 per frame toward zero, which also
			// centres the digital schemes on release.
			if(inputSteeringTouchIndex == -1)
				if(steeringTorque > 0)
				{
					steeringTorque -= 0.1f;
					if(steeringTorque < 0)
						steeringTorque = 0;
				}
				else if(steeringTorque < 0)
				{		
					steeringTorque += 0.1f;
					
					if(steeringTorque > 0)
						steeringTorque = 0;
				}	
			
			if (Input.GetKeyDown(KeyCode.Escape) && GlobalEventController.isGamePaused == false && Base_GameLogic_NEW.pauseReady == pause)
				GlobalEventController.PauseGame(true);
			
			float deadZoneKeyboard = 0.13f;
			int inputMin = -1;
			int inputMax = 1;
			

			
			
			// Arrow keys add or subtract 0.18 per frame, clamped to -1..1 and applied on top of
			// any decay above.
			if(Input.GetKey("left") && !(steeringTorque < inputMin))
				steeringTorque = Mathf.Max(steeringTorque - 0.18f, inputMin);
			
			if(Input.GetKey("right") && !(steeringTorque > inputMax))
				steeringTorque = Mathf.Min(steeringTorque + 0.18f, inputMax);
			
			if (Input.GetKey("joystick button 1") || Input.GetKey("joystick button 3") || Input.GetKey (KeyCode.LeftShift))
			{
				if (Script__CarBaseLogic.nitroPossible) 
				{
					fireNitro = true; 
					Script__GameUIHandler.fireNitro();
				}
			}
			
			if(Input.GetKey("joystick button 0") || Input.GetKey (KeyCode.RightShift))
				UI_controls_Accel_down = true;
			
			if (Input.GetKey("return") && GlobalEventController.isGamePaused == false)
				GlobalEventController.PauseGame(true);
			else if (Input.GetKey("return") && GlobalEventController.isGamePaused == true)
				GlobalEventController.PauseGame(false);

		
			
			// Ended or cancelled touches only release steering if they were the steering finger;
			// every other touch is normalised to 0..1 of the screen and sent to the selected
			// scheme.
			foreach (Touch touch in Input.touches) 
			{
				
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					if (touch.fingerId == inputSteeringTouchIndex)
					{
						inputSteeringTouchIndex = -1;
						inputSteeringTouchStartX = -1;
						steeringTorque = 0;
						
						
					}
					continue;
				}
				else
				{
					float touch_X = touch.position.x;
					float touch_Y = touch.position.y;

					touch_X /= Screen.width;
					touch_Y /= Screen.height;
					
					
					// Scheme values outside 0..3 ignore touches, leaving only keyboard and gamepad
					// input.
					switch (playerControlScheme)
					{
						case 0:
						UpdateControlSchemeAnalogueSlider(touch, touch_X, touch_Y);
						break;
						
						case 1:
						UpdateControlSchemeFullWheel(touch, touch_X, touch_Y);
						break;
						
						case 2:
						UpdateControlSchemeDigitalButtons(touch, touch_X, touch_Y);
						break;
						
						case 3:
						UpdateControlSchemeDigitalButtonsCombined(touch, touch_X, touch_Y);
						break;
					}
					
				}
			}
			
			// Auto-accelerate and the split scheme keep the accelerator held regardless of
			// touches.
			if(input_controlAutoAccelerateActive || playerControlScheme == 3)
				UI_controls_Accel_down = true;
			
			// The wheel scheme shows the wheel angle, e.g. 90 degrees displays as -0.5, while the
			// other schemes show the steering value itself.
			if(playerControlScheme == 1)
				Script__GameUIHandler.updateControlsUI((controlWheelAngle) / - 180, UI_controls_Accel_down, UI_controls_Nitro_down);
			else
				Script__GameUIHandler.updateControlsUI(steeringTorque, UI_controls_Accel_down, UI_controls_Nitro_down);
			
			
			output_Steering = steeringTorque;
			
			if(UI_controls_Accel_down)
				output_Accelerator = 1f;
			else
				output_Accelerator = 0;
			
			output_FireNitro = fireNitro;
			
			// The car's nitro is fired at the end of the frame after every source (touch, keys,
			// gamepad, shake) has had a chance to set the flag.
			if(fireNitro)
				Script__CarBaseLogic.FireNitro();
			
			
		}
		
	}
	
	/// <summary>
	/// Hit-tests a non-steering touch against the accelerator and nitro zones on the side opposite
	/// steering, or on the left when flipped.
	/// </summary>
	public virtual void Accelerate(Touch touch, float touch_X, float touch_Y)
	{
		if(!input_controlAutoAccelerateActive)
		{
			if(GameManager.isHD)
			{
				if(input_controlFlip)
				{
					if ((touch_X < 0.2f * inverseAspect) && (touch_Y < 0.365f))	
						UI_controls_Accel_down = true;
				}
				else
				{
					if ((touch_X > (1- (0.2f * inverseAspect))) && (touch_Y < 0.365f))	
						UI_controls_Accel_down = true;
					
				}
			}
			else
			{
				if(input_controlFlip)
				{
					if ((touch_X < 0.375f * inverseAspect) && (touch_Y < 0.6f))	
						UI_controls_Accel_down = true;
				}
				else
				{
					if ((touch_X > (1- (0.375f * inverseAspect))) && (touch_Y < 0.6f))	
						UI_controls_Accel_down = true;
				}
			}
		}
		
		// Without auto-accelerate, nitro sits beside the accelerator toward the screen centre;
		// with auto-accelerate, the accelerator's corner becomes the nitro zone.
		if(!input_controlAutoAccelerateActive)
		{
			
			
			if(GameManager.isHD)
			{
				if(input_controlFlip)
				{	
					if ((touch_X > (0.2f * inverseAspect)) && (touch_X < (0.4167f * inverseAspect)) && (touch_Y < 0.365f))	
						UI_controls_Nitro_down = true;
				}
				else
				{
					if ((touch_X > (1- (0.4167f * inverseAspect))) && (touch_X < (1 - (0.2f * inverseAspect))) && (touch_Y < 0.365f))	
						
						UI_controls_Nitro_down = true;
				}
				
			}
			else
			{
				if(input_controlFlip)
				{	
					if ((touch_X > (0.375f * inverseAspect)) && (touch_X < (0.5f)) && (touch_Y < 0.3f))	
						UI_controls_Nitro_down = true;
				}
				else
				{
					if ((touch_X > (0.5f)) && (touch_X < (1 - (0.375f * inverseAspect))) && (touch_Y < 0.3f))	
						
						UI_controls_Nitro_down = true;
				}
				
			}
			
		}
		else
		{
			
			
			if(GameManager.isHD)
			{
				if(input_controlFlip)
				{	
					if ((touch_X < (0.21f * inverseAspect)) && (touch_Y < 0.365f))	
						UI_controls_Nitro_down = true;
				}
				else
				{
					if ((touch_X > (1 - (0.21f * inverseAspect))) && (touch_Y < 0.365f))	
						
						UI_controls_Nitro_down = true;
				}
			}
			else
			{
				if(input_controlFlip)
				{	
					if ((touch_X < (0.5f * inverseAspect)) && (touch_Y < 0.3f))	
						UI_controls_Nitro_down = true;
				}
				else
				{
					if ((touch_X > (1 - (0.5f * inverseAspect))) && (touch_Y < 0.3f))	
						UI_controls_Nitro_down = true;
				}	
			}

		}
		
		// The zone flag drives the UI every frame, but nitro itself fires only on the touch's
		// first frame.
		if (UI_controls_Nitro_down)
		{
			
			if (Script__CarBaseLogic.nitroPossible && (touch.phase == TouchPhase.Began)) 
			{
				fireNitro = true; 
				
				Script__GameUIHandler.fireNitro();

			}
		}
		
	}

	/// <summary>
	/// Scheduled by the boost methods to re-enable shake detection after a delay.
	/// </summary>
	public virtual void allowShake()
	{
		boostOn = false;
		
	}

	/// <summary>
	/// Fires nitro for a shake and blocks further shake boosts for one second via the allowShake
	/// callback.
	/// </summary>
	public virtual void controlBoost() 
	{
		const bool boost = true;
		
		if (boostOn == boost) 
		{
			
			fireNitro = true;
			Script__GameUIHandler.fireNitro();

			Invoke("allowShake", 1);
		}

	}

	/// <summary>
	/// Same as controlBoost but re-enables shake after half a second.
	/// </summary>
	public virtual void controlBoostXbox() 
	  {
	    const bool boost = true;

	    if (boostOn == boost) 
	    {

	      fireNitro = true;
	      Script__GameUIHandler.fireNitro ();
	
	      Invoke ("allowShake", 0.5f);
	    }
	  }
}
