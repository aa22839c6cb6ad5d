/*
 * At start, sets every animation state on this object to 70% speed.
 */
using UnityEngine;

[System.Serializable]
public class slowAnimation : MonoBehaviour {
	
	public virtual void  Start (){
		foreach (AnimationState anim in animation){
			anim.speed = 0.7f;
		}
	}
}
