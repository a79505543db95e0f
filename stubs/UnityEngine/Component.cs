// Stand-in for the game engine: components attached to a GameObject, and Behaviour (enabled flag).
namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        /// <summary>
        /// Any string is compared as it stands, whereas Unity reports an error when the tag has not
        /// been defined in the project.
        /// </summary>
        public bool CompareTag(string t) => gameObject.tag == t;

        // Per-frame hook for engine components that advance with time (animation, audio, particles).
        internal virtual void EngineTick(float deltaTime) { }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(System.Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true, enableSent;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (value == m_enabled) return;
                m_enabled = value;
                if (gameObject != null && gameObject.Live && gameObject.activeInHierarchy) EngineHost.EnabledChanged(this);
            }
        }
    }
}
