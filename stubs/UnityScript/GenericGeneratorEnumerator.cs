// Stand-in for the Boo runtime's GenericGeneratorEnumerator<T> (not its code): a state machine whose
// MoveNext (written by the compiler) switches on _state and calls Yield/YieldDefault to hand out values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
    public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>, IEnumerator
    {
        protected T _current;
        protected int _state;

        public T Current { get { return _current; } }

        object IEnumerator.Current { get { return _current; } }

        public abstract bool MoveNext();

        public void Reset() { throw new NotSupportedException(); }

        public void Dispose() { }

        /// <summary>Hands out value and resumes at state next time; always true.</summary>
        protected bool Yield(int state, T value)
        {
            _state = state;
            _current = value;
            return true;
        }

        /// <summary>Hands out default(T) and resumes at state next time; always true.</summary>
        protected bool YieldDefault(int state)
        {
            _state = state;
            _current = default(T);
            return true;
        }
    }
}
