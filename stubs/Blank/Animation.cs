// Stand-in for Unity's Animation (not its code): a set of named AnimationStates (made on first use) and their clocks.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        AnimationClip m_Clip;
        List<AnimationState> m_States;

        /// <summary>The default clip; a blank one if none was given.</summary>
        public AnimationClip clip
        {
            get
            {
                if (m_Clip == null)
                {
                    m_Clip = new AnimationClip();
                    m_Clip.name = "";
                }
                return m_Clip;
            }
            set { m_Clip = value; }
        }

        List<AnimationState> States
        {
            get
            {
                if (m_States == null) m_States = new List<AnimationState>();
                return m_States;
            }
        }

        // An Instantiate copy gets its own states.
        internal override void ResetAfterClone()
        {
            if (m_States == null) return;
            var own = new List<AnimationState>();
            foreach (AnimationState s in m_States) own.Add(s.Copy());
            m_States = own;
        }

        /// <summary>The state of that name; any name gives one (made on first use, as long as the default clip or one second).</summary>
        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in States) if (s.name == name) return s;
                float len = m_Clip != null && m_Clip.name == name ? m_Clip.length : 1f;
                AnimationState made = new AnimationState(name, len);
                States.Add(made);
                return made;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in States) if (s.enabled) return true;
                return false;
            }
        }

        /// <summary>Stops the other states and plays this one from where its time is.</summary>
        public bool Play(string animation)
        {
            AnimationState target = this[animation];
            foreach (AnimationState s in States) if (s != target && s.enabled) s.Stop();
            target.Start();
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in States) s.Stop();
        }

        public void Rewind(string name) { this[name].time = 0f; }

        /// <summary>Would pose the object at the states' times; nothing to pose here.</summary>
        public void Sample() { }

        public IEnumerator GetEnumerator() { return States.GetEnumerator(); }
    }
}
