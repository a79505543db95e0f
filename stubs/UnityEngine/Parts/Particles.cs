// Stand-in for the game engine: particle system (nothing is drawn or simulated; the game only starts, stops and feeds it).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float emissionRate = 10f;
        public bool enableEmission = true;

        public void Play(bool withChildren = true) { }
        public void Stop(bool withChildren = true) { }
        public void Emit(int count) { }
    }
}
