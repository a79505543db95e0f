// Stand-in for the game engine: components attached to a GameObject, and Behaviour (enabled flag).
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        public GameObject gameObject { get => m_gameObject; internal set => m_gameObject = value; }
        public Transform transform => m_gameObject.transform;
        public override string name { get => m_gameObject.name; set => m_gameObject.name = value; }
        public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }
        public bool CompareTag(string t) => m_gameObject.tag == t;

        // Per-frame hook for engine components that advance with time (animation, audio, particles).
        internal virtual void EngineTick(float deltaTime) { }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public Component GetComponent(System.Type type) => m_gameObject.GetComponent(type);
        public Component GetComponent(string type) => m_gameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
        public Component[] GetComponents(System.Type type) => m_gameObject.GetComponents(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(System.Type type, bool includeInactive = false) => m_gameObject.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(System.Type type, bool includeInactive = false) => m_gameObject.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();
        public Component GetComponentInParent(System.Type type) => m_gameObject.GetComponentInParent(type);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => m_gameObject.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_gameObject.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => m_gameObject.SendMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_gameObject.BroadcastMessage(methodName, parameter, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => m_gameObject.BroadcastMessage(methodName, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_gameObject.SendMessageUpwards(methodName, value, options);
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
        public bool isActiveAndEnabled => m_enabled && gameObject.activeInHierarchy;
    }
}
