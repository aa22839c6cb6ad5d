// Stand-in for Unity's legacy networking (not Unity's code): how network calls reach the scene's scripts,
// through the stand-in engine's object registry and message calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class NetworkScene
	{
		/// <summary>The NetworkViews of the active scene objects.</summary>
		internal static List<NetworkView> Views()
		{
			List<NetworkView> list = new List<NetworkView>();
			foreach (GameObject go in Engine.gameObjects.ToArray())
			{
				if (!go.live) continue;
				foreach (Component c in go.components)
				{
					if (c is NetworkView v && !v.destroyed) list.Add(v);
				}
			}
			return list;
		}

		internal static List<NetworkView> ViewsWithID(NetworkViewID id)
		{
			List<NetworkView> list = new List<NetworkView>();
			if (id == NetworkViewID.unassigned) return list;
			foreach (NetworkView v in Views())
			{
				if (v.viewID == id) list.Add(v);
			}
			return list;
		}

		internal static List<MonoBehaviour> ScriptsOf(GameObject go)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
			}
			return list;
		}

		/// <summary>A network message (OnServerInitialized, OnPlayerConnected, ...) to every script of the active scene objects.</summary>
		internal static void SendToScripts(string message, params object[] args)
		{
			bool hasArg = args != null && args.Length > 0;
			object arg = hasArg ? args[0] : null;
			foreach (MonoBehaviour mb in Engine.behaviours.ToArray())
			{
				if (mb.destroyed || !mb.awakened || mb.go is null || !mb.go.live) continue;
				Engine.SendTo(mb, message, arg, hasArg);
			}
		}

		/// <summary>The call's arguments for that method: the RPC's own, plus a NetworkMessageInfo if it asks for one; null if they don't fit.</summary>
		internal static object[] MatchArguments(ParameterInfo[] parameters, object[] args, NetworkMessageInfo info)
		{
			int n = args.Length;
			bool withInfo = parameters.Length == n + 1 && parameters[n].ParameterType == typeof(NetworkMessageInfo);
			if (parameters.Length != n && !withInfo) return null;
			object[] call = new object[parameters.Length];
			for (int i = 0; i < n; i++)
			{
				object value;
				if (!Fit(args[i], parameters[i].ParameterType, out value)) return null;
				call[i] = value;
			}
			if (withInfo) call[n] = info;
			return call;
		}

		static bool Fit(object arg, Type type, out object value)
		{
			value = null;
			if (arg == null) return !type.IsValueType;
			if (type.IsInstanceOfType(arg))
			{
				value = arg;
				return true;
			}
			if (arg is IConvertible && (type.IsPrimitive || type == typeof(string)))
			{
				try
				{
					value = Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
					return true;
				}
				catch (Exception)
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>Calls a script's method as the engine calls messages: exceptions are logged, an IEnumerator result runs as a coroutine.</summary>
		internal static void Invoke(MonoBehaviour script, MethodInfo method, object[] args)
		{
			object result = Engine.Invoke(script, method, args);
			if (result is IEnumerator e && !script.destroyed)
			{
				Engine.StartCoroutine(script, e, method.Name);
			}
		}

		/// <summary>Lets the observed component write or read its state: a script through OnSerializeNetworkView, a Transform its position and rotation.</summary>
		internal static void Serialize(Component observed, BitStream stream, NetworkMessageInfo info)
		{
			if (observed is null || observed.destroyed) return;
			if (observed is MonoBehaviour mb)
			{
				foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != "OnSerializeNetworkView") continue;
					ParameterInfo[] p = m.GetParameters();
					if (p.Length == 2 && p[0].ParameterType == typeof(BitStream) && p[1].ParameterType == typeof(NetworkMessageInfo))
					{
						Invoke(mb, m, new object[] { stream, info });
						return;
					}
					if (p.Length == 1 && p[0].ParameterType == typeof(BitStream))
					{
						Invoke(mb, m, new object[] { stream });
						return;
					}
				}
				return;
			}
			if (observed is Transform t)
			{
				Vector3 position = t.position;
				Quaternion rotation = t.rotation;
				stream.Serialize(ref position);
				stream.Serialize(ref rotation);
				if (stream.isReading)
				{
					t.position = position;
					t.rotation = rotation;
				}
			}
		}
	}
}
