/*
 * After a start delay, fades the GUI texture's alpha down from 1, then enables an optional object
 * and destroys its own game object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FadeOut : MonoBehaviour {
	public bool on= true;
	
	private GUITexture myTex;
	private float alpha= 1.0f;
	public float speed= 0.01f;
	public float startDelay;
	public virtual IEnumerator Start() {
		 myTex= guiTexture; 
		 yield return new WaitForSeconds(startDelay); 
		 ready= true;
	}
	private bool ready;
	public GameObject enableOnDeath;
	public virtual void Update () {
		if(ready) {
			Color color= myTex.color;
			color.a= alpha;
			myTex.color= color;
			// Alpha drops per frame, not per second, so at a speed of 0.01 the fade lasts about
			// 100 frames.
			alpha-= speed;	
			if(alpha < 0.01f) {
				if(enableOnDeath != null) { enableOnDeath.SetActiveRecursively(true); } 
				Destroy(gameObject);
			}
		}
	}
}
