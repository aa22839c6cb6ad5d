/*
 * Scrolls this renderer's material texture every frame along animDirection at animSpeed, using a
 * coroutine that Start launches. Setting flip mirrors the texture on both axes by giving it a
 * scale of (-1, -1).
 */
using UnityEngine;
using System.Collections;
 
[System.Serializable]
public class TropicalTrack_WaterAnimator : MonoBehaviour
{
	private float offset;
	private Material waterMat;
		private bool on=true;
	public float animSpeed=0.01f;
	public bool flip;
	public Vector2 animDirection=new Vector2(1,1);

	public virtual void  Start (){
 		waterMat = renderer.material;
		  StartCoroutine(animWater());
		  if(flip)
			{
			waterMat.mainTextureScale=new Vector2(-1,-1);
			}
	}

	
	public virtual IEnumerator animWater (){
		while (on){
	        offset = Time.time * animSpeed;
    	    waterMat.mainTextureOffset = animDirection * offset;
		  if(offset>1)
		  {
		  offset=offset-1;
		  }
			yield return null;
		}
	}
}
