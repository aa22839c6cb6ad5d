// The main menu scene and its prefabs: MenuLogic with what it looks up, the camera with its music, the
// multiplayer menu, the store's purchase triggers, the tutorials.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	// The main menu: MenuLogic with what its Awake looks up, the camera with its music, the multiplayer
	// menu, the store's purchase triggers.
	public static void MainMenu()
	{
		GameObject camera = Blank.Object("Main Camera", null, typeof(Camera), typeof(AudioSource), typeof(Animation));
		camera.tag = "MainCamera";
		camera.AddComponent<options_audiohandler>().isMusic = true;

		GameObject menuObject = Blank.Object("MenuLogic");
		GameObject multiplayer = Blank.Object("MultiplayerMenu");
		multiplayer.AddComponent<MultiplayerGUI>();
		multiplayer.active = false;
		MenuLogic menu = menuObject.AddComponent<MenuLogic>();
		menu.multiplayerMenuObject = multiplayer;
		menu.carResourceName = Prefabs.menuCarNames;
		Blank.FillArray(menu, "quickRaceCars", GameManager.carDisplayName.Length);
		Blank.Fill(menu);
		Store();
	}

}

public static partial class Prefabs
{
	public static string[] menuCarNames;

	static void MenuPrefabs()
	{
		menuCarNames = GameManager.carDisplayName.Select(n => "MenuCar_" + n).ToArray();
		foreach (string n in menuCarNames) Resources.Register(n, Prefab(n));
	}
}
