/*
 * Runs once at startup. It sets the loading screen texture for the platform, writes defaults for
 * any missing settings keys and seeds the first four car slots. After one frame it loads MainMenu.
 * The XML helpers extract the text between CountryName tags.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class LoadingScript_Init : MonoBehaviour
{
	public GameObject loadingScreen;

	[NonSerialized]
	public static bool adShownThisRun;

	public virtual void Awake()
	{
	}

	static LoadingScript_Init()
	{
	}

	public virtual System.Collections.IEnumerator Start()
	{
		GameObject loadingScreenObject = GameObject.Find("GameManager/LoadingScreen");
		string textureName = null;
		if (GameManager.isHD) textureName = "MenuScreen_OutofFocus_WithLogo_iPad"; else textureName = "MenuScreen_OutofFocus_WithLogo";
		// This check runs after the HD choice, so the PC texture wins when both flags are set.
		if (GameManager.isPC) textureName = "MenuScreen_OutofFocus_PC";
		loadingScreenObject.SendMessage("setTexture", textureName);
		// Only missing keys get defaults, so values the player has changed persist across
		// launches.
		if (!P31Prefs.HasKey("musicOn")) P31Prefs.SetInt("musicOn", 1);
		if (!P31Prefs.HasKey("musicVolume")) P31Prefs.SetFloat("musicVolume", 0.5f);
		if (!P31Prefs.HasKey("musicSlider")) P31Prefs.SetInt("musicSlider", 8);
		if (!P31Prefs.HasKey("soundOn")) P31Prefs.SetInt("soundOn", 1);
		if (!P31Prefs.HasKey("soundSlider")) P31Prefs.SetInt("soundSlider", 8);
		if (!P31Prefs.HasKey("soundVolume")) P31Prefs.SetFloat("soundVolume", 1f);
		if (!P31Prefs.HasKey("dynamicZoom")) P31Prefs.SetInt("dynamicZoom", 1);
		if (!P31Prefs.HasKey("controlScheme")) P31Prefs.SetInt("controlScheme", 0);
		if (!P31Prefs.HasKey("controlRight")) P31Prefs.SetInt("controlRight", 0);
		if (!P31Prefs.HasKey("controlAutoAccel")) P31Prefs.SetInt("controlAutoAccel", 0);
		int i = 0;
		// For slots 0 to 3, an absent carSlot key zeroes that car's four upgrades, marks the slot
		// and unlocks the car with the same index in carDisplayName; existing slots are untouched.
		while (i < 4)
		{
			if (!CryptoManager.HasKey(RuntimeServices.op_Addition("carSlot", i)))
			{
				CryptoManager.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition("car", i), "nitro"), 0);
				CryptoManager.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition("car", i), "turbo"), 0);
				CryptoManager.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition("car", i), "tires"), 0);
				CryptoManager.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition("car", i), "engine"), 0);
				CryptoManager.SetInt(RuntimeServices.op_Addition("carSlot", i), 1);
				CryptoManager.SetInt(RuntimeServices.op_Addition(GameManager.carDisplayName[i], "_unlocked"), 1);
			}
			i++;
		}
		yield return null;
		Application.LoadLevel("MainMenu");
	}

	public virtual string ParseLocation(string xml)
	{
		// For "<a><CountryName>X</CountryName></a>", the first split yields "<a>" and
		// "X</CountryName></a>", and the second yields "X". A missing close tag returns everything
		// after the open tag, and a missing open tag returns empty.
		if (xml.Contains("CountryName"))
		{
			string[] fromOpenTag = SplitOnString(xml, "<CountryName>");
			if (fromOpenTag.Length >= 2)
			{
				string[] toCloseTag = SplitOnString(fromOpenTag[1], "</CountryName>");
				if (toCloseTag.Length > 0)
				{
					return toCloseTag[0];
				}
			}
		}
		return string.Empty;
	}

	public virtual string[] SplitOnString(string source, string split)
	{
		// StringSplitOptions.None keeps empty entries, so a tag at the very start still puts the
		// following text at index 1.
		string[] separators = new string[1];
		separators[0] = split;
		return source.Split(separators, StringSplitOptions.None);
	}

	public virtual void Main()
	{
	}
}
