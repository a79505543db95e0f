// Stand-in for the game engine: script component with messages and coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) => Debug.Log(message);

        // Runs the routine to its first yield at once; the frame runner resumes it.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) c.Stop(); }
    }
}
