/*
 * Holds a car's steering, accelerator and nitro outputs along with its CarBaseLogic. Subclasses
 * override the empty respawn hooks.
 */
using System;
using UnityEngine;

[Serializable]
public class CarControllerLogic : MonoBehaviour
{
	public CarBaseLogic Script__CarBaseLogic;
	public float output_Steering;
	public float output_Accelerator;
	public bool output_FireNitro;
	
	public virtual void Awake()
	{
		Script__CarBaseLogic = (CarBaseLogic)GetComponent(typeof(CarBaseLogic));
	}
	
	public virtual void setRespawnNavPoint()
	{
	}
	
	public virtual void respawned()
	{
	}
}
