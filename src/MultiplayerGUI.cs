/*
 * Runs the multiplayer menu: it keeps a list of NetworkPlayerDesc entries in _connectedPlayers,
 * reacts to NetService session events, exchanges player and race settings with peers as strings
 * over RPC, and mirrors the list into MenuLogic every frame. A mode setter (SetWifiMode,
 * SetOnlineAutoMatchMode and the like) starts a session through JoinGame, HostGame or
 * FacilitateOnline. The server or client connect handlers then seed the list with the local
 * player. When a client connects, the server waits five seconds and then rebroadcasts every player
 * and the race settings. Once every entry is ready, HostLaunchGame is broadcast, and each peer
 * hands the list to GameManager and loads the track level. Awake must find the MenuLogic object
 * before any other method runs, because almost every path calls into it.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MultiplayerGUI : MonoBehaviour {
	
	/// <summary>
	/// Static, so every instance shares it; Awake overwrites the value 4 with the length of
	/// MenuLogic.quickRaceCars.
	/// </summary>
	[NonSerialized]
	public static int kMaxNumTypeCars = 4;
	[NonSerialized]
	public static int kMaxNumCarSkins = 4;
	/// <summary>
	/// Scales the immediate-mode GUI rectangles and is either 1 or 2; at 2, the Back button's rect
	/// of 10,260,100,50 becomes 20,520,200,100.
	/// </summary>
	float _resolutionMultiplier = 1.0f;
	/// <summary>
	/// Records the last state passed to ChangeMenuState.
	/// </summary>
	MultiplayerGUIState _menuState;
	/// <summary>
	/// Name given to the local player's entry; it comes from the name text field, from PlayerPrefs
	/// "playerName" or from the Game Center alias.
	/// </summary>
	string _localPlayerName = "LocalPlayerName";
	/// <summary>
	/// Passed to NetService.StartSession by HostGame and JoinGame; FacilitateOnline sets it back to
	/// WIFI after a successful online start.
	/// </summary>
	NetService.ConnectionMode _chosenConnectionMode;

	/// <summary>
	/// Race settings go on the wire as "track;difficulty;laps". The lobby buttons keep the track in
	/// 1..11 and the difficulty in 0..2, and wrap the laps from 9 back to 3.
	/// </summary>
	public int _raceSettingsTrack = 1;
	public int _raceSettingsDifficulty = 0;
	public int _raceSettingsNumLaps = 5;
	/// <summary>
	/// Untyped UnityScript Array whose elements are cast to NetworkPlayerDesc in each foreach; it
	/// is re-sorted after every add or remove.
	/// </summary>
	public UnityScript.Lang.Array _connectedPlayers = null;
	private MenuLogic Script__MenuLogic = null;
	private MMRGameCenterFacilitator Script__MMRGameCenterFacilitator = null;
	/// <summary>
	/// _points and _timer drive the dot animation in DisplayProgressBarGUI.
	/// </summary>
	private string _points = "";
	private float _timer = 0f;
	
	/// <summary>
	/// Awake runs before OnEnable subscribes the network handlers, so the list exists before any
	/// event can touch it.
	/// </summary>
	public virtual void Awake() {
		
		_connectedPlayers = new UnityScript.Lang.Array();
		
		// A screen at least 960 pixels wide doubles every scaled GUI coordinate.
		if (Screen.width >= 960)
		{
			_resolutionMultiplier = 2.0f;
		}
		
		// Throws if no GameObject named "MenuLogic" with a MenuLogic component is present in the
		// scene.
		Script__MenuLogic = ((MenuLogic)(GameObject.Find("MenuLogic").GetComponent(typeof(MenuLogic))));
		kMaxNumTypeCars = (Script__MenuLogic.quickRaceCars).Length;
	}
	
	public virtual void Start() {
		
		// Every session starts at name entry and network choice.
		ChangeMenuState(MultiplayerGUIState.EnterPlayerNameAndChooseNetworkMode);
	}
	
	/// <summary>
	/// Subscribed here and removed in OnDisable, so while Deactivate keeps the component disabled,
	/// these handlers get no NetService events. A player joining the server goes through
	/// StartNetServerPlayerConnected, because the real handler is a coroutine.
	/// </summary>
	public virtual void OnEnable() {
		
		NetService.eventServerInitialized += OnNetServerInitialized;
		NetService.eventServerPlayerConnected += StartNetServerPlayerConnected;
		NetService.eventServerPlayerDisconnected += OnNetServerPlayerDisconnected;
		NetService.eventClientConnectedToServer += OnNetClientConnectedToServer;
		NetService.eventDisconnectedFromServer += OnNetDisconnectedFromServer;
	}
	
	public virtual void OnDisable() {
		
		NetService.eventServerInitialized -= OnNetServerInitialized;
		NetService.eventServerPlayerConnected -= StartNetServerPlayerConnected;
		NetService.eventServerPlayerDisconnected -= OnNetServerPlayerDisconnected;
		NetService.eventClientConnectedToServer -= OnNetClientConnectedToServer;
		NetService.eventDisconnectedFromServer -= OnNetDisconnectedFromServer;
	}
	
	/// <summary>
	/// Resets the race settings before every session start, so values from an earlier lobby don't
	/// carry over.
	/// </summary>
	public virtual void Init() {
		
		_raceSettingsTrack = 1;
		_raceSettingsDifficulty = 0;
		_raceSettingsNumLaps = 5;
	}
	
	/// <summary>
	/// Setting enabled fires OnEnable or OnDisable, which subscribes or unsubscribes the network
	/// events, and turns Update on or off.
	/// </summary>
	public virtual void Activate() {

        enabled = true;
	}
	
	public virtual void Deactivate() {

        enabled = false;
	}
	
	#region State machine :
	 
	/// <summary>
	/// Stores the state and forwards it to MenuLogic.MPMenuNewState.
	/// </summary>
	public virtual void ChangeMenuState( MultiplayerGUIState newMenuState  ) {
		
		_menuState = newMenuState;
		Script__MenuLogic.MPMenuNewState(newMenuState);
	}
	#endregion
	
	#region QuiteGame :
	
	/// <summary>
	/// Closes the session before clearing the list and changing state, so the player list and the
	/// menu both end up reset.
	/// </summary>
	public virtual void QuitLobbyAndChangeNetworkMenuState( MultiplayerGUIState menuState  ) {
		
		NetService.CloseSession();
		
		_connectedPlayers.Clear();
		
		ChangeMenuState(menuState);
	}
	#endregion
	
	#region Array Management :
	
	/// <summary>
	/// Throws MissingReferenceException if any argument is null. Returns null without adding
	/// anything when an entry with the same netID already exists, or otherwise returns the new
	/// entry after adding it and sorting the list.
	/// </summary>
	public virtual NetworkPlayerDesc AddPlayerToConnectedList( string  playerNetID , string  playerName , string  guid  ) {
		
		if (playerNetID == null || playerName == null || guid == null)
		{
			throw new MissingReferenceException("AddPlayerToConnectedList is missing a paramater");
		}
		
		Debug.Log(((((((("AddPlayerToConnectedList( " + playerName) + " with playerNetID= ") + playerNetID) + " ) with ") + _connectedPlayers.length) + " players connected, guid: ") + guid));
		
		
		// Linear scan by _netID; a second call with the same ID hits this loop and returns null.
		foreach (NetworkPlayerDesc connectedPlayer in _connectedPlayers)
		{
			Debug.Log(((((("AddPlayerToConnectedList() comparing " + connectedPlayer._netID) + " to ") + playerNetID) + " ") + guid));
			if (connectedPlayer._netID == playerNetID)
			{
				// Already EXISTS!
				return (null);
			}
			
		}
		
		// Add the new player :
		NetworkPlayerDesc newPlayer = new NetworkPlayerDesc(playerNetID, playerName, guid);
		
		// The empty-ID case is only logged; the entry is still added below.
		if (NetService.netID == string.Empty)
		{
			Debug.Log("ERROR: AddPlayerToConnectedListAdding empty netID");
		}
		
		_connectedPlayers.Add(newPlayer);
	
		// Sort the list by ID :
		_connectedPlayers.Sort();
		
		return newPlayer;
	}
	
	/// <summary>
	/// Removes the first entry whose _netID matches, while i tracks its index in the list; an ID
	/// not in the list leaves the list unchanged.
	/// </summary>
	public virtual void RemovePlayerFromConnectedList( string  playerNetID  ) {
		
		int i = 0;
		foreach (NetworkPlayerDesc playerDescToRemove in _connectedPlayers)
		{
			Debug.Log((("Comparing " + playerDescToRemove._netID) + " to ") + playerNetID);
			if (playerDescToRemove._netID == playerNetID)
			{
				Debug.Log((("PeerID: " + playerDescToRemove._netID) + " was successfully removed from the list"));
				_connectedPlayers.RemoveAt(i);
			
				// sort the list by ID :
				_connectedPlayers.Sort();
			
				// Returning right after RemoveAt means the foreach never steps on over the
				// modified list.
				return;
			}
			
			i++;
		}
		
	}
	#endregion
	
	#region Network messages processing :
	/// <summary>
	/// RecievePlayerInfoNetworkMessage is a message recieved only on clients, when they get connected just recieve all player infos.
	/// </summary>
	/// <param name="data">
	/// New player info as string, to be unpacked as A NetworkPlayerDesc
	/// </param>
	[RPC]
	public virtual void RecievePlayerInfoNetworkMessage( string  data  ) {

        // Starts from an empty descriptor that UnpackItself fills from the received string.
        NetworkPlayerDesc player = new NetworkPlayerDesc(string.Empty, string.Empty, string.Empty);
        player.UnpackItself(data);
	
		// check if I need to find that player
		// check inside _connectedPlayers array
		foreach (NetworkPlayerDesc connectedPlayer in _connectedPlayers)
		{
			// An existing entry is updated in place with CopyFrom, so the list keeps one entry per
			// netID instead of gaining a duplicate.
			if (connectedPlayer._netID == player._netID)
			{
				connectedPlayer.CopyFrom(player);
				return;
			}
			
		}
		
		// need to add a player
		_connectedPlayers.Add(player);
		
		// sort the list by ID :
		_connectedPlayers.Sort();
	}
	
	/// <summary>
	/// Expects "track;difficulty;laps", such as "3;1;5", which sets track 3, difficulty 1 and 5
	/// laps. A string with any other number of fields only logs an error, and int.Parse throws on a
	/// field that is not a number.
	/// </summary>
	[RPC]
	public virtual void RecieveRaceInfoNetworkMessage( string  data  ) {
		
		Debug.Log(("Recieved RACE messsage with data: " + data));
		
		string[] seperateStrings = data.Split(";"[0]);
		
		if (seperateStrings.Length == 3)
		{
			_raceSettingsTrack = int.Parse(seperateStrings[0]);
			_raceSettingsDifficulty = int.Parse(seperateStrings[1]);
			_raceSettingsNumLaps = int.Parse(seperateStrings[2]);
		}
		else
		{
			Debug.Log("ERROR: Wrong track info network message format");
		}
		
		// Runs even after a malformed message and then passes the unchanged values. MenuLogic
		// takes its arguments in the order track, laps, difficulty, not in wire order.
		StartCoroutine(Script__MenuLogic.SetRaceSettings(_raceSettingsTrack, _raceSettingsNumLaps, _raceSettingsDifficulty));
	}
	
	/// <summary>
	/// Sends only the entry whose _netID matches playerNetID to the other peers; if no entry
	/// matches, nothing is sent.
	/// </summary>
	public virtual void SendPlayerInfoNetworkMessage( string playerNetID ) {
		
		Debug.Log((((("SendPlayerInfoNetworkMessage game currently at state: Networking: client- " + Network.isClient) + " server-") + Network.isServer) + " localPlayerInfo-") + playerNetID);

		// Builds a debug string of the count, the local netID and every packed entry, for logging
		// only.
		string dbgIDs = _connectedPlayers.length.ToString() + " " + NetService.netID;
		foreach(NetworkPlayerDesc playerToSend in _connectedPlayers) {
			dbgIDs = dbgIDs + ("|" + playerToSend.PackItself())+ " ";
		}
		
		Debug.Log(("SendPlayerInfoNetworkMessage working with:" + dbgIDs));
		
		foreach (NetworkPlayerDesc playerDesc in _connectedPlayers)
		{
			Debug.Log((((("SendPlayerInfoNetworkMessage comaring " + playerDesc._netID) + " to ") + playerNetID) + " to find local NetworkPlayerDesc"));
			if (playerDesc._netID == playerNetID)
			{
				// We want to correct if we are in 1.5 using 1.4 cars
				// as lonmg as the min client version supports 1.4 cars
                if (!(double.Parse(GameManager.minClientVersion, System.Globalization.CultureInfo.InvariantCulture) > 1.5f) && playerDesc._carType > 17)
                {
                    Debug.Log("!!!!!!!!!ROLLING BACK CAR VERSION");
                    playerDesc._carType = 0;
                }
				string dataToSend = playerDesc.PackItself();
				
				
				// Send the SelfNetID to all others
				NetService.SendMessageToOthers(this, "RecievePlayerInfoNetworkMessage", dataToSend, true);
				Debug.Log((("local _netID " + playerNetID) + " found among array of NetworkPlayerDesc, sending: ") + dataToSend);
				
				return;
			}
		}
	}
	
	/// <summary>
	/// Builds the same "track;difficulty;laps" layout that RecieveRaceInfoNetworkMessage splits on
	/// ';'; the defaults give "1;0;5".
	/// </summary>
	public virtual void SendRaceInfoNetworkMessage() {
		
		string dataToSend = ((_raceSettingsTrack + ";") + _raceSettingsDifficulty + ";") + _raceSettingsNumLaps;
		
		// Send the SelfNetID to all others
		NetService.SendMessageToOthers(this, "RecieveRaceInfoNetworkMessage", dataToSend, true);
		Debug.Log(("Send RACE messsage with data: " + dataToSend));
	}
	#endregion
	
	#region Facilitate :
	
	/// <summary>
	/// Only OnlineAutoMatch and OnlineWithInvite start a session here; any other mode leaves
	/// sessionStarted false and shows the network-not-available state.
	/// </summary>
	public virtual void FacilitateOnline() {
		
		Init();
		
		Debug.Log(("Facilitating Online with session mode: " + _chosenConnectionMode));
		
		// First cancle any existing connection/session, so we don't CLOSE the
		// one which is being established.
		if (NetService.isConnected || NetService.isServer)
		{	// Disconnect from that server
			NetService.CloseSession();
		}
			
		// A successful start changes no menu state here; the server and client connect handlers
		// move the menu on later.
		bool sessionStarted = false;
		
		// Start the session :
		if (_chosenConnectionMode == NetService.ConnectionMode.OnlineAutoMatch)
		{
			sessionStarted = NetService.StartSession(NetService.ConnectionMode.OnlineAutoMatch, NetConnection.SessionMode.HostOrClientToFacilitate);
		}
		else if (_chosenConnectionMode == NetService.ConnectionMode.OnlineWithInvite)
		{
			sessionStarted = NetService.StartSession(NetService.ConnectionMode.OnlineWithInvite, NetConnection.SessionMode.HostOrClientToFacilitateWithInvite);
		}
		
		
		if (sessionStarted)
		{
			_chosenConnectionMode = NetService.ConnectionMode.WIFI;
		}
		else
		{
			ChangeMenuState(MultiplayerGUIState.ShowNetworkNotAvailable);
		}
	}
	
	/// <summary>
	/// Starts a host session in the chosen mode and goes straight to Lobby, or to the not-available
	/// state if StartSession returns false.
	/// </summary>
	public virtual void HostGame() {
		
		Init();
		
		Debug.Log((("Hosting A Game in connection mode: " + _chosenConnectionMode) + " mode"));
		
		bool sessionStarted = NetService.StartSession(_chosenConnectionMode, NetConnection.SessionMode.Host);
		if (sessionStarted)
		{
			ChangeMenuState(MultiplayerGUIState.Lobby);
		}
		else
		{
			ChangeMenuState(MultiplayerGUIState.ShowNetworkNotAvailable);
		}
	}
	
	/// <summary>
	/// Starts as a client and shows SearchingForGame; the Lobby state comes later from
	/// OnNetClientConnectedToServer.
	/// </summary>
	public virtual void JoinGame() {
		
		Init();
		
		Debug.Log(("Join A Game in connection mode: " + _chosenConnectionMode));

		bool sessionStarted = NetService.StartSession(_chosenConnectionMode, NetConnection.SessionMode.Client);
		if (sessionStarted)
		{
			ChangeMenuState(MultiplayerGUIState.SearchingForGame);
		}
		else
		{
			ChangeMenuState(MultiplayerGUIState.ShowNetworkNotAvailable);
		}
	}
	
	/// <summary>
	/// Broadcast to everyone, the sender included, so every peer runs it. Because Deactivate
	/// disables the component, a second launch message that arrives after the first returns at the
	/// enabled check.
	/// </summary>
	[RPC]
	public virtual IEnumerator HostLaunchGame( string playerID ) {
	
		if (!enabled)
		{
			yield break;
		}
		
		// Incoming connections are blocked before the list is handed over, so no player can join
		// after the launch.
		NetService.BlockIncomingConnections();
		
		Deactivate();
		
		foreach (NetworkPlayerDesc player in _connectedPlayers)
		{
			Debug.Log(("_connectedPlayers contains A connected player: " + player.PackItself()));
		}
		Debug.Log(("_conenctedPlayers.length: " + _connectedPlayers.length));
		// The list is passed to GameManager before it is cleared on the next line.
		GameManager.InitialiseMPGameToLaunch(_raceSettingsTrack, _raceSettingsNumLaps, _raceSettingsDifficulty, _connectedPlayers);
		_connectedPlayers.Clear();
		GameManager.showLoadingScreen(GameManager.levelLoadingScreenNameString(_raceSettingsTrack));
		// The loading screen is shown one second before LoadLevel is called.
		yield return new WaitForSeconds(1.0f);
		Application.LoadLevel(GameManager.levelFileNameString(_raceSettingsTrack));
	}
	#endregion
	
	#region Network events processing :
	
	/// <summary>
	/// On the host, the list is reset to a single entry for itself, using its own netID, name and
	/// Network.player guid.
	/// </summary>
	public virtual void OnNetServerInitialized() {
		
		Debug.Log(((("MultiplayerGUI:OnNetServerInitialized, adding " + NetService.netID) + ", ")
			 + _localPlayerName) + " to connected players");
		
		_connectedPlayers.Clear();
	
		if (NetService.netID == string.Empty)
		{
			Debug.Log("ERROR: OnNetServerInitialized Adding empty netID");
		}
		
		AddPlayerToConnectedList(NetService.netID, _localPlayerName, Network.player.guid);
	}
	
	/// <summary>
	/// The NetService event handler returns void, so this starts the coroutine that does the work.
	/// </summary>
	public virtual void StartNetServerPlayerConnected( string clientNetID  ) {
		
		StartCoroutine(OnNetServerPlayerConnected(clientNetID));
	}
	
	/// <summary>
	/// Five seconds after a client connects, every entry is resent to the other peers, then the
	/// menu moves to Lobby and the race settings are resent. Any entry added during the wait is
	/// included.
	/// </summary>
	public virtual IEnumerator OnNetServerPlayerConnected( string clientNetID  ) {
		Debug.Log(("MultiplayerGUI:OnNetServerPlayerConnected. " + clientNetID));
		
		yield return new WaitForSeconds(5.0f);
		
		foreach (NetworkPlayerDesc connectedPlayer in _connectedPlayers)
		{
		// We want to correct if we are in 1.5 using 1.4 cars
				// as lonmg as the min client version supports 1.4 cars
                if (!(double.Parse(GameManager.minClientVersion, System.Globalization.CultureInfo.InvariantCulture) > 1.5f) && connectedPlayer._carType > 17)
                {
                    connectedPlayer._carType = 0;
                }
            string serialisedData = connectedPlayer.PackItself();
			
			// Send the Player String to All
			NetService.SendMessageToOthers(this, "RecievePlayerInfoNetworkMessage", serialisedData, true);
			Debug.Log(("Send PLAYER messsage with data: " + serialisedData));
		}
		
		ChangeMenuState(MultiplayerGUIState.Lobby);
		
		SendRaceInfoNetworkMessage();
	}
	
	/// <summary>
	/// A message carrying this peer's own netID is ignored, so a peer never removes its own entry.
	/// </summary>
	[RPC]
	public virtual void RecieveRemovePlayerMessage( string clientNetID  ) {
		
		Debug.Log(("RecieveRemovePlayerMessage recieved " + clientNetID));
		
		if (clientNetID == NetService.netID)
		{
			// This shouldn't happen here
			return;
		}
		
		RemovePlayerFromConnectedList(clientNetID);
	}
	
	/// <summary>
	/// Broadcast to everyone, host included, so every list, the host's too, drops the player
	/// through RecieveRemovePlayerMessage.
	/// </summary>
	[RPC]
	public virtual void OnNetServerPlayerDisconnected( string clientNetID  ) {
		
		Debug.Log(("MultiplayerGUI:OnNetServerPlayerDisconnected. " + clientNetID));

		
		NetService.BroadcastMessageToEveryone(this, "RecieveRemovePlayerMessage", clientNetID, true);
		
	}
	
	/// <summary>
	/// The argument is only logged; the ID removed everywhere is the facilitator's WanNetID.
	/// </summary>
	[RPC]
	public virtual void OnOnlineClientPlayerDisconnected( string clientGUD  ) {
		
		Debug.Log(("MultiplayerGUI:OnNetClientPlayerDisconnected. " + clientGUD));
		
		// This local variable hides the field of the same name, and the Find path must exist or
		// the call throws.
		MMRGameCenterFacilitator Script__MMRGameCenterFacilitator = ((MMRGameCenterFacilitator)(GameObject.Find("/NetworkManager/MMRGameCenterFacilitator").GetComponent(typeof(MMRGameCenterFacilitator))));			
		NetService.BroadcastMessageToEveryone(this, "RecieveRemovePlayerMessage", Script__MMRGameCenterFacilitator.WanNetID, true);
		
	}
	
	/// <summary>
	/// On a client, the list is reset to itself, its own info goes out to the peers, and then it
	/// enters Lobby; the server's five-second rebroadcast later fills in the rest.
	/// </summary>
	public virtual void OnNetClientConnectedToServer( string serverNetID  ) {
		
		Debug.Log(("MultiplayerGUI:OnNetClientConnectedToServer. " + serverNetID));
		
		_connectedPlayers.Clear();
		
		if (NetService.netID == string.Empty)
		{
			Debug.Log("ERROR: OnNetClientConnectedToServer Adding empty netID");
		}
		
		AddPlayerToConnectedList(NetService.netID, _localPlayerName, Network.player.guid);
	
		SendPlayerInfoNetworkMessage(NetService.netID);
		
		ChangeMenuState(MultiplayerGUIState.Lobby);
	}
	
	/// <summary>
	/// Clears the list and returns to host-or-join selection, and closes the host panel only if
	/// MenuLogic reports the player is in the lobby.
	/// </summary>
	public virtual void OnNetDisconnectedFromServer() {
		
		Debug.Log("MultiplayerGUI:OnNetDisconnectedFromServer");
		
		_connectedPlayers.Clear();
	
		ChangeMenuState(MultiplayerGUIState.ChooseServerOrClientMode);
		
		if (Script__MenuLogic.inLobby)
		{
			Script__MenuLogic.closeHostPanel();
		}
	}
	#endregion
	
	#region GUI Elements :

	/// <summary>
	/// The text field is filled from PlayerPrefs on each call, and the typed value is stored back
	/// at once, so the text survives between GUI passes.
	/// </summary>
	public virtual void DisplayEnterPlayerNameAndChooseNetworkModeGUI() {

		GUI.Box(new Rect(((Screen.width / 2) - (150 * _resolutionMultiplier)), ((Screen.height / 2) - (100 * _resolutionMultiplier)), (300 * _resolutionMultiplier), (120 * _resolutionMultiplier)), string.Empty);
		
		GUI.Label(new Rect((100 * _resolutionMultiplier), (70 * _resolutionMultiplier), (280 * _resolutionMultiplier), (40 * _resolutionMultiplier)), "Please enter your name and choose network:", GameManager.device_LabelFontStyle);
		
		_localPlayerName = GUI.TextField(new Rect((100 * _resolutionMultiplier), (85 * _resolutionMultiplier), (280 * _resolutionMultiplier), (30 * _resolutionMultiplier)), PlayerPrefs.GetString("playerName"), GameManager.device_ButtonFontStyle);
		
		PlayerPrefs.SetString("playerName", _localPlayerName);
		
		if (GUI.Button(new Rect((10 * _resolutionMultiplier), (260 * _resolutionMultiplier), (100 * _resolutionMultiplier), (50 * _resolutionMultiplier)), "Back", GameManager.device_ButtonFontStyle))
		{
			// Deactivate always runs, but MenuLogic.leaveMPLogin is called only while the scene
			// "MainMenu" is loaded.
			Deactivate();
			if (Application.loadedLevelName == "MainMenu") {
				
				Script__MenuLogic.leaveMPLogin();
			}
		}
		
		
		if (((_localPlayerName).Length >= 1))
		{
	
			// Turns ';' into ':', so the name stored by the mode buttons below contains no ';'.
			// The earlier SetString call saves the text before this replacement.
			_localPlayerName = _localPlayerName.Replace(";"[0], ":"[0]);
			if (GUI.Button(new Rect((120 * _resolutionMultiplier), (130 * _resolutionMultiplier), (80 * _resolutionMultiplier), (40 * _resolutionMultiplier)), "Wi-Fi", GameManager.device_ButtonFontStyle))
			{
				_chosenConnectionMode = NetService.ConnectionMode.WIFI;
				ChangeMenuState(MultiplayerGUIState.ChooseServerOrClientMode);
				PlayerPrefs.SetString("playerName", _localPlayerName);
			}
			
			if (GUI.Button(new Rect((280 * _resolutionMultiplier), (130 * _resolutionMultiplier), (80 * _resolutionMultiplier), (40 * _resolutionMultiplier)), "Bluetooth", GameManager.device_ButtonFontStyle))
			{
				_chosenConnectionMode = NetService.ConnectionMode.BLUETOOTH;
				ChangeMenuState(MultiplayerGUIState.ChooseServerOrClientMode);
				PlayerPrefs.SetString("playerName", _localPlayerName);
			}
		}
		else
		{
			GUI.Label(new Rect((100 * _resolutionMultiplier), (130 * _resolutionMultiplier), (280 * _resolutionMultiplier), (40 * _resolutionMultiplier)), "Enter a name to continue...", GameManager.device_LabelFontStyle);
		}
	}
	
	/// <summary>
	/// The Host and Join buttons call HostGame and JoinGame, which each set the next menu state.
	/// </summary>
	public virtual void DisplayChooseServerOrClientModeGUI() {

		if (GUI.Button(new Rect((90 * _resolutionMultiplier), (80 * _resolutionMultiplier), (300 * _resolutionMultiplier), (60 * _resolutionMultiplier)), "Host A Game", GameManager.device_ButtonFontStyle))
		{
			HostGame();
		}
		
		if (GUI.Button(new Rect((90 * _resolutionMultiplier), (160 * _resolutionMultiplier), (300 * _resolutionMultiplier), (60 * _resolutionMultiplier)), "Join A Game", GameManager.device_ButtonFontStyle))
		{
			JoinGame();
		}
		
		if (GUI.Button(new Rect((10 * _resolutionMultiplier), (260 * _resolutionMultiplier), (100 * _resolutionMultiplier), (50 * _resolutionMultiplier)), "Back", GameManager.device_ButtonFontStyle))
		{
			ChangeMenuState(MultiplayerGUIState.EnterPlayerNameAndChooseNetworkMode);
		}
	}
	
	/// <summary>
	/// Adds a dot every second and clears the dots when there are more than 10, so after 11 seconds
	/// the line goes back to bare text. The box and label use unscaled pixels.
	/// </summary>
	public virtual void DisplayProgressBarGUI(string message ) {
		
		GUI.Box(new Rect((Screen.width / 2) - 190, (Screen.height / 2) - 100, 380, 60), string.Empty);
	
		_timer += Time.deltaTime;
		if (_timer > 1.0f)
		{
			
			_points = _points + ".";
			
			_timer = 0;
			
			if (_points.Length > 10)
			{
				_points = "";
			}
		}
		
		GUI.Label(new Rect((Screen.width / 2) - 160, (Screen.height / 2) - 85, 320, 50), (message + _points), GameManager.device_LabelFontStyle);
		
		if (GUI.Button(new Rect((10 * _resolutionMultiplier), (260 * _resolutionMultiplier), (100 * _resolutionMultiplier), (50 * _resolutionMultiplier)), "Back", GameManager.device_ButtonFontStyle))
		{
			// Back closes the session and clears the list before going back.
			QuitLobbyAndChangeNetworkMenuState(MultiplayerGUIState.ChooseServerOrClientMode);
		}
		
	}
	
	/// <summary>
	/// Each press moves one setting up by one, wraps it and broadcasts all three settings at once.
	/// </summary>
	public virtual void DisplayLobbyRaceSettingsGUI() {
		
		if (GUI.Button(new Rect((10 * _resolutionMultiplier), (30 * _resolutionMultiplier), (240 * _resolutionMultiplier), (50 * _resolutionMultiplier)), "TRACK: " + _raceSettingsTrack, GameManager.device_ButtonFontStyle))
		{
			_raceSettingsTrack++;
			
			if (_raceSettingsTrack > 11)
			{
				_raceSettingsTrack = 1;
			}
			
			SendRaceInfoNetworkMessage();
		}
		
		if (GUI.Button(new Rect((260 * _resolutionMultiplier), (30 * _resolutionMultiplier), (100 * _resolutionMultiplier), (50 * _resolutionMultiplier)), "SPEED: " + GameManager.powerLevelString(_raceSettingsDifficulty), GameManager.device_ButtonFontStyle))
		{
			_raceSettingsDifficulty++;
			
			if (_raceSettingsDifficulty > 2)
			{
				_raceSettingsDifficulty = 0;
			}
			
			SendRaceInfoNetworkMessage();
		}
		
		if (GUI.Button(new Rect((370 * _resolutionMultiplier), (30 * _resolutionMultiplier), (100 * _resolutionMultiplier), (50 * _resolutionMultiplier)), "LAPS: " + _raceSettingsNumLaps, GameManager.device_ButtonFontStyle))
		{
			_raceSettingsNumLaps++;
			
			// Laps run from 10 back to 3, so after one wrap the range is 3..9, though the default
			// is 5.
			if (_raceSettingsNumLaps > 9)
			{
				_raceSettingsNumLaps = 3;
			}
			
			SendRaceInfoNetworkMessage();
		}
	}
	
	/// <summary>
	/// Only the local, not-ready row gets car and paint buttons; pressing Ready locks the car
	/// choice until the player unreadies.
	/// </summary>
	public virtual void DisplayLobbyPlayerGUI( NetworkPlayerDesc connectedPlayer , int playerlistY  ) {
		
		GUI.Box(new Rect((10 * _resolutionMultiplier), (playerlistY * _resolutionMultiplier), (460 * _resolutionMultiplier), (30 * _resolutionMultiplier)), string.Empty);
		
		GUI.Label(new Rect((20 * _resolutionMultiplier), ((playerlistY + 5) * _resolutionMultiplier), (140 * _resolutionMultiplier), (30 * _resolutionMultiplier)), connectedPlayer._userName, GameManager.device_LabelFontStyle);
		
		// Changing your car and paint job
		if (connectedPlayer.IsLocal() && connectedPlayer._isReady == false)
		{
			if (GUI.Button(new Rect((160 * _resolutionMultiplier), ((playerlistY + 2) * _resolutionMultiplier), (98 * _resolutionMultiplier), (26 * _resolutionMultiplier)), GameManager.carTypeString(connectedPlayer._carType), GameManager.device_ButtonFontStyle))
			{
				// The change is broadcast at once through SendPlayerInfoNetworkMessage with the
				// local netID.
				connectedPlayer.IterateCarType();
				SendPlayerInfoNetworkMessage(NetService.netID);
			}
	
			if (GUI.Button(new Rect((260 * _resolutionMultiplier), ((playerlistY + 2) * _resolutionMultiplier), (98 * _resolutionMultiplier), (26 * _resolutionMultiplier)), ("PaintJob " + connectedPlayer._carSkin), GameManager.device_ButtonFontStyle))
			{
				connectedPlayer.IterateCarSkin();
				
				SendPlayerInfoNetworkMessage(NetService.netID);
			}	
		}
		else
		{
			GUI.Label(new Rect((178 * _resolutionMultiplier), ((playerlistY + 5) * _resolutionMultiplier), (98 * _resolutionMultiplier), (26 * _resolutionMultiplier)), GameManager.carTypeString(connectedPlayer._carType), GameManager.device_LabelFontStyle);
			GUI.Label(new Rect((278 * _resolutionMultiplier), ((playerlistY + 5) * _resolutionMultiplier), (98 * _resolutionMultiplier), (26 * _resolutionMultiplier)), ("PaintJob " + connectedPlayer._carSkin), GameManager.device_LabelFontStyle);	
		}
	
		// Changing if you're ready or not :
		if (connectedPlayer.IsLocal())
		{
			if (GUI.Button(new Rect((360 * _resolutionMultiplier), ((playerlistY + 2) * _resolutionMultiplier), (98 * _resolutionMultiplier), (26 * _resolutionMultiplier)), ((connectedPlayer._isReady == false) ? "Ready?" : "READY"), GameManager.device_ButtonFontStyle))
			{
				connectedPlayer._isReady = !connectedPlayer._isReady;
				Debug.Log(connectedPlayer._userName + "'s is ready? " + connectedPlayer._isReady);
				
				SendPlayerInfoNetworkMessage(NetService.netID);
			}
		}
		else
		{
			GUI.Label(new Rect((400 * _resolutionMultiplier), ((playerlistY + 5) * _resolutionMultiplier), (58 * _resolutionMultiplier), (26 * _resolutionMultiplier)), ((connectedPlayer._isReady == false) ? "----" : "READY"), GameManager.device_LabelFontStyle);
		}
	}
	
	/// <summary>
	/// Rows start at y 100 and sit 35 apart, so four players are drawn at 100, 135, 170 and 205
	/// before scaling.
	/// </summary>
	public virtual void DisplayLobbyGUI() {
		
		int playerlistY = 100;
		
		GUI.Box(new Rect((Screen.width / 2) - (235 * _resolutionMultiplier), (Screen.height / 2) - (155 * _resolutionMultiplier), (470 * _resolutionMultiplier), (310 * _resolutionMultiplier)), "MULTIPLAYER LOBBY");
	
		GUI.Label(new Rect((370 * _resolutionMultiplier), (30 * _resolutionMultiplier), (100 * _resolutionMultiplier), (50 * _resolutionMultiplier)), ("LAPS: " + _raceSettingsNumLaps), GameManager.device_LabelFontStyle);
		GUI.Label(new Rect((20 * _resolutionMultiplier), ((playerlistY - 18) * _resolutionMultiplier), (98 * _resolutionMultiplier), (26 * _resolutionMultiplier)), "Name", GameManager.device_LabelFontStyle);
		GUI.Label(new Rect((140 * _resolutionMultiplier), ((playerlistY - 18) * _resolutionMultiplier), (98 * _resolutionMultiplier), (26 * _resolutionMultiplier)), "Wins", GameManager.device_LabelFontStyle);
		GUI.Label(new Rect((178 * _resolutionMultiplier), ((playerlistY - 18) * _resolutionMultiplier), (98 * _resolutionMultiplier), (26 * _resolutionMultiplier)), "Car", GameManager.device_LabelFontStyle);
		GUI.Label(new Rect((278 * _resolutionMultiplier), ((playerlistY - 18) * _resolutionMultiplier), (98 * _resolutionMultiplier), (26 * _resolutionMultiplier)), "PaintJob", GameManager.device_LabelFontStyle);
		GUI.Label(new Rect((388 * _resolutionMultiplier), ((playerlistY - 18) * _resolutionMultiplier), (58 * _resolutionMultiplier), (26 * _resolutionMultiplier)), "Ready?", GameManager.device_LabelFontStyle);		
		
		DisplayLobbyRaceSettingsGUI();
		
		// An empty list counts as all ready here, since the flag starts true and only AND-ing can
		// clear it.
		bool allPlayersReady = true;
		
		int i = 0;
		foreach (NetworkPlayerDesc connectedPlayer in _connectedPlayers)
		{
			DisplayLobbyPlayerGUI(connectedPlayer, playerlistY);
			
			allPlayersReady &= connectedPlayer._isReady;
			
			playerlistY += 35;
			
			Script__MenuLogic.SetMPEntry(i, connectedPlayer._userName, connectedPlayer._carType, connectedPlayer._carSkin, connectedPlayer._isReady, connectedPlayer. IsLocal());
			
			i += 1;
		}
		
		// MenuLogic has four slots; every slot past the last player is cleared.
		for (; i < 4;  i++) {
			Script__MenuLogic.ClearMPEntry(i);
		}
		
		Script__MenuLogic.ChangeAllReadyStatus(allPlayersReady);
		
		if (allPlayersReady)
		{
			if (GUI.Button(new Rect((370 * _resolutionMultiplier), (260 * _resolutionMultiplier), (100 * _resolutionMultiplier), (50 * _resolutionMultiplier)), "START!", GameManager.device_ButtonFontStyle))
			{
				// START broadcasts HostLaunchGame to every peer along with this peer's netID.
				NetService.BroadcastMessageToEveryone(this, "HostLaunchGame", NetService.netID, true);
			}
		}
		else
		{
			GUI.Label(new Rect((370 * _resolutionMultiplier), (260 * _resolutionMultiplier), (100 * _resolutionMultiplier), (50 * _resolutionMultiplier)), "Waiting for players to be ready", GameManager.device_LabelFontStyle);
		}
		
		if (GUI.Button(new Rect((10 * _resolutionMultiplier), (260 * _resolutionMultiplier), (100 * _resolutionMultiplier), (50 * _resolutionMultiplier)), "Back", GameManager.device_ButtonFontStyle))
		{
			QuitLobbyAndChangeNetworkMenuState(MultiplayerGUIState.ChooseServerOrClientMode);
		}
	
	}
	#endregion
	
	#region MonoBehaviour Update Method :
	
	/// <summary>
	/// Pushes the player list to MenuLogic every frame while enabled.
	/// </summary>
	public virtual void Update() {
		SynchronizeWithVisualGUI();
	}
	#endregion
	
	#region MenuLogic connection :
	
	/// <summary>
	/// Fills MenuLogic the same way DisplayLobbyGUI does, without drawing anything: filled slots
	/// first, empty slots cleared up to four, then the all-ready flag.
	/// </summary>
	public virtual void SynchronizeWithVisualGUI() {
		
		bool allPlayersReady = true;
		int i = 0;
		foreach (NetworkPlayerDesc connectedPlayer in _connectedPlayers)
		{
			allPlayersReady &= connectedPlayer._isReady;
			
			Script__MenuLogic.SetMPEntry(i, connectedPlayer._userName, connectedPlayer._carType, connectedPlayer._carSkin, connectedPlayer._isReady, connectedPlayer.IsLocal());
			
			i += 1;
		}
		
		for (; i < 4;  i++) {
			Script__MenuLogic.ClearMPEntry(i);
		}
		
		Script__MenuLogic.ChangeAllReadyStatus(allPlayersReady);
	}
	
	/// <summary>
	/// A launch needs at least one entry and every entry ready; then HostLaunchGame is broadcast to
	/// every peer, this one included.
	/// </summary>
	public virtual void LaunchGame() {

		bool allPlayersReady = true;
		foreach (NetworkPlayerDesc connectedPlayer in _connectedPlayers)
		{
			allPlayersReady &= connectedPlayer._isReady;
		}
		
		if (allPlayersReady && _connectedPlayers.length > 0)
		{
			NetService.BroadcastMessageToEveryone(this, "HostLaunchGame", NetService.netID, true);
		}
	}
	
	/// <summary>
	/// Reads the saved name, defaulting to "Player", and then joins as a client in the selected
	/// mode.
	/// </summary>
	public virtual void SetWifiMode() {
		print("SetWifiMode()");
		
		_chosenConnectionMode = NetService.ConnectionMode.WIFI;
		_localPlayerName = PlayerPrefs.GetString("playerName", "Player");
		
		JoinGame();
	}
	
	public virtual void SetBluetoothMode() {
		print("SetBluetoothMode()");
		
		_chosenConnectionMode = NetService.ConnectionMode.BLUETOOTH;
		_localPlayerName = PlayerPrefs.GetString("playerName", "Player");
		
		JoinGame();
	}
	
	/// <summary>
	/// The online modes use the Game Center player alias as the name and go through
	/// FacilitateOnline rather than JoinGame.
	/// </summary>
	public virtual void SetOnlineAutoMatchMode() {
		print("SetOnlineAutoMatchMode()");
		
		_chosenConnectionMode = NetService.ConnectionMode.OnlineAutoMatch;
		_localPlayerName = GameCenterBinding.playerAlias();
		
		FacilitateOnline();
	}
	
	public virtual void SetOnlineInviteMode() {
		print("SetOnlineInviteMode()");
		
		_chosenConnectionMode = NetService.ConnectionMode.OnlineWithInvite;
		_localPlayerName = GameCenterBinding.playerAlias();
				
		FacilitateOnline();
	}
	
	/// <summary>
	/// QuitLobbyAndChangeNetworkMenuState sets ChooseServerOrClientMode first, and then HostGame
	/// replaces that state with Lobby or the not-available state.
	/// </summary>
	public virtual void SwitchFromSearchingToHosting() {
		print("SwitchFromSearchingToHosting()");
		QuitLobbyAndChangeNetworkMenuState(MultiplayerGUIState.ChooseServerOrClientMode);
		
		HostGame();
	}
	
	/// <summary>
	/// The same sequence as above, but it restarts as a client, which leaves SearchingForGame on
	/// success.
	/// </summary>
	public virtual void QuitHostingAndReturnToSearching() {
		print("QuitHostingAndReturnToSearching()");
		QuitLobbyAndChangeNetworkMenuState(MultiplayerGUIState.ChooseServerOrClientMode);
		
		JoinGame();
	}
	
	public virtual void QuitSearchingAndReturnToLogin() {
		print("QuitSearchingAndReturnToLogin()");
		
		QuitLobbyAndChangeNetworkMenuState(MultiplayerGUIState.EnterPlayerNameAndChooseNetworkMode);
	}
	
	/// <summary>
	/// Takes its arguments in the order track, laps, level, which differs from the wire order, and
	/// broadcasts the new values.
	/// </summary>
	public virtual void SetRaceSettings( int trackIndex , int numLaps , int upgradeLevel  ) {
	
		_raceSettingsTrack = trackIndex;
		_raceSettingsNumLaps = numLaps;
		_raceSettingsDifficulty = upgradeLevel;
		
		SendRaceInfoNetworkMessage();
	}
	
	/// <summary>
	/// Changes only the first local entry, and then always sends the entry whose netID matches
	/// NetService.netID.
	/// </summary>
	public virtual void SetLocalCarSkin( int carSkin  ) {
	
		foreach (NetworkPlayerDesc connectedPlayer in _connectedPlayers)
		{
			if (connectedPlayer.IsLocal())
			{
				connectedPlayer._carSkin = carSkin;
				break;
			}
			
		}
		
		SendPlayerInfoNetworkMessage(NetService.netID);
	}
	
	/// <summary>
	/// Sets the car type of the first local entry; SendPlayerInfoNetworkMessage may still reset a
	/// type above 17 to 0 before sending.
	/// </summary>
	public virtual void SetLocalCarType( int carType  ) {
	
		foreach (NetworkPlayerDesc connectedPlayer in _connectedPlayers)
		{
			if (connectedPlayer.IsLocal())
			{
				connectedPlayer._carType = carType;
				break;
			}
			
		}
		
		SendPlayerInfoNetworkMessage(NetService.netID);
	}
	
	/// <summary>
	/// Sets the ready flag on the first local entry and sends it, which feeds the all-ready check
	/// in LaunchGame and in SynchronizeWithVisualGUI on every peer.
	/// </summary>
	public virtual void SetReady( bool ready  ) {
	
		foreach (NetworkPlayerDesc connectedPlayer in _connectedPlayers)
		{
			if (connectedPlayer.IsLocal())
			{
				connectedPlayer._isReady = ready;
				break;
			}
			
		}
		
		SendPlayerInfoNetworkMessage(NetService.netID);
	}
	#endregion

	public virtual void Main() {
	}
}
