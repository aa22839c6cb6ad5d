/*
 * Picks this object's texture on wake: one texture when newCareerPurshased is 1, and the other for
 * any other value, including a missing key, which reads as 0.
 */
using System;
using UnityEngine;

[Serializable]
public class CareerTexturecheck : MonoBehaviour
{
	public virtual void Awake()
	{
		if (PlayerPrefs.GetInt("newCareerPurshased") == 1)
		{
			renderer.material.mainTexture = (Texture2D)Resources.Load("unlockedCareers", typeof(Texture2D));
		}
		else
		{
			renderer.material.mainTexture = (Texture2D)Resources.Load("unlockedLockedCareers", typeof(Texture2D));
		}
	}

	public virtual void Main()
	{
	}
}
