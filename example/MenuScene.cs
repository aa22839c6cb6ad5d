// The main menu scene and its prefabs: MenuLogic with what it looks up by name and the arrays it indexes, the
// camera with its music, the menu ambience, the Android back key, the quick-race turntable, the multiplayer
// menu, the store's purchase triggers; the tutorials, the career popup, the menu's car models; the credits level.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Prefix of every path on the cup page. CupScreen and the trophy lookups in MenuState build on
	/// it.
	/// </summary>
	const string Cups = "UI-Container/Panel-Cups/";

	// The arrays MenuLogic indexes, with the lengths it indexes them by.
	static readonly (string field, int length)[] menuArrays = {
		("quickRaceCars", GameManager.carDisplayName.Length), ("carMaterials", GameManager.carDisplayName.Length), ("elevator", 3), ("soundUpgrades", 4), ("purchaseButtons", 8),
		("upgradePrices", 4), ("UpgradePipColor", 3), ("optionsControlModePanelsLeft", 4), ("optionsControlModePanelsRight", 4),
		("optionsAccelerators", 2), ("optionsSelectionObjectPos", 3), ("mpHostPlayerNotch", 4), ("mpHostPlayerLabel", 4),
		("mpHostCarLabel", 4), ("mpHostPaintjobLabel", 4), ("mpHostStatusLabel", 4), ("hostedGamePanel", 3),
		("hostedGameIP", 3), ("hostedGamePlayerCount", 3), ("hostedGamePing", 3), ("feedbackMenuTextItems", 3),
		("feedbackMenuTextHeadings", 3), ("carStatUpgradePip", GameManager.carNumUpgrades.Max(u => u.Sum())),
	};

	// The main menu: MenuLogic with what it looks up, the camera with its music, the menu ambience, the back key,
	// the turntable of the quick-race car, the multiplayer menu, the store's purchase triggers.
	public static void MainMenu()
	{
		GameObject camera = Blank.Object("Main Camera", null, typeof(Camera), typeof(AudioSource), typeof(Animation));
		camera.tag = "MainCamera";
		camera.AddComponent<options_audiohandler>().isMusic = true;
		Blank.Object("Ambience", Blank.Object("Audio_Ambience").transform, typeof(AudioSource), typeof(options_audiohandler))
			.GetComponent<options_audiohandler>().isMenuAmbience = true;
		Blank.Fill(Blank.Object("QuickRaceTurntable", null, typeof(Rotation)).GetComponent<Rotation>());
		Blank.Path("UI-Manager", typeof(UIManager));

		GameObject menuObject = Blank.Object("MenuLogic");
		GameObject multiplayer = Blank.Object("MultiplayerMenu");
		multiplayer.AddComponent<MultiplayerGUI>();
		// The multiplayer menu starts hidden. MenuLogic keeps it in multiplayerMenuObject.
		multiplayer.active = false;
		MenuLogic menu = menuObject.AddComponent<MenuLogic>();
		menu.multiplayerMenuObject = multiplayer;
		MultiplayerMenu(menu, multiplayer);
		menu.carResourceName = Prefabs.menuCarNames;
		menu.mainCamera = camera;
		menu.animated3DButtons = Blank.Object("Animated3DButtons", null, typeof(Animation));
		menu.elevatorL = Blank.Object("ElevatorL", null, typeof(Animation));
		menu.elevatorR = Blank.Object("ElevatorR", null, typeof(Animation));
		// Two slots for loaded cars.
		menu.loadedCars = new Transform[2];
		menu.carSelectPipTemplate = Blank.Object("CarSelectPip", menuObject.transform, typeof(UIStateToggleBtn));
		menu.trackSelectPipTemplate = Blank.Object("TrackSelectPip", menuObject.transform, typeof(UIStateToggleBtn));
		menu.textUnlockInCareer = Blank.Object("Text_UnlockInCareer", menuObject.transform, typeof(SpriteText));
		menu.quickRacePaintButton = Blank.Object("Button_QuickRacePaint", menuObject.transform, typeof(UIButton));
		menu.lockPaintButton = Blank.Object("Button_LockPaint", menuObject.transform, typeof(BoxCollider));
		menu.multiplayerEnabled = Blank.Object("Button_Multiplayer", menuObject.transform, typeof(BoxCollider));   // its collider is off while a confirm panel is up
		menu.panelConfirmExit = Blank.Path("UI-Container/Panel-Confirm-Exit", typeof(UIBistateInteractivePanel));
		Blank.Object("Button_Exit", menu.panelConfirmExit.transform).active = false;   // shown with the panel
		Blank.Object("Button_Cancel", menu.panelConfirmExit.transform).active = false;
		// Sizes each array MenuLogic indexes to the length from menuArrays, before the general
		// fill.
		foreach (var (field, length) in menuArrays) Blank.FillArray(menu, field, length);
		Blank.Fill(menu);
		// Stacks the three elevator stops 4 units apart: i = 0, 1, 2 gives y = 4, 0, -4.
		for (int i = 0; i < menu.elevator.Length; i++) menu.elevator[i].position = new Vector3(0, 4 * (1 - i), 0);
		menu.elevatorSpeed = 2f;
		menu.elevatorAnimationLength = 0.5f;
		Wire(menu.optionsSoundSlider, menu, "changeSoundVolume");
		Wire(menu.optionsMusicSlider, menu, "changeMusicVolume");
		Wire(menu.optionsShakeToggle, menu, "controlToggleShake");
		Wire(menu.optionsAudioToggle, menu, "controlToggleAudio");
		Blank.Object("control_text", Blank.Object("Textbox", menu.loginPanel.transform).transform, typeof(SpriteText));
		Blank.Path("UI-Container/Panel-Multiplayer-Host");
		CupScreen(menu);
		// This reads fields set by the fills above, so it must stay after them.
		foreach (GameObject shown in menu.quickRaceCars.Concat(new[] { menu.quickRaceCamera, menu.quickRaceGUI.gameObject,
			menu.cupSelectGUI.gameObject, menu.genericLock, menu.lockBackground, menu.buttonLockedCareerCar, menu.textUnlockInCareer, menu.quickRacePaintButton }))
			shown.active = false;   // shown only on their screens

		AndroidBack back = Blank.Object("AndroidBack").AddComponent<AndroidBack>();
		back.menuLogicPrefab = menuObject;
		back.ObjectTrack = menu.quickRaceGUI.gameObject;
		back.ObjectTrackCareer = menu.cupSelectGUI.gameObject;
		back.confirmExit = menu.panelConfirmExit.GetComponent<UIBistateInteractivePanel>();
		// Blank.Fill returns the script it filled, so its storeActive object can be hidden in the
		// same line.
		Blank.Fill(back).storeActive.active = false;
		MenuScripts(menu);
		Store();
	}

	// What the state line shows of the menu: the career car on show with its price and lock, the cup page's
	// trophies (state 0 gold, 1 silver, 2 bronze, 3 raced, 4 none).
	public static string MenuState()
	{
		// The leading slash matches only a root object named MenuLogic.
		GameObject menuObject = GameObject.Find("/MenuLogic");
		MenuLogic menu = menuObject ? menuObject.GetComponent<MenuLogic>() : null;
		// Outside the menu scene the state line gets nothing from here.
		if (!menu) return "";
		string s = "";
		if (menu.carSelectPanel.IsShowing)
			s += " | career car " + menu.carName.Text + (menu.buttonLockedCareerCar.active ? " locked " + menu.textUnlockPrice.Text : "")
				+ (menu.textUnlockInCareer.active ? " locked: " + menu.textUnlockInCareer.GetComponent<SpriteText>().Text : "");
		if (menu.cupSelectGUI.gameObject.active)
			s += " | trophies " + string.Join(" ", Enumerable.Range(0, 4).Select(i => GameObject.Find("Trophy_" + i).GetComponent<UIStateToggleBtn>().StateNum));
		return s;
	}

	// An EZ GUI control (slider, toggle) calls that method of the script when pressed.
	internal static void Wire(AutoSpriteControlBase control, MonoBehaviour script, string method)
	{
		control.scriptWithMethodToInvoke = script;
		control.methodToInvoke = method;
	}

	// The cup select screen: the four races of a page (trophy, lock cover, track name, time of day, laps, prize,
	// preview, lock) and the three championship trophies.
	static void CupScreen(MenuLogic menu)
	{
		menu.cupGUIPanels = new GameObject[4];
		menu.cupLocks = new GameObject[4];
		// Three championship trophies, Trophy0 to Trophy2, on the career select panel.
		menu.careerTrophyCups = Enumerable.Range(0, 3).Select(i => Blank.Path("UI-Container/Panel-CareerSelect/Trophy" + i, typeof(UIStateToggleBtn))).ToArray();
		for (int i = 0; i < 4; i++) {
			Blank.Path(Cups + "Trophy_" + i, typeof(UIStateToggleBtn));
			Blank.Path(Cups + "LockedCupCover_" + i, typeof(UIButton));
			Blank.Path(Cups + "Text_TrackName_" + i, typeof(SpriteText));
			Blank.Path(Cups + "TimeOfDay_" + i, typeof(UIStateToggleBtn));
			Blank.Path(Cups + "Text_RaceLaps_" + i, typeof(SpriteText));
			Blank.Path(Cups + "Text_Prize" + i, typeof(SpriteText));
			menu.cupGUIPanels[i] = Blank.Path(Cups + "Previews/Preview_" + i, typeof(GUITexture));
			menu.cupLocks[i] = Blank.Path(Cups + "Locks/Lock_" + i);
		}
	}

	// The credits level: the camera's credits animation with CreditHandler (back to the menu when it ends), the
	// scrolling CreditsHandler, and the button that ends the credits early.
	public static void TrackCredits()
	{
		GameObject camera = Blank.Object("Main Camera", null, typeof(Camera), typeof(AudioSource), typeof(Animation), typeof(CreditHandler));
		camera.tag = "MainCamera";
		// Stretches the credits clip to 30 seconds before it plays.
		camera.animation["Credits"].length = 30f;
		camera.animation.Play("Credits");
		Blank.Fill(Blank.Object("Credits", null, typeof(CreditsHandler)).GetComponent<CreditsHandler>());
		Prefabs.TutorialPart("CreditButton", null, false);
		Blank.Path("GameManager/LoadingScreen", typeof(GUITexture)); // the boot scene's loading screen, which the credits fade in
	}
}

public static partial class Prefabs
{
	public static string[] menuCarNames;

	// The menu's car models, the quick-race turntable's car, the tutorials (a page and its close button) and
	// the career popup (a page with its Skip, Buy and Store buttons).
	static void MenuPrefabs()
	{
		// One name per car, in carDisplayName order. MainMenu passes this array to MenuLogic, and
		// it stays null until MenuPrefabs has run.
		menuCarNames = GameManager.carDisplayName.Select(n => "MenuCar_" + n).ToArray();
		// RotateCar is registered alongside the menu cars.
		foreach (string n in menuCarNames.Append("RotateCar")) Resources.Register(n, Prefab(n));
		foreach (string n in new[] { "tutorial_QuickRace", "tutorial_Career", "tutorial_Upgrades" }) {
			GameObject tutorial = Prefab(n);
			TutorialPart("Page", tutorial.transform, false);
			TutorialPart("Button", tutorial.transform, false);
			Resources.Register(n, tutorial);
		}
		GameObject popup = Prefab("CareerPopup");
		Transform page = TutorialPart("Page", popup.transform, true);
		// The popup's three buttons sit under its page, not under the popup root.
		foreach (string n in new[] { "Skip", "Buy", "Store" }) TutorialPart(n, page, true);
		Resources.Register("CareerPopup", popup);
	}

	public static Transform TutorialPart(string name, Transform parent, bool careerPopUp)
	{
		GameObject part = Blank.Object(name, parent, typeof(GUITexture));
		// Each part gets a fresh 64×64 texture of its own.
		part.guiTexture.texture = new Texture2D(64, 64);
		// Fill returns the handler, so the popup flag is set on the filled script.
		Blank.Fill(part.AddComponent<TutorialHandler>()).isCareerPopUp = careerPopUp;
		return part.transform;
	}
}
