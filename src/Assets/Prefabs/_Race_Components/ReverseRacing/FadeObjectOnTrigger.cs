/*
 * Hides ObjectToFade while a collider tagged PlayerCar is inside this trigger and shows it again
 * when that collider leaves; other colliders are ignored.
 */
using UnityEngine;

[System.Serializable]
public class FadeObjectOnTrigger : MonoBehaviour 
{
	public GameObject ObjectToFade;

	public virtual void  OnTriggerEnter ( Collider other   )
	{
		if(other.tag!="PlayerCar")
		return;
		ObjectToFade.active = false;
	}

	public virtual void  OnTriggerExit ( Collider other   )
	{
		if(other.tag!="PlayerCar")
		return;
		ObjectToFade.active = true;
	}
}
