/*
 * Marks this object in the Scene view with the GizmoImage icon, which the constructor sets by
 * default.
 */
using UnityEngine;

[System.Serializable]
public class GizmoScript_NavPoint_Slow : MonoBehaviour {

	public string GizmoImage;
	
	public GizmoScript_NavPoint_Slow ()
	  {
	    GizmoImage = "patrol.tif";
	  }
	
		public virtual void  OnDrawGizmos (){
			Gizmos.DrawIcon(transform.position, GizmoImage);

		}
}
