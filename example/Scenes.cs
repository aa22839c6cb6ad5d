// The scenes and prefabs the game's scripts look up by name or are handed in the Inspector, built in code
// (scene files are not written): the boot scene "Loader", "MainMenu", "Track_Empty" and the prefabs.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		Engine.RegisterLevel("Loader", Loader);
		Engine.RegisterLevel("MainMenu", MainMenu);
		Engine.RegisterLevel("Track_Empty", TrackEmpty);
		Prefabs.Register();
	}

	// The boot scene: LoadingScript_Init, and the GameManager with its Inspector data and loading screen.
	public static void Loader()
	{
		Blank.Object("LoadingScript", null, typeof(LoadingScript_Init));
		Blank.Object("LanguageHandler", null, typeof(LanguageHandler));

		GameObject gm = Blank.Object("GameManager");
		GameManager manager = gm.AddComponent<GameManager>();
		manager.carPrefabs = Prefabs.cars;
		manager.pickupPrefabList = Prefabs.pickups;
		manager.pickupSoundList = Prefabs.pickups.Select(p => Blank.Make(typeof(AudioClip), p.name, null) as AudioClip).ToArray();
		Blank.Fill(manager);

		GameObject loading = Blank.Object("LoadingScreen", gm.transform);
		Blank.Object("LoadingCanvas", loading.transform, typeof(GUITexture));
		Blank.Object("LoadingCamera", loading.transform, typeof(Camera));
		Blank.Fill(loading.AddComponent<LoadingScreenController>());
	}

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
	}

	// The empty level the results screens pass through on the way back to the menu.
	public static void TrackEmpty()
	{
		Blank.Object("JumpToMenu", null, typeof(JumpToMenu));
	}

	// What the state line shows of a race (nothing outside one).
	public static string RaceState()
	{
		return "";
	}
}

// The prefabs the scripts Instantiate or Resources.Load, kept out of the scene.
public static class Prefabs
{
	public static Rigidbody[] cars;
	public static GameObject[] pickups;
	public static string[] menuCarNames;

	public static void Register()
	{
		cars = GameManager.carDisplayName.Select((name, i) => Car(name)).ToArray();
		pickups = new[] { "Pickup_Nitro", "Pickup_Nitro2", "Pickup_Cash" }.Select(n => Prefab(n)).ToArray();
		menuCarNames = GameManager.carDisplayName.Select(n => "MenuCar_" + n).ToArray();
		foreach (string n in menuCarNames) Resources.Register(n, Prefab(n));
	}

	public static GameObject Prefab(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		Engine.MakePrefab(go);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	public static Rigidbody Car(string name)
	{
		return Prefab("Car_" + name, typeof(BoxCollider), typeof(Rigidbody)).rigidbody;
	}
}
