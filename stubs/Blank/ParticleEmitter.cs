// Stand-in for Unity's legacy ParticleEmitter (not its code): counts the particles asked for; shows nothing.
namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public float minEmission = 10f;
        public float maxEmission = 10f;

        /// <summary>Particles emitted through Emit() and Emit(int) so far.</summary>
        public int emittedCount;

        public void Emit() { emittedCount += Mathf.RoundToInt((minEmission + maxEmission) / 2f); }

        public void Emit(int count) { emittedCount += count; }
    }
}
