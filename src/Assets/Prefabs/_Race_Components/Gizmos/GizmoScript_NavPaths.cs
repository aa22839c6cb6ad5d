/*
 * Draws the race's waypoint paths as editor gizmos, gathering both lists from this object again on
 * every draw: the fast path in cyan, the slow path in blue, and magenta rungs joining points of
 * the same index, with both paths closed into loops.
 */
using UnityEngine;

[System.Serializable]
public class GizmoScript_NavPaths : MonoBehaviour {
	
	public int totalNavPoints;
	public Transform[] fastWaypoints;
	public Transform[] slowWaypoints;
	
	public virtual void  Init (){
		fastWaypoints = AIManager.GatherWaypoints(gameObject, WaypointType.Fast);
		slowWaypoints = AIManager.GatherWaypoints(gameObject, WaypointType.Slow);
		// An empty list borrows the other one, so a track with only one kind of waypoint still
		// draws.
		if(fastWaypoints.Length==0) fastWaypoints = slowWaypoints;
		if(slowWaypoints.Length==0) slowWaypoints = fastWaypoints;
		totalNavPoints = fastWaypoints.Length;
	}

	public virtual void  OnDrawGizmos (){
	Init();
		// Returning here keeps the closing lines below from indexing position -1.
		if (totalNavPoints == 0) return;
			for (int i=0; i<totalNavPoints - 1; i++)
			{
				Gizmos.color = Color.magenta;
				Gizmos.DrawLine (fastWaypoints[i].position, slowWaypoints[i].position );
				Gizmos.color = Color.cyan;
               	Gizmos.DrawLine (fastWaypoints[i].position, fastWaypoints[i + 1].position );
				Gizmos.color = Color.blue;
               	Gizmos.DrawLine (slowWaypoints[i].position, slowWaypoints[i + 1].position );
			}
            				Gizmos.color = Color.magenta;
            Gizmos.DrawLine (fastWaypoints[totalNavPoints - 1].position, slowWaypoints[totalNavPoints - 1].position );
            				Gizmos.color = Color.cyan;
            Gizmos.DrawLine (fastWaypoints[totalNavPoints - 1].position, fastWaypoints[0].position );
            				Gizmos.color = Color.blue;
            Gizmos.DrawLine (slowWaypoints[totalNavPoints - 1].position, slowWaypoints[0].position );
	}
}
