// The multiplayer menu, lobby and race over the Wi-Fi (Unity network) session: this game hosts, and a second game
// on this machine (the built example, started as its own process and typed to as a player types) joins it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MultiplayerTest : GameTest
{
	static MenuLogic Menu { get { return GameObject.Find("/MenuLogic").GetComponent<MenuLogic>(); } }

	static MultiplayerTest()
	{
		// a port of the tests' own, which both games take from the environment
		System.Net.Sockets.TcpListener free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		free.Start();
		// Set before any OtherGame starts, so the child process inherits it through
		// ProcessStartInfo's copy of the environment.
		Environment.SetEnvironmentVariable("GAME_NET_PORT", ((System.Net.IPEndPoint)free.LocalEndpoint).Port.ToString());
		free.Stop();
	}

	// The other game: the example as a second process, its preferences in a folder of its own.
	sealed class OtherGame : IDisposable
	{
		readonly Process process;
		readonly List<string> output = new List<string>();
		/// <summary>
		/// Index just past the last matched line: each Printed looks only at newer output, so the
		/// same text must be printed again to match again.
		/// </summary>
		int seen;

		public OtherGame(string prefs)
		{
			ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll")) {
				RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
			// A folder of his own, so the two games never share preferences.
			start.Environment["GAME_PREFS_DIR"] = prefs;
			process = Process.Start(start);
			// The handler runs on another thread, hence the lock; Data is null at the end of the
			// stream and is kept as an empty line.
			process.OutputDataReceived += (sender, line) => { lock (output) output.Add(line.Data ?? ""); };
			process.BeginOutputReadLine();
		}

		public void Type(params string[] commands)
		{
			foreach (string command in commands) process.StandardInput.WriteLine(command);
			process.StandardInput.Flush();
		}

		// Whether the other game prints a line with that text (after the last one found) while this game runs on.
		public bool Printed(string text, float seconds = 30f)
		{
			// Polls in 0.1 s steps of this game's time, running this game between polls so it
			// keeps answering the session; 30 s is 300 polls.
			for (float waited = 0f; waited < seconds; waited += 0.1f) {
				lock (output) {
					int found = output.FindIndex(seen, line => line.Contains(text));
					if (found >= 0) {
						seen = found + 1;
						return true;
					}
				}
				Host.Run(0.1f);
			}
			return false;
		}

		public void Dispose()
		{
			// Kill only if still running; then wait, so the process is gone before the next test.
			if (!process.HasExited) process.Kill();
			process.WaitForExit();
		}
	}

	// The main menu's multiplayer, the player's name typed in, Wi-Fi (it searches), then hosting.
	void HostLobby()
	{
		Boot();
		Press("gotoMultiplayer");
		Press("wait 1");
		// The name goes straight into the text box's sprite, not typed.
		Menu.loginPanel.transform.Find("Textbox/control_text").GetComponent<SpriteText>().Text = "Ann";
		Press("ChooseWiFi");
		Press("SwitchToHostMode");
	}

	// The other game's player: multiplayer, Wi-Fi, which finds this game's lobby.
	OtherGame Join()
	{
		OtherGame bob = new OtherGame(prefs + "-bob");
		bob.Type("gotoMultiplayer", "wait 1", "ChooseWiFi");
		// This game hosts as player 0, Bob joins as 1.
		Assert.True(bob.Printed("joined the game of 0 as 1"));
		return bob;
	}

	// The arrow to hold to steer a car toward a point a little ahead on the ring (-1 left, 0 none, 1 right).
	static int Steer(GameObject car)
	{
		// The car's angle round the ring's centre, plus 0.35 rad ahead.
		float angle = (float)Math.Atan2(car.transform.position.z, car.transform.position.x) + 0.35f;
		float turn = Utils.GetSignedXZAngle(Scenes.Ring(angle, Scenes.Radius + 3f, 0f) - car.transform.position, car.transform.right);
		// A dead band of 4 degrees either way, so the keys do not flick between left and right.
		return turn > 4f ? 1 : turn < -4f ? -1 : 0;
	}

	// Both players steer with the arrow keys until both have finished: Ann here, Bob by keys typed into his game
	// as he sees his car, which is where Ann's game shows it.
	static void DriveToTheResults(OtherGame bob)
	{
		// The arrow Bob's game holds now: only changes are typed, the old key released before the
		// new one is pressed.
		int bobHolds = 0;
		// Up to 60 s, or until the results are up and Bob's race time is stored.
		for (float t = 0f; t < 60f && !(GameObject.Find("Result-Logic") && GlobalEventController.raceStore[1] > 0f); t += 0.1f) {
			// Bob's car as this game shows it, Car1, decides his keys.
			int ann = Steer(GameObject.Find("Car0")), steer = Steer(GameObject.Find("Car1"));
			Input.SetKey(KeyCode.RightArrow, ann > 0);
			Input.SetKey(KeyCode.LeftArrow, ann < 0);
			if (steer != bobHolds) {
				if (bobHolds != 0) bob.Type("key " + (bobHolds > 0 ? "RightArrow" : "LeftArrow") + " up");
				if (steer != 0) bob.Type("key " + (steer > 0 ? "RightArrow" : "LeftArrow") + " down");
				bobHolds = steer;
			}
			Host.Run(0.1f);
		}
	}

	[Fact]
	public void TwoGamesPlayOneRaceFromTheLobbyToTheMultiplayerResultsAndBackToTheMenu()
	{
		HostLobby();
		using (OtherGame bob = Join()) {
			Press("mpTrackChangeRight");
			Press("mpHostLapsButton toggleMpLaps");
			Press("mpHostLapsButton toggleMpLaps");   // 5 laps, endless, 1 lap
			bob.Type("setHostReady", "wait 3");   // the host lists the players to a newcomer after five seconds
			Assert.True(bob.Printed("| lobby Island (Night), laps 1, upgrades 0 | Ann Hatchback Waiting... | Player Hatchback READY"));
			Press("setHostReady");
			Assert.Equal(new[] { "Ann", "Player" }, Menu.mpHostPlayerLabel.Take(2).Select(label => label.Text));
			Press("LaunchGame");
			// The one step right picked track 2, Island (Night), as the lobby line says.
			Assert.Equal(GameManager.levelFileName[2], Application.loadedLevelName);
			Assert.True(bob.Printed("RecieveLevelWasLoadedForPlayer 0 ALL LOADED"));
			for (float t = 0f; t < 15f && !Game.ready; t += 0.1f) Host.Run(0.1f);
			Assert.True(Game.ready && bob.Printed("ALL READY"));

			bob.Type("wait 1", "back");   // Bob pauses: every game pauses until he resumes
			Assert.True(bob.Printed("OnRecivePauseGame( 1, False)"));
			// Half a second for the pause message to reach this game.
			Host.Run(0.5f);
			Assert.True(GlobalEventController.isGamePaused && Time.timeScale == 0f);
			bob.Type("touchResume");
			Assert.True(bob.Printed("OnReciveUnpauseGame( 1, True)"));
			Host.Run(0.5f);
			Assert.Equal(1f, Time.timeScale);

			DriveToTheResults(bob);
			Assert.Equal(1, Game.carRaceData[Game.currentCarToRank[1]].NumLapsCompleted());   // Ann's game saw Bob's car go round
			Assert.NotNull(GameObject.Find("Result-Logic").GetComponent<MPRaceResults_EZ>());
			Assert.Equal(GameManager.race_PlayerRaceTime[0], GlobalEventController.raceStore[0]);
			bob.Type("wait 3");
			Assert.True(bob.Printed("| 1. Ann "));   // his results list the two players
			Press("gotoMenu");
			Press("wait 3");
			Assert.Equal("MainMenu", Application.loadedLevelName);
			bob.Type("wait 1");
			Assert.True(bob.Printed("[MainMenu"));
		}
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void APlayerWhoLeavesTheLobbyOrTheRaceIsGoneFromTheOtherGame()
	{
		HostLobby();
		using (OtherGame bob = Join()) {
			Press("wait 1");
			Assert.True(Menu.mpHostPlayerLabel[1].gameObject.active);
			bob.Type("LeaveHostMode");
			Assert.True(bob.Printed("session ended (Disconnected)"));
			Press("wait 1");
			Assert.False(Menu.mpHostPlayerLabel[1].gameObject.active);

			bob.Type("gotoMultiplayer", "wait 1", "ChooseWiFi");
			// Back in the lobby he joins with 2, not his old 1.
			Assert.True(bob.Printed("joined the game of 0 as 2"));
			bob.Type("setHostReady");
			Press("setHostReady");
			Press("LaunchGame");
			Assert.True(bob.Printed("ALL LOADED"));
			// The car is named by his id, 2.
			GameObject car = GameObject.Find("Car2");
			Assert.True(car);
		}   // Bob's game ends
		Press("wait 1");
		Assert.True(Logged("player 2 left"));
		Assert.False(GameObject.Find("Car2"));
		// His slot, index 1 though his id is 2, is cleared: no net id, no car.
		Assert.True(GameManager.MPplayer[1]._netID == "" && !GameManager.MPplayer[1].carObject);
		Assert.Equal(0, Engine.ErrorCount);
	}

	// A phone whose numbers read "1,5" (the example's start sets the invariant culture): a session whose minimum
	// client version (1.4) has none of the cars past 17, and the GameKit sample's touch message from a peer.
	[Fact]
	public void InACommaLocaleTheLobbyKeepsToTheCarsOfOlderClientsAndAPeersTouchArrives()
	{
		// Static, so the finally puts it back to the game's own version.
		GameManager.minClientVersion = "1.4";
		try {
			HostLobby();
			Press("wait 1");
			// Unlocked: cars 0, 16 and 18 on; 17 and 1 to 15 stay locked.
			for (int car = 0; car < 20; car++) Menu.cachedCarUnlocks[GameManager.carDisplayName[car] + "_unlocked"] = car == 0 || car == 16 || car > 17 ? 1 : 0;
			// German numbers read "1,5", but the touch text below still parses with a dot.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			// From car 0 the toggle skips the locked 1 to 15 and stops at 16.
			Press("toggleMpCarModel");
			Press("toggleMpCarModel");   // 17 is locked and 18 is past the limit: the first car
			GameKitTestObjectJS sample = new GameObject("GameKitTestObject").AddComponent<GameKitTestObjectJS>();
			sample.someTransform = sample.transform;
			sample.touchMovedToLocation("1.5,-2.25");
			Assert.Equal(new Vector3(1.5f, -2.25f, 0f), sample.transform.position);
			// The invariant culture again before the third toggle, which gives 16 once more.
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			Press("toggleMpCarModel");
			Press("wait 1");
			Assert.Equal(GameManager.carDisplayName[16], Menu.mpHostCarLabel[0].Text);   // an older car is sent as it is
		} finally {
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			GameManager.minClientVersion = GameManager.gameVersion;
		}
	}

	[Fact]
	public void BluetoothAndOnlinePlayReportTheNetworkIsNotAvailable()
	{
		Boot();
		Press("gotoMultiplayer");
		Press("wait 1");
		Press("ChooseBluetooth");
		Press("leaveJoinPanel");
		Press("ChooseOnlinePanel");
		Press("ChooseOnlineAutoMatch");
		// Once for Bluetooth and once for online auto-match.
		Assert.Equal(2, log.Count(line => line.Contains("MPGUIState: ShowNetworkNotAvailable")));
		Assert.True(Logged("BLUETOOTH needs GameKit, which is not available") && Logged("OnlineAutoMatch needs GameKit"));
		Assert.False(NetService.isConnected);
		Assert.Equal(0, Engine.ErrorCount);
	}
}
