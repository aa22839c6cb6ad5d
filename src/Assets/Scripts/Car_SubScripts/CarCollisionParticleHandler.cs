/*
 * Emits particle bursts for a car impact, choosing emitters and particle counts by an integer size
 * level of 0, 1 or 2; any other size emits nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class CarCollisionParticleHandler : MonoBehaviour
{
	public ParticleEmitter burst_Medium;

	public ParticleEmitter burst_Hard;

	public ParticleEmitter debris_Soft;

	public ParticleEmitter debris_Medium;

	public ParticleEmitter debris_Hard;

	public ParticleEmitter sparks;

	public virtual void FireImpactEffect(int size)
	{
		switch (size)
		{
		case 0:
			debris_Soft.Emit(2);
			break;
		case 1:
			burst_Medium.Emit(1);
			debris_Medium.Emit(3);
			break;
		// Size 2 is the only case that fires sparks.
		case 2:
			burst_Hard.Emit(1);
			debris_Hard.Emit(4);
			sparks.Emit(12);
			break;
		}
	}
}
