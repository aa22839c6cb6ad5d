/*
 * A terrain trigger that also gives an entering car this zone's dust emitter. On exit it reverts
 * the terrain type but leaves the emitter assigned.
 */
using System;
using UnityEngine;

[Serializable]
public class TerrainTransmitterCustomEmitter : MonoBehaviour
{
	public int terrainType;

	public ParticleEmitter emitter;

	public virtual void OnTriggerEnter(Collider other)
	{
		// Expects the collider's parent to hold CarBaseLogic, as in the plain terrain trigger.
		CarBaseLogic carBaseLogic = (CarBaseLogic)other.transform.parent.GetComponent(typeof(CarBaseLogic));
		carBaseLogic.SetTerrainType(terrainType);
		carBaseLogic.dustEmitter = emitter;
		carBaseLogic.dustEmitterTransform = emitter.transform;
	}

	public virtual void OnTriggerExit(Collider other)
	{
		CarBaseLogic carBaseLogic = (CarBaseLogic)other.transform.parent.GetComponent(typeof(CarBaseLogic));
		carBaseLogic.RevertTerrainType(terrainType);
	}
}
