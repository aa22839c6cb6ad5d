/*
 * Drives the on-screen driving controls and nitro HUD of a Unity scene: it finds the named UI
 * objects, lays them out for one of four control schemes, moves or rotates them to mirror the
 * player's current input, and swaps mesh UV coordinates so the nitro count and gauge show the
 * current charges. Awake must run first because it measures the UI camera's visible area.
 * initialise must then be called before any other method, since every later call uses the objects
 * and default UVs it caches. setControlScheme, the nitro methods and updateNitroDisplay all share
 * the static nitrosRemaining count and the scratch uvs array.
 */
using System;
using UnityEngine;

[Serializable]
public class UIUserInputs : MonoBehaviour
{
	/// <summary>
	/// Count of layouts setControlScheme handles; its switch has cases 0 to 3, and any other value
	/// only resets the Y defaults and hides the second nitro button and its empty marker.
	/// </summary>
	public int numControlSchemes;

	private bool input_controlFlip;

	private bool input_controlAutoAccelerate;

	private bool input_controlAutoAccelerateActive;

	private GameObject UI_button_Accelerator;

	private GameObject UI_button_AnalogueSlider;

	private GameObject UI_button_DirectionalWheel;

	private GameObject UI_button_Nitro;

	private GameObject UI_button_Nitro2;

	private GameObject UI_button_Pause;

	private GameObject UI_button_TurnLeft;

	private GameObject UI_button_TurnRight;

	private GameObject UI_hud_SliderBar;

	private GameObject UI_hud_NitrosGone;

	private GameObject UI_hud_NitrosGone2;

	private GameObject UI_hud_NitroBoltsLeft;

	private GameObject UI_hud_NitroBoltsRight;

	private GameObject UI_hud_NitroGauge;

	private GameObject UI_hud_NitroGaugeSlots;

	private GameObject UI_hud_NitroNumber;

	private ParticleEmitter UI_hud_Particles_NitroAdded;

	private ParticleEmitter UI_hud_Particles_NitroUsed;

	private Mesh Mesh__UI_hud_NitroNumber;

	private Mesh Mesh__UI_hud_NitroGauge;

	private Mesh Mesh__UI_hud_NitroGaugeSlots;

	private float controls_output_Steering;

	private float controls_output_Accelerator;

	private bool controls_output_Nitro;

	private bool controls_output_Pause;

	private int nitrosMax;

	/// <summary>
	/// Static, so the remaining charge count is shared by every instance and can be read without a
	/// reference to this component; NonSerialized keeps it out of Unity serialization.
	/// </summary>
	[NonSerialized]
	public static int nitrosRemaining;

	private bool nitroActive;

	private bool nitroFinished;

	/// <summary>
	/// Countdown for the nitro button's pop animation in FixedUpdate; addNitro sets it to 1 and
	/// FixedUpdate lowers it to 0.
	/// </summary>
	private float nitroZoomDelta;

	/// <summary>
	/// Scratch buffer of four corners, refilled before every Mesh.uv assignment in setMaxNitros and
	/// updateNitroDisplay.
	/// </summary>
	private Vector2[] uvs;

	/// <summary>
	/// UVs captured from the meshes in initialise, or from the gauge rectangle in setMaxNitros;
	/// updateNitroDisplay offsets from these, so they must hold the first frame or row.
	/// </summary>
	private Vector2[] uvs_default_NitroNumber;

	private Vector2[] uvs_default_NitroGauge;

	private Vector2[] uvs_default_NitroGaugeSlots;

	private int inputSteeringTouchIndex;

	private float inputSteeringTouchStartX;

	private float inputMaxLeftSteerBuffer;

	private float controlWheelAngle;

	private int resolution_X;

	private int resolution_Y;

	private int UIResolutionMultiplier;

	/// <summary>
	/// Set by disable; updateControls and updateNitroDisplay return at once when it is true, so
	/// they never touch deactivated objects.
	/// </summary>
	private bool isDisabled;

	/// <summary>
	/// Uniform button scale used on HD or tablet layouts and as the rest size after the nitro pop;
	/// Awake sets it to 0.5 there and leaves it at 1 otherwise.
	/// </summary>
	private float scaleModifier;

	/// <summary>
	/// Resting Y of the accelerator, nitro and turn buttons; updateControls lowers a button by 0.5
	/// from these while it is held.
	/// </summary>
	private float defaultY_Accel;

	private float defaultY_Nitro;

	private float defaultY_DPad;

	private float screenAspect;

	/// <summary>
	/// Half-extents of the UI camera's view in world units, set in Awake; the non-HD layouts place
	/// buttons at fixed distances inside ±viewWidth so they hug the screen edges.
	/// </summary>
	private float viewHeight;

	private float viewWidth;

	/// <summary>
	/// True for larger screens that are neither HD nor PC; such screens get the same
	/// fixed-coordinate half-scale layout as HD.
	/// </summary>
	private bool isAndroidTablet;

	/// <summary>
	/// Field defaults only; Awake recomputes scaleModifier, screenAspect and the view size, and
	/// setControlScheme resets the Y defaults on every call.
	/// </summary>
	public UIUserInputs()
	{
		numControlSchemes = 4;
		nitrosMax = 3;
		inputSteeringTouchIndex = -1;
		inputSteeringTouchStartX = -1f;
		inputMaxLeftSteerBuffer = 30f;
		resolution_X = Screen.width;
		resolution_Y = Screen.height;
		UIResolutionMultiplier = 1;
		scaleModifier = 1f;
		defaultY_Accel = 7f;
		defaultY_Nitro = 2.875f;
		defaultY_DPad = 2.875f;
		screenAspect = 1.5f;
		viewHeight = 16f;
		viewWidth = 24f;
	}

	/// <summary>
	/// localPosition and localScale are Vector3 structs, so a single component can only be changed
	/// by copying, editing and writing the whole vector back, as these helpers do.
	/// </summary>
	private static void setLocalPositionX(Transform target, float x)
	{
		Vector3 localPosition = target.localPosition;
		localPosition.x = x;
		target.localPosition = localPosition;
	}

	private static void setLocalPositionY(Transform target, float y)
	{
		Vector3 localPosition = target.localPosition;
		localPosition.y = y;
		target.localPosition = localPosition;
	}

	private static void setLocalPositionZ(Transform target, float z)
	{
		Vector3 localPosition = target.localPosition;
		localPosition.z = z;
		target.localPosition = localPosition;
	}

	private static void setLocalScaleX(Transform target, float x)
	{
		Vector3 localScale = target.localScale;
		localScale.x = x;
		target.localScale = localScale;
	}

	private static void setLocalScaleY(Transform target, float y)
	{
		Vector3 localScale = target.localScale;
		localScale.y = y;
		target.localScale = localScale;
	}

	public virtual void Awake()
	{
		// A physical size of more than 6 on a device that is neither HD nor PC marks a tablet,
		// which then takes the HD layout at half scale.
		scaleModifier = 1f;
		if (GameManager.isHD)
		{
			scaleModifier = 0.5f;
		}
		if (!(GameManager.screenPhysicalSize <= 6f) && !GameManager.isHD && !GameManager.isPC)
		{
			isAndroidTablet = true;
			scaleModifier = 0.5f;
		}
		// Width over height; for example 1920 by 1080 gives about 1.778, and with an orthographic
		// size of 16 viewWidth becomes about 28.4, so a button at viewWidth - 6 sits about 22.4
		// units right of centre.
		screenAspect = 1f * Screen.width / Screen.height;
		// Needs the instantiated in-game UI camera to exist before this Awake runs; viewWidth
		// depends on it.
		viewHeight = GameObject.Find("UI_InGame(Clone)").camera.orthographicSize;
		viewWidth = screenAspect * viewHeight;
		print("UI screen aspect: " + screenAspect);
	}

	public virtual void Start()
	{
	}

	/// <summary>
	/// Caches every HUD object by name; all later methods assume these lookups found their objects.
	/// </summary>
	public virtual void initialise()
	{
		UI_button_Accelerator = GameObject.Find("UI_button_Accelerator");
		UI_button_AnalogueSlider = GameObject.Find("UI_button_AnalogueSlider");
		UI_button_DirectionalWheel = GameObject.Find("UI_button_DirectionalWheel");
		UI_button_Nitro = GameObject.Find("UI_button_Nitro");
		UI_button_Nitro2 = GameObject.Find("UI_button_Nitro2");
		UI_button_Pause = GameObject.Find("UI_button_Pause");
		UI_button_TurnLeft = GameObject.Find("UI_button_TurnLeft");
		UI_button_TurnRight = GameObject.Find("UI_button_TurnRight");
		UI_hud_SliderBar = GameObject.Find("UI_hud_SliderBar");
		UI_hud_NitrosGone = GameObject.Find("UI_hud_NitrosGone");
		UI_hud_NitrosGone2 = GameObject.Find("UI_hud_NitrosGone2");
		UI_hud_NitroBoltsLeft = GameObject.Find("UI_hud_NitroBoltsLeft");
		UI_hud_NitroBoltsRight = GameObject.Find("UI_hud_NitroBoltsRight");
		UI_hud_NitroGauge = GameObject.Find("UI_hud_NitroGauge");
		UI_hud_NitroGaugeSlots = GameObject.Find("UI_hud_NitroGaugeSlots");
		UI_hud_NitroNumber = GameObject.Find("UI_hud_NitroNumber");
		UI_hud_Particles_NitroAdded = GameObject.Find("ParticleEmitter_NitroAdded").particleEmitter;
		UI_hud_Particles_NitroUsed = GameObject.Find("ParticleEmitter_NitroUsed").particleEmitter;

		// Shifts the accelerator one unit left, but setControlScheme below sets its X again for
		// schemes 0 to 2.
		setLocalPositionX(UI_button_Accelerator.transform, UI_button_Accelerator.transform.localPosition.x - 1f);
		setLocalPositionY(UI_hud_NitroGauge.transform, UI_hud_NitroGauge.transform.localPosition.y - 0.05f);

		// The second nitro button and its empty marker start hidden; only scheme 3 on an HD or
		// tablet layout shows them.
		UI_button_Nitro2.active = false;
		UI_hud_NitrosGone2.active = false;
		Mesh__UI_hud_NitroNumber = UI_hud_NitroNumber.GetComponent<MeshFilter>().mesh;
		Mesh__UI_hud_NitroGauge = UI_hud_NitroGauge.GetComponent<MeshFilter>().mesh;
		Mesh__UI_hud_NitroGaugeSlots = UI_hud_NitroGaugeSlots.GetComponent<MeshFilter>().mesh;
		uvs = new Vector2[4];
		uvs_default_NitroNumber = new Vector2[4];
		// The mesh's own UVs become the rest frame, so this must happen before setControlScheme,
		// which ends by calling updateNitroDisplay.
		uvs_default_NitroNumber = Mesh__UI_hud_NitroNumber.uv;
		uvs_default_NitroGauge = new Vector2[4];
		uvs_default_NitroGauge = Mesh__UI_hud_NitroGauge.uv;
		uvs_default_NitroGaugeSlots = new Vector2[4];
		uvs_default_NitroGaugeSlots = Mesh__UI_hud_NitroGaugeSlots.uv;
		print("Initialising with control scheme " + GameManager.user_settings_ControlScheme);
		input_controlFlip = GameManager.user_settings_ControlFlip;
		input_controlAutoAccelerate = GameManager.user_settings_ControlAutoAccelerate;
		// Runs the scheme layout with the flip and auto-accelerate flags just read, since every
		// branch of setControlScheme depends on them.
		setControlScheme(GameManager.user_settings_ControlScheme);
		nitrosMax = 3;
		// Starts with a full set of three charges; setMaxNitros can change the maximum later.
		nitrosRemaining = nitrosMax;
		nitroActive = false;
		nitroFinished = false;
		updateNitroDisplay();
	}

	public virtual void FixedUpdate()
	{
		// Pop animation: while the delta is above 0.5 the button grows by (delta - 0.5) × 0.15 per
		// step, and below 0.5 it shrinks. The first step adds 0.075, and after the delta drops to
		// 0 or below the scale snaps back to scaleModifier.
		if (nitroZoomDelta > 0)
		{
			setLocalScaleX(UI_button_Nitro.transform, UI_button_Nitro.transform.localScale.x + (nitroZoomDelta - 0.5f) * 0.15f);
			setLocalScaleY(UI_button_Nitro.transform, UI_button_Nitro.transform.localScale.y + (nitroZoomDelta - 0.5f) * 0.15f);
			nitroZoomDelta -= 0.075f;
			if (!(nitroZoomDelta > 0))
			{
				setLocalScaleX(UI_button_Nitro.transform, scaleModifier);
				setLocalScaleY(UI_button_Nitro.transform, scaleModifier);
				nitroZoomDelta = 0f;
			}
		}
		// On PC this runs every fixed step, pinning both nitro buttons at X -20 and scale 0.75 and
		// so overriding the scheme layout and the pop scale.
		if (GameManager.isPC)
		{
			setLocalPositionX(UI_button_Nitro.transform, -20f);
			setLocalPositionX(UI_button_Nitro2.transform, -20f);
			UI_button_Nitro.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
			UI_button_Nitro2.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		}
	}

	/// <summary>
	/// Deactivates this object and its children and sets isDisabled so later display and control
	/// updates return early.
	/// </summary>
	public virtual void disable()
	{
		gameObject.SetActiveRecursively(false);
		isDisabled = true;
	}

	/// <summary>
	/// flipControls and autoAccelerate only store the flag; the layout changes on the next
	/// setControlScheme call.
	/// </summary>
	public virtual void flipControls(bool flip)
	{
		input_controlFlip = flip;
	}

	public virtual void autoAccelerate(bool auto)
	{
		input_controlAutoAccelerate = auto;
	}

	/// <summary>
	/// Sets which controls are shown and where for scheme 0 (slider), 1 (wheel), 2 (left/right
	/// buttons) or 3 (two turn buttons, no accelerator). Each scheme has two layouts: fixed
	/// coordinates at scaleModifier on HD or tablet screens, and positions relative to viewWidth
	/// elsewhere. The flip flag mirrors which side each control sits on.
	/// </summary>
	public virtual void setControlScheme(int selectedScheme)
	{
		print("set control scheme:");
		// The defaults are reset on every call because scheme 3's HD branch raises defaultY_Nitro
		// to 11.5, which would otherwise carry over to the next scheme.
		defaultY_Accel = 7f;
		defaultY_Nitro = 2.875f;
		defaultY_DPad = 2.875f;
		if (GameManager.isHD || isAndroidTablet)
		{
			defaultY_Accel = 7.75f;
			defaultY_Nitro = 7.5f;
			defaultY_DPad = 7.5f;
		}
		UI_button_Nitro2.active = false;
		UI_hud_NitrosGone2.active = false;
		switch (selectedScheme)
		{
		case 0:
		{
			print(" - slider");
			// With auto-accelerate the accelerator is hidden and the nitro button moves into its
			// outer slot, 20.5 instead of 14 here and viewWidth - 6.625 instead of viewWidth - 17
			// below.
			if (input_controlAutoAccelerate)
			{
				UI_button_Accelerator.active = false;
			}
			else
			{
				UI_button_Accelerator.active = true;
			}
			UI_button_AnalogueSlider.active = true;
			UI_button_DirectionalWheel.active = false;
			UI_button_Nitro.active = true;
			UI_button_Nitro2.active = false;
			UI_button_Pause.active = true;
			UI_button_TurnLeft.active = false;
			UI_button_TurnRight.active = false;
			UI_hud_SliderBar.active = true;
			UI_hud_NitrosGone.active = false;
			UI_hud_NitroBoltsLeft.active = true;
			UI_hud_NitroBoltsRight.active = true;
			UI_hud_NitroGauge.active = true;
			UI_hud_NitroGaugeSlots.active = true;
			UI_hud_NitroNumber.active = true;
			// HD or tablet: fixed coordinates at scaleModifier scale; the break skips the
			// edge-relative layout that follows.
			if (GameManager.isHD || isAndroidTablet)
			{
				UI_button_AnalogueSlider.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				UI_hud_SliderBar.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				UI_button_Nitro.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				UI_button_Accelerator.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				setLocalPositionY(UI_hud_SliderBar.transform, 7.75f);
				setLocalPositionY(UI_button_AnalogueSlider.transform, 7.75f);
				setLocalPositionY(UI_button_Accelerator.transform, defaultY_Accel);
				setLocalPositionY(UI_button_Nitro.transform, defaultY_Nitro);
				if (input_controlFlip)
				{
					setLocalPositionX(UI_button_Accelerator.transform, 21f);
					setLocalPositionX(UI_hud_SliderBar.transform, -18.5f);
					setLocalPositionX(UI_button_AnalogueSlider.transform, -18.5f);
					if (input_controlAutoAccelerate)
					{
						setLocalPositionX(UI_button_Nitro.transform, 20.5f);
					}
					else
					{
						setLocalPositionX(UI_button_Nitro.transform, 14f);
					}
				}
				else
				{
					setLocalPositionX(UI_button_Accelerator.transform, -21f);
					setLocalPositionX(UI_hud_SliderBar.transform, 18.5f);
					setLocalPositionX(UI_button_AnalogueSlider.transform, 18.5f);
					if (input_controlAutoAccelerate)
					{
						setLocalPositionX(UI_button_Nitro.transform, -20.5f);
					}
					else
					{
						setLocalPositionX(UI_button_Nitro.transform, -14f);
					}
				}
				break;
			}
			// Non-HD: positions track the view edge. With flip, the slider centre is at -viewWidth
			// + 12, which updateControls also uses as the slider's rest point.
			if (input_controlFlip)
			{
				setLocalPositionX(UI_button_Accelerator.transform, viewWidth - 6f);
				setLocalPositionX(UI_button_AnalogueSlider.transform, -viewWidth + 12f);
				if (input_controlAutoAccelerate)
				{
					setLocalPositionX(UI_button_Nitro.transform, viewWidth - 6.625f);
				}
				else
				{
					setLocalPositionX(UI_button_Nitro.transform, viewWidth - 17f);
				}
				setLocalPositionX(UI_hud_SliderBar.transform, -viewWidth + 12f);
			}
			else
			{
				setLocalPositionX(UI_button_Accelerator.transform, -viewWidth + 6f);
				setLocalPositionX(UI_button_AnalogueSlider.transform, viewWidth - 12f);
				if (input_controlAutoAccelerate)
				{
					setLocalPositionX(UI_button_Nitro.transform, -viewWidth + 6.625f);
				}
				else
				{
					setLocalPositionX(UI_button_Nitro.transform, -viewWidth + 17f);
				}
				setLocalPositionX(UI_hud_SliderBar.transform, viewWidth - 12f);
			}
			break;
		}
		case 1:
		{
			print(" - wheel");
			if (input_controlAutoAccelerate)
			{
				UI_button_Accelerator.active = false;
			}
			else
			{
				UI_button_Accelerator.active = true;
			}
			UI_button_AnalogueSlider.active = false;
			UI_button_DirectionalWheel.active = true;
			UI_button_Nitro.active = true;
			UI_button_Nitro2.active = false;
			UI_button_Pause.active = true;
			UI_button_TurnLeft.active = false;
			UI_button_TurnRight.active = false;
			UI_hud_SliderBar.active = false;
			UI_hud_NitrosGone.active = false;
			UI_hud_NitroBoltsLeft.active = true;
			UI_hud_NitroBoltsRight.active = true;
			UI_hud_NitroGauge.active = true;
			UI_hud_NitroGaugeSlots.active = true;
			UI_hud_NitroNumber.active = true;
			if (GameManager.isHD || isAndroidTablet)
			{
				UI_button_DirectionalWheel.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				UI_button_Nitro.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				UI_button_Accelerator.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				// The wheel rests at Y 8, not defaultY_DPad, and updateControls only rotates it,
				// so this height stays fixed.
				setLocalPositionY(UI_button_DirectionalWheel.transform, 8f);
				setLocalPositionY(UI_button_Accelerator.transform, defaultY_Accel);
				setLocalPositionY(UI_button_Nitro.transform, defaultY_Nitro);
				if (input_controlFlip)
				{
					setLocalPositionX(UI_button_Accelerator.transform, 21.5f);
					setLocalPositionX(UI_button_DirectionalWheel.transform, -20.5f);
					if (input_controlAutoAccelerate)
					{
						setLocalPositionX(UI_button_Nitro.transform, 20.5f);
					}
					else
					{
						setLocalPositionX(UI_button_Nitro.transform, 14f);
					}
				}
				else
				{
					setLocalPositionX(UI_button_Accelerator.transform, -21.5f);
					setLocalPositionX(UI_button_DirectionalWheel.transform, 20.5f);
					if (input_controlAutoAccelerate)
					{
						setLocalPositionX(UI_button_Nitro.transform, -20.5f);
					}
					else
					{
						setLocalPositionX(UI_button_Nitro.transform, -14f);
					}
				}
				break;
			}
			if (input_controlFlip)
			{
				setLocalPositionX(UI_button_Accelerator.transform, viewWidth - 6f);
				setLocalPositionX(UI_button_DirectionalWheel.transform, -viewWidth + 8f);
				if (input_controlAutoAccelerate)
				{
					setLocalPositionX(UI_button_Nitro.transform, viewWidth - 6.625f);
				}
				else
				{
					setLocalPositionX(UI_button_Nitro.transform, viewWidth - 17f);
				}
			}
			else
			{
				setLocalPositionX(UI_button_Accelerator.transform, -viewWidth + 6f);
				setLocalPositionX(UI_button_DirectionalWheel.transform, viewWidth - 8f);
				if (input_controlAutoAccelerate)
				{
					setLocalPositionX(UI_button_Nitro.transform, -viewWidth + 6.625f);
				}
				else
				{
					setLocalPositionX(UI_button_Nitro.transform, -viewWidth + 17f);
				}
			}
			break;
		}
		case 2:
		{
			print(" - toggle");
			if (input_controlAutoAccelerate)
			{
				UI_button_Accelerator.active = false;
			}
			else
			{
				UI_button_Accelerator.active = true;
			}
			UI_button_AnalogueSlider.active = false;
			UI_button_DirectionalWheel.active = false;
			UI_button_Nitro.active = true;
			UI_button_Nitro2.active = false;
			UI_button_Pause.active = true;
			UI_button_TurnLeft.active = true;
			UI_button_TurnRight.active = true;
			UI_hud_SliderBar.active = false;
			UI_hud_NitrosGone.active = false;
			UI_hud_NitroBoltsLeft.active = true;
			UI_hud_NitroBoltsRight.active = true;
			UI_hud_NitroGauge.active = true;
			UI_hud_NitroGaugeSlots.active = true;
			UI_hud_NitroNumber.active = true;
			if (GameManager.isHD || isAndroidTablet)
			{
				UI_button_TurnLeft.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				UI_button_TurnRight.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				UI_button_Nitro.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				UI_button_Accelerator.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				setLocalPositionY(UI_button_TurnLeft.transform, defaultY_DPad);
				setLocalPositionY(UI_button_TurnRight.transform, defaultY_DPad);
				setLocalPositionY(UI_button_Accelerator.transform, defaultY_Accel);
				setLocalPositionY(UI_button_Nitro.transform, defaultY_Nitro);
				if (input_controlFlip)
				{
					setLocalPositionX(UI_button_TurnLeft.transform, -15f);
					setLocalPositionX(UI_button_TurnRight.transform, -21f);
					setLocalPositionX(UI_button_Accelerator.transform, 21.5f);
					if (input_controlAutoAccelerate)
					{
						setLocalPositionX(UI_button_Nitro.transform, 20.5f);
					}
					else
					{
						setLocalPositionX(UI_button_Nitro.transform, 14f);
					}
				}
				else
				{
					setLocalPositionX(UI_button_TurnLeft.transform, 21f);
					setLocalPositionX(UI_button_TurnRight.transform, 15f);
					setLocalPositionX(UI_button_Accelerator.transform, -21.5f);
					if (input_controlAutoAccelerate)
					{
						setLocalPositionX(UI_button_Nitro.transform, -20.5f);
					}
					else
					{
						setLocalPositionX(UI_button_Nitro.transform, -14f);
					}
				}
				break;
			}
			if (input_controlFlip)
			{
				setLocalPositionX(UI_button_Accelerator.transform, viewWidth - 6f);
				// Flipped left/right layout: TurnLeft goes to the inner slot at -viewWidth + 18
				// and TurnRight to the outer one at -viewWidth + 6.625, mirroring the unflipped
				// positions below.
				setLocalPositionX(UI_button_TurnLeft.transform, -viewWidth + 18f);
				setLocalPositionX(UI_button_TurnRight.transform, -viewWidth + 6.625f);
				if (input_controlAutoAccelerate)
				{
					setLocalPositionX(UI_button_Nitro.transform, viewWidth - 6.625f);
				}
				else
				{
					setLocalPositionX(UI_button_Nitro.transform, viewWidth - 17f);
				}
			}
			else
			{
				setLocalPositionX(UI_button_Accelerator.transform, -viewWidth + 6f);
				setLocalPositionX(UI_button_TurnLeft.transform, viewWidth - 6.625f);
				setLocalPositionX(UI_button_TurnRight.transform, viewWidth - 18f);
				if (input_controlAutoAccelerate)
				{
					setLocalPositionX(UI_button_Nitro.transform, -viewWidth + 6.625f);
				}
				else
				{
					setLocalPositionX(UI_button_Nitro.transform, -viewWidth + 17f);
				}
			}
			break;
		}
		case 3:
		{
			print(" - tank");
			// Tank layout hides the accelerator in both branches and ignores the flip and
			// auto-accelerate flags.
			UI_button_Accelerator.active = false;
			UI_button_AnalogueSlider.active = false;
			UI_button_DirectionalWheel.active = false;
			UI_button_Nitro.active = true;
			UI_button_Nitro2.active = true;
			if (GameManager.isHD || isAndroidTablet)
			{
				UI_button_TurnLeft.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				UI_button_TurnRight.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				UI_button_Nitro.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				UI_button_Nitro2.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				UI_button_Accelerator.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				setLocalPositionY(UI_button_TurnLeft.transform, defaultY_DPad);
				setLocalPositionY(UI_button_TurnRight.transform, defaultY_DPad);
				setLocalPositionY(UI_button_Accelerator.transform, defaultY_Accel);
				// Lifts both nitro buttons to Y 11.5 and places them at ±20.5 on opposite sides;
				// updateControls presses both from this height.
				defaultY_Nitro = 11.5f;
				setLocalPositionY(UI_button_Nitro.transform, defaultY_Nitro);
				setLocalPositionY(UI_button_Nitro2.transform, defaultY_Nitro);
				setLocalPositionX(UI_button_TurnLeft.transform, 20.5f);
				setLocalPositionX(UI_button_TurnRight.transform, -20.5f);
				setLocalPositionX(UI_button_Nitro.transform, -20.5f);
				setLocalPositionX(UI_button_Nitro2.transform, 20.5f);
			}
			else
			{
				// Non-HD tank layout centres the single nitro button; Nitro2 was made active
				// above, but updateControls only moves it on HD or tablet layouts.
				setLocalPositionX(UI_button_Nitro.transform, 0f);
				setLocalPositionX(UI_button_TurnRight.transform, -viewWidth + 6.625f);
				setLocalPositionX(UI_button_TurnLeft.transform, viewWidth - 6.625f);
			}
			UI_button_Pause.active = true;
			UI_button_TurnLeft.active = true;
			UI_button_TurnRight.active = true;
			UI_hud_SliderBar.active = false;
			UI_hud_NitrosGone.active = false;
			UI_hud_NitrosGone2.active = false;
			UI_hud_NitroBoltsLeft.active = true;
			UI_hud_NitroBoltsRight.active = true;
			UI_hud_NitroGauge.active = true;
			UI_hud_NitroGaugeSlots.active = true;
			UI_hud_NitroNumber.active = true;
			break;
		}
		}
		// Refreshes the nitro HUD, which may re-hide nitro buttons turned on above when no charges
		// remain.
		updateNitroDisplay();
	}

	/// <summary>
	/// Called with the current input to animate the visible controls; steeringPosition is read as
	/// signed, negative for left. The scheme comes from GameManager's current setting, not from the
	/// value last passed to setControlScheme.
	/// </summary>
	public virtual void updateControls(float steeringPosition, bool accelDown, bool nitroDown)
	{
		if (isDisabled)
		{
			return;
		}
		int scheme = GameManager.user_settings_ControlScheme;
		if (scheme == 0)
		{
			if (GameManager.isHD || isAndroidTablet)
			{
				if (input_controlFlip)
				{
					// The slider knob moves 4 units per unit of steering from its rest X; for
					// example, steering 0.5 with no flip puts it at 18.5 - 2 = 16.5.
					setLocalPositionX(UI_button_AnalogueSlider.transform, -18.5f - steeringPosition * 4f);
				}
				else
				{
					setLocalPositionX(UI_button_AnalogueSlider.transform, 18.5f - steeringPosition * 4f);
				}
			}
			else if (input_controlFlip)
			{
				// Non-HD slider travel is 8 units per unit of steering, twice the HD travel,
				// matching the double-size buttons there.
				setLocalPositionX(UI_button_AnalogueSlider.transform, -viewWidth + 12f - steeringPosition * 8f);
			}
			else
			{
				setLocalPositionX(UI_button_AnalogueSlider.transform, viewWidth - 12f - steeringPosition * 8f);
			}
		}
		else if (scheme == 1)
		{
			Vector3 localEulerAngles = UI_button_DirectionalWheel.transform.localEulerAngles;
			// The wheel turns 180 degrees per unit of steering; for example, steering -0.5 gives
			// -90 degrees about Z.
			localEulerAngles.z = steeringPosition * 180f;
			UI_button_DirectionalWheel.transform.localEulerAngles = localEulerAngles;
		}
		else if (scheme == 2)
		{
			// Negative steering lowers the left button by 0.5, positive lowers the right one, and
			// exactly 0 rests both; scheme 3 repeats the same rule.
			if (!(steeringPosition >= 0f))
			{
				setLocalPositionY(UI_button_TurnLeft.transform, defaultY_DPad - 0.5f);
				setLocalPositionY(UI_button_TurnRight.transform, defaultY_DPad);
			}
			else if (!(steeringPosition <= 0f))
			{
				setLocalPositionY(UI_button_TurnLeft.transform, defaultY_DPad);
				setLocalPositionY(UI_button_TurnRight.transform, defaultY_DPad - 0.5f);
			}
			else
			{
				setLocalPositionY(UI_button_TurnLeft.transform, defaultY_DPad);
				setLocalPositionY(UI_button_TurnRight.transform, defaultY_DPad);
			}
		}
		else if (scheme == 3)
		{
			if (!(steeringPosition >= 0f))
			{
				setLocalPositionY(UI_button_TurnLeft.transform, defaultY_DPad - 0.5f);
				setLocalPositionY(UI_button_TurnRight.transform, defaultY_DPad);
			}
			else if (!(steeringPosition <= 0f))
			{
				setLocalPositionY(UI_button_TurnLeft.transform, defaultY_DPad);
				setLocalPositionY(UI_button_TurnRight.transform, defaultY_DPad - 0.5f);
			}
			else
			{
				setLocalPositionY(UI_button_TurnLeft.transform, defaultY_DPad);
				setLocalPositionY(UI_button_TurnRight.transform, defaultY_DPad);
			}
		}
		if (accelDown)
		{
			setLocalPositionY(UI_button_Accelerator.transform, defaultY_Accel - 0.5f);
		}
		else
		{
			setLocalPositionY(UI_button_Accelerator.transform, defaultY_Accel);
		}
		// The return skips the release branch below, so while nitro is held both nitro buttons
		// stay lowered 0.5 from their rest height.
		if (nitroDown)
		{
			setLocalPositionY(UI_button_Nitro.transform, defaultY_Nitro - 0.5f);
			// Only the HD or tablet tank layout places Nitro2 at defaultY_Nitro, so only there is
			// it pressed along with the main button.
			if (GameManager.user_settings_ControlScheme == 3 && (GameManager.isHD || isAndroidTablet))
			{
				setLocalPositionY(UI_button_Nitro2.transform, defaultY_Nitro - 0.5f);
			}
			return;
		}
		setLocalPositionY(UI_button_Nitro.transform, defaultY_Nitro);
		if (GameManager.user_settings_ControlScheme == 3 && (GameManager.isHD || isAndroidTablet))
		{
			setLocalPositionY(UI_button_Nitro2.transform, defaultY_Nitro);
		}
	}

	/// <summary>
	/// Plays the used-charge particles over the slot of the charge being spent, then decrements the
	/// count and redraws the HUD.
	/// </summary>
	public virtual void fireNitro()
	{
		if (!UI_hud_Particles_NitroUsed)
		{
			return;
		}
		// Half the gauge's width, 2.6 for three slots and 0.2 wider for each extra slot.
		float gaugeHalfWidth = 2.6f + (nitrosMax - 3) * 0.2f;
		// Slots run from +halfWidth for the first charge to -halfWidth for the last; with a
		// maximum of 3 and 3 remaining, X = 2.6 - 2 × 5.2 / 2 = -2.6, and with 1 remaining, X =
		// 2.6.
		float slotX = gaugeHalfWidth - (nitrosRemaining - 1) * (gaugeHalfWidth * 2f) / (nitrosMax - 1);
		setLocalPositionX(UI_hud_Particles_NitroUsed.transform, slotX);
		UI_hud_Particles_NitroUsed.emit = true;
		nitrosRemaining--;
		updateNitroDisplay();
	}

	/// <summary>
	/// Stops the continuous particle emission started by fireNitro and resets the nitro flags.
	/// </summary>
	public virtual void endNitro()
	{
		if (!UI_hud_Particles_NitroUsed)
		{
			return;
		}
		UI_hud_Particles_NitroUsed.emit = false;
		nitroActive = false;
		nitroFinished = false;
		updateNitroDisplay();
	}

	public virtual void addNitro()
	{
		if (!UI_hud_Particles_NitroAdded)
		{
			return;
		}
		// The count is raised before the bound check, so adding to a full gauge clamps back to the
		// maximum with no particles, though the button pop still starts.
		nitrosRemaining++;
		nitroZoomDelta = 1f;
		if (nitrosRemaining <= nitrosMax)
		{
			float gaugeHalfWidth = 2.6f + (nitrosMax - 3) * 0.2f;
			// The same slot formula as fireNitro, taken at the new count, so the burst of 24
			// particles appears over the slot just filled.
			float slotX = gaugeHalfWidth - (nitrosRemaining - 1) * (gaugeHalfWidth * 2f) / (nitrosMax - 1);
			setLocalPositionX(UI_hud_Particles_NitroAdded.transform, slotX);
			UI_hud_Particles_NitroAdded.Emit(24);
		}
		else
		{
			nitrosRemaining = nitrosMax;
		}
		updateNitroDisplay();
	}

	/// <summary>
	/// Clamps only from above; zero or negative values reach the empty branch of
	/// updateNitroDisplay.
	/// </summary>
	public virtual void setAvailableNitros(int newNitros)
	{
		nitrosRemaining = newNitros;
		if (nitrosRemaining > nitrosMax)
		{
			nitrosRemaining = nitrosMax;
		}
		updateNitroDisplay();
	}

	/// <summary>
	/// Changes the charge limit, refills to it and redraws the gauge art for that limit. It copies
	/// the pip texture "NitroPips/max" + N + "nitros" into the bottom-left corner of the gauge's
	/// texture. Both gauge meshes are then pointed at the same rectangle, which becomes their new
	/// default UVs.
	/// </summary>
	public virtual void setMaxNitros(int newMax)
	{
		print("UI - Max nitros set to: " + newMax);
		nitrosMax = newMax;
		nitrosRemaining = nitrosMax;
		string pipTextureName = "max" + nitrosMax + "nitros";
		Texture2D pipTexture = (Texture2D)Resources.Load("NitroPips/" + pipTextureName, typeof(Texture2D));
		Texture2D gaugeTexture = (Texture2D)UI_hud_NitroGauge.renderer.material.mainTexture;
		Color[] pixels = pipTexture.GetPixels(0);
		// Writes into mip level 0 of the gauge material's texture; Apply(false) uploads the change
		// without rebuilding mipmaps.
		gaugeTexture.SetPixels(0, 0, pipTexture.width, pipTexture.height, pixels, 0);
		gaugeTexture.Apply(false);
		uvs[0] = new Vector2(0f, 0f);
		uvs[1] = new Vector2(0.16601562f, 0f);
		uvs[2] = new Vector2(0f, 0.029296875f);
		uvs[3] = new Vector2(0.16601562f, 0.029296875f);
		Mesh__UI_hud_NitroGauge.uv = uvs;
		// Stores the new rectangle as the default so updateNitroDisplay's row offsets are measured
		// from it.
		uvs_default_NitroGauge = Mesh__UI_hud_NitroGauge.uv;
		uvs[0] = new Vector2(0f, 0f);
		uvs[1] = new Vector2(0.16601562f, 0f);
		uvs[2] = new Vector2(0f, 0.029296875f);
		uvs[3] = new Vector2(0.16601562f, 0.029296875f);
		Mesh__UI_hud_NitroGaugeSlots.uv = uvs;
		uvs_default_NitroGaugeSlots = Mesh__UI_hud_NitroGaugeSlots.uv;
		// Sets the slots overlay's Z to -0.1, a fixed depth separate from the gauge.
		setLocalPositionZ(UI_hud_NitroGaugeSlots.transform, -0.1f);
		updateNitroDisplay();
	}

	/// <summary>
	/// Redraws the nitro counter and gauge, and shows or hides the nitro button(s) and empty
	/// markers for the current count.
	/// </summary>
	public virtual void updateNitroDisplay()
	{
		if (isDisabled)
		{
			return;
		}
		if (nitrosRemaining > 0)
		{
			if (nitrosRemaining > nitrosMax)
			{
				nitrosRemaining = nitrosMax;
			}
			UI_button_Nitro.SetActiveRecursively(true);
			UI_button_Nitro.renderer.enabled = true;
			// Number frames sit side by side, one frame width apart, measured as corner 3's X
			// minus corner 0's X; for example, 2 remaining shifts the first frame right by one
			// width.
			float uvOffset = (nitrosRemaining - 1) * (uvs_default_NitroNumber[3].x - uvs_default_NitroNumber[0].x);
			uvs[0] = new Vector2(uvs_default_NitroNumber[0].x + uvOffset, uvs_default_NitroNumber[0].y);
			uvs[1] = new Vector2(uvs_default_NitroNumber[1].x + uvOffset, uvs_default_NitroNumber[1].y);
			uvs[2] = new Vector2(uvs_default_NitroNumber[2].x + uvOffset, uvs_default_NitroNumber[2].y);
			uvs[3] = new Vector2(uvs_default_NitroNumber[3].x + uvOffset, uvs_default_NitroNumber[3].y);
			Mesh__UI_hud_NitroNumber.uv = uvs;
			int gaugeRowOffset = 1;
			// Gauge rows are stacked 0.029296875 apart in V, the same step setMaxNitros uses for
			// the rectangle's height. The row index is 1 plus the number of spent charges, so a
			// maximum of 3 with 3 left uses row 1 and with 1 left uses row 3.
			uvOffset = (gaugeRowOffset + (nitrosMax - nitrosRemaining)) * 0.029296875f;
			uvs[0] = new Vector2(uvs_default_NitroGauge[0].x, uvs_default_NitroGauge[0].y + uvOffset);
			uvs[1] = new Vector2(uvs_default_NitroGauge[1].x, uvs_default_NitroGauge[1].y + uvOffset);
			uvs[2] = new Vector2(uvs_default_NitroGauge[2].x, uvs_default_NitroGauge[2].y + uvOffset);
			uvs[3] = new Vector2(uvs_default_NitroGauge[3].x, uvs_default_NitroGauge[3].y + uvOffset);
			Mesh__UI_hud_NitroGauge.uv = uvs;
			UI_hud_NitrosGone.active = false;
			UI_hud_NitrosGone2.active = false;
			if (GameManager.user_settings_ControlScheme == 3 && (GameManager.isHD || isAndroidTablet))
			{
				UI_button_Nitro2.active = true;
			}
		}
		else
		{
			// Deactivates the button's children, then reactivates the button itself with its
			// renderer off, so the object stays active but nothing of it is drawn.
			UI_button_Nitro.SetActiveRecursively(false);
			UI_button_Nitro.active = true;
			UI_button_Nitro.renderer.enabled = false;
			UI_hud_NitrosGone.active = true;
			UI_button_Nitro2.active = false;
			// The second empty marker appears only where Nitro2 exists on screen, the HD or tablet
			// tank layout.
			if (GameManager.user_settings_ControlScheme == 3 && (GameManager.isHD || isAndroidTablet))
			{
				UI_hud_NitrosGone2.active = true;
			}
		}
	}
}
