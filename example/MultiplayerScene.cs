// The multiplayer parts of the scenes: the main menu's multiplayer menu (MultiplayerGUI's NetworkView, the lobby
// panel, the Game Center facilitator on /NetworkManager, the lobby's toggles).
using UnityEngine;

public static partial class Scenes
{
	// MultiplayerGUI sends its RPCs through the NetworkView beside it. MPMenuNewState looks up the lobby panel and
	// opens it while its first child is inactive: that child is the lobby camera, which openHostPanel shows and
	// closeHostPanel hides. The laps toggle steps through 1, 3, 5, endless laps, the upgrades toggle through three
	// levels (one button under both names the scripts use); the track arrows, car, ready and start buttons call
	// their methods as EZ GUI does.
	static void MultiplayerMenu(MenuLogic menu, GameObject multiplayer)
	{
		multiplayer.AddComponent<NetworkView>();
		menu.mmrGameCenterFacilitator = Blank.Path("NetworkManager/MMRGameCenterFacilitator", typeof(MMRGameCenterFacilitator)).GetComponent<MMRGameCenterFacilitator>();
		menu.hostPanel = Blank.Path("UI-Container/Panel-Multiplayer-Host", typeof(UIBistateInteractivePanel)).GetComponent<UIBistateInteractivePanel>();
		menu.mpCamera = Blank.Object("MPCamera", menu.hostPanel.transform, typeof(Camera));
		menu.mpCamera.active = false;
		menu.mpHostLapsButton = Control<UIStateToggleBtn>("mpHostLapsButton", menu, "toggleMpLaps");
		menu.mpHostLapsLabel = Control<UIStateToggleBtn>("mpHostLapsLabel", menu, null);
		menu.mpHostLapsButton.stateCount = menu.mpHostLapsLabel.stateCount = 4;
		menu.mpUpgradesButton = menu.mpHostUpgradesButton = Control<UIStateToggleBtn>("mpHostUpgradesButton", menu, "toggleMpUpgrades");
		menu.mpHostUpgradesLabel = Control<UIStateToggleBtn>("mpHostUpgradesLabel", menu, null);
		menu.mpHostUpgradesButton.stateCount = menu.mpHostUpgradesLabel.stateCount = 3;
		menu.mpHostLeftButton = Control<UIButton>("mpHostLeftButton", menu, "mpTrackChangeLeft");
		menu.mpHostRightButton = Control<UIButton>("mpHostRightButton", menu, "mpTrackChangeRight");
		menu.mpHostCarButton = Control<UIButton>("mpHostCarButton", menu, "toggleMpCarModel");
		menu.mpHostReadyButton = Control<UIButton>("mpHostReadyButton", menu, "setHostReady");
		menu.mpHostEditButton = Control<UIButton>("mpHostEditButton", menu, "setHostEdit");
		menu.mpHostStartButton = Control<UIButton>("mpHostStartButton", menu, "LaunchGame", multiplayer.GetComponent<MultiplayerGUI>());
	}

	// What the state line shows of the lobby: the race settings and the players listed, with their car and status.
	public static string LobbyState()
	{
		GameObject menuObject = GameObject.Find("/MenuLogic");
		MenuLogic menu = menuObject ? menuObject.GetComponent<MenuLogic>() : null;
		if (!menu || !menu.inLobby) return "";
		MultiplayerGUI gui = menu.multiplayerGUILogic;
		string s = " | lobby " + GameManager.levelDisplayName[gui._raceSettingsTrack] + ", laps " + gui._raceSettingsNumLaps + ", upgrades " + gui._raceSettingsDifficulty;
		for (int i = 0; i < menu.mpHostPlayerLabel.Length; i++)
			if (menu.mpHostPlayerLabel[i].gameObject.active)
				s += " | " + menu.mpHostPlayerLabel[i].Text + " " + menu.mpHostCarLabel[i].Text + " " + menu.mpHostStatusLabel[i].Text;
		return s;
	}

	static T Control<T>(string name, MenuLogic menu, string method, MonoBehaviour script = null) where T : AutoSpriteControlBase
	{
		T control = Blank.Object(name, menu.transform).AddComponent<T>();
		control.scriptWithMethodToInvoke = method == null ? null : script ?? menu;
		control.methodToInvoke = method ?? "";
		return control;
	}
}
