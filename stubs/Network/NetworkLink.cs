// Stand-in for Unity's legacy networking (not Unity's code): the wire between two games, one TCP connection a
// peer. A message is a length-prefixed record of tagged values (ints, floats, strings, vectors, view ids, players,
// arrays of them). A thread a connection reads; what it reads waits in Network's inbox until the game's frame takes it.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine
{
	internal sealed class NetworkLink
	{
		internal enum Kind { Hello, Welcome, Refused, RPC, State, Bye }

		/// <summary>What the links read, in order: a message, or null when the connection ended.</summary>
		internal static readonly ConcurrentQueue<(NetworkLink link, object[] message)> inbox = new ConcurrentQueue<(NetworkLink, object[])>();

		readonly TcpClient client;
		readonly Stream stream;
		internal readonly int session;
		internal NetworkPlayer player;   // who is at the other end, once the handshake says
		internal bool closed { get; private set; }

		internal NetworkLink(TcpClient client, int session)
		{
			this.client = client;
			this.session = session;
			client.NoDelay = true;
			stream = client.GetStream();
			new Thread(Read) { IsBackground = true, Name = "NetworkLink" }.Start();
		}

		internal string remoteAddress { get { return ((System.Net.IPEndPoint)client.Client.RemoteEndPoint).Address.ToString(); } }

		internal void Send(params object[] message)
		{
			if (closed) return;
			MemoryStream record = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(record);
			writer.Write(0);
			Write(writer, message);
			writer.Seek(0, SeekOrigin.Begin);
			writer.Write((int)record.Length - 4);
			try { stream.Write(record.GetBuffer(), 0, (int)record.Length); }
			catch (Exception) { Close(); }   // the reader sees the end
		}

		internal void Close()
		{
			closed = true;
			client.Close();
		}

		void Read()
		{
			BinaryReader reader = new BinaryReader(stream);
			try
			{
				while (true)
				{
					int length = reader.ReadInt32();
					inbox.Enqueue((this, (object[])Read(new BinaryReader(new MemoryStream(reader.ReadBytes(length))))));
				}
			}
			catch (Exception) { }
			inbox.Enqueue((this, null));
		}

		static void Write(BinaryWriter w, object value)
		{
			switch (value)
			{
				case null: w.Write((byte)0); break;
				case bool b: w.Write((byte)1); w.Write(b); break;
				case char c: w.Write((byte)2); w.Write(c); break;
				case short s: w.Write((byte)3); w.Write(s); break;
				case int i: w.Write((byte)4); w.Write(i); break;
				case float f: w.Write((byte)5); w.Write(f); break;
				case double d: w.Write((byte)6); w.Write(d); break;
				case string s: w.Write((byte)7); w.Write(s); break;
				case Vector3 v: w.Write((byte)8); w.Write(v.x); w.Write(v.y); w.Write(v.z); break;
				case Quaternion q: w.Write((byte)9); w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); break;
				case NetworkViewID id: w.Write((byte)10); w.Write(id.kind); w.Write(id.id); w.Write(id.ownerIndex); break;
				case NetworkPlayer p: w.Write((byte)11); w.Write(p.index); w.Write(p.ipAddress); w.Write(p.port); w.Write(p.guid); break;
				case Kind k: w.Write((byte)12); w.Write((int)k); break;
				case object[] a:
					w.Write((byte)13);
					w.Write(a.Length);
					foreach (object o in a) Write(w, o);
					break;
				default: throw new ArgumentException("Network: can't send a " + value.GetType().Name);
			}
		}

		static object Read(BinaryReader r)
		{
			switch (r.ReadByte())
			{
				case 0: return null;
				case 1: return r.ReadBoolean();
				case 2: return r.ReadChar();
				case 3: return r.ReadInt16();
				case 4: return r.ReadInt32();
				case 5: return r.ReadSingle();
				case 6: return r.ReadDouble();
				case 7: return r.ReadString();
				case 8: return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
				case 9: return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
				case 10: return new NetworkViewID(r.ReadInt32(), r.ReadInt32(), r.ReadInt32());
				case 11: return new NetworkPlayer(r.ReadInt32(), r.ReadString(), r.ReadInt32(), r.ReadString());
				case 12: return (Kind)r.ReadInt32();
				default:
					object[] a = new object[r.ReadInt32()];
					for (int i = 0; i < a.Length; i++) a[i] = Read(r);
					return a;
			}
		}
	}
}
