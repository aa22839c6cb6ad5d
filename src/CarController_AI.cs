/*
 * Drives an AI car along a waypoint loop. Start sets difficulty, speed penalty and a path blended
 * between fast and slow waypoints, then starts a coroutine that runs every 0.033 s. Each tick
 * updates nav points, decays modifiers, then computes steering, accelerator and nitro outputs. For
 * car 0 it also mirrors those outputs onto the on-screen controls.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class CarController_AI : CarControllerLogic
{
	public float aiPathBias;
	/// <summary>
	/// One point for each nav index, interpolated between fast and slow waypoints by aiPathBias.
	/// </summary>
	public Vector3[] aiBiasedPath;
	public int currentNavPoint;
	public int targetNavPoint;
	public int totalNavPoints;
	private float rubberbandFactor;
	private float rubberbandTarget;
	/// <summary>
	/// Grows while the car is nearly stopped. Any nonzero value blocks advancing to the next nav
	/// point.
	/// </summary>
	private int stuckCounter;
	public float currentSpeed;
	public int respawnNavPoint;
	private GameUIHandler Script__GameUIHandler;
	/// <summary>
	/// These tick countdowns keep UI buttons lit for a while after the event that triggered them.
	/// </summary>
	private int UIConnection_NitroDown;
	private int UIConnection_LeftDown;
	private int UIConnection_RightDown;
	private float[] UIConnection_WheelAngle;
	private float[] UIConnection_SliderPos;
	public float steeringLock;
	public float steeringStep;
	public float nitroChance;
	public float controlWheelAngle;
	public float speedModifier;
	public float maxSpeedModifier;
	public float speedModifierTime;
	public AIManager aiManager;
	public Vector3 carDesiredDir;
	public float steeringAngleModifier;
	public float maxSteeringAngleModifier;
	public float kSmoothingConstant;
	public float prevSteering;
	private float _difficulty;
	
	public CarController_AI() : base()
	{
		// These 10-entry buffers feed the 10-sample averages in UpdateScreenControlUI.
		UIConnection_WheelAngle = new float[]{0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f};
		UIConnection_SliderPos = new float[]{0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f};
		nitroChance = 1f;
		speedModifierTime = 0.5f;
		kSmoothingConstant = 0.7f;
		_difficulty = 0.5f;
	}
		
	public virtual void Start()
	{
		if (GameManager.debugOn) print("CarController_AI.Start()");
		aiManager = (AIManager)GameObject.Find("GameLogic").GetComponent(typeof(AIManager));
		carDesiredDir = new Vector3(0f, 0f, 1f);
		if (Script__CarBaseLogic.carNum == 0) Script__GameUIHandler = (GameUIHandler)GameObject.Find("UI_InGame(Clone)").GetComponent(typeof(GameUIHandler));
		// Random lock between 40 and 70 degrees. A larger lock gives gentler steering for the same
		// angle.
		steeringLock = UnityEngine.Random.value * 30 + 40;
		steeringStep = 0.5f;
		// In career, difficulty is the current race number / 100, capped at 1.
		if (GameManager.game_Mode == gameMode.career) _difficulty = Mathf.Min(GameManager.cupCurrentRace[GameManager.cupCurrentChampionship] / 100f, 1f);
		if (Script__CarBaseLogic.carNum == 0) _difficulty = 1f;
		// This is a starting speed penalty for cars after the first. In career with n=2 and
		// difficulty 0.5 it is -0.1 - 0.05 - 0.05 = -0.2, and outside career it is -0.1 * n.
		if ((Script__CarBaseLogic.carNum > 0)) if ((GameManager.game_Mode == gameMode.career)) speedModifier = Mathf.Min(0f, 0f - 0.05f * Script__CarBaseLogic.carNum - (1f - _difficulty) * 0.05f * Script__CarBaseLogic.carNum - (1f - _difficulty) * 0.1f); else speedModifier = 0f - 0.1f * Script__CarBaseLogic.carNum;
		speedModifierTime = 0.05f + _difficulty * 0.2f;
		if (GameManager.debugOn) print(RuntimeServices.Coerce(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("AI car ", RuntimeServices.Coerce(Script__CarBaseLogic.carNum, typeof(object))), " difficulty: "), RuntimeServices.Coerce(_difficulty, typeof(object))), "   (based on race num "), RuntimeServices.Coerce(GameManager.cupCurrentRace[GameManager.cupCurrentChampionship], typeof(object))), ")"), typeof(string)));
		if (GameManager.debugOn) print(RuntimeServices.Coerce(RuntimeServices.op_Addition("         speedModifier: ", RuntimeServices.Coerce(speedModifier, typeof(object))), typeof(string)));
		// The average of two randoms clusters near 0.5. Zero follows the fast waypoints and 1 the
		// slow ones.
		aiPathBias = (UnityEngine.Random.value + UnityEngine.Random.value) * 0.5f;
		// In career with difficulty 0.5 the bias is about 0.5 to 0.7, so harder races pull cars
		// toward the fast line.
		if ((Script__CarBaseLogic.carNum == 0) || GameManager.TEST_BalanceTestMode) aiPathBias = 0.15f; else if ((GameManager.game_Mode == gameMode.career)) aiPathBias = Mathf.Min(1.2f - _difficulty - (UnityEngine.Random.value + UnityEngine.Random.value) * 0.1f, 1f);
		totalNavPoints = aiManager.totalNavPoints;
		aiBiasedPath = new Vector3[totalNavPoints];
		if (GameManager.debugOn) Debug.Log(RuntimeServices.Coerce(RuntimeServices.op_Addition("total num of waypoints = ", RuntimeServices.Coerce(totalNavPoints, typeof(object))), typeof(string)));
		for (int i = 0; i < totalNavPoints; i++)
		{
			Vector3 fastPos = aiManager.fastWaypoints[i].position;
			Vector3 slowPos = aiManager.slowWaypoints[i].position;
			aiBiasedPath[i] = Vector3.Lerp(fastPos, slowPos, aiPathBias);
		}
		((CarAICollisionHandler)GetComponentInChildren(typeof(CarAICollisionHandler))).Init(this);
		StopAllCoroutines();
		StartCoroutine(UpdateControl());
	}
	
	public virtual void OnDestroy()
	{
		StopAllCoroutines();
	}
	
	public virtual void SetSpeedModifier(float mod, float time)
	{
		maxSpeedModifier = mod;
		speedModifier = mod;
		speedModifierTime = time;
	}
	
	public virtual void SetSteeringModifier(float mod)
	{
		maxSteeringAngleModifier = mod;
		steeringAngleModifier = mod;
	}
	
	public virtual IEnumerator UpdateControl()
	{
		while (true)
		{
			currentSpeed = transform.rigidbody.velocity.magnitude;
			UpdateCurrentNavPoint(currentSpeed);
			UpdateTargetNavPoint(currentSpeed);
			// Rate is speedModifierTime * 200 per second, for example 0.15 * 200 = 30, so the
			// starting penalty fades within a fraction of a second.
			speedModifier = DecayModifier(speedModifier, maxSpeedModifier, speedModifierTime * 200);
			steeringAngleModifier = DecayModifier(steeringAngleModifier, maxSteeringAngleModifier, 250f);
			// Runs after the nav updates because it steers toward the freshly chosen
			// targetNavPoint.
			UpdateSteering();
			UpdateAccelerator();
			UpdateNitroActivation();
			// Only car 0 gets a UI handler in Start.
			if (Script__GameUIHandler != null) UpdateScreenControlUI(controlWheelAngle, output_Steering, output_Accelerator, output_FireNitro);
			yield return new WaitForSeconds(0.033f);
		}
	}
	
	public virtual void UpdateSteering()
	{
		carDesiredDir = Vector3.Normalize(aiBiasedPath[targetNavPoint] - transform.position);
		controlWheelAngle = Utils.GetSignedXZAngle(carDesiredDir, transform.right) + steeringAngleModifier;
		// Maps angle to -1..1. For example, 30 degrees with a lock of 60 gives 0.5.
		float desiredSteeringTorque = Mathf.Clamp(controlWheelAngle / steeringLock, -1f, 1f);
		prevSteering = output_Steering;
		float rawSteering = Mathf.Lerp(output_Steering, desiredSteeringTorque, steeringStep);
		// Two stages of smoothing. From 0 toward 0.5, the lerp gives 0.25, and blending 0.7 of
		// that with 0.3 of the previous 0 outputs 0.175.
		output_Steering = prevSteering * (1f - kSmoothingConstant) + rawSteering * kSmoothingConstant;
	}
	
	public virtual void UpdateNitroActivation()
	{
		bool fireNitro = false;
		nitroChance += 2f * Time.deltaTime;
		// Fires when a roll of 0..100 falls below chance minus steering and speed-penalty terms.
		// For chance 40, steering 0.2 and modifier -0.2 the threshold is 40 - 10 - 5 = 25, so
		// sharp turns and slow cars fire less.
		if (Script__CarBaseLogic.nitroPossible && !(currentSpeed <= 1f) && !(UnityEngine.Random.value * 100 >= nitroChance - Mathf.Abs(output_Steering) * 50f - speedModifier * -25f)) {
			// Reset after firing so chance has to build up again at 2 per second.
			nitroChance = 0f;
			fireNitro = true;
		}
		output_FireNitro = fireNitro;
		if (fireNitro) Script__CarBaseLogic.FireNitro();
	}
	
	public virtual void AddNitroModifier(float modifier)
	{
		if (!(modifier <= 0f) && !(nitroChance >= 0f)) nitroChance = 0f;
		// Blends by difficulty. At 0.5, a chance of 20 and a modifier of 40 give 30.
		nitroChance = nitroChance * (1f - _difficulty) + modifier * _difficulty;
	}
	
	public virtual float DecayModifier(float modifier, float maxModifier, float recipTime)
	{
		// Moves the value toward zero from either side by deltaTime * recipTime and stops at zero
		// without crossing. Values within float.Epsilon of zero are left unchanged.
		if (!(modifier >= -float.Epsilon)) {
			modifier += Time.deltaTime * recipTime;
			if (!(modifier <= 0f)) modifier = 0f;
		} else if (!(modifier <= float.Epsilon)) {
			modifier -= Time.deltaTime * recipTime;
			if (!(modifier >= 0f)) modifier = 0f;
		}
		return modifier;
	}
	
	public virtual void UpdateAccelerator()
	{
		// A negative speed modifier eases off the throttle, for example -0.2 gives 0.8.
		output_Accelerator = 1f + speedModifier;
	}
	
	public virtual void UpdateCurrentNavPoint(float currentSpeed)
	{
		// Counts as stuck only when nearly stopped and not held back by a strong speed penalty.
		// The addition is truncated to int, so about 6 is added per call at 60 fps.
		if (!(currentSpeed >= 0.25f) && !(speedModifier < -0.1f)) {
			stuckCounter = (int)((float)stuckCounter + 360f * Time.deltaTime);
			if (!(currentSpeed >= 0.1f)) stuckCounter = (int)((float)stuckCounter + 360f * Time.deltaTime);
			if ((stuckCounter > 2)) {
				// Steps back one nav point, wrapping from 0 to the last index. Setting the counter
				// to 1 keeps forward advancing blocked until the speed exceeds 2.
				currentNavPoint--;
				if (currentNavPoint < 0) currentNavPoint = totalNavPoints - 1;
				stuckCounter = 1;
			}
		} else if (!(currentSpeed <= 2f)) stuckCounter = 0;
		int nextNavPoint = (currentNavPoint + 1) % totalNavPoints;
		float distToCurrNavPoint = (transform.position - aiBiasedPath[currentNavPoint]).sqrMagnitude;
		float distToNextNavPoint = (transform.position - aiBiasedPath[nextNavPoint]).sqrMagnitude;
		// Advances only when the next point is nearer than the current one.
		if (!(distToNextNavPoint >= distToCurrNavPoint) && (stuckCounter == 0)) currentNavPoint = nextNavPoint;
	}
	
	public virtual void UpdateTargetNavPoint(float currentSpeed)
	{
		// Look-ahead grows with speed. At speed 20 it is floor(3.15) = 3 points ahead.
		targetNavPoint = currentNavPoint + 0 + Mathf.FloorToInt(0.25f + currentSpeed * 0.145f);
		// At low speed the look-ahead is 0, so this forces at least one point ahead.
		if (targetNavPoint == currentNavPoint) targetNavPoint = currentNavPoint + 1;
		if ((targetNavPoint >= totalNavPoints)) targetNavPoint -= totalNavPoints;
	}
	
	public virtual void UpdateScreenControlUI(float controlWheelAngle, float steeringTorque, float accel, bool fireNitro)
	{
		float scriptLeft = -1f;
		float scriptRight = 1f;
		if (UIConnection_NitroDown > 0) UIConnection_NitroDown--;
		if (UIConnection_LeftDown > 0) UIConnection_LeftDown--;
		if (UIConnection_RightDown > 0) UIConnection_RightDown--;
		// Keeps the nitro button lit for 40 ticks.
		if (fireNitro) UIConnection_NitroDown = 40;
		if ((GameManager.user_settings_ControlScheme == 1)) {
			float averagedControlWheelAngle = controlWheelAngle;
			// Shifts the history and sums it along with the new sample, averaging the current
			// value and the nine before it.
			for (int i = 9; i > 0; i--)
			{
				UIConnection_WheelAngle[i] = UIConnection_WheelAngle[i - 1];
				averagedControlWheelAngle += UIConnection_WheelAngle[i];
			}
			UIConnection_WheelAngle[0] = controlWheelAngle;
			averagedControlWheelAngle *= 0.1f;
			// Scheme 1 shows a wheel, so the averaged angle is scaled by -1/180.
			Script__GameUIHandler.updateControlsUI(averagedControlWheelAngle / -180f, accel >= 0.5f, UIConnection_NitroDown > 0);
		} else if ((GameManager.user_settings_ControlScheme == 2) || (GameManager.user_settings_ControlScheme == 3)) {
			// Torque beyond ±0.3 holds the left or right button for 15 ticks, and the opposite
			// button is cleared.
			if (!(steeringTorque >= -0.3f)) {
				UIConnection_RightDown = 0;
				UIConnection_LeftDown = 15;
			} else if (!(steeringTorque <= 0.3f)) {
				UIConnection_LeftDown = 0;
				UIConnection_RightDown = 15;
			}
			int button = 0;
			if (UIConnection_LeftDown > 0) button = (int)scriptLeft; else if (UIConnection_RightDown > 0) button = (int)scriptRight;
			Script__GameUIHandler.updateControlsUI(button, accel >= 0.5f, UIConnection_NitroDown > 0);
		} else {
			float averagedSteeringTorque = steeringTorque;
			for (int j = 9; j > 0; j--)
			{
				UIConnection_SliderPos[j] = UIConnection_SliderPos[j - 1];
				averagedSteeringTorque += UIConnection_SliderPos[j];
			}
			UIConnection_SliderPos[0] = steeringTorque;
			averagedSteeringTorque *= 0.1f;
			Script__GameUIHandler.updateControlsUI(averagedSteeringTorque, accel >= 0.5f, UIConnection_NitroDown > 0);
		}
		if (fireNitro) Script__GameUIHandler.fireNitro();
	}
	
	public virtual void setRubberBanding(float multiplier)
	{
		rubberbandTarget = multiplier;
	}
	
	public override void setRespawnNavPoint()
	{
		// Snapshots progress so respawned can put the car back at this nav point.
		respawnNavPoint = currentNavPoint;
	}
	
	public override void respawned()
	{
		currentNavPoint = respawnNavPoint;
	}
}
