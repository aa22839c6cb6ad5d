/*
 * Registers a lap marker in GameManager.lapMarkerTransform by the number after the first six
 * characters of its object name, and passes that number to CarLapCounterHandler.hitTrigger when a
 * car enters it.
 */
using UnityEngine;

[System.Serializable]
public class LapCounter : MonoBehaviour {

	 public int num;
	 
	public LapCounter() {
		num = -1;
	}
	
	public virtual void Start()  {
		var thisName = gameObject.name;
		
		if (thisName.Length > 6) 
		{
			thisName = thisName.Substring(6);
			// A failed parse sets num to 0, so such a marker registers in slot 0; a name of six
			// characters or fewer keeps -1 and registers nowhere.
			if (int.TryParse(thisName, out num)) 
			{
				if ((num < 0) || (num > 12)) 
				{
					num = -1;
					gameObject.active = false;
					Debug.LogError("Wrong marker name = " + gameObject.name);
				} 
				else 
				{
					if (GameManager.race_Reverse) 
					{
						if (num != 0) 
						{
							// In reverse races marker 0 keeps its slot, while marker 3 moves to
							// slot maxNoOfMarkers - 3.
							num = Base_GameLogic_NEW.maxNoOfMarkers - num;
						}
					}
				}
			}
		}
		
		if (num >= 0)
		{
			GameManager.lapMarkerTransform[num] = transform;
		}
	}
	
	public virtual void OnTriggerEnter( Collider other )  {
	    ((CarLapCounterHandler)other.GetComponent(typeof(CarLapCounterHandler))).hitTrigger(num);
	}
}
