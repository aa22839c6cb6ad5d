using UnityEngine;

[System.Serializable]
public class RemoveSnow : MonoBehaviour {
//If the iPod/iPhone someone is playing on is very slow, kill the mesh snow to guarentee more frame rate.
	
	public virtual void Start (){
		if(GameManager.slowHardware){
			Destroy(gameObject);
		}
	}
}
