/*
 * Builds the lists of fast and slow waypoint transforms when the object wakes, by finding scene
 * objects whose names end in a two-digit index. Either list stands in for the other if it comes
 * back empty, and the race-reverse flag flips the order.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class AIManager : MonoBehaviour {
//AI Manager Class//
	[System.NonSerialized]
	private static string[][] waypointNames= new string[][]{new string[]{"BestLine_"}, new string[]{"SlowLine_", "WorstLine_", "Point"}};

	public static GameObject FindWaypoint(GameObject obj, int index, int waypointType) {
		for(int i= 0; i < waypointNames[waypointType].Length; ++i) {
			string waypointName					= waypointNames[waypointType][i];						
				// Indices below 10 get a leading zero, so index 7 looks for "BestLine_07" and
				// index 12 looks for "BestLine_12".
				if(index<10) waypointName+= "0" ;	waypointName+= index;						
			GameObject target=GameObject.Find(waypointName);
				if(target)	return target;
		}
		return null;
	}

	public static Transform[] GatherWaypoints(GameObject obj, WaypointType wpType) {
		Array waypoints= new Array();
		// Scanning ends after three missing indices in a row, so gaps of up to two numbers are
		// bridged.
		for(int failSafe = 0, i = 0; failSafe < 3;  ++i) {
			GameObject target= FindWaypoint(obj, i, (int)wpType);
			if (target) { 
				waypoints.push(target.transform);
				failSafe = 0;
			} else failSafe++;
		}
			
		if(GameManager.race_Reverse== true) waypoints.reverse();
			return (Transform[])waypoints.ToBuiltin(typeof(Transform));
	}

	public Transform[] fastWaypoints;
	public Transform[] slowWaypoints;
	public int totalNavPoints;
	public float aiStartDelaySpeedModifier= 1f;
	public float aiStartDelayTime = .7f;
	public virtual void Awake() {
		fastWaypoints= GatherWaypoints(gameObject, WaypointType.Fast);
		slowWaypoints= GatherWaypoints(gameObject, WaypointType.Slow);
				if (fastWaypoints.Length == 0) fastWaypoints = slowWaypoints;
				if (slowWaypoints.Length == 0) slowWaypoints = fastWaypoints;
		totalNavPoints = fastWaypoints.Length;
	}
}
