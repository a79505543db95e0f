// Stand-in for the game engine: scene object holding components, activation, tags, messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isTemplate, held, dontDestroy;
        bool m_active = true;
        readonly Transform m_transform;

        public GameObject(string name) : this(name, new System.Type[0]) { }
        public GameObject(string name, params System.Type[] types)
        {
            this.name = name;
            EngineHost.Register(this);
            m_transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            m_transform.gameObject = this;
            components.Add(m_transform);
            foreach (var t in types) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any integer is accepted here, whereas Unity reports an error for a layer outside 0 to
        /// 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is stored as the tag here, whereas Unity reports an error when the tag is not
        /// defined.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy);
        internal bool Live => !isTemplate && !held && !destroyed;

        public void SetActive(bool value)
        {
            if (value == m_active) return;
            bool was = activeInHierarchy;
            m_active = value;
            EngineHost.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(System.Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            var c = (Component)System.Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (Live && activeInHierarchy) EngineHost.Wake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(System.Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => Components(typeof(T)).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => InChildren(typeof(T), includeInactive).Cast<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();

        IEnumerable<Component> Components(System.Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        IEnumerable<Component> InChildren(System.Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (var c in Components(type)) yield return c;
            foreach (var child in m_transform.children.ToArray())
                foreach (var c in child.gameObject.InChildren(type, includeInactive)) yield return c;
        }

        // Pre-order walk over this object and all its descendants.
        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            foreach (var child in m_transform.children.ToArray())
                foreach (var g in child.gameObject.Hierarchy()) yield return g;
        }

        // An active scene object by name, or by a path of names separated by '/'.
        public static GameObject Find(string name)
        {
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (var go in EngineHost.SceneObjects)
            {
                if (go.name != first || !go.activeInHierarchy || (name.StartsWith("/") && go.m_transform.parent != null)) continue;
                if (slash < 0) return go;
                var t = go.m_transform.Find(path.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            Messages.SendTo(new[] { this }, methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            Messages.SendTo(Hierarchy().Where(g => g == this || g.activeInHierarchy), methodName, parameter, options);
    }
}
