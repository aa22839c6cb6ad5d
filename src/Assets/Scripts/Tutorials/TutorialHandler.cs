/*
 * Runs one GUI-texture element of a tutorial or career pop-up. On start it finds the menu or game
 * controller, plays an optional sound, and sizes and shifts the element according to its object
 * name; half a second later it marks itself ready. Each frame, Update reacts to a click, Escape or
 * a touch, depending on whether the element is a career pop-up, a button or a plain page, and
 * calls HandleTutorialClose. That method branches on the object name to return control to the
 * menu, end the credits or unpause the game, and destroys the pop-up's parents.
 */
using System;

[System.Serializable]
public class TutorialHandler : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Added to the world position in Offset after scaling; the constructor sets it to zero.
	/// </summary>
	public UnityEngine.Vector2 offset;
	/// <summary>
	/// Set in Start for objects named Button, Skip, Buy, Store or CreditButton; it decides how
	/// Update responds to input.
	/// </summary>
	private bool isButton;
	/// <summary>
	/// Set only when a root object named MenuLogic exists; the career branches of
	/// HandleTutorialClose dereference it without a check.
	/// </summary>
	private MenuLogic menu;
	private Base_GameLogic_NEW GameLogic;
	public UnityEngine.AudioClip soundToPlay;
	public bool isCareerPopUp;
	/// <summary>
	/// Set 0.5 seconds after Start and checked only for career pop-ups, so clicks in that first
	/// half second are ignored.
	/// </summary>
	public bool readyToProceed;
	public TutorialHandler()
	{
		offset = new UnityEngine.Vector2((float) 0, (float) 0);
	}
	public virtual System.Collections.IEnumerator Start()
	{
		// The menu takes priority; if neither root object exists, both references stay null.
		if (UnityEngine.GameObject.Find("/MenuLogic") != null)
		{
			menu = (MenuLogic) UnityEngine.GameObject.Find("/MenuLogic").GetComponent(typeof(MenuLogic));
		}
		else if (UnityEngine.GameObject.Find("/GameLogic") != null)
		{
			GameLogic = (Base_GameLogic_NEW) UnityEngine.GameObject.Find("/GameLogic").GetComponent(typeof(Base_GameLogic_NEW));
		}
		// The bool casts use Unity's object truth test, so a missing clip or AudioSource skips
		// playback.
		if ((bool)soundToPlay && (bool)UnityEngine.Camera.main.GetComponent<UnityEngine.AudioSource>())
		{
			UnityEngine.Camera.main.GetComponent<UnityEngine.AudioSource>().PlayOneShot(soundToPlay, GameManager.user_settings_SoundVolume);
		}
		if (gameObject.name == "Page")
		{
			// With a zero pixel inset, the on-screen size comes only from localScale, which is a
			// fraction of the screen.
			UnityEngine.Rect pixelInset = guiTexture.pixelInset;
			pixelInset.width = 0;
			guiTexture.pixelInset = pixelInset;
			UnityEngine.Rect pixelInset2 = guiTexture.pixelInset;
			pixelInset2.height = 0;
			guiTexture.pixelInset = pixelInset2;
			UnityEngine.Vector2 screenSize;
			screenSize = new UnityEngine.Vector2((float)UnityEngine.Screen.width, (float)UnityEngine.Screen.height);
			// Both branches set the same values. On a 1280x720 screen, x = 901/1280 ≈ 0.704 and y
			// = 603.88/720 ≈ 0.839.
			if (UnityEngine.Screen.width > 1920)
			{
				UnityEngine.Vector3 scaleX = transform.localScale;
				scaleX.x = 901 / screenSize.x;
				transform.localScale = scaleX;
				UnityEngine.Vector3 scaleY = transform.localScale;
				scaleY.y = 603.88f / screenSize.y;
				transform.localScale = scaleY;
			}
			else
			{
				UnityEngine.Vector3 scaleX2 = transform.localScale;
				scaleX2.x = 901 / screenSize.x;
				transform.localScale = scaleX2;
				UnityEngine.Vector3 scaleY2 = transform.localScale;
				scaleY2.y = 603.88f / screenSize.y;
				transform.localScale = scaleY2;
			}
			// Career pages use a 960x640 base instead, replacing the values above.
			if (isCareerPopUp)
			{
				UnityEngine.Vector3 scaleX3 = transform.localScale;
				scaleX3.x = 960 / screenSize.x;
				transform.localScale = scaleX3;
				UnityEngine.Vector3 scaleY3 = transform.localScale;
				scaleY3.y = 640 / screenSize.y;
				transform.localScale = scaleY3;
			}
			// Narrow screens shrink the page further. At 800 wide, x = 901/800 ≈ 1.126, then × 0.7
			// ≈ 0.788.
			if (screenSize.x <= (float)480)
			{
				transform.localScale *= 0.5f;
			}
			else if (screenSize.x <= (float)855)
			{
				transform.localScale *= 0.7f;
			}
			// Above 1920 wide the size doubles. At 2560 wide, x = 901/2560 ≈ 0.352 becomes ≈
			// 0.704.
			if (UnityEngine.Screen.width > 1920)
			{
				UnityEngine.Vector3 scaleX4 = transform.localScale;
				scaleX4.x = transform.localScale.x * 2;
				transform.localScale = scaleX4;
				UnityEngine.Vector3 scaleY4 = transform.localScale;
				scaleY4.y = transform.localScale.y * 2;
				transform.localScale = scaleY4;
			}
			Offset();
		}
		if (gameObject.name == "Button")
		{
			// Buttons are sized from their texture's pixel dimensions, not from the fixed page
			// size.
			Resize();
			if (UnityEngine.Screen.width > 1920)
			{
				UnityEngine.Vector3 scaleX5 = transform.localScale;
				scaleX5.x = transform.localScale.x * 2;
				transform.localScale = scaleX5;
				UnityEngine.Vector3 scaleY5 = transform.localScale;
				scaleY5.y = transform.localScale.y * 2;
				transform.localScale = scaleY5;
			}
			Offset();
			isButton = true;
		}
		if (gameObject.name == "Skip" || gameObject.name == "Buy" || gameObject.name == "Store")
		{
			isButton = true;
		}
		if (gameObject.name == "CreditButton")
		{
			isButton = true;
		}
		yield return new UnityEngine.WaitForSeconds(0.5f);
		readyToProceed = true;
	}
	/// <summary>
	/// Shows the texture at its native pixel size, scaled down in proportion below 960 wide. For a
	/// 256-pixel texture on a 640-wide screen, scale = 0.667 and x = 256/640 × 0.667 ≈ 0.267, about
	/// 171 pixels.
	/// </summary>
	public virtual void Resize()
	{
		UnityEngine.Rect pixelInset = guiTexture.pixelInset;
		pixelInset.width = 0;
		guiTexture.pixelInset = pixelInset;
		UnityEngine.Rect pixelInset2 = guiTexture.pixelInset;
		pixelInset2.height = 0;
		guiTexture.pixelInset = pixelInset2;
		UnityEngine.Vector2 screenSize;
		screenSize = new UnityEngine.Vector2((float)UnityEngine.Screen.width, (float)UnityEngine.Screen.height);
		UnityEngine.Vector2 textureSize;
		textureSize = new UnityEngine.Vector2((float)guiTexture.texture.width, (float)guiTexture.texture.height);
		float scale = 1F;
		if (screenSize.x < (float)960)
		{
			scale = screenSize.x / 960;
		}
		UnityEngine.Vector3 scaleX = transform.localScale;
		scaleX.x = textureSize.x / screenSize.x * scale;
		transform.localScale = scaleX;
		UnityEngine.Vector3 scaleY = transform.localScale;
		scaleY.y = textureSize.y / screenSize.y * scale;
		transform.localScale = scaleY;
	}
	public virtual void Justify()
	{
		float x;
		// With a zero inset the texture is centred on its position, so this puts its right edge at
		// viewport x = 1.
		x = 1.0F - transform.localScale.x / 2;
		UnityEngine.Vector3 position = transform.position;
		position.x = x;
		transform.position = position;
	}
	public virtual void Offset()
	{
		UnityEngine.Vector3 positionX = transform.position;
		positionX.x = transform.position.x + offset.x;
		transform.position = positionX;
		UnityEngine.Vector3 positionY = transform.position;
		positionY.y = transform.position.y + offset.y;
		transform.position = positionY;
		// Career pages get a fixed local height of 0.25, which replaces the y offset just added.
		if (isCareerPopUp && this.gameObject.name == "Page")
		{
			float y;
			y = 0.25F;
			UnityEngine.Vector3 localPosition = transform.localPosition;
			localPosition.y = y;
			transform.localPosition = localPosition;
		}
	}
	public virtual void Update()
	{
		// Career pop-ups close only through non-Page buttons, on mouse release after the delay.
		// Other buttons close on mouse press with no delay. Anything else closes on an Escape
		// release or any touch.
		if (isCareerPopUp)
		{
			if (readyToProceed)
			{
				if (this.gameObject.name != "Page")
				{
					if (isButton)
					{
						if (UnityEngine.Input.GetMouseButtonUp(0))
						{
							if (this.guiTexture.HitTest(UnityEngine.Input.mousePosition))
							{
								HandleTutorialClose();
							}
						}
					}
				}
			}
		}
		else if (isButton)
		{
			if (this.gameObject.name != "Page")
			{
				if (UnityEngine.Input.GetMouseButtonDown(0))
				{
					if (this.guiTexture.HitTest(UnityEngine.Input.mousePosition))
					{
						HandleTutorialClose();
					}
				}
			}
		}
		else if (UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.Escape) || UnityEngine.Input.touchCount > 0)
		{
			HandleTutorialClose();
		}
	}
	public virtual void HandleTutorialClose()
	{
		print(this.gameObject.name);
		if (isCareerPopUp)
		{
			if (this.gameObject.name == "Skip")
			{
				// Clears the menu's busy flag, then either opens cup select or shows the cup
				// choices again. The grandparent destroyed here is the pop-up's root.
				MenuLogic.isBusy = false;
				if (!menu.isCupPopUp)
				{
					menu.GotoCupSelect();
				}
				else
				{
					menu.isCupPopUp = false;
					menu.showCupChoices();
				}
				menu.killTutorial();
				UnityEngine.Object.Destroy(transform.parent.parent.gameObject);
				menu.winningsTextContainer.SetActiveRecursively(true);
			}
			else if (this.gameObject.name == "Buy")
			{
				MenuLogic.isBusy = false;
				menu.purchaseFromAd();
				menu.killTutorial();
				menu.droidTrack = 10;
				UnityEngine.Object.Destroy(transform.parent.parent.gameObject);
				menu.winningsTextContainer.SetActiveRecursively(false);
			}
			else
			{
				if (this.gameObject.name == "Store")
				{
					menu.storeFromAd();
					menu.killTutorial();
					menu.sponsorReturn = "cupselect";
					menu.droidTrack = 8;
					// Unlike Skip and Buy, this branch leaves the menu marked busy and sets the
					// return target to cup select.
					MenuLogic.isBusy = true;
					UnityEngine.Object.Destroy(transform.parent.parent.gameObject);
					menu.winningsTextContainer.SetActiveRecursively(true);
				}
			}
		}
		else if (this.gameObject.name == "CreditButton")
		{
			print("HIT ME!");
			// DontRequireReceiver prevents an error if nothing on the camera handles endCredits.
			UnityEngine.Camera.main.gameObject.SendMessage("endCredits", null, UnityEngine.SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			UnityEngine.Object.Destroy(transform.parent.gameObject);
			// Without a menu reference, the tutorial was opened in game, so the game is unpaused
			// instead.
			if ((bool)menu)
			{
				menu.killTutorial();
			}
			else
			{
				GlobalEventController.PauseGame(false);
				UnityEngine.Object.Destroy(transform.parent.gameObject);
			}
		}
	}
}
