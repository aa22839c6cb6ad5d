/*
 * On trigger entry, plays the assigned clip at the user's sound volume, with a random pitch
 * between 0.8 and 1.2 when varyPitch is set.
 */
using UnityEngine;

[System.Serializable]
public class PlaySoundOnTriggerEntry : MonoBehaviour {
	
	public AudioClip soundToPlay;
	public AudioSource sourceToPlayFrom;
	public bool varyPitch;
	private float pitchDeviation = 0.2f;

	public virtual void  Awake (){
		// Falls back to an AudioSource on this object; if there is none, entry plays the clip at
		// this position through PlayClipAtPoint.
		if(sourceToPlayFrom == null) sourceToPlayFrom = (AudioSource)GetComponent( typeof( AudioSource ) ) ;
		if(sourceToPlayFrom != null) sourceToPlayFrom.clip = soundToPlay;
	}
	
	public virtual void  OnTriggerEnter ( Collider other   ){
		if(sourceToPlayFrom != null) sourceToPlayFrom.volume = GameManager.user_settings_SoundVolume;
		
		if(varyPitch && sourceToPlayFrom != null){
		 	sourceToPlayFrom.pitch = Random.Range(1-pitchDeviation, 1+pitchDeviation);
		}
				if(sourceToPlayFrom != null)
					sourceToPlayFrom.Play();
				else
					AudioSource.PlayClipAtPoint(soundToPlay, transform.position, GameManager.user_settings_SoundVolume);
	}
}
