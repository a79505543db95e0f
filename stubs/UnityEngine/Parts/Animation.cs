// Stand-in for the game engine: legacy Animation component with named states, and the Animator's parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Lacks the engine's PingPong and ClampForever modes.
    /// </summary>
    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationClip : Object
    {
        public float length { get; private set; }
        public WrapMode wrapMode;
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AnimationState
    {
        internal float targetWeight, fadeSpeed, w;
        internal bool stopWhenFaded;
        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }

        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public bool enabled;
        public float time, speed = 1f;
        public float weight { get => w; set { w = targetWeight = value; fadeSpeed = 0f; } }
        public float length => clip.length;

        internal void Stop() { enabled = false; time = 0f; weight = 0f; }
        internal void Start() { if (!enabled) { enabled = true; time = 0f; weight = 0f; } }
        internal void FadeTo(float weight, float length, bool stopAtZero)
        {
            targetWeight = weight; stopWhenFaded = stopAtZero;
            if (length > 0f) { fadeSpeed = Mathf.Abs(weight - w) / length; return; }
            this.weight = weight;
            if (stopAtZero && weight <= 0f) Stop();
        }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        List<AnimationClip> clips = new List<AnimationClip>();
        List<string> clipNames = new List<string>();
        // Play state: not copied by Object.Instantiate, so a copy starts with fresh states as in the engine.
        class Runtime { internal readonly List<AnimationState> states = new List<AnimationState>(); internal bool ticked; }
        Runtime rt = new Runtime();

        // One state per clip, in the order added; the default clip is always among them.
        List<AnimationState> States
        {
            get
            {
                if (clip != null && !clipNames.Contains(clip.name)) { clips.Add(clip); clipNames.Add(clip.name); }
                for (int i = rt.states.Count; i < clips.Count; i++) rt.states.Add(new AnimationState(clips[i], clipNames[i]));
                return rt.states;
            }
        }

        public AnimationState this[string name] => States.Find(s => s.name == name);
        public AnimationClip GetClip(string name) => this[name]?.clip;
        public void AddClip(AnimationClip clip, string newName)
        {
            var states = States;
            int i = clipNames.IndexOf(newName);
            if (i >= 0) { clips.RemoveAt(i); clipNames.RemoveAt(i); states.RemoveAt(i); }
            clips.Add(clip); clipNames.Add(newName);
        }

        public bool isPlaying => States.Exists(s => s.enabled);
        public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }

        public bool Play(PlayMode mode = PlayMode.StopSameLayer) => clip != null && Play(clip.name, mode);
        // An animation that is already playing goes on from its current time.
        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            var s = this[animation];
            if (s == null) return false;
            // The mode argument is ignored, so every other state stops as with StopAll; in the
            // engine, StopSameLayer stops only the states on the same layer.
            foreach (var o in rt.states) if (o != s) o.Stop();
            s.Start(); s.weight = 1f;
            return true;
        }

        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
        {
            var s = this[animation];
            if (s == null) return;
            // The mode is ignored here too, so every other playing state fades out whatever its
            // layer.
            foreach (var o in rt.states) if (o != s && o.enabled) o.FadeTo(0f, fadeLength, true);
            s.Start(); s.FadeTo(1f, fadeLength, false);
        }

        public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
        {
            var s = this[animation];
            if (s == null) return;
            s.Start(); s.FadeTo(targetWeight, fadeLength, false);
        }

        public void Stop(string name) => this[name]?.Stop();

        internal override void EngineTick(float deltaTime)
        {
            if (!rt.ticked) { rt.ticked = true; if (!isPlaying) Play(); }   // plays automatically
            foreach (var s in States.ToArray())
            {
                if (!s.enabled) continue;
                if (s.fadeSpeed > 0f)
                {
                    s.w = Mathf.MoveTowards(s.w, s.targetWeight, s.fadeSpeed * deltaTime);
                    if (s.w == s.targetWeight) { s.fadeSpeed = 0f; if (s.stopWhenFaded && s.w <= 0f) { s.Stop(); continue; } }
                }
                s.time += deltaTime * s.speed;
                if (s.clip.wrapMode != WrapMode.Loop && (s.speed > 0f && s.time >= s.length || s.speed < 0f && s.time <= 0f)) s.Stop();
            }
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>
        /// Any name is stored here; the engine's Animator only sets parameters defined in its
        /// controller and warns on unknown names.
        /// </summary>
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
    }
}
