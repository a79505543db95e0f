// Stand-in for the game engine: particle system that counts its live particles (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float emissionRate = 10f, startLifetime = 5f;
        public bool enableEmission = true, playOnAwake = true;
        readonly List<float> ages = new List<float>();
        float pending;
        bool playing, started;

        public bool isPlaying => playing;
        public int particleCount => ages.Count;

        public void Play(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.playing = p.started = true; }
        public void Stop(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.playing = false; }
        public void Clear(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.ages.Clear(); }
        public void Emit(int count) { for (int i = 0; i < count; i++) ages.Add(0f); }

        IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        internal override void EngineTick(float deltaTime)
        {
            if (!started) { started = true; playing = playOnAwake; }
            for (int i = ages.Count - 1; i >= 0; i--) if ((ages[i] += deltaTime) >= startLifetime) ages.RemoveAt(i);
            if (!playing || !enableEmission) return;
            pending += emissionRate * deltaTime; Emit((int)pending); pending -= (int)pending;
        }
    }
}
