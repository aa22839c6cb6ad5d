// The multiplayer menu, lobby and race over the Wi-Fi (Unity network) session, this machine hosting or joining;
// the test's own NetworkHost calls are the other peer.
using System.Linq;
using UnityEngine;
using Xunit;

public class MultiplayerTest : GameTest
{
	static MenuLogic Menu { get { return GameObject.Find("/MenuLogic").GetComponent<MenuLogic>(); } }
	static GameObject Lobby { get { return GameObject.Find("/MultiplayerMenu"); } }

	// The main menu's multiplayer, the player's name typed in, Wi-Fi (it searches), then hosting.
	void HostLobby()
	{
		Boot();
		Press("gotoMultiplayer");
		Press("wait 1");
		Menu.loginPanel.transform.Find("Textbox/control_text").GetComponent<SpriteText>().Text = "Ann";
		Press("ChooseWiFi");
		Press("SwitchToHostMode");
	}

	// The player steering with the arrow keys toward a point a little ahead on the ring, until the results show.
	static void DriveToTheResults(GameObject car)
	{
		while (!GameObject.Find("Result-Logic") && Time.time < 200f) {
			float angle = (float)System.Math.Atan2(car.transform.position.z, car.transform.position.x) + 0.35f;
			float turn = Utils.GetSignedXZAngle(Scenes.Ring(angle, Scenes.Radius + 3f, 0f) - car.transform.position, car.transform.right);
			Input.SetKey(KeyCode.RightArrow, turn > 4f);
			Input.SetKey(KeyCode.LeftArrow, turn < -4f);
			Engine.Run(0.1f);
		}
	}

	[Fact]
	public void AHostedRaceRunsFromTheLobbyToTheMultiplayerResultsAndBackToTheMenu()
	{
		HostLobby();
		Press("mpHostLapsButton toggleMpLaps");
		Press("mpHostLapsButton toggleMpLaps");   // 5 laps, endless, 1 lap
		Press("setHostReady");
		Press("LaunchGame");
		Assert.Equal(GameManager.levelFileName[1], Application.loadedLevelName);
		Assert.True(Engine.RunUntil(() => Game.ready, 15f));
		Assert.True(GlobalEventController.isEveryoneLoaded && GlobalEventController.isEveryoneReadyToStart);
		DriveToTheResults(GameObject.Find("Car0"));
		Assert.NotNull(GameObject.Find("Result-Logic").GetComponent<MPRaceResults_EZ>());
		Assert.Equal(GameManager.race_PlayerRaceTime[0], GlobalEventController.raceStore[0]);
		Press("gotoMenu");
		Press("wait 3");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void TheHostsLobbyListsThePlayerTakesTheRaceSettingsAndAJoiningClientsPlayer()
	{
		HostLobby();
		Assert.True(Logged("no game found yet") && Network.isServer);
		Assert.Equal("Ann", Menu.mpHostPlayerLabel[0].Text);
		Press("mpTrackChangeRight");
		Press("mpHostLapsButton toggleMpLaps");
		Press("mpHostUpgradesButton toggleMpUpgrades");
		MultiplayerGUI gui = Lobby.GetComponent<MultiplayerGUI>();
		Assert.Equal((2, 10000, 1), (gui._raceSettingsTrack, gui._raceSettingsNumLaps, gui._raceSettingsDifficulty));

		NetworkPlayer peer = NetworkHost.ConnectPeer();
		NetworkHost.SendRPC(peer, Lobby, "RecievePlayerInfoNetworkMessage", "1;Bob;2;1;False;b0b");
		Press("wait 6");
		Assert.Equal(new[] { "Ann", "Bob" }, Menu.mpHostPlayerLabel.Take(2).Select(label => label.Text));
		Assert.Equal(GameManager.carDisplayName[2], Menu.mpHostCarLabel[1].Text);
		Assert.False(Menu.mpHostPlayerLabel[2].gameObject.active);
		Assert.Contains(NetworkHost.Outbox, m => m.To == peer && m.Method == "RecieveRaceInfoNetworkMessage" && m.Data == "2;1;10000");
		Assert.Equal(0, Engine.ErrorCount);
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
		Assert.Equal(2, log.Count(line => line.Contains("MPGUIState: ShowNetworkNotAvailable")));
		Assert.True(Logged("BLUETOOTH needs GameKit, which is not available") && Logged("OnlineAutoMatch needs GameKit"));
		Assert.False(NetService.isConnected);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void AClientFindsTheHostSendsItsPlayerAndTakesTheHostsSettingsAndLaunch()
	{
		Boot();
		NetworkPlayer host = NetworkHost.StartRemoteServer(NetConnectionUnityNetwork.port);
		Press("gotoMultiplayer");
		Press("wait 1");
		Press("ChooseWiFi");
		Assert.True(Network.isClient);
		Assert.Contains(NetworkHost.Outbox, m => m.To == host && m.Method == "RecievePlayerInfoNetworkMessage" && m.Data.StartsWith("1;Player;"));
		NetworkHost.SendRPC(host, Lobby, "RecievePlayerInfoNetworkMessage", "0;Ann;3;0;True;a");
		NetworkHost.SendRPC(host, Lobby, "RecieveRaceInfoNetworkMessage", "2;1;3");
		Press("setHostReady");
		Assert.Equal(new[] { "Ann", "Player" }, Menu.mpHostPlayerLabel.Take(2).Select(label => label.Text));
		Assert.Equal((1, 1), (Menu.mpHostLapsLabel.StateNum, Menu.mpHostUpgradesLabel.StateNum));   // 3 laps, upgrades 1
		NetworkHost.SendRPC(host, Lobby, "HostLaunchGame", "0");
		Press("wait 1");
		Assert.Equal(GameManager.levelFileName[2], Application.loadedLevelName);
		Assert.Equal((2, 3f), (GameManager.race_NumPlayers, GameManager.race_NumLaps));
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void InARaceAPeersTimeIsStoredItsPausePausesAndItsLeavingRemovesItsCar()
	{
		HostLobby();
		NetworkPlayer peer = NetworkHost.ConnectPeer();
		NetworkHost.SendRPC(peer, GameObject.Find("/NetConnectionUnityNetwork"), "RecieveConnectedNetworkViewID", "1", NetworkHost.AllocateViewID(peer));
		NetworkHost.SendRPC(peer, Lobby, "RecievePlayerInfoNetworkMessage", "1;Bob;2;0;True;b0b");
		Press("wait 6");
		Press("setHostReady");
		Press("LaunchGame");
		Press("wait 2");
		Assert.False(GlobalEventController.isEveryoneLoaded);
		GameObject logic = GameObject.Find("/GameLogic");
		NetworkHost.SendRPC(peer, logic, "RecieveLevelWasLoadedForPlayer", "1");
		Press("wait 6");
		Assert.True(GlobalEventController.isEveryoneLoaded && !GlobalEventController.isEveryoneReadyToStart);
		NetworkHost.SendRPC(peer, logic, "RecievePlayerReadyToStart", "1");
		Assert.True(Engine.RunUntil(() => Game.ready, 10f));

		NetworkHost.SendRPC(peer, logic, "RecieveEndOfRaceTime", "1;61.5;20.25");
		Assert.Equal((61.5f, 20.25f), (GlobalEventController.raceStore[1], GlobalEventController.lapStore[1]));
		NetworkHost.SendRPC(peer, logic, "OnRecivePauseGame", "1");
		Press("wait 1");
		Assert.True(GlobalEventController.isGamePaused && Time.timeScale == 0f);
		NetworkHost.SendRPC(peer, logic, "OnReciveUnpauseGame", "1");
		Assert.Equal(1f, Time.timeScale);

		GameObject car = GameObject.Find("Car1");
		NetworkHost.DisconnectPeer(peer);
		Press("wait 1");
		Assert.False(car);
		Assert.True(GameManager.MPplayer[1]._netID == "" && !GameManager.MPplayer[1].carObject);
		Assert.Equal(0, Engine.ErrorCount);
	}
}
