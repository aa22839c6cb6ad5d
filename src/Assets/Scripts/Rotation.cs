/*
 * Lets the player spin and tilt a showcase car by touch, mouse or stick, and spins it slowly on
 * its own until it is grabbed. Each frame Update reads input, which can set hitCar and feed
 * OrbitView. RotatePivot then turns this transform by pivotInertia, and a release clears hitCar.
 * Start also spawns the RotateCar resource into a static holdingObject, which toggleStateOn and
 * toggleStateOff show or hide.
 */
using UnityEngine;

[System.Serializable]
public class Rotation : MonoBehaviour {

	private Transform thisObj;
	public float rotSpeed;
	
	private bool released;
	public bool hitCar;
		
	private float pivotInertia;
	private float touchRatio;
	private Vector2 touchPosition;
	public Transform pivotTilt;
	private float pivotMaxDownAngle;
	private float pivotMaxUpAngle;
	private Vector2 touchDelta;
	private int prevDelta;

	public Camera sceneCamera;

	public bool spinOn;
	public float alter;
	
	private bool playPC;
	private bool playDevice;
	
	public float rightstick;
	public float leftstick;
	
	[System.NonSerialized]
	private static GameObject holdingObject;

	public Rotation() {
		rotSpeed = 1.0f;
		
		touchRatio = -0.4f;
		pivotMaxDownAngle = 20.0f;
		pivotMaxUpAngle = 60.0f;
		
		spinOn = true;
		alter = 25;
	}

	public virtual void Awake () {
		playDevice = true;
	}

	public virtual void Start()  {
		var objectToLoad ="RotateCar";
		thisObj = transform;
		Instantiate(Resources.Load(objectToLoad), thisObj.transform.position, Quaternion.identity);
		holdingObject = GameObject.Find("RotateCar(Clone)");
		holdingObject.active = false;
	}

	public virtual void Update()  {
		
        if(playPC)
        {
            HandleMouse();
        }
        else
        {
            HandleTouch();
        }

		RotatePivot();
		
		if(released)
		{
			// Clearing hitCar leaves pivotInertia as it is, so with spinOn off the car coasts at
			// the last drag speed until restartSpin is called.
			hitCar = false;
		}
		
		if(GameManager.isPC)
		{
			HandleController();
		}

	}

	public virtual void HandleTouch () {

		var count = Input.touchCount;
		if (count ==0)
		{
			released = true;
		}
		else if( count ==1) 
		{
			Touch touch = Input.GetTouch(0);

			if(touch.phase == TouchPhase.Began)
			{
				released = false;
				
				RaycastHit hit;
				hitCar = false;
				
				// Only a ray that hits a PlayerCar-tagged collider within 200 units grabs the car
				// and stops the auto-spin.
				if (Physics.Raycast(sceneCamera.ScreenPointToRay(touch.position), out hit, 200)) 
				{
					pivotInertia = 0;

					var carHit = hit.collider.gameObject;
					Debug.Log(carHit.name);
					
					if(carHit.tag=="PlayerCar")
					{
						hitCar = true;
						spinOn = false;
					}
				} 
			}
			
			if(touch.phase ==TouchPhase.Moved)
			{
				if(hitCar)
				{
					OrbitView(touch.deltaPosition);
				}
			}
	
		}
	
		else 
		{
			//Neither 0 or 1- Disable
			released = true;

		}

	}

	public virtual void OrbitView ( Vector2 touchDelta )
	{
	
		var delta =1;
		if(touchDelta.x < 0) 
		{
			delta =-1;
		}
		
		// When the drag reverses direction, the old inertia is dropped so it does not carry into
		// the new swipe.
		if (delta != prevDelta) {
			pivotInertia = 0;
		}
		prevDelta = delta;
		
		// Horizontal drag sets the spin only past a threshold. With touchRatio -0.4, |x| must
		// exceed 1.25, so x = 10 gives -4 degrees per frame.
		if (Mathf.Abs(touchDelta.x * touchRatio) > Mathf.Abs(touchRatio) +0.10f) {
			pivotInertia = touchDelta.x * touchRatio;
		}
		
	    // Vertical drag pitches pivotTilt by -0.2 degrees per unit, clamped between 20 and 60
	    // degrees.
	    if(Mathf.Abs(touchDelta.y) > 1.5f) {
			var newPitch = Mathf.Clamp(pivotTilt.localEulerAngles.x +(touchDelta.y * -0.2f), pivotMaxDownAngle, pivotMaxUpAngle);
			Vector3 tiltAngles = pivotTilt.localEulerAngles;
			tiltAngles.x = newPitch;
			pivotTilt.localEulerAngles = tiltAngles;
        }
	}
	
	public virtual void RotatePivot ()
	{
		thisObj.Rotate(Vector3.up * pivotInertia);
		if(hitCar) {
			// Lerp clamps its factor to 1, so at 60 fps (0.0167 * 100) a held car's inertia drops
			// to zero at once.
			pivotInertia = Mathf.Lerp(pivotInertia,0,Time.deltaTime * 100);
		}
		else if(spinOn) {
			// Auto-spin sets a fresh small step each frame rather than adding to the previous one.
			pivotInertia = Time.deltaTime*rotSpeed;
		}
	}
	
	public virtual void HandleMouse()
	{
		
        touchPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        if (Input.GetMouseButtonDown(0))
        {
            released = false;
            RaycastHit hit;
            hitCar = false;
			
            if (Physics.Raycast(sceneCamera.ScreenPointToRay(touchPosition), out hit, 200))
            {
                var carHit = hit.collider.gameObject;
					
			    if(carHit.tag=="PlayerCar")
			    {
				    hitCar = true;
				    spinOn = false;
			    }
            }
        }

        if (Input.GetMouseButton(0) && hitCar)
        {
            // Mouse axis deltas are scaled by 25 horizontally and 20 vertically before they reach
            // the thresholds in OrbitView.
            OrbitView(new Vector2(Input.GetAxis("Mouse X") * 25, Input.GetAxis("Mouse Y")* 20));
        }

        if (Input.GetMouseButtonUp(0))
        {
            released = true;
        }
	}

	public virtual void HandleController () {
		
		// A stick outside the 0.25 dead zone grabs the car. rightstick spins it and leftstick
		// tilts it, each scaled by 5.
		if(rightstick <-0.25f || rightstick >0.25f || leftstick <-0.25f || leftstick >0.25)
		{
			hitCar = true;
			spinOn = false;
		}
		
		if(hitCar)
		{
			OrbitView(new Vector2(rightstick * (5.0f), leftstick * (5.0f)));
		}

		if(rightstick > -0.25 && rightstick < 0.25f && leftstick > -0.25f && leftstick < 0.25f)
		{
			released = true;
		}
		
	}
	
	public virtual void restartSpin()
	{
		spinOn = true; 

	}
	
	public static void toggleStateOn()
	{
		holdingObject.active = true;
	}
	public static void toggleStateOff()
	{
		holdingObject.active = false;
	}
}
