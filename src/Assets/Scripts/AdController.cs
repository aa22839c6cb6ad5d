/*
 * Shows an ad that swaps between two textures with an alpha fade while the object drifts back and
 * forth along local x. Start waits until PackedManager reports its content unpacked, then loads
 * both textures from the Ads group. It also schedules ToggleDirection every 9 seconds and sets
 * fadingOut after 3 seconds. Each frame, Update starts a fadeOut or fadeIn coroutine while the
 * matching flag is set. Each coroutine takes at most one alpha step, and at alpha 0 or 1 it hands
 * over to the other flag.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class AdController : MonoBehaviour
{
	private Renderer myRenderer;

	public bool fadingIn;

	public bool fadingOut;

	public bool forward;

	public bool backward;

	public Texture portalTexture;

	public Texture tf2Texture;

	public bool clearToggle;

	public bool stopCycle;

	public AdController()
	{
		// Start's first ToggleDirection call is scheduled at time zero and flips this at once, so
		// the first drift leg runs backward.
		forward = true;
		// Lets the first fade-out to reach zero alpha swap the texture; fadeIn sets it again after
		// its 3-second hold.
		clearToggle = true;
	}

	public virtual System.Collections.IEnumerator Start()
	{
		// Polls once per frame, because both textures come from PackedManager and cannot load
		// before unpacking finishes.
		while (!PackedManager.unpacked)
		{
			yield return null;
		}
		portalTexture = PackedManager.LoadTexture(PackedManager.bundleGroups.Ads, "Portal_BG");
		tf2Texture = PackedManager.LoadTexture(PackedManager.bundleGroups.Ads, "TF2_BG");
		// Each leg lasts 9 seconds at 0.05 units per second, so the object travels 0.45 units
		// before reversing.
		InvokeRepeating("ToggleDirection", 0, 9);
		yield return new WaitForSeconds(3);
		fadingOut = true;
		myRenderer = renderer;
	}

	public virtual void Update()
	{
		if (fadingOut)
		{
			// A fresh coroutine starts on every frame while the flag holds, so several can
			// overlap; each one applies at most one alpha step.
			StartCoroutine_Auto(fadeOut());
		}
		if (fadingIn)
		{
			StartCoroutine_Auto(fadeIn());
		}
		if (forward)
		{
			float x = gameObject.transform.localPosition.x + 0.05f * Time.deltaTime;
			Vector3 localPosition = gameObject.transform.localPosition;
			localPosition.x = x;
			gameObject.transform.localPosition = localPosition;
		}
		if (backward)
		{
			float x = gameObject.transform.localPosition.x - 0.05f * Time.deltaTime;
			Vector3 localPosition2 = gameObject.transform.localPosition;
			localPosition2.x = x;
			gameObject.transform.localPosition = localPosition2;
		}
	}

	public virtual System.Collections.IEnumerator fadeOut()
	{
		// Once alpha reaches zero, fading hands over to fadeIn, and the texture swap happens while
		// the ad is invisible.
		if (renderer.material.color.a <= 0)
		{
			fadingOut = false;
			fadingIn = true;
			toggleTexture();
		}
		if (fadingIn)
		{
			yield return null;
		}
		if (renderer.material.color.a > 0)
		{
			// The fade runs at 2 alpha units per second, so a full fade takes about half a second;
			// at 60 fps each step is about 0.033.
			float a = renderer.material.color.a - 2 * Time.deltaTime;
			Color color = renderer.material.color;
			color.a = a;
			renderer.material.color = color;
		}
		yield break;
	}

	public virtual System.Collections.IEnumerator fadeIn()
	{
		// stopCycle lets only one of the overlapping coroutines run the 3-second hold at full
		// alpha before fading out again.
		if (renderer.material.color.a >= 1 && !stopCycle)
		{
			stopCycle = true;
			yield return new WaitForSeconds(3);
			clearToggle = true;
			fadingOut = true;
			fadingIn = false;
			stopCycle = false;
		}
		if (fadingOut)
		{
			yield return null;
		}
		if (renderer.material.color.a <= 1)
		{
			float a = renderer.material.color.a + 2 * Time.deltaTime;
			Color color = renderer.material.color;
			color.a = a;
			renderer.material.color = color;
		}
		yield break;
	}

	public virtual void toggleTexture()
	{
		// Consuming clearToggle limits the swap to one per cycle, even if several fadeOut
		// coroutines see zero alpha.
		if (clearToggle)
		{
			clearToggle = false;
			// If the material's texture is neither ad texture, nothing is swapped.
			if (renderer.material.mainTexture == tf2Texture)
			{
				renderer.material.mainTexture = portalTexture;
			}
			else if (renderer.material.mainTexture == portalTexture)
			{
				renderer.material.mainTexture = tf2Texture;
			}
		}
	}

	public virtual void ToggleDirection()
	{
		if (forward)
		{
			backward = true;
			forward = false;
		}
		else
		{
			backward = false;
			forward = true;
		}
	}

	public virtual void skipToGame()
	{
		Application.LoadLevel("Loader");
	}

	public virtual void openSteamLink()
	{
		Application.OpenURL("http://store.steampowered.com/app/209520/");
	}

	public virtual void openTrailer()
	{
		Application.OpenURL("http://www.youtube.com/watch?v=5BE_cvcO074&feature=youtu.be");
	}

	public virtual void Main()
	{
	}
}
