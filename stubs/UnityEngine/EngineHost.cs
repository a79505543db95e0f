// Stand-in for the game engine: the player loop (scene registry, level loading, frames, lifecycle), driven by the start program and tests.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<GameObject> loading = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<int, (string name, System.Action build)> levels = new Dictionary<int, (string, System.Action)>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<System.Type, bool> ticking = new Dictionary<System.Type, bool>();
        static int prefabDepth, loadDepth;
        static object pendingLevel;
        static string dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "EngineHostData");

        internal static int loadedLevel;
        internal static string loadedLevelName = "";

        public static string DataPath { get => dataPath; set { dataPath = value; PlayerPrefs.Unload(); } }
        public static List<string> OpenedUrls { get; } = new List<string>();
        public static bool QuitRequested { get; set; }
        public static NetworkReachability InternetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int ScreenWidth { get; set; } = 1024;
        public static int ScreenHeight { get; set; } = 768;
        public static Vector3 Acceleration { get; set; } = new Vector3(0f, 0f, -1f);
        public static IEnumerable<GameObject> SceneObjects => scene.Where(g => !g.destroyed).ToArray();

        public static void Reset()
        {
            foreach (var go in scene) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            scene.Clear(); loading.Clear(); destroyQueue.Clear(); levels.Clear(); resources.Clear();
            prefabDepth = loadDepth = 0; pendingLevel = null; loadedLevel = 0; loadedLevelName = "";
            OpenedUrls.Clear(); QuitRequested = false;
            InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            ScreenWidth = 1024; ScreenHeight = 768; Acceleration = new Vector3(0f, 0f, -1f);
            Time.Reset(); Input.Reset(); PlayerPrefs.Unload(); GUI.Reset();
            // the outside libraries' stand-ins: a fresh device, no recorded analytics, no billing session, no gesture subscribers
            AndroidDevice.Reset(); Analytics.Analytics.Events.Clear(); Purchasing.UnityPurchasing.ResetState(); FingerGestures.ResetState();
        }

        public static void RegisterLevel(int buildIndex, string name, System.Action build) => levels[buildIndex] = (name, build);
        public static void RegisterResource(string path, Object asset)
        {
            if (string.IsNullOrEmpty(asset.name)) asset.name = path.Substring(path.LastIndexOf('/') + 1);
            resources[path] = asset;
        }
        internal static void RequestLevel(object nameOrIndex) => pendingLevel = nameOrIndex;

        public static System.IDisposable PrefabScope() { prefabDepth++; return new Scope(() => prefabDepth--); }
        internal static System.IDisposable LoadScope()
        {
            loadDepth++;
            return new Scope(() => { if (--loadDepth == 0) { var list = loading.ToList(); loading.Clear(); Release(list); } });
        }
        sealed class Scope : System.IDisposable
        {
            System.Action end;
            public Scope(System.Action end) { this.end = end; }
            public void Dispose() { end?.Invoke(); end = null; }
        }

        public static void LoadLevel(int buildIndex) => RequestLevel(buildIndex);

        public static void PressKey(KeyCode key) => Input.QueueKey(key);
        public static void PointerDown(Vector2 screenPos) => Input.QueuePointer(TouchPhase.Began, screenPos);
        public static void PointerMove(Vector2 screenPos) => Input.QueuePointer(TouchPhase.Moved, screenPos);
        public static void PointerUp() => Input.QueuePointer(TouchPhase.Ended, null);
        public static void GuiClick(Vector2 guiPos) => GUI.QueueClick(guiPos);

        public static void RunFrames(int n, float deltaTime = 1f / 60f) { for (int i = 0; i < n; i++) Frame(deltaTime); }

        /// <summary>
        /// FixedUpdate is never sent in this loop, unlike Unity's player loop, and the time step is
        /// whatever the caller passes in.
        /// </summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            ProcessLevelLoad();
            Time.Advance(deltaTime);
            Input.NextFrame();

            for (int pass = 0; pass < 10; pass++)
            {
                var toStart = Scripts().Where(m => Runs(m) && !m.started).ToArray();
                if (toStart.Length == 0) break;
                foreach (var m in toStart)
                    if (Runs(m) && !m.started) { m.started = true; Messages.Call(m, "Start", null, false); }
            }
            foreach (var m in Scripts()) if (Runs(m) && m.started) Messages.Call(m, "Update", null, false);
            foreach (var m in Scripts())
            {
                if (m.destroyed || !m.gameObject.Live) continue;
                foreach (var c in m.coroutines.ToArray()) if (!c.done && c.Ready) c.Step();
            }
            foreach (var go in scene.ToArray())
                if (go.Live && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (!c.destroyed && Ticks(c.GetType()) && !(c is Behaviour b && !b.enabled))
                            try { c.EngineTick(Time.deltaTime); } catch (System.Exception e) { Debug.LogException(e); }
            foreach (var m in Scripts()) if (Runs(m) && m.started) Messages.Call(m, "LateUpdate", null, false);
            var gui = Scripts().Where(m => Messages.Find(m.GetType(), "OnGUI", 0) != null).ToArray();
            // OnGUI is called once per frame here, whereas Unity calls it several times per frame,
            // for the layout and repaint events and for each input event.
            GUI.DoOnGUI(() => { foreach (var m in gui) if (Runs(m) && m.started) Messages.Call(m, "OnGUI", null, false); });
            ProcessDestroys(); // objects destroyed this frame are gone before WaitForEndOfFrame resumes
            foreach (var m in Scripts())
                foreach (var c in m.coroutines.Where(c => c.WaitsForEndOfFrame).ToArray())
                    if (!c.done && m.gameObject.Live) c.Step();
            ProcessDestroys();
        }

        static IEnumerable<MonoBehaviour> Scripts() => scene.ToArray().SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>();
        static bool Runs(MonoBehaviour m) => !m.destroyed && m.m_enabled && m.awoken && m.gameObject.Live && m.gameObject.activeInHierarchy;
        static bool Ticks(System.Type t)
        {
            if (!ticking.TryGetValue(t, out bool v))
                ticking[t] = v = t.GetMethod("EngineTick", BindingFlags.Instance | BindingFlags.NonPublic).DeclaringType != typeof(Component);
            return v;
        }

        static void ProcessLevelLoad()
        {
            if (pendingLevel == null) return;
            object req = pendingLevel;
            pendingLevel = null;
            var match = levels.Where(l => req is int i ? l.Key == i : l.Value.name == (string)req).ToArray();
            if (match.Length == 0) { Debug.LogError("Level '" + req + "' couldn't be loaded because it has not been added to the build settings."); return; }
            foreach (var go in scene.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroy) DestroyNow(go);
            loadedLevel = match[0].Key;
            loadedLevelName = match[0].Value.name;
            using (LoadScope())
                try { match[0].Value.build?.Invoke(); } catch (System.Exception e) { Debug.LogException(e); }
            foreach (var m in Scripts())
                if (!m.destroyed && m.gameObject.Live && m.gameObject.activeInHierarchy) Messages.Call(m, "OnLevelWasLoaded", loadedLevel, true);
        }

        // --- object lifecycle ---

        internal static void Register(GameObject go)
        {
            if (prefabDepth > 0) { go.isTemplate = true; return; }
            scene.Add(go);
            if (loadDepth > 0) { go.held = true; loading.Add(go); }
        }
        internal static bool InLoadScope => loadDepth > 0;

        // Lets held objects run their lifecycle: Awake and OnEnable for every component on an active object, in order.
        internal static void Release(List<GameObject> objects)
        {
            foreach (var g in objects) g.held = false;
            foreach (var g in objects)
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (var c in g.components.ToArray()) Wake(c);
        }

        internal static void Wake(Component c)
        {
            var go = c.gameObject;
            if (c.destroyed || !go.Live || !go.activeInHierarchy) return;
            if (c is MonoBehaviour m && !m.awoken) { m.awoken = true; Messages.Call(m, "Awake", null, false); }
            if (c is Behaviour b && b.m_enabled && !b.enableSent && !c.destroyed && go.activeInHierarchy)
            {
                b.enableSent = true;
                if (b is MonoBehaviour mb) Messages.Call(mb, "OnEnable", null, false);
            }
        }

        static void Sleep(Component c, bool stop)
        {
            if (c is Behaviour b && b.enableSent)
            {
                b.enableSent = false;
                if (b is MonoBehaviour mb) Messages.Call(mb, "OnDisable", null, false);
            }
            if (stop && c is MonoBehaviour m) m.StopAllCoroutines();
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (!go.Live || was == go.activeInHierarchy) return;
            foreach (var g in go.Hierarchy())
                foreach (var c in g.components.ToArray())
                    if (!was) { if (g.activeInHierarchy) Wake(c); }
                    else Sleep(c, true);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_enabled) Wake(b); else Sleep(b, false);
        }

        // Destroy takes effect at the end of the frame.
        internal static void QueueDestroy(Object obj) { if (obj) destroyQueue.Add(obj); }

        static void ProcessDestroys()
        {
            var due = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (var o in due) DestroyNow(o);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                var all = go.Hierarchy().ToList();
                if (go.Live && go.activeInHierarchy) foreach (var g in all) foreach (var c in g.components.ToArray()) Sleep(c, true);
                foreach (var g in all)
                {
                    foreach (var c in g.components.ToArray()) EndComponent(c);
                    g.destroyed = true;
                    scene.Remove(g);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component comp)
            {
                Sleep(comp, true);
                EndComponent(comp);
                comp.gameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void EndComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour m)
            {
                m.StopAllCoroutines();
                if (m.awoken) Messages.Call(m, "OnDestroy", null, false);
            }
            c.destroyed = true;
        }
    }
}
