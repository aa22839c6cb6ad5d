using System;
using System.Collections.Generic;
using UnityEngine;

// Local-network (Wi-Fi) sessions over Unity networking.
// The host runs a server on port GAME_NET_PORT (25000 unless set); a client looks for it at the address
// GAME_NET_HOST names (this machine unless set) and tries again every few seconds until it finds one.
// Net ids are the players' numbers in the session (Network.player.ToString(): "0" is the host).
// Each device allocates a view id for its own car and sends it to the others (buffered, so later players get it
// too): GetConnectedNetworkViewID( netID ) gives it to the Spawner.
// Unity's network messages reach the connection through a Listener on the "NetConnectionUnityNetwork" object,
// which lives as long as the session.
public class NetConnectionUnityNetwork : NetConnection {
	public const int kMaxPlayers = 4;
	public const int kDefaultPort = 25000;
	public static float kSearchRetrySeconds = 2.0f;

	string _netID = string.Empty;
	string _serverNetID = string.Empty;
	bool _open = false;
	bool _closing = false;
	bool _searching = false;
	bool _searchReported = false;
	float _searchTimer = 0f;
	GameObject _listenerObject = null;
	Dictionary<string, NetworkViewID> _connectedViewIDs = new Dictionary<string, NetworkViewID>();

	// ---- settings ----

	// The address of the host to look for: env GAME_NET_HOST, else this machine
	public static string hostAddress {
		get {
			string address = Environment.GetEnvironmentVariable( "GAME_NET_HOST" );
			return string.IsNullOrEmpty( address ) ? "127.0.0.1" : address;
		}
	}

	public static int port {
		get {
			int value;
			string setting = Environment.GetEnvironmentVariable( "GAME_NET_PORT" );
			return ( !string.IsNullOrEmpty( setting ) && int.TryParse( setting, out value ) ) ? value : kDefaultPort;
		}
	}

	// A local network is there unless env GAME_NET_WIFI says "0"/"false", and there is an address to use
	public static bool IsLocalWifiAvailable() {
		string setting = Environment.GetEnvironmentVariable( "GAME_NET_WIFI" );
		if( setting == "0" || string.Equals( setting, "false", StringComparison.OrdinalIgnoreCase ) ) {
			return false;
		}
		return hostAddress.Length > 0;
	}

	// ---- NetConnection ----

	public override string netID { get { return _netID; } }
	public override string serverNetID { get { return _serverNetID; } }
	public override bool isConnected { get { return _open && ( Network.isServer || Network.isClient ); } }
	public override bool isServer { get { return _open && Network.isServer; } }

	public override bool StartSession( SessionMode mode ) {
		sessionMode = mode;
		_open = true;
		_connectedViewIDs.Clear();
		CreateListener();

		if( mode == SessionMode.Client ) {
			// look for a host from the next frame on
			_searching = true;
			_searchReported = false;
			_searchTimer = 0f;
			Debug.Log( "NetConnectionUnityNetwork: looking for a game at " + hostAddress + ":" + port );
			return true;
		}

		NetworkConnectionError error = Network.InitializeServer( kMaxPlayers - 1, port, false );
		if( error != NetworkConnectionError.NoError ) {
			Debug.Log( "NetConnectionUnityNetwork: can't host a game: " + error );
			Close();
			return false;
		}
		return true;
	}

	public override void CloseSession() {
		if( !_open || _closing ) {
			return; // (a handler of the closing session's event asking again)
		}
		_searching = false;
		if( Network.peerType != NetworkPeerType.Disconnected ) {
			_closing = true;
			Network.Disconnect( 200 ); // OnDisconnectedFromServer comes back through the listener
			_closing = false;
		}
		Close();
	}

	public override void BlockIncomingConnections() {
		if( isServer ) {
			Network.maxConnections = Network.connections.Length;
		}
	}

	public override void SendMessage( MonoBehaviour sender, string rpcMethodName, string data, bool toEveryone, bool reliable ) {
		NetworkView view = ( sender != null ) ? sender.networkView : null;
		if( view == null ) {
			Debug.LogError( "NetConnectionUnityNetwork: " + ( ( sender != null ) ? sender.name : "no sender" ) + " has no NetworkView, " + rpcMethodName + " not sent" );
			return;
		}
		view.RPC( rpcMethodName, toEveryone ? RPCMode.All : RPCMode.Others, data );
	}

	// The view id the player with that net id allocated for its car (unassigned if it never said)
	public NetworkViewID GetConnectedNetworkViewID( string playerNetID ) {
		NetworkViewID viewID;
		if( playerNetID != null && _connectedViewIDs.TryGetValue( playerNetID, out viewID ) ) {
			return viewID;
		}
		Debug.Log( "NetConnectionUnityNetwork: player " + playerNetID + " never sent its car's view id, the car stays unassigned" );
		return NetworkViewID.unassigned;
	}

	// ---- the session as it goes ----

	void CreateListener() {
		_listenerObject = new GameObject( "NetConnectionUnityNetwork" );
		UnityEngine.Object.DontDestroyOnLoad( _listenerObject );
		_listenerObject.AddComponent( typeof( NetworkView ) );
		Listener listener = (Listener)_listenerObject.AddComponent( typeof( Listener ) );
		listener.owner = this;
	}

	void Close() {
		_open = false;
		_searching = false;
		_netID = string.Empty;
		_serverNetID = string.Empty;
		_connectedViewIDs.Clear();
		if( _listenerObject != null ) {
			( (Listener)_listenerObject.GetComponent( typeof( Listener ) ) ).owner = null;
			UnityEngine.Object.Destroy( _listenerObject );
			_listenerObject = null;
		}
	}

	// Joined a session (as host or client): say which view id this device's car will use
	void AnnounceOwnViewID() {
		NetworkViewID carViewID = Network.AllocateViewID();
		_connectedViewIDs[ _netID ] = carViewID;
		_listenerObject.networkView.RPC( "RecieveConnectedNetworkViewID", RPCMode.OthersBuffered, _netID, carViewID );
	}

	void UpdateSearch( float deltaTime ) {
		if( !_searching ) {
			return;
		}
		_searchTimer -= deltaTime;
		if( _searchTimer > 0f ) {
			return;
		}
		_searchTimer = kSearchRetrySeconds;
		Network.Connect( hostAddress, port );
	}

	void HandleServerInitialized() {
		_netID = Network.player.ToString();
		_serverNetID = _netID;
		Debug.Log( "NetConnectionUnityNetwork: hosting on port " + port + " as " + _netID );
		AnnounceOwnViewID();
		NetService.OnServerInitialized();
	}

	void HandleConnectedToServer() {
		_searching = false;
		_netID = Network.player.ToString();
		_serverNetID = Network.connections[ 0 ].ToString();
		Debug.Log( "NetConnectionUnityNetwork: joined the game of " + _serverNetID + " as " + _netID );
		AnnounceOwnViewID();
		NetService.OnClientConnectedToServer( _serverNetID );
	}

	void HandleFailedToConnect( NetworkConnectionError error ) {
		if( _searching && !_searchReported ) {
			_searchReported = true;
			Debug.Log( "NetConnectionUnityNetwork: no game found yet (" + error + "), still looking" );
		}
	}

	void HandlePlayerConnected( NetworkPlayer player ) {
		Debug.Log( "NetConnectionUnityNetwork: player " + player + " joined" );
		NetService.OnServerPlayerConnected( player.ToString() );
	}

	void HandlePlayerDisconnected( NetworkPlayer player ) {
		Debug.Log( "NetConnectionUnityNetwork: player " + player + " left" );
		Network.RemoveRPCs( player );
		_connectedViewIDs.Remove( player.ToString() );
		NetService.OnServerPlayerDisconnected( player.ToString() );
	}

	void HandleDisconnectedFromServer( NetworkDisconnection info ) {
		Debug.Log( "NetConnectionUnityNetwork: session ended (" + info + ")" );
		NetService.OnDisconnectedFromServer();
		if( _open && !_closing ) {
			// ended from elsewhere: the host went away, or a script called Network.Disconnect
			Close();
			NetService.OnConnectionEnded( this );
		}
	}

	// Receives Unity's network messages for the connection
	public class Listener : MonoBehaviour {
		public NetConnectionUnityNetwork owner;

		public virtual void Update() {
			if( owner != null ) owner.UpdateSearch( Time.deltaTime );
		}

		public virtual void OnServerInitialized() {
			if( owner != null ) owner.HandleServerInitialized();
		}

		public virtual void OnConnectedToServer() {
			if( owner != null ) owner.HandleConnectedToServer();
		}

		public virtual void OnFailedToConnect( NetworkConnectionError error ) {
			if( owner != null ) owner.HandleFailedToConnect( error );
		}

		public virtual void OnPlayerConnected( NetworkPlayer player ) {
			if( owner != null ) owner.HandlePlayerConnected( player );
		}

		public virtual void OnPlayerDisconnected( NetworkPlayer player ) {
			if( owner != null ) owner.HandlePlayerDisconnected( player );
		}

		public virtual void OnDisconnectedFromServer( NetworkDisconnection info ) {
			if( owner != null ) owner.HandleDisconnectedFromServer( info );
		}

		[RPC]
		public virtual void RecieveConnectedNetworkViewID( string playerNetID, NetworkViewID viewID ) {
			if( owner != null ) owner._connectedViewIDs[ playerNetID ] = viewID;
		}
	}
}
