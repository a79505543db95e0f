// Stand-in for the game engine: Object.Instantiate, a deep copy of a GameObject hierarchy with its components' fields.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<System.Type, FieldInfo[]> fieldCache = new Dictionary<System.Type, FieldInfo[]>();
        static readonly object Keep = new object();

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new System.ArgumentException("The Object you want to instantiate is null.");
            // Only GameObjects and components can be cloned here; any other Object fails the
            // Component cast, while Unity's Instantiate also copies assets such as
            // ScriptableObjects.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;   // the game copies only scene objects
            var map = new Dictionary<object, object>();
            var created = new List<GameObject>();
            GameObject root = CopyObject(source, map, created);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            root.name = source.name + "(Clone)";
            var rt = root.transform;
            if (position.HasValue) rt.position = position.Value;
            if (rotation.HasValue) rt.rotation = rotation.Value;
            if (!EngineHost.InLoadScope && !root.isTemplate) EngineHost.Release(created);
            return (Object)map[original];
        }

        // Creates the copy of one object and its children (held: no lifecycle until all fields are copied).
        static GameObject CopyObject(GameObject src, Dictionary<object, object> map, List<GameObject> created)
        {
            var st = src.transform;
            var go = new GameObject(src.name, st is RectTransform ? new[] { typeof(RectTransform) } : new System.Type[0]);
            if (!go.isTemplate) { go.held = true; created.Add(go); }
            go.tag = src.tag; go.layer = src.layer; go.SetActive(src.activeSelf);
            map[src] = go;
            var t = go.transform;
            map[st] = t;
            if (st is RectTransform srt) CopyFields(srt, t, map);
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)System.Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in st.children.ToArray())
                CopyObject(child.gameObject, map, created).transform.SetParent(t, false);
            return go;
        }

        static FieldInfo[] Fields(System.Type type)
        {
            if (fieldCache.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            // Unlike Unity, which copies only public and [SerializeField] fields, this stub copies
            // every instance field, private ones included, of each class above MonoBehaviour.
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return fieldCache[type] = list.ToArray();
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).m_enabled = sb.m_enabled;
            foreach (var f in Fields(src.GetType()))
            {
                object v = CopyValue(f.GetValue(src), map);
                if (v != Keep) f.SetValue(dst, v);
            }
        }

        // Copies a field value as the engine's serializer would: engine objects remapped into the copy, arrays, lists
        // and [Serializable] classes copied, values kept; other references keep the new instance's own value.
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (map.TryGetValue(v, out var done)) return done;
            var type = v.GetType();
            if (v is System.Array a)
            {
                var copy = System.Array.CreateInstance(type.GetElementType(), a.Length);
                map[v] = copy;
                for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), map); copy.SetValue(e == Keep ? a.GetValue(i) : e, i); }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)System.Activator.CreateInstance(type);
                map[v] = copy;
                foreach (var item in (IList)v) { var e = CopyValue(item, map); copy.Add(e == Keep ? item : e); }
                return copy;
            }
            // The stub copies any [Serializable] class it finds by the value's runtime type;
            // Unity's serializer copies a field by its declared type.
            if ((type.Attributes & TypeAttributes.Serializable) != 0 && !typeof(System.Delegate).IsAssignableFrom(type) && !(v is IEnumerable))
            {
                var copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                map[v] = copy;
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var e = CopyValue(f.GetValue(v), map);
                    f.SetValue(copy, e == Keep ? f.GetValue(v) : e);
                }
                return copy;
            }
            return Keep;
        }
    }
}
