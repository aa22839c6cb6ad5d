/*
 * Sets this renderer's material render queue to renderPosition once, at start.
 */
using UnityEngine;

[System.Serializable]
public class ForceRenderPosition : MonoBehaviour {
	
	public int renderPosition = 3000;

	public virtual void  Start (){
		renderer.material.renderQueue = renderPosition;
	}
	
}
