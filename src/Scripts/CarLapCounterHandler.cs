/*
 * Counts laps and track progress for one car from the lap-marker triggers it passes, and reports
 * the progress to the car logic or over the network. Markers run from 0 to 12, with 12 followed by
 * 0 at the lap line; progress is laps times 12 plus the current marker plus markUp. Initialise
 * must run before hitTrigger for progress to be reported.
 */
using System;

[Serializable]
public class CarLapCounterHandler : UnityEngine.MonoBehaviour
{
	private int numberOfCounters = Base_GameLogic_NEW.maxNoOfMarkers;
	
	private int lastMarkerPassed = -1;
	
	public int totalMarks = -1;
	
	private bool hasPassedFirstMarker;
	private int currentLap;
	private int lapsCompleted;
	private int highestLap;
	
	private bool movingForward = true;
	
	CarBaseLogic Script__CarLogic; 

	public int markUp;

	
	public virtual void Initialise ()
	{
		Script__CarLogic = (CarBaseLogic)transform.parent.GetComponent(typeof(CarBaseLogic));
		
	}
	
	
	
	/// <summary>
	/// The lap count is updated first, so the respawn point below uses the marker just hit.
	/// </summary>
	public virtual void hitTrigger(int markerHit)
	{		
		UpdateLapCount(markerHit);
		
		if (Script__CarLogic)
		{
			Script__CarLogic.setRespawnPoint(GameManager.lapMarkerTransform[lastMarkerPassed]);
			
			
			string totalProgressString = null;
			// Progress is sent as the car id and total marks separated by a semicolon.
			totalProgressString =  Script__CarLogic.getCarID() + ";" + totalMarks;
			
			
			if(NetService.isConnected && Script__CarLogic.isLocalPlayer)
			{	
				NetService.BroadcastMessageToEveryone(Script__CarLogic, "SetCarRaceProgress",totalProgressString, true);
			}
			else
			{
				Script__CarLogic.SetCarRaceProgress(totalProgressString);
			}	
			
			
		}
	}
	
	public virtual void UpdateLapCount(int thisMarker)
	{
		
		if(hasPassedFirstMarker == true)
		{
			// Passing 12 straight after 0 means the car crossed the lap line backwards, so the
			// next 12-to-0 crossing is not counted as a lap.
			if(thisMarker == 12 && lastMarkerPassed == 0)
			{
				movingForward = false;
			}
			else if(thisMarker == 0)
			{
				if(lastMarkerPassed == 12)
				{
					if(movingForward)
					{
						highestLap ++;
						markUp ++;
					}
					
					
					movingForward = true;
					currentLap = highestLap;	
					// Called before lastMarkerPassed is updated, so the total takes the lap-line
					// form; e.g. highestLap 2 and markUp 2 give 26.
					RecalculateTotal(thisMarker);
					
				}
				else if(lastMarkerPassed == 1)
				{
					movingForward = false;
				}
				else if(lastMarkerPassed == 0)
				{
					movingForward = true;
				}
			}
			else if(thisMarker > lastMarkerPassed && movingForward == true)
			{
				RecalculateTotal(thisMarker);
				
				
				movingForward = true;
			}
		}
		else
		{
			
			
			// Counting starts only once one of markers 0 to 3 has been passed.
			if(thisMarker >= 0 && thisMarker < 4)
			{
				hasPassedFirstMarker = true;
			}
			
		}
		
		
		lastMarkerPassed = thisMarker;
		
		
	}
	
	public virtual void RecalculateTotal(int thisMarker)
	{
		if(lastMarkerPassed != 12)
		{
			totalMarks = (highestLap * 12) + thisMarker + markUp;	
		}
		else
		{
			totalMarks = (highestLap * 12) + markUp;	
		}
		
	}
	
}
