/*
 * Shows a full-screen texture on the LoadingCanvas GUITexture and fades its alpha in a coroutine.
 * fadeIn shows the camera and canvas and sets the texture. fadeOut lowers alpha to zero, then
 * hides both and loads the Black texture. loadingCamera must be set, in the inspector or by
 * changeMainCameraDepth, before either fade runs.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LoadingScreenController : MonoBehaviour {

     public Texture2D screenTexture;
     public GameObject loadingCanvas;
     public GameObject loadingCamera;
     
     public bool GUITextureLoaded;
     
     // Fade in out variables
     
	 bool fade;
	 float alpha;
	 public float fadeSpeed;
	 public Color defaultColor;

	public LoadingScreenController() {
		alpha = 1f;
		fadeSpeed = -1f;
	}

	public virtual void Awake () {
		loadingCanvas = GameObject.Find("LoadingCanvas");
		Color canvasColor = loadingCanvas.guiTexture.color;
		canvasColor.a = alpha;
		loadingCanvas.guiTexture.color = canvasColor;
		
		defaultColor = GUI.color;
	}
	
	public virtual IEnumerator FadeLoadingImage()
	{
	
		Debug.Log("FadeLoadingImage");
	
		fade= true;

		while(fade)
		{
			yield return null;
			  
			if(fadeSpeed != 0)
			{
				// Each frame alpha moves by fadeSpeed * 0.02, so at fadeSpeed -1 a fade from 0.99
				// reaches zero in about 50 frames. With fadeSpeed 0 the loop holds the current
				// alpha until it is stopped.
				alpha += fadeSpeed * .02f;
		
				if(alpha >= 1)
				{
					alpha=1;
					fadeSpeed =0;
					fade= false;
		
				}
		
				else if(alpha <=0)
				{
					alpha=0;
					fadeSpeed=0;
		
					loadingCamera.active = false;
					loadingCanvas.guiTexture.enabled = false;
					
					setTexture("Black");
					
					fade= false;
				}
			}
						
			// Only a positive alpha is written, because at zero the canvas has already been
			// disabled.
			if(alpha > 0)
			{				
				float newAlpha = alpha;
				Color color = loadingCanvas.guiTexture.color;
				color.a = newAlpha;
				loadingCanvas.guiTexture.color = color;
			}
		}	
	}
	
	public virtual void changeMainCameraDepth(int depth)
	{
		loadingCamera = GameObject.Find("LoadingCamera");
		loadingCamera.camera.depth = depth;
	}
	
	public virtual void setTexture(string textureName)
	{
		screenTexture = PackedManager.LoadTexture(PackedManager.bundleGroups.UI,textureName);
		loadingCanvas.guiTexture.texture = screenTexture;
	}
	
	public virtual void fadeIn(string screenName)
	{
		loadingCamera.active = true;
		loadingCanvas.guiTexture.enabled = true;
		
		setTexture(screenName);
		
		alpha= 1;
		StartCoroutine(FadeLoadingImage());
	}
	
	
	public virtual void fadeOut()
	{
		GUITextureLoaded = true;
		
		alpha = .99f;
		fadeSpeed = -1;
		StopAllCoroutines();
		StartCoroutine(FadeLoadingImage());
	}
}
