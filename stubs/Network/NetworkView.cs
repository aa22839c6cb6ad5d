// Stand-in for Unity's legacy networking (not Unity's code): the NetworkView component. It names its
// GameObject across the session (viewID) and carries RPCs to the scripts beside it on every peer.
// A view whose id was never set gets a scene id made from its hierarchy path, so peers that build the
// same scene agree on it (the editor's scene ids do this in Unity).

namespace UnityEngine
{
	public class NetworkView : Behaviour
	{
		NetworkViewID _viewID = NetworkViewID.unassigned;
		bool _viewIDSet;

		public Component observed;
		public NetworkStateSynchronization stateSynchronization = NetworkStateSynchronization.ReliableDeltaCompressed;
		public int group;

		public NetworkViewID viewID
		{
			get { return _viewIDSet ? _viewID : SceneViewID(); }
			set
			{
				_viewID = value;
				_viewIDSet = true;
			}
		}

		public bool isMine { get { return viewID.isMine; } }
		public NetworkPlayer owner { get { return viewID.owner; } }

		/// <summary>Calls the [RPC] method <paramref name="name"/> on the scripts of this GameObject on the peers <paramref name="mode"/> names.</summary>
		public void RPC(string name, RPCMode mode, params object[] args)
		{
			Network.SendRPC(this, name, mode, null, args ?? new object[0]);
		}

		/// <summary>Calls the [RPC] method <paramref name="name"/> on one peer only.</summary>
		public void RPC(string name, NetworkPlayer target, params object[] args)
		{
			Network.SendRPC(this, name, null, target, args ?? new object[0]);
		}

		public void SetScope(NetworkPlayer player, bool relevancy) { }

		NetworkViewID SceneViewID()
		{
			string path = string.Empty;
			for (Transform t = transform; t != null; t = t.parent)
			{
				path = path.Length == 0 ? t.name : t.name + "/" + path;
			}
			uint hash = 2166136261u;
			foreach (char c in path)
			{
				hash ^= c;
				hash *= 16777619u;
			}
			return new NetworkViewID(NetworkViewID.KindScene, (int)(hash & 0x3FFFFFFF) + 1, 0);
		}
	}
}
