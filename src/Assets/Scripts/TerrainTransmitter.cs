/*
 * A trigger zone that tells an entering car its terrain type. For area zones, exiting reverts the
 * car either relative to this zone's type or to an explicit surrounding terrain.
 */
using System;
using UnityEngine;

[Serializable]
public class TerrainTransmitter : MonoBehaviour
{
	public bool isExplicit;

	public TerrainType surroundingTerrain;

	private CarBaseLogic carLogic;

	public int terrainType;

	public bool isArea;

	public virtual void OnTriggerEnter(Collider other)
	{
		// The collider that enters must be a direct child of the object holding CarBaseLogic.
		carLogic = (CarBaseLogic)other.transform.parent.GetComponent(typeof(CarBaseLogic));
		carLogic.SetTerrainType(terrainType);
	}

	public virtual void OnTriggerExit(Collider other)
	{
		if (isArea)
		{
			carLogic = (CarBaseLogic)other.transform.parent.GetComponent(typeof(CarBaseLogic));
			if (!isExplicit)
			{
				carLogic.RevertTerrainType(terrainType);
			}
			else
			{
				carLogic.RevertTerrainTypeExplicit((int)surroundingTerrain);
			}
		}
	}
}
