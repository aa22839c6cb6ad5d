/*
 * Drives the object's AudioSource as music, menu ambience or a sound effect, and sets its volume
 * from saved preferences. Awake fills an empty clip from packed bundles and, for cars, adds a
 * second source for crashes. Start then sets the volume and starts playback, either once or
 * through the TriggerRandomly loop. Later volume changes arrive through changeVolume and
 * changeMusicVolume. wakeUpPlayer turns on crash sounds for collisions, and playWinMusic fades the
 * current music out before switching to the win clip.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript;
using UnityScript.Lang;

[Serializable]
public class options_audiohandler : MonoBehaviour
{
    public bool isMusic;

    public bool isCar;

    public bool isMenuAmbience;

    public AudioClip[] crashSound;

    private bool isPlayerCar;

    public float collisionThreshold;

    private AudioSource audioSource;

    public AudioClip winMusic;

    private float originalVolume;

    private AudioSource crashAudioPlayer;

    public bool randomlyTriggers;

    public Vector2 randomTime;

    public options_audiohandler()
    {
        this.collisionThreshold = 2f;
        this.randomTime = new Vector2(1f, 5f);
    }

    public virtual void Awake()
    {
        this.AssignMusicFromCache();
        Camera.main.audio.enabled = true;
        Camera.main.audio.playOnAwake = true;
        if (this.isCar)
        {
            this.crashAudioPlayer = (UnityEngine.AudioSource)this.gameObject.AddComponent(typeof(UnityEngine.AudioSource));
            this.crashAudioPlayer.loop = false;
        }
    }

    public virtual void AssignMusicFromCache()
    {
        if (this.isMusic)
        {
            // Music clips are looked up by the loaded scene's name, and only when no clip was
            // assigned in the editor.
            if (this.audio.clip == null)
            {
                ((UnityEngine.AudioSource)this.gameObject.GetComponent(typeof(UnityEngine.AudioSource)))
                .audio.clip = PackedManager.LoadAudio(PackedManager.bundleGroups.Music, Application.loadedLevelName);
            }
        }
        else
        {
            if (!this.isMusic && this.transform.parent != null)
            {
                // Sources under the Audio_Ambience parent load a clip named after their own
                // GameObject.
                if (this.transform.parent.name == "Audio_Ambience")
                {
                    if (this.audio.clip == null)
                    {
                        ((UnityEngine.AudioSource)this.gameObject.GetComponent(typeof(UnityEngine.AudioSource)))
                        .audio.clip = PackedManager.LoadAudio(PackedManager.bundleGroups.Sounds, this.gameObject.name);
                    }
                }
            }
        }
    }

    public virtual void Start()
    {
        // The authored volume is kept so that later sound volume changes multiply from it instead
        // of compounding.
        this.originalVolume = this.audio.volume;
        this.audioSource = this.audio;

        if (this.isMenuAmbience)
        {
            this.audio.volume = this.originalVolume * P31Prefs.GetFloat("soundVolume");
        }
        else
        {
            if (this.isMusic)
            {
                UnityEngine.MonoBehaviour.print("The saved volume is " + P31Prefs.GetFloat("musicVolume"));

                this.audio.volume = P31Prefs.GetFloat("musicVolume");

                // A saved music volume of zero leaves the music stopped.
                if (this.audio.volume != 0)
                {
                    this.audio.Play();
                }
            }
            else
            {
                this.audio.volume = this.originalVolume * P31Prefs.GetFloat("soundVolume");

                if (!this.randomlyTriggers)
                {
                    this.audio.Play();
                }
            }
        }

        // A stored value of 1 turns the camera's audio source off; any other value turns it on.
        if (PlayerPrefs.GetInt("user_settings_AudioOn") == 1)
        {
            Camera.main.audio.playOnAwake = false;
            Camera.main.audio.enabled = false;
        }
        else
        {
            Camera.main.audio.enabled = true;
        }

        if (this.randomlyTriggers)
        {
            this.StartCoroutine(this.TriggerRandomly());
        }
    }

    public virtual IEnumerator TriggerRandomly()
    {
        while (true)
        {
            this.audio.Play();
            // Each pass plays the clip from its start, then waits a random time between
            // randomTime.x and randomTime.y, which is 1 to 5 seconds by default.
            yield return new WaitForSeconds(UnityEngine.Random.Range(this.randomTime.x, this.randomTime.y));
        }
    }

    public virtual void changeVolume()
    {
        if (!this.isMusic)
        {
            this.audio.volume = this.originalVolume * GameManager.user_settings_SoundVolume;
        }
        UnityEngine.MonoBehaviour.print(string.Empty + this.gameObject.name + " recieved Change Volume Command! Volume set to " + this.audio.volume);
    }

    public virtual void changeMusicVolume(float vol)
    {
        if (this.isMusic)
        {
            this.audio.volume = vol;
        }
        if (this.isMusic && vol != 0f)
        {
            if (!this.audio.isPlaying)
            {
                this.audio.Play();
            }
        }
    }

    public virtual void wakeUpPlayer()
    {
        this.isPlayerCar = true;
        UnityEngine.MonoBehaviour.print("I have been identified as the player car from teh Gamelogic script.");
    }

    // Collision detection

    public virtual void OnCollisionEnter(Collision collision)
    {
        if (this.isPlayerCar)
        {
            // Only impacts faster than the threshold play a sound, so with the default of 2 a
            // relative speed of exactly 2 is silent. crashAudioPlayer exists only when isCar was
            // set at Awake.
            if (!(collision.relativeVelocity.magnitude <= this.collisionThreshold))
            {
                // The integer Range excludes its upper bound, so any crashSound index can be
                // picked.
                this.crashAudioPlayer.clip = this.crashSound[UnityEngine.Random.Range(0, this.crashSound.Length)];
                this.crashAudioPlayer.time = 0f;
                this.crashAudioPlayer.Play();
            }
        }
    }

    public virtual IEnumerator playWinMusic()
    {
        // Lowers the volume by 0.01 each frame until it is below 0.02; starting from 1.0, this
        // takes about 99 frames.
        while (this.audio.volume >= 0.02f)
        {
            this.audio.volume = this.audio.volume - 0.01f;
            yield return null;
        }

        this.audio.volume = P31Prefs.GetFloat("musicVolume");

        this.audio.clip = this.winMusic;

        if (this.audio.volume != 0)
        {
            this.audio.Play();
        }

        yield break;
    }
}
