/*
 * Measures race time from Time.time in FixedUpdate and shows it as minutes, seconds and
 * hundredths. Each digit quad's UVs are shifted along a row of digit images. Start calls
 * initialize, which caches the meshes, reads one digit's UV width from the hundredths mesh and
 * sets the display cap: 3599.99 s with a tens-of-minutes quad, 599.99 s without. startTimer and
 * stopTimer gate counting. pauseTimer and resumeTimer move startTime past the paused span. Update
 * redraws on every sixth frame only.
 */
using UnityEngine;

[System.Serializable]
public class UITimerHandler : MonoBehaviour 
{
	private float startTime;
	private float currentTime;
	/// <summary>
	/// Time.time when paused; resumeTimer uses it to move startTime.
	/// </summary>
	private float pausedTime;
	
	private bool thisIsActive;
	private bool thisIsPaused;
	
	/// <summary>
	/// Caps only what the digits show; currentTime itself keeps growing.
	/// </summary>
	private float maxDisplayableTime;
	
	private Mesh Mesh__secondsHundredths;
	private Mesh Mesh__secondsTenths;
	private Mesh Mesh__secondsOnes;
	private Mesh Mesh__secondsTens;
	private Mesh Mesh__minutesOnes;
	private Mesh Mesh__minutesTens;
	
	public GameObject Object__secondsHundredths;
	public GameObject Object__secondsTenths;
	public GameObject Object__secondsOnes;
	public GameObject Object__secondsTens;
	public GameObject Object__minutesOnes;
	public GameObject Object__minutesTens;
	
	Vector2[] uvs;
	Vector2[] uvs_default;
	/// <summary>
	/// Width of one digit cell in UV space. Digit d is drawn by shifting U by d times this width,
	/// so the texture must hold the digits 0 to 9 side by side in order.
	/// </summary>
	public float uvs_Usize;
	public float uvs_Vsize;
	
	int frameN = 0;
	
	
	
	public virtual void Start () 
	{
		initialize();
	}
	
	
	public virtual void Update () 
	{
		frameN++;
		// frameN climbs to 6, then resets, so the digits redraw once every six frames.
		if(frameN < 6)
			return;
		
		frameN = 0;
		
		// A paused timer also freezes the display.
		if(thisIsPaused == true)
			return;
		
		float shownTime = maxDisplayableTime;
		if(currentTime < shownTime)
			shownTime = currentTime;
		
		Object__secondsHundredths.active = true;
		// The hundredths digit. For a shownTime of 83.47, floor(8347) % 10 gives 7.
		float offset = Mathf.FloorToInt(shownTime*100) % 10 * uvs_Usize;
		uvs[0] = new Vector2 ( uvs_default[0].x+offset , uvs_default[0].y );
		uvs[1] = new Vector2 ( uvs_default[1].x+offset , uvs_default[1].y );
		uvs[2] = new Vector2 ( uvs_default[2].x+offset , uvs_default[2].y );
		uvs[3] = new Vector2 ( uvs_default[3].x+offset , uvs_default[3].y );
		Mesh__secondsHundredths.uv = uvs;
		
		
		Object__secondsTenths.active = true;
		// The tenths digit: floor(834.7) % 10 gives 4.
		offset = Mathf.FloorToInt(shownTime*10) % 10 * uvs_Usize;
		uvs[0] = new Vector2 ( uvs_default[0].x+offset , uvs_default[0].y );
		uvs[1] = new Vector2 ( uvs_default[1].x+offset , uvs_default[1].y );
		uvs[2] = new Vector2 ( uvs_default[2].x+offset , uvs_default[2].y );
		uvs[3] = new Vector2 ( uvs_default[3].x+offset , uvs_default[3].y );
		Mesh__secondsTenths.uv = uvs;
		
		
		Object__secondsOnes.active = true;
		// The seconds ones digit: 83 % 10 gives 3.
		offset = Mathf.FloorToInt(shownTime) % 10 * uvs_Usize;
		uvs[0] = new Vector2 ( uvs_default[0].x+offset , uvs_default[0].y );
		uvs[1] = new Vector2 ( uvs_default[1].x+offset , uvs_default[1].y );
		uvs[2] = new Vector2 ( uvs_default[2].x+offset , uvs_default[2].y );
		uvs[3] = new Vector2 ( uvs_default[3].x+offset , uvs_default[3].y );
		Mesh__secondsOnes.uv = uvs;
		
		
		Object__secondsTens.active = true;
		// Tens of seconds within the minute: 83 % 60 is 23, and times 0.1 floored gives 2.
		offset = Mathf.FloorToInt((shownTime%60)*0.1f) % 10 * uvs_Usize;
		uvs[0] = new Vector2 ( uvs_default[0].x+offset , uvs_default[0].y );
		uvs[1] = new Vector2 ( uvs_default[1].x+offset , uvs_default[1].y );
		uvs[2] = new Vector2 ( uvs_default[2].x+offset , uvs_default[2].y );
		uvs[3] = new Vector2 ( uvs_default[3].x+offset , uvs_default[3].y );
		Mesh__secondsTens.uv = uvs;
		
		
		Object__minutesOnes.active = true;
		// This multiplies by 1/60 to get whole minutes: 83 s gives 1. The % 10 keeps only the
		// minute's ones digit.
		offset = Mathf.FloorToInt((shownTime)*0.01666666666666667f) % 10 * uvs_Usize;
		uvs[0] = new Vector2 ( uvs_default[0].x+offset , uvs_default[0].y );
		uvs[1] = new Vector2 ( uvs_default[1].x+offset , uvs_default[1].y );
		uvs[2] = new Vector2 ( uvs_default[2].x+offset , uvs_default[2].y );
		uvs[3] = new Vector2 ( uvs_default[3].x+offset , uvs_default[3].y );
		Mesh__minutesOnes.uv = uvs;
		
		// Unity's object-to-bool test is false when this quad is unassigned.
		if (Object__minutesTens)
		{
			if(shownTime >= 600.0f)
			{
				Object__minutesTens.active = true;
				// This multiplies by 1/600, giving tens of minutes: 725 s gives 1.
				offset = Mathf.FloorToInt((shownTime)*0.0016666666666666666f) % 10 * uvs_Usize;
				uvs[0] = new Vector2 ( uvs_default[0].x+offset , uvs_default[0].y );
				uvs[1] = new Vector2 ( uvs_default[1].x+offset , uvs_default[1].y );
				uvs[2] = new Vector2 ( uvs_default[2].x+offset , uvs_default[2].y );
				uvs[3] = new Vector2 ( uvs_default[3].x+offset , uvs_default[3].y );
				Mesh__minutesTens.uv = uvs;
			}
			else
			{
				Object__minutesTens.active = false;
			}
		}
	}
	
	
	public virtual void FixedUpdate () 
	{
		if(thisIsPaused == true)
			return;
		
		// Time is recomputed from startTime on each fixed step, so a setTime value lasts only
		// while the timer is stopped or paused.
		if(thisIsActive == true)
			currentTime = Time.time - startTime;
	}
	
	
	
	
	public virtual void initialize()
	{
		Mesh__secondsHundredths = (Object__secondsHundredths.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		Mesh__secondsTenths = (Object__secondsTenths.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		Mesh__secondsOnes = (Object__secondsOnes.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		Mesh__secondsTens = (Object__secondsTens.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		Mesh__minutesOnes = (Object__minutesOnes.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		
		if(Object__minutesTens)
		{
			Mesh__minutesTens = (Object__minutesTens.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
			maxDisplayableTime = 3599.99f;
		}
		else
		{
			maxDisplayableTime = 599.99f;
		}
		
		currentTime = 0;
		thisIsActive = false;
		
		uvs = new Vector2[4];
		uvs_default = new Vector2[4];
		
		// Every digit mesh gets UVs built from these hundredths-mesh defaults, so all digit quads
		// must share its UV layout.
		uvs_default = Mesh__secondsHundredths.uv;
		uvs_Usize = uvs_default[ 1].x-uvs_default[ 0].x;
		uvs_Vsize = 0;
	}
	
	public virtual void startTimer()
	{
		startTime = Time.time;
		currentTime = 0;
		thisIsActive = true;
	}
	
	public virtual void stopTimer()
	{
		thisIsActive = false;
	}
	
	/// <summary>
	/// This restarts from zero without changing whether the timer is running.
	/// </summary>
	public virtual void resetTimer()
	{
		startTime = Time.time;
		currentTime = 0;
	}
	
	public virtual void setTime(float newTime)
	{
		currentTime = newTime;
	}
	
	public virtual float getTime()
	{
		return currentTime;
	}
	
	public virtual void pauseTimer()
	{
		thisIsPaused = true;
		pausedTime = Time.time;
	}
	
	/// <summary>
	/// Adding the paused span to startTime removes it from the count. Started at 10, paused at 30
	/// and resumed at 45, startTime becomes 25 and the timer reads 20 at 45.
	/// </summary>
	public virtual void resumeTimer()
	{
		startTime += Time.time-pausedTime;
		thisIsPaused = false;
	}
	
	/// <summary>
	/// This uses the uncapped currentTime. 83.47 s gives " 1:23.47" and 3725 s gives "62:05.00".
	/// Minutes below 10 are padded with a space, and seconds and hundredths with a zero.
	/// </summary>
	public virtual string GetTimeAsFormattedString()
	{
		int hundredths 	= Mathf.FloorToInt(currentTime*100) % 100;
		int secs 		= Mathf.FloorToInt(currentTime) % 60;
		int minutes 	= (int)((currentTime)*0.01666666666666667f);
		
		string hundredthsString = string.Empty;
		string secondsString = string.Empty;
		string minutesString = string.Empty;
		
		if(hundredths < 10)
			hundredthsString = "0"+hundredths;
		else
			hundredthsString = string.Empty+hundredths;
		
		if( secs < 10 )
			secondsString = "0"+secs;
		else
			secondsString = string.Empty+secs;
		
		if(minutes < 10)
			minutesString = " "+minutes;
		else
			minutesString = string.Empty+minutes;
		
		
		return string.Empty +minutesString +":" +secondsString +"." +hundredthsString;
	}
}
