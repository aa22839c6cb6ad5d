/*
 * Runs a race start sequence of numeral displays and two rows of five lights, stepping once per
 * elapsed second after startCountdown. A currentCount of -2 means idle. startCountdown sets it to
 * 4 with one second to go, so only the light housing shows first. Then come 3 with all red lights,
 * 2 and 1 with fewer reds, and 0 with "Go" and all greens. At -1 everything, including the
 * housing, is hidden. One second later the count reaches -2, no branch matches, and Update goes
 * idle again. Each visible numeral shrinks from 1.5 to 1.0 scale over its second.
 */
using UnityEngine;

[System.Serializable]
public class UIRaceCountdownHandler : MonoBehaviour 
{
	public GameObject UI_display_RaceCountdown_1;
	public GameObject UI_display_RaceCountdown_2;
	public GameObject UI_display_RaceCountdown_3;
	public GameObject UI_display_RaceCountdown_Go;
	public GameObject UI_display_RaceCountdown_Lights;
	public GameObject UI_display_RaceCountdown_GreenLight1;
	public GameObject UI_display_RaceCountdown_GreenLight2;
	public GameObject UI_display_RaceCountdown_GreenLight3;
	public GameObject UI_display_RaceCountdown_GreenLight4;
	public GameObject UI_display_RaceCountdown_GreenLight5;
	public GameObject UI_display_RaceCountdown_RedLight1;
	public GameObject UI_display_RaceCountdown_RedLight2;
	public GameObject UI_display_RaceCountdown_RedLight3;
	public GameObject UI_display_RaceCountdown_RedLight4;
	public GameObject UI_display_RaceCountdown_RedLight5;
	
	/// <summary>
	/// Runs from 4 down to -2. Any value below -1 stops Update.
	/// </summary>
	private int currentCount ;
	/// <summary>
	/// This is the time left in the current step, in seconds.
	/// </summary>
	private float currentSubSecond ;
	
	public virtual void Start()
	{
		// Starting at -2 keeps Update idle until startCountdown is called.
		currentCount = -2;
		
		UI_display_RaceCountdown_3.active = false;
		UI_display_RaceCountdown_2.active = false;
		UI_display_RaceCountdown_1.active = false;
		UI_display_RaceCountdown_Go.active = false;
		UI_display_RaceCountdown_Lights.active = false;
		
		UI_display_RaceCountdown_GreenLight1.active = false;
		UI_display_RaceCountdown_GreenLight2.active = false;
		UI_display_RaceCountdown_GreenLight3.active = false;
		UI_display_RaceCountdown_GreenLight4.active = false;
		UI_display_RaceCountdown_GreenLight5.active = false;
		
		UI_display_RaceCountdown_RedLight1.active = false;
		UI_display_RaceCountdown_RedLight2.active = false;
		UI_display_RaceCountdown_RedLight3.active = false;
		UI_display_RaceCountdown_RedLight4.active = false;
		UI_display_RaceCountdown_RedLight5.active = false;
	}
	
	public virtual void Update()
	{
		if(currentCount < -1)
			return;
		
		currentSubSecond-=Time.deltaTime;
		
		if(currentSubSecond <= 0)
		{
			// Adding one second, rather than resetting to 1, carries any overshoot into the next
			// step: -0.02 becomes 0.98. A frame longer than a second still advances only one step.
			currentSubSecond++;
			currentCount--;
			
			if(currentCount == 3)
			{
				UI_display_RaceCountdown_3.active = true;
				UI_display_RaceCountdown_2.active = false;
				UI_display_RaceCountdown_1.active = false;
				UI_display_RaceCountdown_Go.active = false;
				
				UI_display_RaceCountdown_RedLight1.active = true;
				UI_display_RaceCountdown_RedLight2.active = true;
				UI_display_RaceCountdown_RedLight3.active = true;
				UI_display_RaceCountdown_RedLight4.active = true;
				UI_display_RaceCountdown_RedLight5.active = true;
			}			
			else if(currentCount == 2)
			{
				UI_display_RaceCountdown_3.active = false;
				UI_display_RaceCountdown_2.active = true;
				UI_display_RaceCountdown_1.active = false;
				UI_display_RaceCountdown_Go.active = false;
			
				// Step 2 leaves only the middle three red lights on.
				UI_display_RaceCountdown_RedLight1.active = false;
				UI_display_RaceCountdown_RedLight2.active = true;
				UI_display_RaceCountdown_RedLight3.active = true;
				UI_display_RaceCountdown_RedLight4.active = true;
				UI_display_RaceCountdown_RedLight5.active = false;
			}			
			else if(currentCount == 1)
			{
				UI_display_RaceCountdown_3.active = false;
				UI_display_RaceCountdown_2.active = false;
				UI_display_RaceCountdown_1.active = true;
				UI_display_RaceCountdown_Go.active = false;
				
				// Red lights 1 and 5 are left alone here because step 2 already hid them, so steps
				// must run in order.
				UI_display_RaceCountdown_RedLight2.active = false;
				UI_display_RaceCountdown_RedLight3.active = true;
				UI_display_RaceCountdown_RedLight4.active = false;
			}			
			else if(currentCount == 0)
			{
				UI_display_RaceCountdown_3.active = false;
				UI_display_RaceCountdown_2.active = false;
				UI_display_RaceCountdown_1.active = false;
				UI_display_RaceCountdown_Go.active = true;
				
				// Only light 3 needs turning off, because steps 2 and 1 cleared the other reds.
				UI_display_RaceCountdown_RedLight3.active = false;
				
				UI_display_RaceCountdown_GreenLight1.active = true;
				UI_display_RaceCountdown_GreenLight2.active = true;
				UI_display_RaceCountdown_GreenLight3.active = true;
				UI_display_RaceCountdown_GreenLight4.active = true;
				UI_display_RaceCountdown_GreenLight5.active = true;
			}			
			else if(currentCount == -1)
			{
				// This clears every display, including the housing. The next step drops the count
				// to -2 and ends updates.
				UI_display_RaceCountdown_3.active = false;
				UI_display_RaceCountdown_2.active = false;
				UI_display_RaceCountdown_1.active = false;
				UI_display_RaceCountdown_Go.active = false;
				UI_display_RaceCountdown_Lights.active = false;
				
				UI_display_RaceCountdown_GreenLight1.active = false;
				UI_display_RaceCountdown_GreenLight2.active = false;
				UI_display_RaceCountdown_GreenLight3.active = false;
				UI_display_RaceCountdown_GreenLight4.active = false;
				UI_display_RaceCountdown_GreenLight5.active = false;
				
				UI_display_RaceCountdown_RedLight1.active = false;
				UI_display_RaceCountdown_RedLight2.active = false;
				UI_display_RaceCountdown_RedLight3.active = false;
				UI_display_RaceCountdown_RedLight4.active = false;
				UI_display_RaceCountdown_RedLight5.active = false;
			}
		}
		
		float fontScale = 1.0f;
		
		if(currentCount == 3)
		{
			// The scale is 1 plus half the time left: 1.5 at the start of the step and 1.2 with
			// 0.4 s left.
			fontScale = 1.0f + 0.5f*currentSubSecond;
			UI_display_RaceCountdown_3.transform.localScale = new Vector3( fontScale,fontScale,1.0f );
		}
		else if(currentCount == 2)
		{
			fontScale = 1.0f + 0.5f*currentSubSecond;
			UI_display_RaceCountdown_2.transform.localScale = new Vector3( fontScale,fontScale,1.0f );
		}
		else if(currentCount == 1)
		{
			fontScale = 1.0f + 0.5f*currentSubSecond;
			UI_display_RaceCountdown_1.transform.localScale = new Vector3( fontScale,fontScale,1.0f );
		}
		else if(currentCount == 0)
		{
			fontScale = 1.0f + 0.5f*currentSubSecond;
			UI_display_RaceCountdown_Go.transform.localScale = new Vector3( fontScale,fontScale,1.0f );
		}
		
	}
	
	/// <summary>
	/// This can be called again to restart, because it resets every display and the timing.
	/// </summary>
	public virtual void startCountdown()
	{
		// Starting one above 3 gives a first second that shows only the light housing.
		currentCount = 4;
		currentSubSecond = 1.0f;
		
		UI_display_RaceCountdown_3.active = false;
		UI_display_RaceCountdown_2.active = false;
		UI_display_RaceCountdown_1.active = false;
		UI_display_RaceCountdown_Go.active = false;
		UI_display_RaceCountdown_Lights.active = true;
		
		UI_display_RaceCountdown_GreenLight1.active = false;
		UI_display_RaceCountdown_GreenLight2.active = false;
		UI_display_RaceCountdown_GreenLight3.active = false;
		UI_display_RaceCountdown_GreenLight4.active = false;
		UI_display_RaceCountdown_GreenLight5.active = false;
		
		UI_display_RaceCountdown_RedLight1.active = false;
		UI_display_RaceCountdown_RedLight2.active = false;
		UI_display_RaceCountdown_RedLight3.active = false;
		UI_display_RaceCountdown_RedLight4.active = false;
		UI_display_RaceCountdown_RedLight5.active = false;
		
		// This matches the 1.5 that the per-frame formula gives "3" at the start of its step.
		UI_display_RaceCountdown_3.transform.localScale = new Vector3( 1.5f,1.5f,1.0f );
	}
}
