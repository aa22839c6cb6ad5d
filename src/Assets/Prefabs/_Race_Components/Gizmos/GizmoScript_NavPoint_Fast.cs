/*
 * Draws the GizmoImage icon at this object's position whenever the editor draws gizmos.
 */
using UnityEngine;

[System.Serializable]
public class GizmoScript_NavPoint_Fast : MonoBehaviour {

	public string GizmoImage;
	
	public GizmoScript_NavPoint_Fast ()
	  {
	    GizmoImage = "patrol.tif";
	  }
	
		public virtual void  OnDrawGizmos (){
			Gizmos.DrawIcon(transform.position, GizmoImage);

		}
}
