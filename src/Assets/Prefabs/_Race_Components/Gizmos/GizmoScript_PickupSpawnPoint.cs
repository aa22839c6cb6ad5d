/*
 * Shows the GizmoImage icon at this object's position each time gizmos are drawn in the editor.
 */
using UnityEngine;

[System.Serializable]
public class GizmoScript_PickupSpawnPoint : MonoBehaviour {

	public string GizmoImage;
	
	public GizmoScript_PickupSpawnPoint ()
	  {
	    GizmoImage = "patrol.tif";
	  }
	
		public virtual void  OnDrawGizmos (){
			Gizmos.DrawIcon(transform.position, GizmoImage);

		}
}
