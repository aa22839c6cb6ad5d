/*
 * Rotates this object around the world Z axis when the device is shaken, and the spin decays over
 * time.
 */
using UnityEngine;

[System.Serializable]
public class SnowGlobeWorking : MonoBehaviour {

	private ParticleSystem pEmitter;

	private float smoothedAccelX;
    private float smoothedAccelY;
    private float smoothedAccelZ;
	public float intertia;

	public SnowGlobeWorking() {
	}	
	public virtual void Start()  {
	}

	public virtual void Update()  {
		
		// Smoothing with a factor of 0.1 tracks the slow part of the acceleration, so subtracting
		// it leaves only sudden shakes.
		smoothedAccelX  = Input.acceleration.x * 0.1f + smoothedAccelX  * 0.9f;
        smoothedAccelY = Input.acceleration.y * 0.1f + smoothedAccelY * 0.9f;
        smoothedAccelZ = Input.acceleration.z * 0.1f + smoothedAccelZ * 0.9f;
    
        var deceleration=0.008;
        
        var xx = Input.acceleration.x - smoothedAccelX;
        var yy = Input.acceleration.y - smoothedAccelY;
        var zz = Input.acceleration.z - smoothedAccelZ;
        
        var currentAccel = Mathf.Sqrt(xx*xx+yy*yy+zz*zz);
        
        // Inertia loses 0.8% each frame. A shake of 2 or more adds 25, capped at 250 degrees per
        // second.
        intertia -= (float)deceleration*intertia;

        if(intertia<0)
        {
        	intertia = 0;
        }
        
        if(currentAccel>=2)
        {
        	intertia+=25;

        	if(intertia>250)
        	{
        		intertia=250;
        	}
        }
        
        transform.Rotate(Vector3.forward ,intertia*Time.deltaTime, Space.World);
        
	}
}
