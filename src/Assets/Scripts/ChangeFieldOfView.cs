/*
 * Sets the camera's field of view to 39 when the aspect is at least 1.7, then removes itself.
 */
using UnityEngine;

[System.Serializable]
public class ChangeFieldOfView : MonoBehaviour {
	private float screenAspect;
	
	public virtual void Start() {
		screenAspect = 1f * Screen.width / Screen.height;
		
		if (screenAspect >= 1.7f) {
			camera.fieldOfView = 39;
		}
		
		Destroy(this);
	}
}
