/*
 * Shows the average frame rate on the attached GUIText and refreshes it every updateInterval
 * seconds, half a second by default.
 */
using UnityEngine;

[System.Serializable]
public class FPS : MonoBehaviour {
	public float updateInterval;

	private float accum;
	private int frames;
	private float timeleft;
	
	public FPS() {
		updateInterval = 0.5f;
	}
	
	public virtual void Start() {
		if (!guiText) {
			print ("FramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}
		timeleft = updateInterval;
	}
	
	public virtual void Update() {
		timeleft -= Time.deltaTime;
		// Each frame adds its rate, scaled by the time scale, and a refresh divides that sum by
		// the number of frames.
		accum += Time.timeScale/Time.deltaTime;
		frames ++;
		if( timeleft <= 0f ) {		
			guiText.text = string.Empty + (accum / frames).ToString("f2");						
			timeleft = updateInterval;
			accum = 0f;
			frames = 0;
		}
	}
}
