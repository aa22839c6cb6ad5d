// Stand-in for Unity's ParticleSystem (not its code): the type only; shows nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
    }
}
