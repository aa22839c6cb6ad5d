// Stand-in for Unity's legacy networking (not Unity's code): the small value types and enums of the
// Network API as the game's scripts and its network layer use them. Written from the game's calls.
using System;

namespace UnityEngine
{
	/// <summary>What this process is in the network session.</summary>
	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }

	/// <summary>Who an RPC goes to.</summary>
	public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }

	/// <summary>Result of Network.InitializeServer / Network.Connect, and the argument of OnFailedToConnect.</summary>
	public enum NetworkConnectionError
	{
		NoError,
		ConnectionFailed,
		AlreadyConnectedToAnotherServer,
		AlreadyConnectedToServer,
		TooManyConnectedPlayers,
		CreateSocketOrThreadFailure,
		IncorrectParameters,
		ConnectionBanned,
		InvalidPassword
	}

	/// <summary>Argument of OnDisconnectedFromServer.</summary>
	public enum NetworkDisconnection { LostConnection, Disconnected }

	/// <summary>How a NetworkView sends the state of its observed component.</summary>
	public enum NetworkStateSynchronization { Off, ReliableDeltaCompressed, Unreliable }

	/// <summary>Marks a method that remote peers may call through NetworkView.RPC.</summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	public sealed class RPCAttribute : Attribute { }

	/// <summary>A peer of the session. Players are told apart by their index (ToString gives it).</summary>
	public struct NetworkPlayer : IEquatable<NetworkPlayer>
	{
		internal int index;
		internal string _ipAddress;
		internal int _port;
		internal string _guid;

		internal NetworkPlayer(int index, string ipAddress, int port, string guid)
		{
			this.index = index;
			_ipAddress = ipAddress;
			_port = port;
			_guid = guid;
		}

		public string ipAddress { get { return _ipAddress ?? string.Empty; } }
		public int port { get { return _port; } }
		public string guid { get { return _guid ?? string.Empty; } }
		public string externalIP { get { return ipAddress; } }
		public int externalPort { get { return _port; } }

		public override string ToString() { return index.ToString(); }
		public bool Equals(NetworkPlayer other) { return index == other.index; }
		public override bool Equals(object other) { return other is NetworkPlayer && Equals((NetworkPlayer)other); }
		public override int GetHashCode() { return index.GetHashCode(); }
		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
	}

	/// <summary>
	/// Names a NetworkView across the session. Scene ids name views that every peer builds the same way;
	/// allocated ids (Network.AllocateViewID) belong to the player that allocated them.
	/// </summary>
	public struct NetworkViewID : IEquatable<NetworkViewID>
	{
		internal const int KindUnassigned = 0, KindScene = 1, KindAllocated = 2;

		internal int kind;
		internal int id;
		internal int ownerIndex;

		internal NetworkViewID(int kind, int id, int ownerIndex)
		{
			this.kind = kind;
			this.id = id;
			this.ownerIndex = ownerIndex;
		}

		public static NetworkViewID unassigned { get { return new NetworkViewID(KindUnassigned, 0, -1); } }

		/// <summary>Allocated ids: the allocating player's. Scene ids: the server's (or this machine's when there is no session).</summary>
		public bool isMine
		{
			get
			{
				if (kind == KindAllocated) return ownerIndex == Network.player.index;
				if (kind == KindScene) return Network.peerType != NetworkPeerType.Client;
				return false;
			}
		}

		public NetworkPlayer owner
		{
			get
			{
				if (kind == KindAllocated) return Network.PlayerOfIndex(ownerIndex);
				return Network.PlayerOfIndex(0);
			}
		}

		public override string ToString()
		{
			if (kind == KindScene) return "ViewID " + id + " (scene)";
			if (kind == KindAllocated) return "ViewID " + id + " (player " + ownerIndex + ")";
			return "ViewID unassigned";
		}

		public bool Equals(NetworkViewID other) { return kind == other.kind && id == other.id && ownerIndex == other.ownerIndex; }
		public override bool Equals(object other) { return other is NetworkViewID && Equals((NetworkViewID)other); }
		public override int GetHashCode() { return HashCode.Combine(kind, id, ownerIndex); }
		public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.Equals(b); }
		public static bool operator !=(NetworkViewID a, NetworkViewID b) { return !a.Equals(b); }
	}

	/// <summary>Passed as the last argument to an RPC that asks for it, and to OnSerializeNetworkView.</summary>
	public struct NetworkMessageInfo
	{
		internal NetworkPlayer _sender;
		internal NetworkView _networkView;
		internal double _timestamp;

		public NetworkPlayer sender { get { return _sender; } }
		public NetworkView networkView { get { return _networkView; } }
		public double timestamp { get { return _timestamp; } }
	}
}
