// The scenes and prefabs the game's scripts look up by name or are handed in the Inspector, built in code
// (scene files are not written): the cross-promotion scene, the boot scene "Loader", "MainMenu", "Track_Empty"
// and the prefabs.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		Engine.RegisterLevel("CrossPromotion", CrossPromotion);
		Engine.RegisterLevel("Loader", Loader);
		Engine.RegisterLevel("MainMenu", MainMenu);
		Engine.RegisterLevel("Track_Empty", TrackEmpty);
		RegisterTracks();
		Prefabs.Register();
		Engine.RegisterLevel("Track_Credits", TrackCredits);
	}

	// The boot scene: LoadingScript_Init, and the GameManager with its Inspector data and loading screen (drawn
	// by LoadingScreenPreGUITexture until its GUITexture is loaded).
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
		loading.AddComponent<LoadingScreenPreGUITexture>().Script__LoadingScreenController = Blank.Fill(loading.AddComponent<LoadingScreenController>());
	}

	// The empty level the results screens pass through on the way back to the menu.
	public static void TrackEmpty()
	{
		Blank.Object("DEBUG_VersionDisplay", null, typeof(GUIText));
		Blank.Object("JumpToMenu", null, typeof(JumpToMenu));
	}

}

