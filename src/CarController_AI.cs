using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class CarController_AI : CarControllerLogic
{
	public float aiPathBias;
	public Vector3[] aiBiasedPath;
	public int currentNavPoint;
	public int targetNavPoint;
	public int totalNavPoints;
	private float rubberbandFactor;
	private float rubberbandTarget;
	private int stuckCounter;
	public float currentSpeed;
	public int respawnNavPoint;
	private GameUIHandler Script__GameUIHandler;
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
		aiManager = (AIManager)((AIManager)GameObject.Find("GameLogic").GetComponent(typeof(AIManager)));
		carDesiredDir = new Vector3(0f, 0f, 1f);
		if (Script__CarBaseLogic.carNum == 0) Script__GameUIHandler = (GameUIHandler)((GameUIHandler)GameObject.Find("UI_InGame(Clone)").GetComponent(typeof(GameUIHandler)));
		steeringLock = (float)(UnityEngine.Random.value * 30 + 40);
		steeringStep = 0.5f;
		if (GameManager.game_Mode == gameMode.career) _difficulty = (float)Mathf.Min((float)(GameManager.cupCurrentRace[GameManager.cupCurrentChampionship] / 100f), (float)1f);
		if (Script__CarBaseLogic.carNum == 0) _difficulty = 1f;
		if ((Script__CarBaseLogic.carNum > 0)) if ((GameManager.game_Mode == gameMode.career)) speedModifier = (float)Mathf.Min(0f, (float)(((float)(0f - 0.05f * Script__CarBaseLogic.carNum) - (1f - _difficulty) * 0.05f * Script__CarBaseLogic.carNum) - (1f - _difficulty) * 0.1f)); else speedModifier = 0f - 0.1f * Script__CarBaseLogic.carNum;
		speedModifierTime = (float)(0.05f + _difficulty * 0.2f);
		if (GameManager.debugOn) print(RuntimeServices.Coerce(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("AI car ", RuntimeServices.Coerce(Script__CarBaseLogic.carNum, typeof(object))), " difficulty: "), RuntimeServices.Coerce(_difficulty, typeof(object))), "   (based on race num "), RuntimeServices.Coerce(GameManager.cupCurrentRace[GameManager.cupCurrentChampionship], typeof(object))), ")"), typeof(string)));
		if (GameManager.debugOn) print(RuntimeServices.Coerce(RuntimeServices.op_Addition("         speedModifier: ", RuntimeServices.Coerce(speedModifier, typeof(object))), typeof(string)));
		aiPathBias = (float)(((float)(UnityEngine.Random.value + UnityEngine.Random.value)) * 0.5f);
		if ((Script__CarBaseLogic.carNum == 0) || GameManager.TEST_BalanceTestMode) aiPathBias = (float)0.15f; else if ((GameManager.game_Mode == gameMode.career)) aiPathBias = (float)Mathf.Min((float)(1.2f - _difficulty - (UnityEngine.Random.value + UnityEngine.Random.value) * 0.1f), (float)1f);
		totalNavPoints = aiManager.totalNavPoints;
		aiBiasedPath = new Vector3[totalNavPoints];
		if (GameManager.debugOn) Debug.Log(RuntimeServices.Coerce(RuntimeServices.op_Addition("total num of waypoints = ", RuntimeServices.Coerce(totalNavPoints, typeof(object))), typeof(string)));
		for (int i = 0; i < totalNavPoints; i++)
		{
			Vector3 fastPos = aiManager.fastWaypoints[i].position;
			Vector3 slowPos = aiManager.slowWaypoints[i].position;
			aiBiasedPath[i] = Vector3.Lerp(fastPos, slowPos, aiPathBias);
		}
		((CarAICollisionHandler)((CarAICollisionHandler)GetComponentInChildren(typeof(CarAICollisionHandler)))).Init(this);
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
			speedModifier = DecayModifier(speedModifier, maxSpeedModifier, speedModifierTime * 200);
			steeringAngleModifier = DecayModifier(steeringAngleModifier, maxSteeringAngleModifier, 250f);
			UpdateSteering();
			UpdateAccelerator();
			UpdateNitroActivation();
			if (Script__GameUIHandler != null) UpdateScreenControlUI(controlWheelAngle, output_Steering, output_Accelerator, output_FireNitro);
			yield return new WaitForSeconds(0.033f);
		}
	}
	
	public virtual void UpdateSteering()
	{
		carDesiredDir = (Vector3)Vector3.Normalize((Vector3)((Vector3)(((Vector3[])aiBiasedPath)[targetNavPoint] - transform.position)));
		controlWheelAngle = (float)Utils.GetSignedXZAngle(carDesiredDir, transform.right) + steeringAngleModifier;
		float desiredSteeringTorque = (float)Mathf.Clamp((float)(controlWheelAngle / steeringLock), (float)(-1f), (float)1f);
		prevSteering = (float)output_Steering;
		float rawSteering = (float)Mathf.Lerp((float)output_Steering, (float)desiredSteeringTorque, (float)steeringStep);
		output_Steering = (float)((((float)prevSteering * (float)(1f - kSmoothingConstant)) + ((float)rawSteering * (float)kSmoothingConstant)));
	}
	
	public virtual void UpdateNitroActivation()
	{
		bool fireNitro = false;
		nitroChance += (float)2f * Time.deltaTime;
		if (Script__CarBaseLogic.nitroPossible && !((float)currentSpeed <= 1f) && !((float)(UnityEngine.Random.value * 100) >= ((float)((float)((float)nitroChance - ((float)Mathf.Abs((float)((float)output_Steering))) * 50f) - ((float)speedModifier) * -25f)))) {
			nitroChance = (float)0;
			fireNitro = true;
		}
		output_FireNitro = fireNitro;
		if (fireNitro) Script__CarBaseLogic.FireNitro();
	}
	
	public virtual void AddNitroModifier(float modifier)
	{
		if (!((float)modifier <= 0f) && !((float)nitroChance >= 0f)) nitroChance = 0f;
		nitroChance = (float)((((float)nitroChance * (float)(1f - _difficulty)) + ((float)modifier * (float)_difficulty)));
	}
	
	public virtual float DecayModifier(float modifier, float maxModifier, float recipTime)
	{
		if (!((float)modifier >= -1.401298E-45f)) {
			modifier += (float)Time.deltaTime * (float)recipTime;
			if (!((float)modifier <= 0f)) modifier = 0f;
		} else if (!((float)modifier <= float.Epsilon)) {
			modifier -= (float)Time.deltaTime * (float)recipTime;
			if (!((float)modifier >= 0f)) modifier = 0f;
		}
		return (float)modifier;
	}
	
	public virtual void UpdateAccelerator()
	{
		output_Accelerator = (float)((float)1f + speedModifier);
	}
	
	public virtual void UpdateCurrentNavPoint(float currentSpeed)
	{
		if (!((float)currentSpeed >= 0.25f) && !((float)speedModifier < -0.1f)) {
			stuckCounter = (int)((float)stuckCounter + ((float)360f * Time.deltaTime));
			if (!((float)currentSpeed >= 0.1f)) stuckCounter = (int)((float)stuckCounter + ((float)360f * Time.deltaTime));
			if ((stuckCounter > 2)) {
				currentNavPoint--;
				if (currentNavPoint < 0) currentNavPoint = (int)((int)totalNavPoints - 1);
				stuckCounter = (int)1;
			}
		} else if (!((float)currentSpeed <= 2f)) stuckCounter = (int)0;
		int nextNavPoint = (int)(((int)((int)currentNavPoint + 1)) % ((int)totalNavPoints));
		float distToCurrNavPoint = (float)(((Vector3)(transform.position - ((Vector3[])aiBiasedPath)[currentNavPoint])).sqrMagnitude);
		float distToNextNavPoint = (float)(((Vector3)(transform.position - ((Vector3[])aiBiasedPath)[nextNavPoint])).sqrMagnitude);
		if (!((float)distToNextNavPoint >= (float)distToCurrNavPoint) && (stuckCounter == 0)) currentNavPoint = (int)nextNavPoint;
	}
	
	public virtual void UpdateTargetNavPoint(float currentSpeed)
	{
		targetNavPoint = (int)((int)currentNavPoint + 0 + Mathf.FloorToInt((float)(0.25f + (float)currentSpeed * 0.145f)));
		if (targetNavPoint == currentNavPoint) targetNavPoint = (int)((int)currentNavPoint + 1);
		if ((targetNavPoint >= totalNavPoints)) targetNavPoint -= (int)totalNavPoints;
	}
	
	public virtual void UpdateScreenControlUI(float controlWheelAngle, float steeringTorque, float accel, bool fireNitro)
	{
		float scriptLeft = -1f;
		float scriptRight = 1f;
		if (UIConnection_NitroDown > 0) UIConnection_NitroDown--;
		if (UIConnection_LeftDown > 0) UIConnection_LeftDown--;
		if (UIConnection_RightDown > 0) UIConnection_RightDown--;
		if (fireNitro) UIConnection_NitroDown = (int)40;
		if ((GameManager.user_settings_ControlScheme == 1)) {
			float averagedControlWheelAngle = (float)controlWheelAngle;
			for (int i = 9; i > 0; i--)
			{
				UIConnection_WheelAngle[i] = (float)UIConnection_WheelAngle[i - 1];
				averagedControlWheelAngle += (float)UIConnection_WheelAngle[i];
			}
			UIConnection_WheelAngle[0] = (float)controlWheelAngle;
			averagedControlWheelAngle *= (float)0.1f;
			Script__GameUIHandler.updateControlsUI((float)averagedControlWheelAngle / -180f, accel >= 0.5f, UIConnection_NitroDown > 0);
		} else if ((GameManager.user_settings_ControlScheme == 2) || (GameManager.user_settings_ControlScheme == 3)) {
			if (!((float)steeringTorque >= -0.3f)) {
				UIConnection_RightDown = 0;
				UIConnection_LeftDown = (int)15;
			} else if (!((float)steeringTorque <= 0.3f)) {
				UIConnection_LeftDown = 0;
				UIConnection_RightDown = (int)15;
			}
			int button = 0;
			if (UIConnection_LeftDown > 0) button = (int)scriptLeft; else if (UIConnection_RightDown > 0) button = (int)scriptRight;
			Script__GameUIHandler.updateControlsUI(button, accel >= 0.5f, UIConnection_NitroDown > 0);
		} else {
			float averagedSteeringTorque = (float)steeringTorque;
			for (int j = 9; j > 0; j--)
			{
				UIConnection_SliderPos[j] = (float)UIConnection_SliderPos[j - 1];
				averagedSteeringTorque += (float)UIConnection_SliderPos[j];
			}
			UIConnection_SliderPos[0] = (float)steeringTorque;
			averagedSteeringTorque *= (float)0.1f;
			Script__GameUIHandler.updateControlsUI(averagedSteeringTorque, accel >= 0.5f, UIConnection_NitroDown > 0);
		}
		if (fireNitro) Script__GameUIHandler.fireNitro();
	}
	
	public virtual void setRubberBanding(float multiplier)
	{
		rubberbandTarget = (float)multiplier;
	}
	
	public override void setRespawnNavPoint()
	{
		respawnNavPoint = (int)currentNavPoint;
	}
	
	public override void respawned()
	{
		currentNavPoint = (int)respawnNavPoint;
	}
}
