// Stand-in for the game engine: script component with messages, coroutines and delayed calls.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<Invocation> invokes = new List<Invocation>();

        public bool useGUILayout { get; set; } = true;
        public static void print(object message) => Debug.Log(message);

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
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName, value != null ? 1 : 0);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var c = StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null));
            if (c != null) c.methodName = methodName;
            return c;
        }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.ToArray()) if (c.routine == routine) c.Stop(); }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in coroutines.ToArray()) if (c.methodName == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) => invokes.Add(new Invocation(methodName, Time.time + time, -1f));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => invokes.Add(new Invocation(methodName, Time.time + time, repeatRate));
        public void CancelInvoke() => invokes.Clear();
        public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.method == methodName);
        public bool IsInvoking() => invokes.Count > 0;
        public bool IsInvoking(string methodName) => invokes.Exists(i => i.method == methodName);

        // Runs the delayed calls that are due (called by the frame runner).
        internal void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || Time.time < i.due || Time.frameCount <= i.frame) continue;
                if (i.repeat > 0f) { i.due += i.repeat; i.frame = Time.frameCount; } else invokes.Remove(i);
                Messages.Call(this, i.method, null, false);
                if (destroyed) return;
            }
        }
    }

    internal sealed class Invocation
    {
        public readonly string method;
        public float due, repeat;
        public int frame = Time.frameCount;
        public Invocation(string method, float due, float repeat) { this.method = method; this.due = due; this.repeat = repeat; }
    }
}
