// Stand-in for Unity's legacy networking (not Unity's code): the static Network class. A session runs between
// games on this machine (or at the address GAME_NET_HOST names) over TCP, one NetworkLink a peer:
// InitializeServer listens on the port the game gives, Connect reaches a server at the address and port it gives.
// As in Unity the server is the hub: a client's RPCs and states go to the server, which runs what is meant for it
// and passes the rest on to the other clients, and keeps the buffered RPCs for the players who join later.
// What arrives is handled on the game's frame (Update, called by the engine before the scripts' Update), and the
// observed views send their state sendRate times a second. Network.time is the server's clock on every peer.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Kind = UnityEngine.NetworkLink.Kind;

namespace UnityEngine
{
	public static class Network
	{
		// An RPC for a view this game has not built yet (its level is still loading, as it would be on a device)
		// waits up to this long, then is dropped with Unity's error.
		const double kHoldSeconds = 5.0;

		static NetworkPeerType _peerType = NetworkPeerType.Disconnected;
		static NetworkPlayer _player;
		static bool _playerMade;
		static readonly List<NetworkPlayer> _connections = new List<NetworkPlayer>();
		static readonly Dictionary<int, NetworkLink> _links = new Dictionary<int, NetworkLink>();   // by the player at the other end
		static TcpListener _listener;
		static int _session;   // what the links of an ended session still send is dropped
		static int _maxConnections = 32;
		static int _nextPlayerIndex = 1;
		static int _nextViewID;
		static double _timeOffset;
		static double _nextStateSend;
		static readonly List<object[]> _buffered = new List<object[]>();
		static readonly List<(double until, object[] message)> _held = new List<(double, object[])>();
		static readonly string _localGuid = ((ulong)new System.Random().NextInt64()).ToString();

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

		/// <summary>The session clock in seconds: real time, the server's on a client.</summary>
		public static double time { get { return Engine.realtime + _timeOffset; } }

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
			TcpListener listener = new TcpListener(IPAddress.Any, listenPort);
			try { listener.Start(); }
			catch (SocketException)
			{
				Debug.LogError("Network: can't start a server, port " + listenPort + " is taken");
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			_listener = listener;
			int session = ++_session;
			new Thread(() =>
			{
				try { while (true) new NetworkLink(listener.AcceptTcpClient(), session); }
				catch (Exception) { }   // stopped
			}) { IsBackground = true, Name = "NetworkListener" }.Start();
			_peerType = NetworkPeerType.Server;
			_player = new NetworkPlayer(0, Address, listenPort, _localGuid);
			_playerMade = true;
			_maxConnections = connections;
			_nextPlayerIndex = 1;
			NetworkScene.SendToScripts("OnServerInitialized");
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(string IP, int remotePort, string password)
		{
			return Connect(IP, remotePort);
		}

		/// <summary>
		/// Connects to a server at IP:remotePort. The answer comes as OnConnectedToServer once the server has taken
		/// this player, or OnFailedToConnect (at once when nothing listens there).
		/// </summary>
		public static NetworkConnectionError Connect(string IP, int remotePort)
		{
			if (_peerType == NetworkPeerType.Server) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			if (_peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToServer;
			TcpClient client = new TcpClient();
			try
			{
				if (!client.ConnectAsync(IP, remotePort).Wait(1000)) throw new TimeoutException();
			}
			catch (Exception)
			{
				client.Close();
				NetworkScene.SendToScripts("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
				return NetworkConnectionError.NoError;
			}
			_peerType = NetworkPeerType.Connecting;
			NetworkLink server = new NetworkLink(client, ++_session);
			_links[0] = server;
			server.Send(Kind.Hello, _localGuid);
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect() { Disconnect(200); }

		/// <summary>Ends the session; the others hear of it. Every script here gets OnDisconnectedFromServer, on a server too.</summary>
		public static void Disconnect(int timeout)
		{
			if (_peerType == NetworkPeerType.Disconnected) return;
			foreach (NetworkLink link in _links.Values)
			{
				link.Send(Kind.Bye);
				link.Close();
			}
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
			NetworkLink link;
			if (_peerType == NetworkPeerType.Server && _links.TryGetValue(target.index, out link))
			{
				if (sendDisconnectionNotification) link.Send(Kind.Bye);
				Lost(link, true);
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
			_buffered.RemoveAll(m => (int)m[1] == playerToRemove.index);
		}

		/// <summary>Drops the buffered RPCs sent through that view.</summary>
		public static void RemoveRPCs(NetworkViewID viewID)
		{
			_buffered.RemoveAll(m => (NetworkViewID)m[4] == viewID);
		}

		public static void DestroyPlayerObjects(NetworkPlayer playerToDestroy) { }

		// ---------------------------------------------------------------------------------------------
		// The rest is the stand-in's own plumbing.

		/// <summary>This machine's address: env GAME_NET_HOST, else the loopback address.</summary>
		static string Address
		{
			get
			{
				string a = Environment.GetEnvironmentVariable("GAME_NET_HOST");
				return string.IsNullOrEmpty(a) ? "127.0.0.1" : a;
			}
		}

		static void SetOffline()
		{
			_player = new NetworkPlayer(-1, Address, 0, _localGuid);
			_playerMade = true;
		}

		static void EndSession()
		{
			_listener?.Stop();
			_listener = null;
			_session++;
			_links.Clear();
			_peerType = NetworkPeerType.Disconnected;
			_connections.Clear();
			_buffered.Clear();
			_held.Clear();
			_maxConnections = 32;
			_timeOffset = 0;
			SetOffline();
		}

		/// <summary>The engine's Reset: every connection closes, with no message to anyone.</summary>
		internal static void Reset()
		{
			foreach (NetworkLink link in _links.Values) link.Close();
			EndSession();
			while (NetworkLink.inbox.TryDequeue(out _)) { }
		}

		/// <summary>Once a frame: what the links brought, the RPCs waiting for their view, the observed views' states.</summary>
		internal static void Update()
		{
			while (isMessageQueueRunning && NetworkLink.inbox.TryDequeue(out var received)) Receive(received.link, received.message);
			for (int i = 0; i < _held.Count; i++)
			{
				if (NetworkScene.ViewsWithID((NetworkViewID)_held[i].message[4]).Count == 0 && Engine.realtime < _held[i].until) continue;
				object[] m = _held[i].message;
				_held.RemoveAt(i--);
				Deliver(m, false);
			}
			if ((isServer || isClient) && Engine.realtime >= _nextStateSend)
			{
				_nextStateSend = Engine.realtime + 1.0 / sendRate;
				SendStates();
			}
		}

		static void Receive(NetworkLink link, object[] m)
		{
			if (link.closed || link.session != _session)
			{
				link.Close();
				return;
			}
			if (m == null)
			{
				Lost(link, false);
				return;
			}
			switch ((Kind)m[0])
			{
				case Kind.Hello: Admit(link, (string)m[1]); break;
				case Kind.Welcome: Joined(link, (int)m[1], (NetworkPlayer)m[2], (double)m[3]); break;
				case Kind.Refused:
					link.Close();
					EndSession();
					NetworkScene.SendToScripts("OnFailedToConnect", (NetworkConnectionError)(int)m[1]);
					break;
				case Kind.RPC: Route(m); break;
				case Kind.State:
					ReceiveState(PlayerOfIndex((int)m[1]), (NetworkViewID)m[2], (double)m[3], (object[])m[4]);
					if (isServer) PassOn(m, (int)m[1]);
					break;
				case Kind.Bye: Lost(link, true); break;
			}
		}

		// A client asks to join the server.
		static void Admit(NetworkLink link, string guid)
		{
			if (_connections.Count >= _maxConnections)
			{
				link.Send(Kind.Refused, (int)NetworkConnectionError.TooManyConnectedPlayers);
				link.Close();
				return;
			}
			NetworkPlayer client = new NetworkPlayer(_nextPlayerIndex++, link.remoteAddress, 0, guid);
			link.player = client;
			_links[client.index] = link;
			_connections.Add(client);
			link.Send(Kind.Welcome, client.index, _player, time);
			foreach (object[] m in _buffered) link.Send(m);
			NetworkScene.SendToScripts("OnPlayerConnected", client);
		}

		// The server took this client.
		static void Joined(NetworkLink link, int index, NetworkPlayer server, double serverTime)
		{
			_peerType = NetworkPeerType.Client;
			_player = new NetworkPlayer(index, Address, 0, _localGuid);
			_playerMade = true;
			link.player = server;
			_connections.Add(server);
			_timeOffset = serverTime - Engine.realtime;
			NetworkScene.SendToScripts("OnConnectedToServer");
		}

		// A link ended: said goodbye (bye) or went away. On a server that is a client leaving; on a client, the server.
		static void Lost(NetworkLink link, bool bye)
		{
			link.Close();
			if (_peerType == NetworkPeerType.Server)
			{
				if (!_links.Remove(link.player.index)) return;   // it had not joined yet
				_connections.Remove(link.player);
				NetworkScene.SendToScripts("OnPlayerDisconnected", link.player);
				return;
			}
			bool connecting = _peerType == NetworkPeerType.Connecting;
			EndSession();
			if (connecting) NetworkScene.SendToScripts("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
			else NetworkScene.SendToScripts("OnDisconnectedFromServer", bye ? NetworkDisconnection.Disconnected : NetworkDisconnection.LostConnection);
		}

		internal static NetworkPlayer PlayerOfIndex(int index)
		{
			if (index == player.index) return player;
			foreach (NetworkPlayer p in _connections)
			{
				if (p.index == index) return p;
			}
			return new NetworkPlayer(index, string.Empty, 0, string.Empty);
		}

		/// <summary>NetworkView.RPC: an RPC from this machine's player.</summary>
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
			Route(new object[] { Kind.RPC, player.index, target.HasValue ? target.Value.index : -1, mode.HasValue ? (int)mode.Value : -1, id, name, args });
		}

		// An RPC [RPC, from, to (-1: by mode), mode, view id, name, args], sent here or arrived: it runs here if it is
		// meant for this machine and goes on to the others it is meant for (a client sends all of it to the server).
		static void Route(object[] m)
		{
			int from = (int)m[1], to = (int)m[2];
			bool local = from == player.index;
			bool here;
			NetworkLink link;
			if (to >= 0)
			{
				here = to == player.index;
				if (!here && _links.TryGetValue(isServer ? to : 0, out link)) link.Send(m);
			}
			else
			{
				RPCMode mode = (RPCMode)(int)m[3];
				here = !local || mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && isServer);
				if (isServer && mode != RPCMode.Server) PassOn(m, from);
				else if (local && _links.TryGetValue(0, out link)) link.Send(m);
				if (isServer && (mode == RPCMode.AllBuffered || mode == RPCMode.OthersBuffered)) _buffered.Add(m);
			}
			if (here && !Deliver(m, !local)) _held.Add((Engine.realtime + kHoldSeconds, m));
		}

		// The server passes a message on to every client but the one it came from.
		static void PassOn(object[] m, int from)
		{
			foreach (NetworkLink link in _links.Values)
			{
				if (link.player.index != from) link.Send(m);
			}
		}

		/// <summary>Runs an RPC on the local views with its id; false when there is none yet and it may wait for one.</summary>
		static bool Deliver(object[] m, bool mayWait)
		{
			NetworkPlayer sender = PlayerOfIndex((int)m[1]);
			NetworkViewID id = (NetworkViewID)m[4];
			string name = (string)m[5];
			object[] args = (object[])m[6];
			List<NetworkView> views = NetworkScene.ViewsWithID(id);
			if (views.Count == 0)
			{
				if (mayWait) return false;
				Debug.LogError("Network: RPC " + name + " for " + id + " found no NetworkView with that id");
				return true;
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
			return true;
		}

		static bool InvokeRPC(MonoBehaviour script, string name, object[] args, NetworkMessageInfo info)
		{
			// the most derived method of that name marked [RPC] whose parameters take the arguments
			for (Type type = script.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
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

		// One send tick: every observed view this machine owns writes its state for the other peers.
		static void SendStates()
		{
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
				PassOn(new object[] { Kind.State, player.index, id, info._timestamp, stream.ToArray() }, player.index);
			}
		}

		// A peer's state for a view arrives: the local view's observed component reads it.
		static void ReceiveState(NetworkPlayer sender, NetworkViewID id, double timestamp, object[] values)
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
