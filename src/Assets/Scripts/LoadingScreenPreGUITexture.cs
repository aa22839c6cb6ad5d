/*
 * Covers the full screen with the controller's screenTexture, stretched to fit, on each GUI pass
 * until the controller's GUITextureLoaded flag is set.
 */
using UnityEngine;

[System.Serializable]
public class LoadingScreenPreGUITexture : MonoBehaviour {

	public LoadingScreenController Script__LoadingScreenController;

	public LoadingScreenPreGUITexture() {
	}	

	public virtual void OnGUI () {
			if((!Script__LoadingScreenController.GUITextureLoaded)) {
				GUI.DrawTexture(new Rect(0,0, Screen.width, Screen.height), Script__LoadingScreenController.screenTexture, ScaleMode.StretchToFill);
			}
	}
}
