/*
 * Spins the object about Y at rotSpeed degrees per second, around its own up axis when useUpAxis
 * is set, otherwise around world up.
 */
using UnityEngine;

[System.Serializable]
public class RotateGift : MonoBehaviour {

	private Transform thisObj;
	public float rotSpeed;
	public bool useUpAxis;

	public RotateGift() {
		rotSpeed = 1.0f;
	}

	public virtual void Start()  {
		thisObj = transform;		
	}

	public virtual void Update()  {
		if(useUpAxis)
		{
			thisObj.Rotate(0,Time.deltaTime*rotSpeed,0,Space.Self);	
		}
		else
		{
			thisObj.Rotate(0,Time.deltaTime*rotSpeed,0,Space.World);
		}
	}
}
