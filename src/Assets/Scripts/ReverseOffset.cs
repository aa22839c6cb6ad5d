/*
 * On Awake, adds yOffset to the local Y rotation in reverse races.
 */
using UnityEngine;

[System.Serializable]
public class ReverseOffset : MonoBehaviour 
{
	public float yOffset;
	public bool testOverride;


	public virtual void Awake()
	{

		if(GameManager.race_Reverse)
		{

			Vector3 reversedAngles = transform.localEulerAngles;
			reversedAngles.y = transform.localEulerAngles.y + yOffset;
			transform.localEulerAngles = reversedAngles;

		}

		// testOverride applies the same turn in forward races, so the offset is added once at
		// most.
		if(testOverride && !GameManager.race_Reverse)
		{
			Vector3 testAngles = transform.localEulerAngles;
			testAngles.y = transform.localEulerAngles.y + yOffset;
			transform.localEulerAngles = testAngles;
		}

	}

}
