/*
 * Moves a tracker collider onto the target car each physics step while active. When the tracker
 * enters trigger i, camera i is enabled, and its position, rotation and field of view are copied
 * to the main camera. Triggers and cameras pair by index.
 */
using UnityEngine;

[System.Serializable]
public class ReplayHandler : MonoBehaviour 
{
	private bool thisIsActive;
	
	/*REAR CAM MODE*/
	public Camera[] replayCamera;
	private int activeCamera;
	
	public Collider[] replayCameraTrigger;
	
	public Collider replayTracker;
	public Transform targetCar;
	
	public Camera mainCamera;
	
	public ReplayHandler() {
	}	
	
	public virtual void Awake ()
	{
		int i;
		// The loop runs by trigger count, so replayCamera needs at least as many entries as
		// replayCameraTrigger.
		for(i=0; i<replayCameraTrigger.Length; i++)
		{
			replayCamera[i].enabled = false;
		}
	}
	
	public virtual void Start ()
	{
	
	}

	public virtual void Update ()
	{
		if(thisIsActive)
		{
		
		}

	}
	
	public virtual void FixedUpdate ()
	{
		if(thisIsActive){
			replayTracker.transform.position = targetCar.position;
		}

	}
	
	public virtual void activate ()
	{
		thisIsActive = true;
		mainCamera.enabled = false;
		replayCamera[0].enabled = true;
	}
	
	public virtual void deactivate ()
	{
		thisIsActive = false;
	}
	
	public virtual void trackThisCar ( Transform car)
	{
		targetCar = car;
	}
	
	public virtual void trackerHitTrigger ( Collider hit)
	{
		for(var i=0; i<replayCameraTrigger.Length; i++)
		{
			if(hit == replayCameraTrigger[i])
			{
				// The previous camera is disabled before switching. activeCamera starts at 0,
				// which matches the camera enabled by activate.
				replayCamera[activeCamera].enabled = false;
				activeCamera = i;
				
				mainCamera.transform.position = replayCamera[i].transform.position;
				mainCamera.transform.rotation = replayCamera[i].transform.rotation;
				mainCamera.fieldOfView = replayCamera[i].fieldOfView;
				replayCamera[i].enabled = true;
				
			}
		}
		
	}
}
