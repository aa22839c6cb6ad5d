/*
 * A Unity component whose per-frame Update does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class CarController_Replay : MonoBehaviour
{
	/// <summary>
	/// Virtual, so subclasses can override this empty hook.
	/// </summary>
	public virtual void Update()
	{
	}
}
