/*
 * Plays the race countdown audio and resumes it after the game is unpaused. Once
 * Base_GameLogic_NEW.pauseReady is set, it destroys its own object one second later and clears
 * soundState.
 */
using System;
using UnityEngine;

[Serializable]
public class StartSoundHandler : MonoBehaviour
{
	public AudioClip raceCountdownSound;

	private Spawner spawner;

	private bool paused;

	private bool playing = true;

	private bool allowPlay;

	public virtual void SoundTrigger()
	{
		audio.Play();
	}

	public virtual void pauseAudio()
	{
		audio.Pause();
		// Tells Update to restart the audio once GlobalEventController reports the game is no
		// longer paused.
		allowPlay = true;
	}

	public virtual void playAudio()
	{
		audio.Play();
	}

	public virtual void Start()
	{
		spawner = GameObject.Find("Spawner").GetComponent(typeof(Spawner)) as Spawner;
	}

	public virtual void DestroyWhenDone()
	{
		UnityEngine.Object.Destroy(gameObject);
	}

	public virtual void Update()
	{
		if (!GlobalEventController.isGamePaused && allowPlay)
		{
			playAudio();
			allowPlay = false;
		}
		if (Base_GameLogic_NEW.pauseReady)
		{
			Invoke("DestroyOneThing", 1);
		}
	}

	public virtual void DestroyOneThing()
	{
		Base_GameLogic_NEW.soundState = false;
		UnityEngine.Object.Destroy(gameObject);
	}
}
