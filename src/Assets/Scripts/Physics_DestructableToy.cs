/*
 * Plays a random impact clip on hard collisions. Once five seconds have passed since Start, the
 * object also destroys itself a set delay after its next collision.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Physics_DestructableToy : MonoBehaviour {

	public bool isDestroyed;
	public int timeUntilDestroy;
	private Transform trans;
	public bool impactSound;
	public AudioClip[] impactSoundFile;
	public float minMagnitude;

	private bool isReady;

	public Physics_DestructableToy() {
		isDestroyed = true;
		timeUntilDestroy = 5;
		minMagnitude = 2f;
	}

	public virtual IEnumerator Start () {
		trans = transform;
		yield return new WaitForSeconds(5);
		isReady = true;
	}

	public virtual void OnCollisionEnter( Collision collision )
	{
		if(isDestroyed && isReady) 
		{
			StartCoroutine(destroyMe());
		}
		
		// relativeVelocity.magnitude is the collision speed. Random.Range with ints excludes its
		// upper bound, so the index always falls within the clip array.
		if(impactSound && collision.relativeVelocity.magnitude > minMagnitude)
		{
			AudioSource.PlayClipAtPoint(impactSoundFile[Random.Range(0,impactSoundFile.Length)],trans.position);
		}
	}

	public virtual IEnumerator destroyMe()
	{
		 yield return new WaitForSeconds(timeUntilDestroy);

 		 Destroy(gameObject);
	}
}
