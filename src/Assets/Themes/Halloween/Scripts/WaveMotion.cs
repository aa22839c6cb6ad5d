/*
 * Sways this object around its starting position and rotation on a looping cycle. A timer runs
 * from 0 to 1 at speed cycles per second. Sine waves scaled by the range fields drive x, z and the
 * x and z rotations, while y and the y rotation lag a quarter cycle behind.
 */
using UnityEngine;

[System.Serializable]
public class WaveMotion : MonoBehaviour 
{
	public float xRange=2f;
	public float yRange=0.5f;
	public float zRange=1f;
	public float xRotRange;
	public float yRotRange;
	public float zRotRange;

	public float speed=0.5f;
	public float timingOffset;

	private float initialPosX;
	private float initialPosY;
	private float initialPosZ;
	private float initialRotX;
	private float initialRotY;
	private float initialRotZ;
	
	private float amount_lateral;
	private float amount_vertical;

	private float timer=0;

	public virtual void  Awake (){
		initialPosX = transform.position.x;
		initialPosY = transform.position.y;
		initialPosZ = transform.position.z;
		initialRotX = transform.localEulerAngles.x;
		initialRotY = transform.localEulerAngles.y;
		initialRotZ = transform.localEulerAngles.z;
		// Starts the cycle part way through: a timingOffset of 1.25 begins a quarter of the way
		// in.
		timer = timingOffset % 1;
	}

	public virtual void  Update (){
		timer += Time.deltaTime * speed;
		if (timer > 1) timer --;

		amount_lateral = Mathf.Sin(timer*Mathf.PI*2);
		// The quarter shift makes this a cosine, so at timer 0 lateral is 0 and vertical is 1, and
		// the motion traces an ellipse.
		amount_vertical = Mathf.Sin((timer+.25f)*Mathf.PI*2);

		Vector3 position = transform.position;
		position.x = initialPosX + amount_lateral*xRange;
		transform.position = position;
		position = transform.position;
		position.y = initialPosY + amount_vertical*yRange;
		transform.position = position;
		position = transform.position;
		position.z = initialPosZ + amount_lateral*zRange;
		transform.position = position;

		transform.localEulerAngles = new Vector3(initialRotX + amount_lateral*xRotRange, initialRotY + amount_vertical*yRotRange, initialRotZ + amount_lateral*zRotRange);
	}
}
