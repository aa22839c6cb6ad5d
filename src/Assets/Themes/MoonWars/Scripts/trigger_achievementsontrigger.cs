/*
 * On trigger entry, unlocks the achievement each set flag selects when the entering object is
 * tagged PlayerCar.
 */
using UnityEngine;

[System.Serializable]
public class trigger_achievementsontrigger : MonoBehaviour {
	public bool flyMeToMoon;
	public bool jumpIsland;

	public virtual void  OnTriggerEnter ( Collider other   ){
		// Looks up a child "LogicCollider" under an object with the collider's name, and falls
		// back to the collider's own object when none is found.
		GameObject otherRootObject = GameObject.Find(other.gameObject.name + "/LogicCollider");
		
		if(flyMeToMoon)
		{
			if (!otherRootObject)
				otherRootObject = other.gameObject;
			
			if(otherRootObject.tag == "PlayerCar")
				SocialKit.UnlockAchievement("FlyMeToTheMoon");
		}
		
		if(jumpIsland)
		{
			if (!otherRootObject)
				otherRootObject = other.gameObject;
			
			if(otherRootObject.tag == "PlayerCar")
				SocialKit.UnlockAchievement("UpNOver");
		}
	}
}
