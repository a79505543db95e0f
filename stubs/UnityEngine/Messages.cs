// Stand-in for the game engine: finds and calls script messages by name (private and inherited methods too).
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(System.Type, string, int), MethodInfo> cache = new Dictionary<(System.Type, string, int), MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The most derived method with that name taking argc parameters (falling back to the other count).
        internal static MethodInfo Find(System.Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (cache.TryGetValue(key, out var found)) return found;
            MethodInfo exact = null, other = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && exact == null; t = t.BaseType)
                foreach (var m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == argc && exact == null) exact = m;
                    else if (n <= 1 && other == null) other = m;
                }
            return cache[key] = exact ?? other;
        }

        // Calls the message on a script; a returned IEnumerator runs as a coroutine. False if the script lacks it.
        internal static bool Call(MonoBehaviour target, string name, object arg, bool withArg)
        {
            var m = Find(target.GetType(), name, withArg ? 1 : 0);
            if (m == null) return false;
            object result;
            try
            {
                var ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? System.Activator.CreateInstance(ps[0].ParameterType) : null) };
                result = m.Invoke(target, args);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return true; }
            catch (System.ArgumentException e) { Debug.LogException(e); return true; }
            if (result is IEnumerator routine && target.gameObject.activeInHierarchy) target.StartCoroutine(routine);
            return true;
        }

        internal static void SendTo(IEnumerable<GameObject> objects, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var go in objects)
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && Call(mb, name, value, value != null)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }
    }
}
