/*
 * Career tests that seed saved values through P31Prefs and CryptoManager, call Boot, and then
 * drive the menus through GameTest's Press steps. GotoCareer has to run first, since it does the
 * seeding, the Boot and the entry into the career garage. The race tests then go through
 * GotoChampionships and RaceFirstCupRace. Results are checked in the GameManager statics and in
 * the saved values, sometimes after a second Boot. Tests that change GameManager statics directly
 * put them back in a finally block.
 */
using UnityEngine;
using Xunit;

public class CareerTest : GameTest
{
	/// <summary>
	/// Looked up again on each use rather than cached, so it follows whichever MenuLogic object the
	/// scene holds at that moment.
	/// </summary>
	MenuLogic Menu { get { return GameObject.Find("MenuLogic").GetComponent<MenuLogic>(); } }
	static string Text(string name) { return GameObject.Find(name).GetComponent<SpriteText>().Text; }

	// The career garage, the tutorials seen, with `cash` saved as the game keeps it.
	void GotoCareer(int cash)
	{
		P31Prefs.SetInt("tutorialCareer", 1);
		P31Prefs.SetInt("tutorialUpgrades", 1);
		P31Prefs.SetInt("hasSeenControlsTutorial", 1);
		// Saved before Boot so the launch starts with this cash; the tests read it back through
		// CryptoManager.GetInt.
		CryptoManager.SetInt("careerCash", cash);
		GameManager.cup_tracer = 0;   // as a fresh launch has it
		Boot();
		Press("gotoCareer");
	}

	// From the career garage through the career popup's Skip to the championship select.
	void GotoChampionships()
	{
		Press("GotoCheckCupSelect");
		Press("Skip HandleTutorialClose");
		Press("wait 2");
	}

	// The Beginner Cup's first race: the player's car steered round the ring (every track is one) to the results.
	void RaceFirstCupRace(bool waitForTheAI = false)
	{
		GotoChampionships();
		Press("ChooseCareer0");
		Press("TopLeftCupRace");
		Press("wait 3");
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Car").Length);   // the grid GenerateCars makes: one AI
		// Place 0 gets a value of 0 or more once a car takes it, so this waits for the AI to
		// finish first; RunUntil's result is asserted, so an AI that hasn't finished within the
		// 200 limit fails the test.
		if (waitForTheAI) Assert.True(Engine.RunUntil(() => GameManager.race_PlayerInFinishedPosition[0] >= 0, 200f));
		Input.SetKey(KeyCode.RightShift, true);   // accelerate, where the auto accelerator is off
		// Steps 0.1 of game time at a time until a Result-Logic object exists, giving up at
		// Time.time 400.
		while (!GameObject.Find("Result-Logic") && Time.time < 400f) {
			Transform car = GameManager.MPplayer[0].carObject.transform;
			// Aims at a point 0.35 radians further round the ring than the car and 3 units outside
			// Scenes.Radius; a car at angle 0 aims at angle 0.35.
			Vector3 ahead = Scenes.Ring((float)System.Math.Atan2(car.position.z, car.position.x) + 0.35f, Scenes.Radius + 3f, 0f) - car.position;
			float turn = Utils.GetSignedXZAngle(ahead, car.right);
			// Within ±4 neither arrow is held, so the car does not weave on a straight aim.
			Input.SetKey(KeyCode.RightArrow, turn > 4f);
			Input.SetKey(KeyCode.LeftArrow, turn < -4f);
			Engine.Run(0.1f);
		}
		Input.SetKey(KeyCode.RightShift, false);
		Press("wait 2");
	}

	[Fact]
	public void TheElevatorChangesTheCareerCarAndTheNextCupRaceUsesIt()
	{
		GotoCareer(0);
		Press("escalateUp");
		Press("escalateUp");
		// Each escalateUp moves one car along and saves careerCar: two from the start give 2, and
		// one escalateDown gives 1.
		Assert.Equal("Pickup", Menu.carName.Text);
		Assert.Equal("", Menu.textUnlockPrice.Text);
		Assert.True(Menu.buttonSelectCareerCar.active && !Menu.genericLock.active);
		Assert.Equal(2, P31Prefs.GetInt("careerCar"));
		Press("escalateDown");
		Assert.Equal("Racer", Menu.carName.Text);
		Assert.Equal(1, P31Prefs.GetInt("careerCar"));
		GotoChampionships();
		Press("ChooseCareer0");
		Press("TopLeftCupRace");
		Press("wait 3");
		Assert.Equal(GameManager.levelFileName[7], Application.loadedLevelName);
		// The race uses the Racer, car 1, chosen on the elevator.
		Assert.Equal(1, GameManager.MPplayer[0].carType);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void ACarIsBoughtWithCareerCashOnlyWhenPricedAndAffordable()
	{
		GotoCareer(40000);
		// Four steps reach the Fruit Ninja; a fifth reaches the $30000 car whose flag is
		// Sports_unlocked.
		for (int car = 1; car <= 4; car++) Press("escalateUp");
		Press("purchaseCar");   // Fruit Ninja: won in the career, no price
		Assert.False(Menu.purchaseConfirmPanel.IsShowing || MenuLogic.isBusy);
		Press("escalateUp");
		Assert.Equal("$30000", Menu.textUnlockPrice.Text);
		Assert.True(Menu.genericLock.active);
		Press("purchaseCar");
		Press("careerConfirmPurchase");
		// 40000 - 30000 = 10000.
		Assert.Equal(10000, CryptoManager.GetInt("careerCash"));
		Assert.Equal(1, CryptoManager.GetInt("Sports_unlocked"));
		Press("escalateUp");   // Sprint, $30000
		Press("purchaseCar");
		Assert.True(Menu.purchaseConfirmPoor.IsShowing);
		Press("garageConfirmPoor");
		// Refusing the poor-purchase popup leaves the cash at 10000 and the Sprint locked.
		Assert.Equal(10000, GameManager.careerCash);
		Assert.Equal(0, CryptoManager.GetInt("Sprint_unlocked"));
		Assert.False(MenuLogic.isBusy);
	}

	[Fact]
	public void GarageUpgradesAreSavedOrUndoneAndStopAtTheCarsMaximum()
	{
		GotoCareer(10000);
		Press("gotoGarage");
		Press("UpgradeTyres");
		Press("UpgradeTyres");
		Press("leaveGarage");
		Press("garageConfirmSave");
		Assert.Equal(10000 - GameManager.upgradeValue[0][0] - GameManager.upgradeValue[0][1], CryptoManager.GetInt("careerCash"));
		Assert.Equal(2, CryptoManager.GetInt("car1Tires"));
		Press("gotoGarage");
		Press("UpgradeTyres");
		Press("leaveGarage");
		Press("garageCancel");
		// The first two upgrades cost 600 together; Cancel undoes the third, so cash stays at 9400
		// and the tyres at 2.
		Assert.Equal(9400, GameManager.careerCash);
		Assert.Equal(2, CryptoManager.GetInt("car1Tires"));
		for (int i = 0; i < 4; i++) Press("UpgradeTyres");   // the Hatchback's tyres stop at 5
		// Levels 3, 4 and 5 cost 800, 1600 and 3200; the fourth press, at the maximum, charges
		// nothing and logs.
		Assert.Equal(9400 - 800 - 1600 - 3200, GameManager.careerCash);
		Assert.True(Logged("upgrade 0 at MAX!"));
	}

	[Fact]
	public void TheThirdChampionshipIsBoughtForTwentyFiveThousand()
	{
		GotoCareer(20000);
		GotoChampionships();
		Press("ChooseCareer2");
		Assert.True(Menu.careerPurchaseFail.IsShowing && !Menu.careerPurchaseSuccess.IsShowing);
		Press("cancelCareerPurchase");
		// Set directly on GameManager without saving; 30000 - 25000 leaves the saved 5000.
		GameManager.careerCash = 30000;
		Press("ChooseCareer2");
		Assert.True(Menu.careerPurchaseSuccess.IsShowing);
		Press("purchaseNewCareer");
		Assert.Equal(5000, CryptoManager.GetInt("careerCash"));
		Press("ChooseCareer2");
		Press("closeCarSuggestion");
		Assert.Equal(2, GameManager.cupCurrentChampionship);
		Assert.True(Menu.cupsPanel.IsShowing);
	}

	[Fact]
	public void ACupRaceWonPaysItsPrizeKeepsItsTrophyAndOpensTheNextRace()
	{
		GotoCareer(0);
		RaceFirstCupRace();
		// The prize is cupRacePrize[0][0] times the multiplier, rounded; a $100 prize at
		// multiplier 1 gives 100.
		int prize = Mathf.RoundToInt(GameManager.cupRacePrize[0][0] * GameManager.cupRaceWinningsMultiplier);
		Assert.Equal("1st", Text("Text_Position"));
		Assert.EndsWith("= $" + prize, Text("Text_PrizeMoney"));
		Press("gotoMenu");
		Press("wait 6");
		Assert.Equal(prize, GameManager.careerCash);
		Assert.Equal(0, GameObject.Find("Trophy_0").GetComponent<UIStateToggleBtn>().StateNum);   // gold
		Press("TopRightCupRace");
		Press("wait 3");
		Assert.Equal(GameManager.levelFileName[GameManager.cupTrack[0][1]], Application.loadedLevelName);
		Boot();   // a later run
		// Race values: 1 won first, 9 open but not yet raced, 0 still locked.
		Assert.Equal(new[] { 1, 9, 0 }, GameManager.cupRaceProgress[0][0..3]);
		Assert.Equal(prize, CryptoManager.GetInt("careerCash"));
		// Abs and -1 turn the cup's track number into a quick-race index, so 3 or -3 checks entry
		// 2.
		Assert.False(GameManager.quickraceTrackLocked[Mathf.Abs(GameManager.cupTrack[0][1]) - 1]);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void ACupRaceFinishedLastPaysTheSmallerPrize()
	{
		P31Prefs.SetInt("controlAutoAccel", 0);   // the player only moves once the AI has finished
		GotoCareer(0);
		RaceFirstCupRace(waitForTheAI: true);
		Assert.Equal("2nd", Text("Text_Position"));
		Press("gotoMenu");
		Press("wait 6");
		Assert.Equal(Mathf.RoundToInt(50 * GameManager.cupRaceWinningsMultiplier), CryptoManager.GetInt("careerCash"));   // half the $100 prize
		Assert.Equal(1, GameObject.Find("Trophy_0").GetComponent<UIStateToggleBtn>().StateNum);   // silver
	}

	[Fact]
	public void TheFruitNinjaCupWonToItsLastRaceGivesTheFruitNinja()
	{
		// 23 races won first and the 24th open, so only the last race is left.
		CryptoManager.SetString("cupRaceProgress", new string('1', 23) + "9");
		Boot();
		GameManager.cupCurrentChampionship = 0;
		GameManager.cupCurrentRace[0] = 23;
		GameManager.cupRaceProgressNewRank[0][23] = 2;   // as the race records second place
		GameManager.mainMenu_LaunchAtCareerCupSelect = true;   // as the cup results' gotoMenu
		Application.LoadLevel("Track_Empty");
		Engine.Run(6f);
		Assert.True(Menu.inSecretUnlock);
		Assert.Equal(1, CryptoManager.GetInt("Fruit Ninja_unlocked"));
		Press("endUnlockSecretCar");
		Assert.False(MenuLogic.isBusy);
		// Race 23 now holds 2, for second place, and a 25th race is open as 9.
		Assert.StartsWith("29", CryptoManager.GetString("cupRaceProgress").Substring(23));
	}

	[Fact]
	public void UnlockingAllTheCupsKeepsEveryChampionshipOpenAtTheNextLaunch()
	{
		Boot();
		GameManager.Script__GameManager.UnlockAllCareerCups();
		Boot();   // a later run
		// No 0 anywhere means no race of any championship is locked.
		for (int c = 0; c < 3; c++) Assert.DoesNotContain(0, GameManager.cupRaceProgress[c]);
	}

	[Fact]
	public void WithoutAStoreCarsCostHalfAtEveryLaunch()
	{
		// A copy of the built-in prices is put back before each launch, so the halving does not
		// compound: 30000 gives 15000 both times, not 7500 the second time.
		int[] prices = (int[])GameManager.carPurchasePrice.Clone();
		GameManager.hasStore = false;
		try {
			for (int launch = 0; launch < 2; launch++) {
				prices.CopyTo(GameManager.carPurchasePrice, 0);   // each launch starts from the prices the game is built with
				GotoCareer(0);
				for (int car = 1; car <= 5; car++) Press("escalateUp");
				Assert.Equal("$15000", Menu.textUnlockPrice.Text);
			}
		} finally {
			GameManager.hasStore = true;
			// The statics are set back so later tests start from these values.
			GameManager.cupRaceWinningsMultiplier = 1f;
			prices.CopyTo(GameManager.carPurchasePrice, 0);
		}
	}
}
