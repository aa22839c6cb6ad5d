// Stand-in for UnityScript's Array (not its code): a growable list of objects with UnityScript's names.
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
    public class Array : IEnumerable
    {
        readonly List<object> items = new List<object>();

        public Array() { }

        public object this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        /// <summary>Number of items; setting it drops items from the end or pads with nulls.</summary>
        public int length
        {
            get { return items.Count; }
            set
            {
                if (value < items.Count) items.RemoveRange(value, items.Count - value);
                while (items.Count < value) items.Add(null);
            }
        }

        public void Add(object value) { items.Add(value); }

        /// <summary>Adds to the end; gives the new length.</summary>
        public int push(object value)
        {
            items.Add(value);
            return items.Count;
        }

        public Array reverse()
        {
            items.Reverse();
            return this;
        }

        /// <summary>Sorts by the items' IComparable.</summary>
        public void Sort() { items.Sort(Comparer<object>.Default); }

        public void RemoveAt(int index) { items.RemoveAt(index); }

        public void Clear() { items.Clear(); }

        /// <summary>A typed System.Array of the items (each cast to type).</summary>
        public System.Array ToBuiltin(System.Type type)
        {
            System.Array result = System.Array.CreateInstance(type, items.Count);
            for (int i = 0; i < items.Count; i++) result.SetValue(items[i], i);
            return result;
        }

        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }
}
