using UnityEngine;

// One transport under NetService, for the length of a session.
// NetConnectionUnityNetwork runs the local-network (Wi-Fi) sessions over Unity networking.
public class NetConnection {
	public enum SessionMode {
		Host,
		Client,
		HostOrClientToFacilitate,
		HostOrClientToFacilitateWithInvite
	}

	public SessionMode sessionMode = SessionMode.Host;

	// This device's id in the session, and the host's ("" when not in a session)
	public virtual string netID { get { return string.Empty; } }
	public virtual string serverNetID { get { return string.Empty; } }

	public virtual bool isConnected { get { return false; } }
	public virtual bool isServer { get { return false; } }

	// Starts hosting or looking for a host; false when the session can't start
	public virtual bool StartSession( SessionMode mode ) {
		sessionMode = mode;
		return false;
	}

	public virtual void CloseSession() {
	}

	public virtual void BlockIncomingConnections() {
	}

	// Calls the [RPC] method rpcMethodName( data ) on the sender's object: on the other devices, and on this one too when toEveryone
	public virtual void SendMessage( MonoBehaviour sender, string rpcMethodName, string data, bool toEveryone, bool reliable ) {
	}
}
