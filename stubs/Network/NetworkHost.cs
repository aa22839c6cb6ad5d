// Not Unity's: the host's side of the stand-in for Unity's legacy networking. A test (or the example)
// plays the other peers of a session through these calls: a client joining the server this machine runs,
// a server this machine's client can find, RPCs and state those peers send here, and a record of what
// this machine sent to them. Every address is Address, a setting that points at this machine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class NetworkHost
	{
		/// <summary>One RPC this machine sent to one other peer (or, for a server, buffered for later peers).</summary>
		public sealed class SentRPC
		{
			public readonly NetworkPlayer From;
			public readonly NetworkPlayer To;
			public readonly NetworkViewID ViewID;
			public readonly string Method;
			public readonly object[] Args;
			/// <summary>The mode it was sent with; null when it was sent to one player.</summary>
			public readonly RPCMode? Mode;

			public SentRPC(NetworkPlayer from, NetworkPlayer to, NetworkViewID viewID, string method, object[] args, RPCMode? mode)
			{
				From = from;
				To = to;
				ViewID = viewID;
				Method = method;
				Args = (object[])args.Clone();
				Mode = mode;
			}

			/// <summary>The first argument as a string (the game's network layer sends one string).</summary>
			public string Data { get { return Args.Length > 0 ? Convert.ToString(Args[0]) : null; } }

			public override string ToString() { return From + " -> " + To + " " + ViewID + " " + Method + "(" + string.Join(", ", Array.ConvertAll(Args, a => Convert.ToString(a))) + ")"; }
		}

		/// <summary>One state update this machine's observed views sent to one other peer.</summary>
		public sealed class SentState
		{
			public readonly NetworkPlayer From;
			public readonly NetworkPlayer To;
			public readonly NetworkViewID ViewID;
			public readonly object[] Values;
			public readonly double Timestamp;

			public SentState(NetworkPlayer from, NetworkPlayer to, NetworkViewID viewID, object[] values, double timestamp)
			{
				From = from;
				To = to;
				ViewID = viewID;
				Values = values;
				Timestamp = timestamp;
			}
		}

		static readonly List<SentRPC> outbox = new List<SentRPC>();
		static readonly List<SentState> stateOutbox = new List<SentState>();
		static readonly List<NetworkPlayer> peers = new List<NetworkPlayer>();
		static bool remoteServerRunning;
		static NetworkPlayer remoteServer;
		static int remoteServerPort;
		static int remoteServerMaxClients;
		static readonly List<NetworkPlayer> remoteServerClients = new List<NetworkPlayer>();
		static int nextRemoteIndex = 1;
		static int nextRemoteViewID = 1000000;
		static int guidCounter;

		/// <summary>This machine's address: env GAME_NET_HOST, else the loopback address.</summary>
		public static string Address
		{
			get
			{
				string a = Environment.GetEnvironmentVariable("GAME_NET_HOST");
				return string.IsNullOrEmpty(a) ? "127.0.0.1" : a;
			}
		}

		/// <summary>Everything this machine sent to other peers, in order.</summary>
		public static IList<SentRPC> Outbox { get { return outbox.AsReadOnly(); } }

		/// <summary>The state updates this machine sent (see SerializeViews).</summary>
		public static IList<SentState> StateOutbox { get { return stateOutbox.AsReadOnly(); } }

		/// <summary>The remote peers now in the session (clients of the local server, or the remote server).</summary>
		public static NetworkPlayer[] Peers { get { return peers.ToArray(); } }

		public static void ClearOutbox()
		{
			outbox.Clear();
			stateOutbox.Clear();
		}

		/// <summary>
		/// A remote client joins the server this machine runs: it gets the buffered RPCs (recorded in the
		/// outbox) and the local scripts get OnPlayerConnected(peer). Throws when no local server runs or it is full.
		/// </summary>
		public static NetworkPlayer ConnectPeer()
		{
			NetworkPlayer peer = Network.AddRemoteClient(NewGuid());
			peers.Add(peer);
			return peer;
		}

		/// <summary>
		/// A remote peer leaves: a client of the local server (the local scripts get OnPlayerDisconnected), or the
		/// remote server the local client is on (the local scripts get OnDisconnectedFromServer(LostConnection)).
		/// </summary>
		public static void DisconnectPeer(NetworkPlayer peer)
		{
			if (remoteServerRunning && peer == remoteServer)
			{
				StopRemoteServer();
				return;
			}
			if (!Network.IsConnected(peer))
				throw new InvalidOperationException("NetworkHost.DisconnectPeer: player " + peer + " is not connected");
			Network.CloseConnection(peer, true);
		}

		/// <summary>
		/// Runs a remote server listening at Address:port that this machine's Network.Connect reaches.
		/// Returns the server's player (index 0).
		/// </summary>
		public static NetworkPlayer StartRemoteServer(int port, int maxClients = 3)
		{
			if (Network.isServer && Network.listenPort == port)
				throw new InvalidOperationException("NetworkHost.StartRemoteServer: this machine's own server listens on port " + port);
			remoteServerRunning = true;
			remoteServerPort = port;
			remoteServerMaxClients = maxClients;
			remoteServerClients.Clear();
			remoteServer = new NetworkPlayer(0, Address, port, NewGuid());
			nextRemoteIndex = 1;
			return remoteServer;
		}

		/// <summary>The remote server goes away; a local client on it loses the connection.</summary>
		public static void StopRemoteServer()
		{
			if (!remoteServerRunning) return;
			remoteServerRunning = false;
			peers.Remove(remoteServer);
			remoteServerClients.Clear();
			Network.LostServer();
		}

		/// <summary>An RPC from a remote peer reaches this machine: the [RPC] method runs on the local views with that id.</summary>
		public static void SendRPC(NetworkPlayer from, NetworkViewID viewID, string method, params object[] args)
		{
			if (Network.peerType != NetworkPeerType.Server && Network.peerType != NetworkPeerType.Client)
				throw new InvalidOperationException("NetworkHost.SendRPC: no session is running here");
			if (!peers.Contains(from))
				throw new InvalidOperationException("NetworkHost.SendRPC: player " + from + " is not a peer of this session");
			Network.Deliver(from, viewID, method, args ?? new object[0]);
		}

		/// <summary>An RPC from a remote peer to the object <paramref name="target"/> (through its NetworkView's id).</summary>
		public static void SendRPC(NetworkPlayer from, GameObject target, string method, params object[] args)
		{
			NetworkView view = target == null ? null : target.networkView;
			if (view == null)
				throw new InvalidOperationException("NetworkHost.SendRPC: " + (target == null ? "no target" : target.name) + " has no NetworkView");
			SendRPC(from, view.viewID, method, args);
		}

		/// <summary>A remote peer's state for a view reaches this machine: its observed component reads the values in order.</summary>
		public static void SendState(NetworkPlayer from, NetworkViewID viewID, params object[] values)
		{
			if (!peers.Contains(from))
				throw new InvalidOperationException("NetworkHost.SendState: player " + from + " is not a peer of this session");
			Network.ReceiveState(from, viewID, values ?? new object[0], Network.time);
		}

		/// <summary>A view id as the remote peer <paramref name="owner"/> would allocate it.</summary>
		public static NetworkViewID AllocateViewID(NetworkPlayer owner)
		{
			nextRemoteViewID++;
			return new NetworkViewID(NetworkViewID.KindAllocated, nextRemoteViewID, owner.index);
		}

		/// <summary>One send tick of state synchronization: every observed view this machine owns writes its state to StateOutbox.</summary>
		public static void SerializeViews()
		{
			Network.SendStates();
		}

		/// <summary>Ends every session and forgets every peer and record, without sending any message.</summary>
		public static void Reset()
		{
			outbox.Clear();
			stateOutbox.Clear();
			peers.Clear();
			remoteServerRunning = false;
			remoteServerClients.Clear();
			Network.EndSession();
		}

		// ---------------------------------------------------------------------------------------------

		internal static string NewGuid()
		{
			guidCounter++;
			return (((ulong)System.Diagnostics.Stopwatch.GetTimestamp() * 31UL) ^ ((ulong)guidCounter * 0x9E3779B97F4A7C15UL)).ToString();
		}

		internal static void Record(SentRPC m) { outbox.Add(m); }
		internal static void RecordState(SentState s) { stateOutbox.Add(s); }

		internal static bool RemoteServerListensOn(string ip, int port)
		{
			return remoteServerRunning && port == remoteServerPort && ip == Address;
		}

		internal static bool AcceptLocalClient(string ip, int port, out NetworkPlayer server, out NetworkPlayer me, out NetworkConnectionError error)
		{
			server = remoteServer;
			me = default(NetworkPlayer);
			if (!RemoteServerListensOn(ip, port))
			{
				error = NetworkConnectionError.ConnectionFailed;
				return false;
			}
			if (remoteServerClients.Count >= remoteServerMaxClients)
			{
				error = NetworkConnectionError.TooManyConnectedPlayers;
				return false;
			}
			me = new NetworkPlayer(nextRemoteIndex++, Address, 0, null);
			remoteServerClients.Add(me);
			if (!peers.Contains(remoteServer)) peers.Add(remoteServer);
			error = NetworkConnectionError.NoError;
			return true;
		}

		internal static void LocalSessionEnded(bool wasServer)
		{
			if (wasServer)
			{
				foreach (NetworkPlayer p in Network.connections) peers.Remove(p);
			}
			else
			{
				peers.Remove(remoteServer);
				remoteServerClients.Clear();
			}
		}

		internal static void ForgetPeer(NetworkPlayer p) { peers.Remove(p); }

		internal static bool TryFindPeer(int index, out NetworkPlayer p)
		{
			foreach (NetworkPlayer q in peers)
			{
				if (q.index == index)
				{
					p = q;
					return true;
				}
			}
			p = default(NetworkPlayer);
			return false;
		}
	}
}
