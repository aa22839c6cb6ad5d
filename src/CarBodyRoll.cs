using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class CarBodyRoll : MonoBehaviour
{
	private Rigidbody thisCarRigidBody;
	private Vector3 car2DVelocity;
	private float directionOfMotion;
	private Vector3 car2DDirection;
	private float directionOfCar;
	private Transform thisCarBodyTrans;
	public float thisCarBodyRoll;
	public float thisCarBodyRock;
	private float thisCarPrevSpeed;
	public int tyresUpgradeLevel;
	public float maxCarRoll = 35f;
	public float maxCarRock = 10f;
	public float carRollSpeed = 0.1f;
	public float carRockSpeed = 0.2f;
	public float driftSpeedModifier = -0.033f;
	public float rockSpeedModifier = -15f;
	public float targetBodyRoll;
	public float targetBodyRock;
	public float drift;
	private float defaultPosX;
	private float defaultPosY;
	private float rideHeight = 0.1f;
	private float upgradedRideHeight = 0.1f;
	
	public virtual void Start()
	{
		thisCarRigidBody = ((Rigidbody)GetComponent("Rigidbody"));
		thisCarBodyTrans = ((Transform)(((Transform)thisCarRigidBody.transform.Find("CarBody")).GetComponent("Transform")));
		thisCarBodyRoll = 0f;
		thisCarBodyRock = 0f;
		thisCarPrevSpeed = 0f;
		defaultPosX = thisCarBodyTrans.localPosition.x;
		defaultPosY = thisCarBodyTrans.localPosition.y;
	}
	
	public virtual void SetTyresUpgradeLevel(int upgradeLevel)
	{
		tyresUpgradeLevel = upgradeLevel;
		upgradedRideHeight = (float)rideHeight - ((float)0.0175f * (float)upgradeLevel);
		print(RuntimeServices.Coerce(RuntimeServices.op_Addition("tyreLevel set to ", RuntimeServices.Coerce(upgradeLevel, typeof(object))), typeof(string)));
	}
	
	public virtual void setRideHeight(float newHeight)
	{
		rideHeight = newHeight;
	}
	
	public virtual void UpdateBodyRoll(Vector3 carVelocity)
	{
		drift = ((float)Utils.GetSignedXZAngle(carVelocity, thisCarBodyTrans.right));
		targetBodyRoll = (float)((((float)((float)drift * (float)carVelocity.magnitude)) * (float)driftSpeedModifier) / (float)((float)((float)tyresUpgradeLevel * (float)0.5f) + (float)1));
		targetBodyRoll = (float)Mathf.Clamp((float)targetBodyRoll, (float)(-maxCarRoll), (float)maxCarRoll);
		thisCarBodyRoll = (float)Mathf.Lerp((float)thisCarBodyRoll, (float)targetBodyRoll, (float)carRollSpeed);
	}
	
	public virtual void UpdateBodyRock(Vector3 carVelocity)
	{
		targetBodyRock += (float)((((float)((float)carVelocity.magnitude - thisCarPrevSpeed) * (float)rockSpeedModifier) / (float)((float)tyresUpgradeLevel + (float)1)));
		targetBodyRock *= (float)0.9f;
		targetBodyRock = (float)Mathf.Clamp((float)targetBodyRock, (float)(-maxCarRock), (float)maxCarRock);
		thisCarBodyRock = (float)Mathf.Lerp((float)thisCarBodyRock, (float)targetBodyRock, (float)carRockSpeed);
	}
	
	public virtual void Update()
	{
		Vector3 carVelocity = thisCarRigidBody.velocity;
		UpdateBodyRoll(carVelocity);
		UpdateBodyRock(carVelocity);
		thisCarPrevSpeed = carVelocity.magnitude;
		thisCarBodyTrans.localEulerAngles = new Vector3((float)thisCarBodyRoll, (float)thisCarBodyRock, (float)0f);
		thisCarBodyTrans.localPosition = new Vector3((float)defaultPosX, (float)defaultPosY, (float)upgradedRideHeight);
	}
}
