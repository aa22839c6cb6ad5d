// Stand-in for Unity's legacy networking (not Unity's code): the stream handed to OnSerializeNetworkView.
// Writing appends the values in order; reading hands them back in the same order. No bytes, no compression.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class BitStream
	{
		readonly List<object> values;
		int readPosition;
		readonly bool writing;

		internal BitStream(bool writing, IEnumerable<object> values)
		{
			this.writing = writing;
			this.values = values == null ? new List<object>() : new List<object>(values);
		}

		public bool isWriting { get { return writing; } }
		public bool isReading { get { return !writing; } }

		internal object[] ToArray() { return values.ToArray(); }

		void Pass<T>(ref T value)
		{
			if (writing)
			{
				values.Add(value);
				return;
			}
			if (readPosition >= values.Count) return; // nothing more was sent: leave the value as it is
			object v = values[readPosition++];
			if (v is T) value = (T)v;
			else if (v != null && typeof(IConvertible).IsAssignableFrom(typeof(T)) && v is IConvertible)
				value = (T)Convert.ChangeType(v, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
		}

		public void Serialize(ref bool value) { Pass(ref value); }
		public void Serialize(ref char value) { Pass(ref value); }
		public void Serialize(ref short value) { Pass(ref value); }
		public void Serialize(ref int value) { Pass(ref value); }
		public void Serialize(ref float value) { Pass(ref value); }
		public void Serialize(ref float value, float maxDelta) { Pass(ref value); }
		public void Serialize(ref Vector3 value) { Pass(ref value); }
		public void Serialize(ref Vector3 value, float maxDelta) { Pass(ref value); }
		public void Serialize(ref Quaternion value) { Pass(ref value); }
		public void Serialize(ref Quaternion value, float maxDelta) { Pass(ref value); }
		public void Serialize(ref NetworkPlayer value) { Pass(ref value); }
		public void Serialize(ref NetworkViewID value) { Pass(ref value); }
	}
}
