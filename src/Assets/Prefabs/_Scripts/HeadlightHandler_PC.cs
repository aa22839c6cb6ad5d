/*
 * Sets up a head or brake light from GameManager settings. Awake destroys the light unless PC real
 * headlights are enabled, also destroys brake lights when brake lights are turned off, and applies
 * the global intensity and range. Start then removes shadows and scales the range of headlights
 * that sit outside the object named Car0. It gives Car0's headlights the chosen shadow quality and
 * can destroy brake lights that are not on Car0.
 */
using UnityEngine;

[System.Serializable]
public class HeadlightHandler_PC : MonoBehaviour {
	public bool brakeLight;

	public virtual void  Awake (){
		if (!GameManager.isPC||!GameManager.realHeadlights)
			Destroy(gameObject);
		else
		{
			if ((GameManager.isPC&&!GameManager.brakeLights))
				if (brakeLight)
				{
					Destroy(gameObject);
					return ;
				}
			light.shadows = LightShadows.None;
			if(!brakeLight)
			{
				light.intensity = GameManager.globalHeadlightIntensity;
				light.range = GameManager.globalHeadlightRange;
				light.spotAngle = GameManager.globalHeadlightWidth;
			}
			else
			{
				light.intensity = GameManager.globalBrakelightIntensity;
				light.range = GameManager.globalBrakelightRange;
			}
		}
	}

	public virtual void  Start (){
		if(!brakeLight)
		if(transform.parent.parent.parent.name!="Car0") {
			light.shadows = LightShadows.None;
			light.range = light.range * GameManager.globalHeadlightNonPlayerRange;
		} else {
			if(GameManager.headlightShadowQuality==1) light.shadows = LightShadows.Hard;
			if(GameManager.headlightShadowQuality==2) light.shadows = LightShadows.Soft;
		}else
		{
			if (GameManager.brakeLightsPlayerOnly)
			if (transform.parent.parent.name != "Car0")
				Destroy(gameObject);
		}
	}
}
