/*
 * Passes pickupType to the CarBaseLogic on the parent of a car collider that enters the trigger.
 * It then deactivates this object and its children, so the pickup is taken once.
 */
using UnityEngine;

[System.Serializable]
public class PickupTransmitter : MonoBehaviour 
{
	public GameObject target; 
	public int pickupType;

	public PickupTransmitter() {
	}
	
	public virtual void OnTriggerEnter( Collider other )
	{
		var hit = other.transform.parent;
		
		if (hit != null && hit.tag == "Car") 
		{
			var car  = (CarBaseLogic)hit.GetComponent(typeof (CarBaseLogic));
			car.getPickup(pickupType);
			gameObject.SetActiveRecursively(false);
		}
	}
}
