/*
 * Doubles this object's scale, then destroys it unless the loaded level's name contains Night.
 */
using UnityEngine;

[System.Serializable]
public class headlighthandler : MonoBehaviour {

	public virtual void  Start (){
		transform.localScale = transform.localScale * 2.0f;
		if(Application.loadedLevelName.IndexOf("Night")==-1) Destroy(gameObject);
	}
}
