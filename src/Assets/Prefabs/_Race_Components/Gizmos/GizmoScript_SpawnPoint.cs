/*
 * Draws an editor icon named by GizmoImage at this object's position; the constructor supplies the
 * default name.
 */
using UnityEngine;

[System.Serializable]
public class GizmoScript_SpawnPoint : MonoBehaviour {

	public string GizmoImage;
	
	public GizmoScript_SpawnPoint ()
	  {
	    GizmoImage = "patrol.tif";
	  }
	
		public virtual void  OnDrawGizmos (){
			Gizmos.DrawIcon(transform.position, GizmoImage);

		}
}
