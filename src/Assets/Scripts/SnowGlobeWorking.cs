using UnityEngine;

[System.Serializable]
public class SnowGlobeWorking : MonoBehaviour {

	private ParticleSystem pEmitter;

	private float myAccelerometer1;
    private float myAccelerometer2;
    private float myAccelerometer3;
	public float intertia;

	public SnowGlobeWorking() {
	}	
	public virtual void Start()  {
	}

	public virtual void Update()  {
		
		myAccelerometer1  = Input.acceleration.x * 0.1f + myAccelerometer1  * 0.9f;
        myAccelerometer2 = Input.acceleration.y * 0.1f + myAccelerometer2 * 0.9f;
        myAccelerometer3 = Input.acceleration.z * 0.1f + myAccelerometer3 * 0.9f;
    
        var deceleration=0.008;
        
        var xx = Input.acceleration.x - myAccelerometer1;
        var yy = Input.acceleration.y - myAccelerometer2;
        var zz = Input.acceleration.z - myAccelerometer3;
        
        var currentAccel = Mathf.Sqrt(xx*xx+yy*yy+zz*zz);
        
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
