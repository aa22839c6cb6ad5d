/*
 * Plays races the way a player does and checks the track level: spawning six cars on the grid, the
 * controls tutorial that stops time, the intro and countdown, AI cars that follow the ring and
 * take nitro pickups, the player's car answering held arrow keys, lap counting and the saved best
 * lap, the results screen, and the pause menu. Races start either through the menu's buttons or
 * straight through GameManager.initGame and a level load. The player drives by holding whichever
 * arrow key points the car at a spot a little ahead on the ring, while tests read markers, ranks
 * and HUD values between steps of game time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTest : GameTest
{
	/// <summary>
	/// transform.right serves as the car's heading here and in the steering below; a held left
	/// arrow gives a negative angle in the key test.
	/// </summary>
	static float Turned(Vector3 heading) { return Utils.GetSignedXZAngle(Car(0).transform.right, heading); }
	/// <summary>
	/// carRaceData is indexed through currentCarToRank[car], not by the car number itself; 13
	/// markers make one lap.
	/// </summary>
	static int Marks(int car) { return Game.carRaceData[Game.currentCarToRank[car]].markersPassed; }
	static string Text(string name) { return GameObject.Find(name).GetComponent<SpriteText>().Text; }

	// A quick race started from the menu as a player starts one: quick race, the car select's right arrow
	// `nextCar` times, the track select, Start.
	void StartQuickRace(int nextCar = 0, bool seenTutorial = true)
	{
		Boot();
		// Without the flag, the controls tutorial shows once the track loads and stops game time.
		if (seenTutorial) P31Prefs.SetInt("hasSeenControlsTutorial", 1);
		Press("gotoQuickRace");
		// The waits give the quick-race panel and then the track select time to come up before the
		// next press.
		Press("wait 3");
		for (int i = 0; i < nextCar; i++) Press("QuickRaceCarSelectRightArrow");
		Press("GoToQuickRaceTrackSelect");
		Press("wait 1");
		Press("StartQuickRace");
		Press("wait 2");
	}

	// A one-lap quick race on the first track, set up by the game's own calls as StartQuickRace makes them.
	void StartOneLapRace()
	{
		Boot();
		P31Prefs.SetInt("hasSeenControlsTutorial", 1);
		GameManager.initGame(gameMode.quickRace, 1, 1, 1, 6, true);
		// The same level the menu's quick race reaches (Track1), loaded without the menu.
		Application.LoadLevel(GameManager.levelFileName[1]);
		Engine.Run(0.5f);
	}

	// The player steering with the arrow keys toward a point a little ahead on the ring.
	static void DriveWithKeys(float seconds)
	{
		for (float t = 0f; t < seconds; t += 0.1f) {
			Transform car = Car(0).transform;
			// The target is the car's polar angle plus 0.35 rad (about 20 degrees), on a ring 3
			// units outside Radius: a car at angle 0 aims at angle 0.35.
			float angle = (float)System.Math.Atan2(car.position.z, car.position.x) + 0.35f;
			Vector3 ahead = Scenes.Ring(angle, Scenes.Radius + 3f, 0f) - car.position;
			float turn = Utils.GetSignedXZAngle(ahead, car.right);
			// Only turns beyond ±4 degrees hold a key, so a car nearly on course drives straight;
			// a positive turn holds the right arrow.
			Input.SetKey(KeyCode.RightArrow, turn > 4f);
			Input.SetKey(KeyCode.LeftArrow, turn < -4f);
			Engine.Run(0.1f);
		}
		// Both keys are released so the next step does not start with a key still held.
		Input.SetKey(KeyCode.RightArrow, false);
		Input.SetKey(KeyCode.LeftArrow, false);
	}

	[Fact]
	public void AQuickRaceSpawnsSixCarsOnTheGridAndFirstShowsTheControlsTutorial()
	{
		// Three right-arrow presses choose the truck, checked below.
		StartQuickRace(3, seenTutorial: false);
		Assert.Equal("Track1", Application.loadedLevelName);
		Assert.Equal(6, GameObject.FindGameObjectsWithTag("Car").Length);
		Assert.Equal(carTypes.truck, Car(0).carType);
		for (int car = 0; car < 6; car++) {
			Assert.Equal((carTypes)GameManager.MPplayer[car].carType, Car(car).carType);
			// Car n stands within 0.5 units of its spawn point, named RaceSpawn with n+1.
			Assert.True(Vector3.Distance(GameObject.Find("RaceSpawn" + (car + 1)).transform.position, Car(car).transform.position) < 0.5f);
			// Only car 0 takes the player's input; the other five are AI.
			Assert.Equal(car == 0, Car(car).GetComponent<CarController_UserInput>() != null);
			Assert.Equal(car != 0, Car(car).GetComponent<CarController_AI>() != null);
			Assert.NotEqual(Car(car).transform.Find("CarBody").GetComponent<MeshFilter>().mesh.uv[2], Car(car).transform.Find("Wheel_BackLeft").GetComponent<MeshFilter>().mesh.uv[2]);   // the wheels' own texture in the atlas
		}
		Engine.Run(2f);
		Assert.NotNull(GameObject.Find("tutorial_controls(Clone)"));
		// The tutorial stops time, and its flag is already saved while it is still showing.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(1, P31Prefs.GetInt("hasSeenControlsTutorial", 0));
		Engine.Run(5f);
		// With time stopped, five more seconds leave the race not yet ready.
		Assert.False(Game.ready);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void AfterTheIntroAndCountdownAICarsFollowTheirLinesAndTakeNitroPickups()
	{
		StartQuickRace();
		// The intro first puts the camera at StartCam1, then the countdown starts.
		Assert.True(Engine.RunUntil(() => Camera.main.transform.position == GameObject.Find("StartCam1").transform.position, 5f));
		Assert.True(Engine.RunUntil(() => GameObject.Find("UI_display_RaceCountdown_3"), 5f));
		Assert.False(Game.ready);
		Assert.True(Engine.RunUntil(() => Game.ready, 5f));
		GameObject pickup = GameObject.Find("Pickup_Nitro(Clone)");
		// The nitro pickup stands on one of the spawn points named PickupZone.
		Assert.Contains(Game.pickupSpawnPoints, zone => zone.name.StartsWith("PickupZone") && zone.position == pickup.transform.position);
		bool taken = false;
		// Nitro counts are read before each frame: a take is a frame in which the pickup was
		// shown, then hidden, and an AI car gained exactly one nitro.
		for (int frame = 0; frame < 600; frame++) {
			float[] nitros = Enumerable.Range(1, 5).Select(car => Car(car).carNitrosRemaining).ToArray();
			bool shown = pickup.activeSelf;
			Engine.Frame();
			if (shown && !pickup.activeSelf && Enumerable.Range(1, 5).Any(car => Car(car).carNitrosRemaining == nitros[car - 1] + 1)) taken = true;
		}
		Assert.True(taken);
		for (int car = 1; car < 6; car++) {
			// At least 13 markers means each AI car has run a full lap.
			Assert.True(Marks(car) >= 13, "car " + car + " passed " + Marks(car));
			float fromCentre = new Vector2(Car(car).transform.position.x, Car(car).transform.position.z).magnitude;
			// Distance from the centre in the XZ plane must stay between Radius-6 and Radius+12,
			// so the cars are still on the ring.
			Assert.InRange(fromCentre, Scenes.Radius - 6f, Scenes.Radius + 12f);
		}
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void ThePlayersCarAnswersHeldKeys()
	{
		StartQuickRace();
		Assert.True(Engine.RunUntil(() => Game.ready, 10f));
		Engine.Run(1f);
		Vector3 heading = Car(0).transform.right;
		Input.SetKey(KeyCode.LeftArrow, true);
		Engine.Run(0.3f);
		Input.SetKey(KeyCode.LeftArrow, false);
		// 0.3 seconds of left arrow turns the heading between 10 and 90 degrees to the left.
		Assert.InRange(Turned(heading), -90f, -10f);
		Engine.Run(0.5f);
		heading = Car(0).transform.right;
		Input.SetKey(KeyCode.RightArrow, true);
		Engine.Run(0.3f);
		Input.SetKey(KeyCode.RightArrow, false);
		Assert.InRange(Turned(heading), 10f, 90f);
		DriveWithKeys(15f);
		Assert.True(Car(0).carCurrentSpeed > 8f);
		Assert.True(Marks(0) >= 13, "passed " + Marks(0));
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void AQuickRaceOfFiveLapsRunsToTheResultsAndSavesTheBestLap()
	{
		StartQuickRace();
		Assert.True(Engine.RunUntil(() => Game.ready, 10f));
		int marks = Marks(0), rankChanges = 0;
		int[] ranks = (int[])Game.currentCarToRank.Clone();
		while (!GameObject.Find("Result-Logic") && Time.time < 150f) {
			DriveWithKeys(0.1f);
			// Each 0.1-second step passes no more than two markers and never goes back.
			Assert.InRange(Marks(0) - marks, 0, 2);
			marks = Marks(0);
			if (Game.carRaceData[Game.currentCarToRank[0]].NumLapsCompleted() < 5)
				Assert.Equal(Game.carRaceData[Game.currentCarToRank[0]].NumLapsCompleted() + 1, Mathf.RoundToInt(GameObject.Find("UI_hud_LapCounter_CurrentLaps").GetComponent<MeshFilter>().mesh.uv[0].x * 10f));
			// Counts the cars whose rank moved since the last step; more than zero means the
			// places changed during the race.
			rankChanges += Enumerable.Range(0, 6).Count(car => Game.currentCarToRank[car] != ranks[car]);
			ranks = (int[])Game.currentCarToRank.Clone();
		}
		// Five laps of 13 markers each.
		Assert.Equal(5 * 13, marks);
		Assert.True(rankChanges > 0);
		float bestLap = GameObject.Find("UI_hud_BestLap").GetComponent<UITimerHandler>().getTime();
		Assert.InRange(bestLap, 5f, 30f);
		// The best lap is saved under the track key ending in 0, and the HUD's lap record shows it
		// formatted.
		Assert.Equal(bestLap, P31Prefs.GetFloat("bestQRLapTimeForTrack0", 0f));
		Assert.Equal(Utils.ReturnTimeFloatAsFormattedString(bestLap), Text("Text_LapRecord"));

		// Waits until all six finishing places are filled (no -1 left), that is, until the AI cars
		// have finished too.
		Assert.True(Engine.RunUntil(() => GameManager.race_PlayerInFinishedPosition.Take(6).All(car => car >= 0), 60f));
		Engine.Run(0.5f);
		for (int place = 1; place <= 6; place++) {
			int car = GameManager.race_PlayerInFinishedPosition[place - 1];
			// Results row n shows the name and total time of the car that finished in place n.
			Assert.Equal(GameManager.MPplayer[car].username, Text("Textfield_" + place + "/Text_Name"));
			Assert.Equal(Utils.ReturnTimeFloatAsFormattedString(GameManager.race_PlayerRaceTime[car]), Text("Textfield_" + place + "/Text_TotalTime"));
		}
		Press("gotoNewRace");
		Press("wait 4");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// Back in the menu, the quick-race lap record shows the same best lap.
		Assert.Equal(Utils.ReturnTimeFloatAsFormattedString(bestLap), GameObject.Find("/MenuLogic").GetComponent<MenuLogic>().quickRaceTrackLapRecord.Text);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void TheResultsRaceAgainOrGoBackToTheMenu()
	{
		StartOneLapRace();
		Assert.True(Engine.RunUntil(() => Game.ready, 10f));
		while (!GameObject.Find("Result-Logic") && Time.time < 60f) DriveWithKeys(0.1f);
		Press("gotoRaceAgain");
		Press("wait 1");
		Assert.Equal("Track1", Application.loadedLevelName);
		// Racing again reloads the level from its start: not ready, with six cars again.
		Assert.False(Game.ready);
		Assert.Equal(6, GameObject.FindGameObjectsWithTag("Car").Length);
		Assert.True(Engine.RunUntil(() => Game.ready, 10f));
		while (!GameObject.Find("Result-Logic") && Time.time < 120f) DriveWithKeys(0.1f);
		Press("gotoMenu");
		Press("wait 2");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void ClosingTheTutorialStartsTheRaceAndThePauseMenuSavesResumesRestartsAndExits()
	{
		StartQuickRace(seenTutorial: false);
		Engine.Run(2f);
		// Back closes the controls tutorial and lets the intro go on.
		Press("back");
		Assert.Null(GameObject.Find("tutorial_controls(Clone)"));
		Assert.True(Engine.RunUntil(() => Game.ready, 10f));
		Engine.Run(1f);
		Press("back");
		Assert.Equal(0f, Time.timeScale);
		Assert.NotNull(GameObject.Find("Pause-Menu-Droid(Clone)"));
		Vector3 position = Car(1).transform.position;
		Press("wait 2");
		// While paused, an AI car stays exactly where it stood, even after two seconds.
		Assert.Equal(position, Car(1).transform.position);
		Press("openOptions");
		Press("controlsRightArrow");
		Assert.Equal(2, P31Prefs.GetInt("controlScheme"));
		Press("gotoAudioOptions");
		Press("slide SoundSlider 0.3");
		Assert.Equal(0.3f, P31Prefs.GetFloat("soundVolume"));
		Press("returnToPause");
		Press("touchResume");
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(GameObject.Find("Pause-Menu-Droid(Clone)"));
		// After resume, time runs again and the car has moved.
		Assert.NotEqual(position, Car(1).transform.position);

		Press("back");
		// Restart gives time back its normal scale and starts the race again from its intro.
		Press("restartLevel");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Game.ready);
		Assert.True(Engine.RunUntil(() => Game.ready, 10f));
		Press("back");
		Press("touchExit");
		Press("wait 3");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void ACarThatBacksOverTheLineAndDrivesOnCountsItsNextLap()
	{
		StartOneLapRace();
		Assert.True(Engine.RunUntil(() => Game.ready, 10f));
		while (System.Math.Atan2(Car(0).transform.position.z, Car(0).transform.position.x) < 0.7) DriveWithKeys(0.1f);   // past the second marker
		Car(0).transform.position = GameObject.Find("Marker0").transform.position;   // back over the line
		Engine.Run(0.1f);
		// Put back at -0.25 rad, behind angle 0 in the direction the keys drive (they aim at
		// growing angles), so driving on crosses the line forward.
		Car(0).transform.position = Scenes.Ring(-0.25f, Scenes.Radius, 0.3f);
		float start = Time.time;
		while (!GameObject.Find("Result-Logic") && Time.time < start + 20f) DriveWithKeys(0.1f);
		// In a one-lap race, reaching the results within 20 seconds shows the lap was counted.
		Assert.True(GameObject.Find("Result-Logic"), "no lap counted in " + (Time.time - start) + "s");
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void LateInTheCareerTheAICarTakesTheFastLine()
	{
		Boot();
		P31Prefs.SetInt("hasSeenControlsTutorial", 1);
		GameManager.cupCurrentChampionship = 0;
		GameManager.cupCurrentRace[0] = 80;   // the cup's 81st race, chosen: difficulty 0.8
		GameManager.initGame(gameMode.career, 1, 1, 1, 6, true);
		Application.LoadLevel(GameManager.levelFileName[1]);
		Engine.Run(0.5f);
		Assert.True(Engine.RunUntil(() => Game.ready, 10f));
		Engine.Run(0.5f);
		Assert.InRange(Car(1).GetComponent<CarController_AI>().aiPathBias, 0.2f, 0.4f);   // 0 the fast line, 1 the slow
		Assert.Equal(0, Engine.ErrorCount);
		// cupCurrentRace is static, so it is set back for the tests that follow.
		GameManager.cupCurrentRace[0] = 0;
	}
}
