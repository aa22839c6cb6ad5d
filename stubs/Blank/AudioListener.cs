// Stand-in for Unity's AudioListener (not its code): only the master volume, kept; hears nothing.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}
