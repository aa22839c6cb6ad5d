/*
 * Tilts a car's visual body from its rigidbody's motion and sets the body's ride height. Each
 * frame, Update reads the velocity, and the roll is driven by sideways drift while the rock is
 * driven by the change in speed since the last frame. Both eased angles go into the child
 * "CarBody" transform's local rotation. The tyre upgrade level softens both effects and lowers the
 * body. Start must run before Update, because it caches the transforms and the default position.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class CarBodyRoll : MonoBehaviour
{
	private Rigidbody thisCarRigidBody;
	/// <summary>
	/// The x value of the body's local position is the target of Start's Find call, which expects a
	/// child named "CarBody".
	/// </summary>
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
		thisCarRigidBody = (Rigidbody)GetComponent("Rigidbody");
		thisCarBodyTrans = (Transform)thisCarRigidBody.transform.Find("CarBody").GetComponent("Transform");
		thisCarBodyRoll = 0f;
		thisCarBodyRock = 0f;
		thisCarPrevSpeed = 0f;
		defaultPosX = thisCarBodyTrans.localPosition.x;
		defaultPosY = thisCarBodyTrans.localPosition.y;
	}
	
	public virtual void SetTyresUpgradeLevel(int upgradeLevel)
	{
		tyresUpgradeLevel = upgradeLevel;
		// Each level lowers the body by 0.0175, so level 2 gives 0.1 - 0.035 = 0.065. The offset
		// is only worked out here, so a height given to setRideHeight shows only after this is
		// called again.
		upgradedRideHeight = rideHeight - 0.0175f * (float)upgradeLevel;
		print(RuntimeServices.Coerce(RuntimeServices.op_Addition("tyreLevel set to ", RuntimeServices.Coerce(upgradeLevel, typeof(object))), typeof(string)));
	}
	
	public virtual void setRideHeight(float newHeight)
	{
		rideHeight = newHeight;
	}
	
	public virtual void UpdateBodyRoll(Vector3 carVelocity)
	{
		drift = Utils.GetSignedXZAngle(carVelocity, thisCarBodyTrans.right);
		// Higher tyre levels divide the roll. For example, a drift of 10 at speed 20 with modifier
		// -0.033 gives -6.6, which level 2 (divisor 2) turns into -3.3.
		targetBodyRoll = drift * carVelocity.magnitude * driftSpeedModifier / ((float)tyresUpgradeLevel * 0.5f + 1f);
		targetBodyRoll = Mathf.Clamp(targetBodyRoll, -maxCarRoll, maxCarRoll);
		// Eases 10% of the way toward the target each frame instead of snapping to it.
		thisCarBodyRoll = Mathf.Lerp(thisCarBodyRoll, targetBodyRoll, carRollSpeed);
	}
	
	public virtual void UpdateBodyRock(Vector3 carVelocity)
	{
		// The target builds from frame-to-frame speed change. Speeding up by 0.5 at level 0 adds
		// -7.5, and the 0.9 decay then trims it to -6.75, so the body swings back once the speed
		// settles.
		targetBodyRock += (carVelocity.magnitude - thisCarPrevSpeed) * rockSpeedModifier / ((float)tyresUpgradeLevel + 1f);
		targetBodyRock *= 0.9f;
		targetBodyRock = Mathf.Clamp(targetBodyRock, -maxCarRock, maxCarRock);
		thisCarBodyRock = Mathf.Lerp(thisCarBodyRock, targetBodyRock, carRockSpeed);
	}
	
	public virtual void Update()
	{
		Vector3 carVelocity = thisCarRigidBody.velocity;
		UpdateBodyRoll(carVelocity);
		UpdateBodyRock(carVelocity);
		// Stored only after UpdateBodyRock has read the previous speed, so that the difference it
		// uses covers one frame.
		thisCarPrevSpeed = carVelocity.magnitude;
		// Roll is applied about local x and rock about local y.
		thisCarBodyTrans.localEulerAngles = new Vector3(thisCarBodyRoll, thisCarBodyRock, 0f);
		thisCarBodyTrans.localPosition = new Vector3(defaultPosX, defaultPosY, upgradedRideHeight);
	}
}
