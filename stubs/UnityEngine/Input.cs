// Stand-in for the game engine: keyboard, one finger/mouse and accelerometer input, fed by EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly List<KeyCode> queuedKeys = new List<KeyCode>();
        static readonly Queue<(TouchPhase phase, Vector2? pos)> queuedPointer = new Queue<(TouchPhase, Vector2?)>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
        static Touch[] current = new Touch[0];
        static Vector2 pointer;
        static bool pointerDown;

        public static Vector3 acceleration => EngineHost.Acceleration;
        public static Vector3 mousePosition => pointer;
        public static int touchCount => current.Length;
        public static Touch GetTouch(int index) => current[index];

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// A queued key counts as held only in the frame it was pressed, and there is no GetKeyUp,
        /// whereas in Unity GetKey stays true for as long as the key is down.
        /// </summary>
        public static bool GetKey(KeyCode key) => held.Contains(key);
        /// <summary>
        /// Only button 0 exists here, driven by the single pointer that also feeds the touch list,
        /// so other buttons always read false, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && current.Length > 0 && current[0].phase == TouchPhase.Began;
        public static bool GetMouseButton(int button) => button == 0 && current.Length > 0 && current[0].phase != TouchPhase.Ended;
        public static bool GetMouseButtonUp(int button) => button == 0 && current.Length > 0 && current[0].phase == TouchPhase.Ended;

        internal static void QueueKey(KeyCode key) => queuedKeys.Add(key);
        internal static void QueuePointer(TouchPhase phase, Vector2? pos)
        {
            var items = queuedPointer.ToArray();
            if (phase == TouchPhase.Moved && items.Length > 0 && items[items.Length - 1].phase == TouchPhase.Moved)
            {
                queuedPointer.Clear();
                for (int i = 0; i < items.Length - 1; i++) queuedPointer.Enqueue(items[i]);
            }
            queuedPointer.Enqueue((phase, pos));
        }

        // Moves the queued input into this frame's state: keys pressed last time are released now, one pointer event per frame.
        internal static void NextFrame()
        {
            down.Clear(); held.Clear();
            down.UnionWith(queuedKeys); held.UnionWith(queuedKeys);
            queuedKeys.Clear();

            Vector2 last = pointer;
            TouchPhase phase;
            if (queuedPointer.Count > 0)
            {
                var (p, pos) = queuedPointer.Dequeue();
                if (p == TouchPhase.Began && pointerDown) p = TouchPhase.Moved;
                if (p != TouchPhase.Began && !pointerDown) { if (pos.HasValue) pointer = pos.Value; current = new Touch[0]; return; }
                if (pos.HasValue) pointer = pos.Value;
                phase = p;
                if (p == TouchPhase.Began) last = pointer;
            }
            else if (pointerDown) phase = TouchPhase.Stationary;
            else { current = new Touch[0]; return; }
            pointerDown = phase != TouchPhase.Ended;
            current = new[] { new Touch { fingerId = 0, position = pointer, deltaPosition = pointer - last, phase = phase } };
        }

        internal static void Reset()
        {
            queuedKeys.Clear(); queuedPointer.Clear(); down.Clear(); held.Clear();
            current = new Touch[0]; pointer = Vector2.zero; pointerDown = false;
        }
    }
}
