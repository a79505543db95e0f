// Stand-in for the game engine: audio clips and sources (silent: each clip start prints a line;
// playback time runs with the frames).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>
        /// The channel count and stream flag are ignored; length is samples over frequency, e.g.
        /// 44100 at 22050 Hz gives 2 seconds.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        float vol = 1f, time;
        bool playing, destroyWhenDone;
        readonly List<float> oneShots = new List<float>();   // time left of each one-shot sound

        public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
        public bool isPlaying => playing || oneShots.Count > 0;

        public void Play() { if (clip != null) { playing = true; time = 0f; Started("Play", clip, vol); } }
        public void Stop() { playing = false; time = 0f; oneShots.Clear(); }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { if (clip != null) { oneShots.Add(clip.length); Started("PlayOneShot", clip, vol * volumeScale); } }

        // "[Audio] call object: clip volume v", the line that stands for the sound heard.
        void Started(string call, AudioClip c, float volume) =>
            System.Console.WriteLine("[Audio] " + call + " " + gameObject.name + ": " + c.name + " volume " + volume.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var s = go.AddComponent<AudioSource>();
            s.clip = clip; s.volume = volume; s.destroyWhenDone = true; s.playing = true;
            s.Started("PlayClipAtPoint", clip, s.volume);
        }

        internal override void EngineTick(float deltaTime)
        {
            for (int i = oneShots.Count - 1; i >= 0; i--) if ((oneShots[i] -= deltaTime) <= 0f) oneShots.RemoveAt(i);
            if (clip == null) playing = false;
            if (playing && (time += deltaTime) >= clip.length)
            {
                if (loop && clip.length > 0f) time %= clip.length; else { playing = false; time = 0f; }
            }
            if (destroyWhenDone && !isPlaying) Object.Destroy(gameObject);
        }
    }
}
