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
		GameObject gameObject = GameObject.Find("GameManager/LoadingScreen");
		string functionName = null;
		if (GameManager.isHD) functionName = "MenuScreen_OutofFocus_WithLogo_iPad"; else functionName = "MenuScreen_OutofFocus_WithLogo";
		if (GameManager.isPC) functionName = "MenuScreen_OutofFocus_PC";
		gameObject.SendMessage("setTexture", functionName);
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
		if (xml.Contains("CountryName"))
		{
			string[] array = SplitOnString(xml, "<CountryName>");
			if (array.Length >= 2)
			{
				string[] array2 = SplitOnString(array[1], "</CountryName>");
				if (array2.Length > 0)
				{
					return array2[0];
				}
			}
		}
		return string.Empty;
	}

	public virtual string[] SplitOnString(string source, string split)
	{
		string[] array = new string[1];
		array[0] = split;
		return source.Split(array, StringSplitOptions.None);
	}

	public virtual void Main()
	{
	}
}
