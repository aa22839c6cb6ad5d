// Stand-in for Unity's AnimationClip (not its code): a blank clip with a length in seconds.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        // Settable here so a host can give a placeholder its real length; blank clips last one second.
        public float length = 1f;
    }
}
