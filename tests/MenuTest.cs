/*
 * Drives the main menu by pressing its named buttons: the quick-race flow with its tutorial, the
 * car and track locks, the Facebook reward, the options' saved settings, the garage on a locked
 * career car, the credits and the return from a race. Each test boots the game, presses, lets game
 * time run, then reads the menu's panels, the saved preferences and the engine's error count.
 * Unlocks and pauses come from the game's own defaults, so a locked car or track shows up as a
 * panel that does not open or a greyed button.
 */
using UnityEngine;
using Xunit;

public class MenuTest : GameTest
{
	/// <summary>
	/// Looked up on each use, so after a level load it gives the newly loaded menu's component.
	/// </summary>
	MenuLogic Menu { get { return GameObject.Find("MenuLogic").GetComponent<MenuLogic>(); } }

	[Fact]
	public void QuickRaceOpensWithItsTutorialPicksAnOpenCarAndTrackAndBacksOut()
	{
		Boot();
		Press("gotoQuickRace");
		Engine.Run(1f);
		// One second in, the quick-race tutorial holds the menu busy until it is closed.
		Assert.True(MenuLogic.isBusy);
		Press("Button HandleTutorialClose");   // the tutorial's close button gives the menu back
		Assert.Equal(1, P31Prefs.GetInt("tutorialQuickrace"));
		Assert.True(Menu.quickRacePanel.IsShowing);
		Engine.Run(2f);
		// From the first car, four right-arrow presses land on carType 4.
		for (int car = 1; car <= 4; car++) Press("QuickRaceCarSelectRightArrow");
		Assert.Equal(4, P31Prefs.GetInt("carType"));   // Fruit Ninja, unlocked in the career only
		Press("GoToQuickRaceTrackSelect");
		// A locked car keeps the track select closed; one left arrow back to car 3 lets it open.
		Assert.False(Menu.quickRaceTrackPanel.IsShowing);
		Press("QuickRaceCarSelectLeftArrow");
		Press("GoToQuickRaceTrackSelect");
		Assert.True(Menu.quickRaceTrackPanel.IsShowing);
		Press("QuickRaceTrackSelectRightArrow");
		// The Start button's colour tells an open track (white) from a locked one (grey).
		Assert.Equal(Color.white, Menu.button_QuickRaceTrackSelectStart.Color);
		Press("QuickRaceTrackSelectRightArrow");   // track 2 is locked
		Assert.Equal(Color.grey, Menu.button_QuickRaceTrackSelectStart.Color);
		Press("StartQuickRace");
		Engine.Run(2f);
		// Start on the locked track loads nothing: the main menu is still the loaded level.
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Press("back");
		Press("back");
		// The two backs leave the track select, then the quick-race panel, putting droidTrack back
		// to 0.
		Assert.Equal(0, Menu.droidTrack);
		Assert.False(Menu.quickRacePanel.IsShowing);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void LikingUsOnFacebookOpensItsPageAndGives200CareerCashOnce()
	{
		Boot();
		for (int liked = 0; liked < 2; liked++) {
			Press("GotoFacebook");
			Press("AcceptGenericConfirmPanel");
		}
		// Two likes open the page twice, but the cash stays at 200, so the reward is paid once.
		Assert.Equal(2, Engine.OpenedURLs.FindAll(url => url.Contains("facebook")).Count);
		Assert.Equal(200, GameManager.careerCash);
		Assert.True(Menu.multiplayerEnabled.collider.enabled);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void OptionsSaveTheSoundVolumeTheControlsAndShake()
	{
		Boot();
		Press("gotoOptions");
		Press("slide optionsSoundSlider 0.3");
		Press("controlsRightArrow");
		Press("controlToggleFlip");
		Press("optionsShakeToggle controlToggleShake");
		// The slider's 0.3 is saved within three decimal places.
		Assert.Equal(0.3f, P31Prefs.GetFloat("soundVolume"), 3);
		Assert.Equal(2, P31Prefs.GetInt("controlScheme"));
		Assert.Equal(1, P31Prefs.GetInt("controlRight"));
		// The shake setting goes to PlayerPrefs under its own key, not to P31Prefs like the
		// others.
		Assert.Equal(1, PlayerPrefs.GetInt("user_settings_ShakeOn"));
	}

	[Fact]
	public void GarageOnALockedCareerCarLeavesTheMenuUsable()
	{
		Boot();
		// Marks the career tutorial as seen so the presses reach the career car select.
		P31Prefs.SetInt("tutorialCareer", 1);
		Press("gotoCareer");
		for (int car = 1; car <= 5; car++) Press("escalateUp");
		Assert.Equal(5, P31Prefs.GetInt("careerCar"));   // Sports, bought with career cash
		Press("gotoGarage");
		// The garage refuses the locked car, and the menu is neither left busy nor showing the
		// garage.
		Assert.False(MenuLogic.isBusy);
		Assert.False(Menu.garagePanel.IsShowing);
	}

	[Fact]
	public void CreditsPlayAndReturnToTheMenu()
	{
		Boot();
		Press("ShowCredits");
		Engine.Run(2f);
		Assert.Equal("Track_Credits", Application.loadedLevelName);
		Engine.Run(35f);
		// After about 35 seconds the credits level hands back to the main menu, with the busy flag
		// cleared.
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.False(MenuLogic.isBusy);
	}

	[Fact]
	public void BackFromARaceTheMenuOpensWhereTheRaceWasChosen()
	{
		Boot();
		// The flag asks the menu to open at the quick-race track select when it next loads;
		// Track_Empty is loaded first and the menu level follows it.
		GameManager.mainMenu_LaunchAtQuickRaceTrackSelect = true;
		Application.LoadLevel("Track_Empty");
		Engine.Frame();
		Assert.True(Engine.RunUntil(() => GameObject.Find("MenuLogic") != null, 3f));
		AnimationState quick = Menu.mainCamera.animation["Start-To-Quick"];
		quick.length = 2.5f;   // the clips' own lengths: the camera is put at the end of the quick-race one
		Engine.Frame();
		Assert.True(Menu.quickRaceGUI.gameObject.active && !quick.enabled);   // already at its end, not playing on
		Engine.Run(3f);
		Assert.True(Menu.quickRaceTrackPanel.IsShowing);
		// The flag is cleared once used, and the menu sits at droidTrack 2, where that panel
		// shows.
		Assert.Equal(2, Menu.droidTrack);
		Assert.False(GameManager.mainMenu_LaunchAtQuickRaceTrackSelect || MenuLogic.isBusy);

		// The same return, to the career cup select, leaves the menu at droidTrack 9.
		GameManager.mainMenu_LaunchAtCareerCupSelect = true;
		Application.LoadLevel("Track_Empty");
		Engine.Run(3f);
		Assert.True(Menu.cupsPanel.IsShowing);
		Assert.Equal(9, Menu.droidTrack);
		Assert.False(GameManager.mainMenu_LaunchAtCareerCupSelect || MenuLogic.isBusy);
		Assert.Equal(0, Engine.ErrorCount);
	}
}
