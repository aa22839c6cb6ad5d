// Stand-in for Unity's legacy networking (not Unity's code): the static Network class, an in-process
// session. A server started here is a real session of one peer; other peers exist only when the host
// (a test or the example) adds them through NetworkHost, which is not Unity's. Nothing opens a socket:
// every address is NetworkHost.Address, a setting that points at this machine.
// Calls that Unity makes asynchronously (connection results, network messages) happen here at once,
// in order, during the call that causes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Network
	{
		static NetworkPeerType _peerType = NetworkPeerType.Disconnected;
		static NetworkPlayer _player;
		static bool _playerMade;
		static readonly List<NetworkPlayer> _connections = new List<NetworkPlayer>();
		static int _maxConnections = 32;
		static int _listenPort;
		static int _nextPlayerIndex = 1;
		static int _nextViewID;
		static readonly List<NetworkHost.SentRPC> _buffered = new List<NetworkHost.SentRPC>();
		static readonly string _localGuid = NetworkHost.NewGuid();

		public static float sendRate = 15f;
		public static bool isMessageQueueRunning = true;

		public static NetworkPeerType peerType { get { return _peerType; } }
		public static bool isServer { get { return _peerType == NetworkPeerType.Server; } }
		public static bool isClient { get { return _peerType == NetworkPeerType.Client; } }

		/// <summary>This machine's player. Index 0 on a server; the index the server gave on a client; -1 with no session.</summary>
		public static NetworkPlayer player
		{
			get
			{
				if (!_playerMade) SetOffline();
				return _player;
			}
		}

		public static NetworkPlayer[] connections { get { return _connections.ToArray(); } }

		public static int maxConnections
		{
			get { return _maxConnections; }
			set { _maxConnections = value; }
		}

		/// <summary>The session clock: simulated seconds, as Time.time.</summary>
		public static double time { get { return Time.time; } }

		public static NetworkConnectionError InitializeServer(int connections, int listenPort)
		{
			return InitializeServer(connections, listenPort, false);
		}

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			if (_peerType != NetworkPeerType.Disconnected)
			{
				Debug.LogError("Network: can't start a server, a session is already running (" + _peerType + ")");
				return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			}
			if (NetworkHost.RemoteServerListensOn(NetworkHost.Address, listenPort))
			{
				Debug.LogError("Network: can't start a server, port " + listenPort + " is taken");
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			_peerType = NetworkPeerType.Server;
			_player = new NetworkPlayer(0, NetworkHost.Address, listenPort, _localGuid);
			_playerMade = true;
			_connections.Clear();
			_buffered.Clear();
			_maxConnections = connections;
			_listenPort = listenPort;
			_nextPlayerIndex = 1;
			NetworkScene.SendToScripts("OnServerInitialized");
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(string IP, int remotePort, string password)
		{
			return Connect(IP, remotePort);
		}

		/// <summary>
		/// Connects to a server at IP:remotePort. Here the only servers are those NetworkHost runs for the host.
		/// The answer comes as OnConnectedToServer or OnFailedToConnect, sent during this call.
		/// </summary>
		public static NetworkConnectionError Connect(string IP, int remotePort)
		{
			if (_peerType == NetworkPeerType.Server) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			if (_peerType == NetworkPeerType.Client) return NetworkConnectionError.AlreadyConnectedToServer;

			NetworkConnectionError error;
			NetworkPlayer server;
			NetworkPlayer me;
			if (!NetworkHost.AcceptLocalClient(IP, remotePort, out server, out me, out error))
			{
				NetworkScene.SendToScripts("OnFailedToConnect", error);
				return NetworkConnectionError.NoError;
			}
			_peerType = NetworkPeerType.Client;
			_player = new NetworkPlayer(me.index, NetworkHost.Address, me.port, _localGuid);
			_playerMade = true;
			_connections.Clear();
			_connections.Add(server);
			_buffered.Clear();
			NetworkScene.SendToScripts("OnConnectedToServer");
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect() { Disconnect(200); }

		/// <summary>Ends the session. Every script gets OnDisconnectedFromServer, on a server too.</summary>
		public static void Disconnect(int timeout)
		{
			if (_peerType == NetworkPeerType.Disconnected) return;
			NetworkHost.LocalSessionEnded(_peerType == NetworkPeerType.Server);
			EndSession();
			NetworkScene.SendToScripts("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
		}

		/// <summary>On a server: drops a client (it gets OnPlayerDisconnected here). On a client: target the server to leave.</summary>
		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
		{
			if (_peerType == NetworkPeerType.Client && _connections.Contains(target))
			{
				Disconnect();
				return;
			}
			if (_peerType == NetworkPeerType.Server && _connections.Remove(target))
			{
				NetworkHost.ForgetPeer(target);
				NetworkScene.SendToScripts("OnPlayerDisconnected", target);
			}
		}

		/// <summary>A new view id owned by this machine's player.</summary>
		public static NetworkViewID AllocateViewID()
		{
			_nextViewID++;
			return new NetworkViewID(NetworkViewID.KindAllocated, _nextViewID, player.index);
		}

		/// <summary>Drops the buffered RPCs that player sent.</summary>
		public static void RemoveRPCs(NetworkPlayer playerToRemove)
		{
			_buffered.RemoveAll(m => m.From == playerToRemove);
		}

		/// <summary>Drops the buffered RPCs sent through that view.</summary>
		public static void RemoveRPCs(NetworkViewID viewID)
		{
			_buffered.RemoveAll(m => m.ViewID == viewID);
		}

		public static void DestroyPlayerObjects(NetworkPlayer playerToDestroy) { }

		// ---------------------------------------------------------------------------------------------
		// The rest is the stand-in's own plumbing.

		internal static int listenPort { get { return _listenPort; } }

		static void SetOffline()
		{
			_player = new NetworkPlayer(-1, NetworkHost.Address, 0, _localGuid);
			_playerMade = true;
		}

		internal static void EndSession()
		{
			_peerType = NetworkPeerType.Disconnected;
			_connections.Clear();
			_buffered.Clear();
			_maxConnections = 32;
			SetOffline();
		}

		/// <summary>A remote client joins the local server (NetworkHost.ConnectPeer).</summary>
		internal static NetworkPlayer AddRemoteClient(string guid)
		{
			if (_peerType != NetworkPeerType.Server)
				throw new InvalidOperationException("NetworkHost.ConnectPeer: no local server is running");
			if (_connections.Count >= _maxConnections)
				throw new InvalidOperationException("NetworkHost.ConnectPeer: the local server takes no more connections (maxConnections " + _maxConnections + ")");
			NetworkPlayer peer = new NetworkPlayer(_nextPlayerIndex++, NetworkHost.Address, 0, guid);
			_connections.Add(peer);
			foreach (NetworkHost.SentRPC m in _buffered.ToArray())
			{
				NetworkHost.Record(new NetworkHost.SentRPC(m.From, peer, m.ViewID, m.Method, m.Args, m.Mode));
			}
			NetworkScene.SendToScripts("OnPlayerConnected", peer);
			return peer;
		}

		/// <summary>The remote server the local client is on went away (NetworkHost).</summary>
		internal static void LostServer()
		{
			if (_peerType != NetworkPeerType.Client) return;
			EndSession();
			NetworkScene.SendToScripts("OnDisconnectedFromServer", NetworkDisconnection.LostConnection);
		}

		internal static bool IsConnected(NetworkPlayer p) { return _connections.Contains(p); }

		internal static NetworkPlayer PlayerOfIndex(int index)
		{
			if (index == player.index) return player;
			foreach (NetworkPlayer p in _connections)
			{
				if (p.index == index) return p;
			}
			NetworkPlayer known;
			if (NetworkHost.TryFindPeer(index, out known)) return known;
			return new NetworkPlayer(index, string.Empty, 0, string.Empty);
		}

		/// <summary>NetworkView.RPC: runs the call here if it is meant for this machine, records what goes to others.</summary>
		internal static void SendRPC(NetworkView view, string name, RPCMode? mode, NetworkPlayer? target, object[] args)
		{
			if (_peerType != NetworkPeerType.Server && _peerType != NetworkPeerType.Client)
			{
				Debug.LogError("Network: can't send RPC " + name + ", no session is running");
				return;
			}
			NetworkViewID id = view.viewID;
			if (id == NetworkViewID.unassigned)
			{
				Debug.LogError("Network: can't send RPC " + name + ", the NetworkView of " + view.name + " has no view id");
				return;
			}

			bool runHere = false;
			List<NetworkPlayer> to = new List<NetworkPlayer>();
			if (target.HasValue)
			{
				if (target.Value == player) runHere = true;
				else to.Add(target.Value);
			}
			else
			{
				RPCMode m = mode.Value;
				if (m == RPCMode.Server)
				{
					if (isServer) runHere = true;
					else to.AddRange(_connections);
				}
				else
				{
					runHere = (m == RPCMode.All || m == RPCMode.AllBuffered);
					to.AddRange(_connections); // a server sends to every client; a client sends to the server, which passes it on
				}
				if (isServer && (m == RPCMode.AllBuffered || m == RPCMode.OthersBuffered))
				{
					_buffered.Add(new NetworkHost.SentRPC(player, default(NetworkPlayer), id, name, args, m));
				}
			}

			foreach (NetworkPlayer p in to)
			{
				NetworkHost.Record(new NetworkHost.SentRPC(player, p, id, name, args, mode));
			}
			if (runHere)
			{
				Deliver(player, id, name, args);
			}
		}

		/// <summary>Runs an RPC on the local views with that id, as it arrives from <paramref name="sender"/>.</summary>
		internal static void Deliver(NetworkPlayer sender, NetworkViewID id, string name, object[] args)
		{
			List<NetworkView> views = NetworkScene.ViewsWithID(id);
			if (views.Count == 0)
			{
				Debug.LogError("Network: RPC " + name + " for " + id + " found no NetworkView with that id");
				return;
			}
			bool done = false;
			foreach (NetworkView view in views)
			{
				NetworkMessageInfo info = new NetworkMessageInfo();
				info._sender = sender;
				info._networkView = view;
				info._timestamp = time;
				foreach (MonoBehaviour c in NetworkScene.ScriptsOf(view.gameObject))
				{
					done |= InvokeRPC(c, name, args, info);
				}
			}
			if (!done)
			{
				Debug.LogError("Network: RPC " + name + " failed, no script on " + views[0].name + " has an [RPC] method " + name + " taking " + args.Length + " argument(s) of those types");
			}
		}

		static bool InvokeRPC(MonoBehaviour script, string name, object[] args, NetworkMessageInfo info)
		{
			// the most derived method of that name marked [RPC] whose parameters take the arguments
			for (Type k = script.GetType(); k != null && k != typeof(MonoBehaviour); k = k.BaseType)
			{
				foreach (MethodInfo method in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (method.Name != name || !Attribute.IsDefined(method, typeof(RPCAttribute), true)) continue;
					object[] call = NetworkScene.MatchArguments(method.GetParameters(), args, info);
					if (call == null) continue;
					NetworkScene.Invoke(script, method, call);
					return true;
				}
			}
			return false;
		}

		/// <summary>One send tick: every observed view this machine owns writes its state for the other peers.</summary>
		internal static void SendStates()
		{
			if (_peerType != NetworkPeerType.Server && _peerType != NetworkPeerType.Client) return;
			if (_connections.Count == 0) return;
			foreach (NetworkView view in NetworkScene.Views())
			{
				if (view.observed == null || view.stateSynchronization == NetworkStateSynchronization.Off) continue;
				NetworkViewID id = view.viewID;
				if (id == NetworkViewID.unassigned || !id.isMine) continue;
				BitStream stream = new BitStream(true, null);
				NetworkMessageInfo info = new NetworkMessageInfo();
				info._sender = player;
				info._networkView = view;
				info._timestamp = time;
				NetworkScene.Serialize(view.observed, stream, info);
				object[] values = stream.ToArray();
				foreach (NetworkPlayer p in _connections)
				{
					NetworkHost.RecordState(new NetworkHost.SentState(player, p, id, values, info._timestamp));
				}
			}
		}

		/// <summary>A peer's state for a view arrives: the local view's observed component reads it.</summary>
		internal static void ReceiveState(NetworkPlayer sender, NetworkViewID id, object[] values, double timestamp)
		{
			foreach (NetworkView view in NetworkScene.ViewsWithID(id))
			{
				if (view.observed == null) continue;
				NetworkMessageInfo info = new NetworkMessageInfo();
				info._sender = sender;
				info._networkView = view;
				info._timestamp = timestamp;
				NetworkScene.Serialize(view.observed, new BitStream(false, values), info);
			}
		}
	}
}
