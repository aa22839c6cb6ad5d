using UnityEngine;

// The game's multiplayer service: one session at a time, through the NetConnection its mode needs.
// Wi-Fi (and the names other versions of the scripts give it: Host, UNITY, MasterServer, QuickMatch_Internet)
// runs over Unity networking (NetConnectionUnityNetwork). Bluetooth goes over GameKit and the online modes over
// Game Center: without them (GameCenterBinding says not available) those sessions don't start.
// The events are raised as the session goes: eventServerInitialized when this device hosts,
// eventServerPlayerConnected / eventServerPlayerDisconnected( netID ) on the host as others join and leave,
// eventClientConnectedToServer( serverNetID ) when this device joins a host, eventDisconnectedFromServer when the
// session ends (closed here, or the host went away).
// Outside a session a message to everyone reaches this device's receivers only; one to the others goes nowhere.
public static class NetService {
	public enum ConnectionMode {
		WIFI,
		BLUETOOTH,
		OnlineAutoMatch,
		OnlineWithInvite,
		Live,
		// one local-network session over Unity networking, under the names other versions of the scripts test
		Host = WIFI,
		QuickMatch_Internet = WIFI,
		MasterServer = WIFI,
		UNITY = WIFI
	}

	public delegate void NetEventHandlerNoArgs();
	public delegate void NetEventHandlerWithID( string netID );

	public static event NetEventHandlerNoArgs eventServerInitialized;
	public static event NetEventHandlerNoArgs eventDisconnectedFromServer;
	public static event NetEventHandlerWithID eventServerPlayerConnected;
	public static event NetEventHandlerWithID eventServerPlayerDisconnected;
	public static event NetEventHandlerWithID eventClientConnectedToServer;

	static NetConnection _connection = null;
	static ConnectionMode _connectionMode = ConnectionMode.WIFI;
	static bool _closing = false;

	public static NetConnection connection { get { return _connection; } }
	public static ConnectionMode connectionMode { get { return _connectionMode; } }

	public static string netID { get { return ( _connection != null ) ? _connection.netID : string.Empty; } }
	public static string serverNetID { get { return ( _connection != null ) ? _connection.serverNetID : string.Empty; } }
	public static bool isConnected { get { return _connection != null && _connection.isConnected; } }
	public static bool isServer { get { return _connection != null && _connection.isServer; } }

	public static bool StartSession( ConnectionMode mode, NetConnection.SessionMode sessionMode ) {
		if( _connection != null ) {
			CloseSession();
		}

		if( mode != ConnectionMode.WIFI ) {
			bool gameKit = GameCenterBinding.isGameCenterAvailable();
			bool signedIn = gameKit && GameCenterBinding.isPlayerAuthenticated();
			if( !gameKit ) {
				Debug.Log( "NetService: " + mode + " needs GameKit, which is not available" );
			} else if( mode != ConnectionMode.BLUETOOTH && !signedIn ) {
				Debug.Log( "NetService: " + mode + " needs a Game Center player, none is signed in" );
			} else {
				Debug.Log( "NetService: " + mode + " sessions are not part of this build" );
			}
			return false;
		}

		if( !NetConnectionUnityNetwork.IsLocalWifiAvailable() ) {
			Debug.Log( "NetService: no local network available for " + mode );
			return false;
		}

		NetConnection newConnection = new NetConnectionUnityNetwork();
		_connection = newConnection;
		_connectionMode = mode;
		if( !newConnection.StartSession( sessionMode ) ) {
			if( _connection == newConnection ) {
				_connection = null;
			}
			return false;
		}
		return true;
	}

	public static void CloseSession() {
		NetConnection closing = _connection;
		if( closing == null || _closing ) {
			return; // (a handler of eventDisconnectedFromServer asking again: the session is closing already)
		}
		_closing = true;
		try {
			closing.CloseSession();
		} finally {
			_closing = false;
		}
		if( _connection == closing ) {
			_connection = null;
		}
	}

	// The host takes no more players (the race is starting)
	public static void BlockIncomingConnections() {
		if( _connection != null ) {
			_connection.BlockIncomingConnections();
		}
	}

	public static void SendMessageToOthers( MonoBehaviour sender, string rpcMethodName, string data, bool reliable ) {
		if( !isConnected ) {
			Debug.Log( "NetService: not in a session, " + rpcMethodName + " not sent" );
			return;
		}
		_connection.SendMessage( sender, rpcMethodName, data, false, reliable );
	}

	public static void BroadcastMessageToEveryone( MonoBehaviour sender, string rpcMethodName, string data, bool reliable ) {
		if( !isConnected ) {
			// no session: everyone is this device (a race on its own pauses and resumes through here)
			sender.SendMessage( rpcMethodName, data, SendMessageOptions.DontRequireReceiver );
			return;
		}
		_connection.SendMessage( sender, rpcMethodName, data, true, reliable );
	}

	// ---- raised by the connections ----

	public static void OnServerInitialized() {
		if( eventServerInitialized != null ) eventServerInitialized();
	}

	public static void OnServerPlayerConnected( string clientNetID ) {
		if( eventServerPlayerConnected != null ) eventServerPlayerConnected( clientNetID );
	}

	public static void OnServerPlayerDisconnected( string clientNetID ) {
		if( eventServerPlayerDisconnected != null ) eventServerPlayerDisconnected( clientNetID );
	}

	public static void OnClientConnectedToServer( string hostNetID ) {
		if( eventClientConnectedToServer != null ) eventClientConnectedToServer( hostNetID );
	}

	// The session is over; the connection's ids still hold while the handlers run
	public static void OnDisconnectedFromServer() {
		if( eventDisconnectedFromServer != null ) eventDisconnectedFromServer();
	}

	// A connection that ended by itself (the host went away) is dropped
	public static void OnConnectionEnded( NetConnection ended ) {
		if( _connection == ended ) {
			_connection = null;
		}
	}
}
