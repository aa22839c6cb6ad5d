/*
 * Swaps this collider's dynamic friction for replacementFriction for a while: it saves the current
 * value, waits frictionDelay seconds, then restores the saved value and removes this component.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FrictionOverride : MonoBehaviour {
	
	private float baseFriction;
	public int replacementFriction = 1;
	public float frictionDelay = 1.0f;


	public virtual IEnumerator Start (){
		baseFriction = collider.material.dynamicFriction;
		collider.material.dynamicFriction = replacementFriction;
		
		yield return new WaitForSeconds(frictionDelay);
		
		collider.material.dynamicFriction = baseFriction;
		Destroy(this);
	}

}
