/*
 * Trigger that passes its nitro modifier to the AI controller on the entering collider's parent.
 * It turns itself off at wake when flagged for the other race direction only, and it ignores
 * player cars and multiplayer.
 */
using UnityEngine;

[System.Serializable]
public class AINitroPointTransmitter : MonoBehaviour {
	// Inspector Tweakables
	public float nitroModifier		= 0.0f;
	public bool forwardRaceOnly	= false;
	public bool reverseRaceOnly	= false;

	public virtual void Awake()
	{
		if ((GameManager.race_Reverse == true && forwardRaceOnly == true) ||
			(GameManager.race_Reverse == false && reverseRaceOnly == true))
		{
			gameObject.active = false;
		}
	}

	public virtual void OnTriggerEnter(Collider other) {	
		if(GameManager.game_Mode == gameMode.multiplayer) return;
		if(other.tag== "PlayerCar")	return;
				var aiController = (CarController_AI)other.transform.parent.GetComponent(typeof(CarController_AI));
				aiController.AddNitroModifier(nitroModifier);	
	}
}
