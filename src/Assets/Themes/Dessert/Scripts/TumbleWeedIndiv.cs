/*
 * Moves a tumbleweed only while it is on screen. Becoming visible makes its rigidbody dynamic and
 * pushes it. After three unseen seconds the body turns kinematic and jumps to startPosition plus a
 * random offset within each axis's Neg-to-positive range.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TumbleWeedIndiv : MonoBehaviour 
{
	//Horizontal Movement
	
	public Vector3 startPosition;
	public bool forward=true;
	public float xRange;
	public float yRange;
	public float zRange;
	public float NegxRange;
	public float NegyRange;
	public float NegzRange;
	public bool allowMove=true;

	public virtual void  Start (){
		startPosition=gameObject.transform.position;
	}

	public virtual void  OnBecameVisible (){
		allowMove=true;
		rigidbody.isKinematic=false;
		PushWeed();
	}

	public virtual IEnumerator  OnBecameInvisible (){
		allowMove=false;
		yield return new WaitForSeconds (3);
		// If the weed becomes visible again within the three seconds, allowMove is set back to
		// true, and that cancels the reset.
		if(allowMove==false)
		{
			rigidbody.isKinematic=true;
			transform.position=new Vector3(startPosition.x+Random.Range(NegxRange, xRange), startPosition.y+Random.Range(NegyRange, yRange), startPosition.z+Random.Range(NegzRange, zRange));
		}
	}

	public virtual void  PushWeed (){
		if (forward&&!rigidbody.isKinematic)rigidbody.AddForce(1.8f, 0 ,Random.Range(-0.2f, 0.2f));
		else if (!rigidbody.isKinematic)
		rigidbody.AddForce(-1.8f, 0 ,Random.Range(-0.2f, 0.2f));
	}

	public virtual void  Main (){
		InvokeRepeating("PushWeed", 0, 1);
	}

}
