/*
 * Turns car collisions into impact particles and sounds graded by how hard the hit was. Only
 * objects on layer 12 or layer 17 count, and each layer has its own clip array and threshold
 * array. The thresholds are tested from the highest down, and the first one the relative speed
 * exceeds gives an impact level from 0 to 2. That level picks both the particle effect and the
 * clip. For example, a speed of 7 fails the 10 threshold and passes the 5 one, giving level 1. A
 * speed of 1.5 or less produces nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class CarCollisionEffectHandler : MonoBehaviour
{
	public AudioSource sourceToPlayFrom;

	/// <summary>
	/// Indexed by impact level, so each clip array needs at least three entries.
	/// </summary>
	public AudioClip[] soundToPlay;

	private float[] _impactThreshold = new float[3] { 1.5f, 5f, 10f };

	public AudioClip[] soundToPlay_CarVsWall;

	private float[] _impactThreshold_CarVsWall = new float[3] { 1.5f, 5f, 10f };

	private Transform _impactParticleContainer;

	private CarCollisionParticleHandler _impactParticleHandler;

	public virtual void Awake()
	{
		// The particle container is one scene object found by name, so every car shares it and
		// moves it to each hit.
		if (GameObject.Find("CarCollisionEffectContainer"))
		{
			_impactParticleContainer = GameObject.Find("CarCollisionEffectContainer").transform;
		}
		if (_impactParticleContainer)
		{
			_impactParticleHandler = (CarCollisionParticleHandler)_impactParticleContainer.gameObject.GetComponent(typeof(CarCollisionParticleHandler));
		}
	}

	public virtual void OnCollisionEnter(Collision collision)
	{
		int impactLevel;
		if (collision.gameObject.layer == 12)
		{
			for (impactLevel = _impactThreshold.Length - 1; impactLevel >= 0; impactLevel--)
			{
				if (!(collision.relativeVelocity.magnitude <= _impactThreshold[impactLevel]))
				{
					if (!GameManager.slowHardware && _impactParticleContainer)
					{
						// The shared container is moved to the first contact point before the
						// effect fires, so the effect appears where the hit happened.
						_impactParticleContainer.position = collision.contacts[0].point;
						_impactParticleHandler.FireImpactEffect(impactLevel);
					}
					// With a source assigned, a new clip starts only when nothing is playing, so a
					// hit never cuts off the current sound. Without a source, PlayClipAtPoint
					// plays a one-shot at the car. The "IgnoreMe" tag silences the sound but still
					// allows particles.
					if (sourceToPlayFrom != null && collision.gameObject.tag != "IgnoreMe")
					{
						if (!sourceToPlayFrom.isPlaying)
						{
							// Volume is read from the settings each time a clip starts, so a
							// settings change takes effect on the next hit.
							sourceToPlayFrom.volume = GameManager.user_settings_SoundVolume;
							sourceToPlayFrom.clip = soundToPlay[impactLevel];
							sourceToPlayFrom.Play();
						}
					}
					else if (collision.gameObject.tag != "IgnoreMe")
					{
						AudioSource.PlayClipAtPoint(soundToPlay[impactLevel], transform.position);
					}
					// Stops at the highest level matched, so each collision gives at most one
					// effect and one sound.
					break;
				}
			}
		}
		else
		{
			if (collision.gameObject.layer != 17)
			{
				return;
			}
			for (impactLevel = _impactThreshold.Length - 1; impactLevel >= 0; impactLevel--)
			{
				if (!(collision.relativeVelocity.magnitude <= _impactThreshold_CarVsWall[impactLevel]))
				{
					if (!GameManager.slowHardware && _impactParticleContainer)
					{
						_impactParticleContainer.position = collision.contacts[0].point;
						_impactParticleHandler.FireImpactEffect(impactLevel);
					}
					if (sourceToPlayFrom != null && collision.gameObject.tag != "IgnoreMe")
					{
						if (!sourceToPlayFrom.isPlaying)
						{
							sourceToPlayFrom.volume = GameManager.user_settings_SoundVolume;
							sourceToPlayFrom.clip = soundToPlay_CarVsWall[impactLevel];
							sourceToPlayFrom.Play();
						}
					}
					else if (collision.gameObject.tag != "IgnoreMe")
					{
						AudioSource.PlayClipAtPoint(soundToPlay_CarVsWall[impactLevel], transform.position);
					}
					break;
				}
			}
		}
	}
}
