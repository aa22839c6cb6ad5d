// Stand-in for Unity's AudioSource (not its code): keeps its settings and a play clock in game time; plays no sound.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float pitch = 1f;
        public float volume = 1f;

        bool m_Playing;
        float m_StartTime;   // Time.time when the clip position was last m_StartPos
        float m_StartPos;

        /// <summary>How many clips PlayOneShot and PlayClipAtPoint were asked to play, and the last (for hosts and tests).</summary>
        public static int oneShotCount;
        public static AudioClip lastOneShot;

        float Elapsed { get { return (Time.time - m_StartTime) * pitch; } }

        /// <summary>True from Play() until Stop()/Pause(), or until the clip has run out (unless it loops).</summary>
        public bool isPlaying
        {
            get
            {
                if (!m_Playing) return false;
                if (clip == null) { m_Playing = false; return false; }
                if (!loop && m_StartPos + Elapsed >= clip.length)
                {
                    m_Playing = false;
                    m_StartPos = 0f;
                    return false;
                }
                return true;
            }
        }

        /// <summary>Play position in seconds.</summary>
        public float time
        {
            get
            {
                if (!isPlaying) return m_StartPos;
                float t = m_StartPos + Elapsed;
                if (loop && clip != null && clip.length > 0f) t %= clip.length;
                return t;
            }
            set
            {
                m_StartPos = value;
                m_StartTime = Time.time;
            }
        }

        public void Play()
        {
            m_Playing = true;
            m_StartTime = Time.time;
        }

        public void Pause()
        {
            if (isPlaying) m_StartPos = time;
            m_Playing = false;
        }

        public void Stop()
        {
            m_Playing = false;
            m_StartPos = 0f;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            OneShot(clip);
        }

        static void OneShot(AudioClip clip)
        {
            oneShotCount++;
            lastOneShot = clip;
        }

        // As Unity does when the source wakes or is enabled again (if the engine sends it the message).
        void OnEnable()
        {
            if (playOnAwake && clip != null) Play();
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            OneShot(clip);
        }
    }
}
