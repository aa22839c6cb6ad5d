/*
 * Keeps the first object with each name alive across scene loads, and destroys any later object
 * whose name is already in the static list.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Singleton : MonoBehaviour {
	
	[System.NonSerialized]
	private static Array initializedArray;
	
	public virtual void Awake() {
		if (initializedArray == null) {
			initializedArray = new Array();
		}
		
		var goName = gameObject.name;
		foreach (var x in initializedArray) {
			if (goName.Equals(x)) {
				//We managed to find a copy, lets destroy self
				Destroy(gameObject);
				return;
			}	
		}

		initializedArray.Add(goName);
		DontDestroyOnLoad(gameObject);
	}
}
