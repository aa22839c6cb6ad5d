/*
 * Hides the LoadingScreen texture, then waits until this object's animation stops or endCredits is
 * called, fades that texture to opaque while fading global audio to silence, and loads the first
 * level in GameManager.levelFileName.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class CreditHandler : MonoBehaviour
{
    private GUITexture screenToFade;
    private bool isBroken;
    public virtual void Start()
    {
        screenToFade = GameObject.Find("LoadingScreen").guiTexture;
        if (screenToFade)
            screenToFade.gameObject.active = false;
        StartCoroutine_Auto(checkForEnd());
    }
    public virtual IEnumerator checkForEnd() { 
		while (GetComponent<Animation>().isPlaying) 
		{
			if (isBroken)
			{
				break;
			}
			
			yield return null;
		}
		
		Color fadeColor = screenToFade.color;
		fadeColor.a = 0f;
		screenToFade.color = fadeColor;
		screenToFade.gameObject.active = true;
		float startTime;
		startTime = Time.time;
		while (true)
		{
			fadeColor = screenToFade.color;
			// Lerp clamps t to 1, so both fades finish one second after startTime and the alpha
			// check then ends the loop.
			fadeColor.a = Mathf.Lerp(0f, 1f, Time.time - startTime);
			screenToFade.color = fadeColor;
			AudioListener.volume = Mathf.Lerp(1f, 0f, Time.time - startTime);
			yield return null;
			if (screenToFade.color.a >= 1f)
			 {
				 break;
			 }
		}
		Application.LoadLevel(GameManager.levelFileName[0]);
	}
    public virtual void endCredits()
    {
        isBroken = true;
    }
    public virtual void Main()
    {
    }
}
