/*
 * Holds inspector flags and a particle multiplier for hardware tiers, and its own Start does
 * nothing with them.
 */
using UnityEngine;

[System.Serializable]
public class iOSParticleHandler : MonoBehaviour {
	public bool killOnNonHD;

	public bool lowerForGen3;
	public bool lowerForGen4;

	public float maxParticleMultiplier=0.33f;

	public bool killForGen3;
	public bool killForGen4;

	public bool isRain;

	public virtual void  Start (){
	}

}
