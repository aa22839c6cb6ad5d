/*
 * Fades a target object's materials toward a chosen alpha when the player's car enters this
 * trigger, and toward the exit alpha when it leaves. Awake deactivates this object when its name's
 * "Reverse" mark doesn't match the race direction, and delays trigger responses for the first 3.5
 * seconds. Both fade methods switch the materials to a transparent vertex-colour shader, take the
 * first material's colour, set targetAlpha and restart the single interpolation coroutine by name,
 * so a new fade cancels a running one. The coroutine puts the default shader back only when a fade
 * ends fully opaque.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ColorInterp : MonoBehaviour {

	public float interpolationTime = 1.0f;
	public float targetAlpha = 1.0f;

	public GameObject targetObject;

	public bool isSnapOnExit;

	public bool isTwoWayTrigger = true;
	public float twoWay_EntryTargetAlpha = 0.3f;
	public float twoWay_ExitTargetAlpha = 1.0f;

	public bool haltTrigger = true;
	
	private float _timeLeft;
	private Color _startColor;

	public Shader _shaderDefault;
	public Shader _shaderTriggered;
		
	public CarBaseLogic Script__CarLogic;
	
	public virtual void Awake () 
	{
		haltTrigger = true;
		// allowTrigger clears haltTrigger after 3.5 seconds; until then each trigger handler waits
		// 5 seconds before responding.
		Invoke("allowTrigger", 3.5f);
		
		// Objects whose name contains "Reverse" stay active only in reverse races, and all others
		// only in forward races.
		if (name.IndexOf("Reverse") != -1)
		{
			if (GameManager.race_Reverse == false)
				gameObject.active = false;
		}
		
		else
		{
			if (GameManager.race_Reverse == true)
				gameObject.active = false;
		}
		
		_shaderDefault = Shader.Find("Prebaked");
		_shaderTriggered = Shader.Find("iPhone/Transparent/Vertex Color");
	}

	public virtual IEnumerator OnTriggerEnter (Collider other)
	{
		// haltTrigger is checked once, so after the wait the handler goes on whatever its value is
		// by then.
		if (haltTrigger)
			yield return new WaitForSeconds(5);

		if (GameManager.game_Mode == gameMode.multiplayer)
		{
			// In multiplayer, only a collider whose parent's network view is owned by this client
			// starts the fade, so each client reacts to its own car.
			if (other.transform.parent.networkView.isMine == true)
			{
				FadeOutObject();
			}
		}
		
		else
		{
			if (other.tag == "PlayerCar")
				FadeOutObject();
		}
	}
	
	public virtual void FadeOutObject ()
	{
		foreach (Material mat in targetObject.renderer.materials)
		{
			mat.shader = _shaderTriggered;
		}
		
		_timeLeft = interpolationTime;
		// The start colour comes from the first material but is then written to all materials
		// during the fade.
		_startColor = targetObject.renderer.material.color;
		
		// Without two-way mode the current targetAlpha is kept, which may be the exit alpha left
		// by an earlier FadeInObject.
		if (isTwoWayTrigger)
			targetAlpha = twoWay_EntryTargetAlpha;
		
		StopCoroutine("InterpolateColorCoroutine");
		StartCoroutine("InterpolateColorCoroutine");
	}

	public virtual IEnumerator OnTriggerExit (Collider other)
	{
		if (haltTrigger)
			yield return new WaitForSeconds(5);
		
		if (GameManager.game_Mode == gameMode.multiplayer)
		{
			if (other.transform.parent.networkView.isMine == true)
			{
				FadeInObject();
			}
		}
		
		else
		{
			if (other.tag == "PlayerCar")
				FadeInObject();
		}
	}
	
	public virtual void FadeInObject ()
	{
		foreach (Material mat in targetObject.renderer.materials)
		{
			mat.shader = _shaderTriggered;
		}
		
		_timeLeft = interpolationTime;
		_startColor = targetObject.renderer.material.color;
		
		targetAlpha = twoWay_ExitTargetAlpha;

		StopCoroutine("InterpolateColorCoroutine");
		StartCoroutine("InterpolateColorCoroutine");
	}
	
	public virtual IEnumerator InterpolateColorCoroutine ()
	{
		while (_timeLeft >= 0)
		{
			Color newColor = _startColor;
			
			// The blend factor is 1 - timeLeft/interpolationTime: with interpolationTime 1 and
			// 0.25 left it is 0.75, so alpha from 1 toward 0.3 gives 0.475.
			newColor.a = Mathf.Lerp(_startColor.a, targetAlpha, 1-(_timeLeft/interpolationTime));
			
			foreach (Material mat in targetObject.renderer.materials)
			{
				mat.color = newColor;
			}
			
			_timeLeft -= Time.deltaTime;
			
			if (_timeLeft < 0)
			{
				_timeLeft = 0;
				foreach (Material mat in targetObject.renderer.materials)
				{
					mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, targetAlpha);
				}
				// Only a fully opaque result returns to the default shader, and any partial alpha
				// keeps the transparent one.
				if (targetAlpha == 1)
				{
					foreach (Material mat in targetObject.renderer.materials)
					{
						mat.shader = _shaderDefault;
					}
				}
				yield break;
			}
			
			// This waits about one frame between steps.
			yield return new WaitForSeconds(Time.deltaTime);
		}
		
	}
	
	public virtual void allowTrigger()
	{
		haltTrigger = false;
	}
}
