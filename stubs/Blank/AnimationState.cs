// Stand-in for Unity's AnimationState (not its code): a clock in game time; time runs at speed while enabled,
// and the state stops (time back to 0) when it runs off either end, as a clip that plays once does. Moves nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationState
    {
        float m_Time;     // time at m_Stamp
        float m_Stamp;    // Time.time of the last update
        float m_Speed = 1f;
        bool m_Enabled;

        public string name;

        // Settable here so a host can give a placeholder its real length; blank states last one second.
        public float length = 1f;

        public AnimationState(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        void Advance()
        {
            float now = Time.time;
            if (m_Enabled)
            {
                float t = m_Time + m_Speed * (now - m_Stamp);
                if ((m_Speed > 0f && t >= length) || (m_Speed < 0f && t <= 0f))
                {
                    m_Enabled = false;
                    t = 0f;
                }
                m_Time = t;
            }
            m_Stamp = now;
        }

        /// <summary>True while the state is playing.</summary>
        public bool enabled
        {
            get { Advance(); return m_Enabled; }
            set { Advance(); m_Enabled = value; }
        }

        public float speed
        {
            get { return m_Speed; }
            set { Advance(); m_Speed = value; }
        }

        public float time
        {
            get { Advance(); return m_Time; }
            set { Advance(); m_Time = value; }
        }

        internal void Start()
        {
            Advance();
            // a state that ended sits at 0; playing forwards from the end starts it over
            if (m_Speed > 0f && m_Time >= length) m_Time = 0f;
            m_Enabled = true;
        }

        internal void Stop()
        {
            Advance();
            m_Enabled = false;
            m_Time = 0f;
        }

        internal AnimationState Copy()
        {
            Advance();
            AnimationState s = new AnimationState(name, length);
            s.m_Time = m_Time;
            s.m_Stamp = m_Stamp;
            s.m_Speed = m_Speed;
            s.m_Enabled = m_Enabled;
            return s;
        }
    }
}
