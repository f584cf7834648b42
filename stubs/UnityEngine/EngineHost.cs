// Stand-in for the engine's player loop: the host's calls that load scenes, step frames, feed input, and the message dispatch behind them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        public static float FrameTime = 1f / 30f;
        public static bool PrintLogs = true;
        public static List<string> Logs = new List<string>(), Errors = new List<string>();
        public static TimeSpan ClockOffset;
        public static DateTime Now { get { return startedAt + TimeSpan.FromSeconds(clock) + ClockOffset; } }
        public static Vector3 MousePosition;
        public static bool MouseButton;
        public static Dictionary<string, float> Axes = new Dictionary<string, float>();
        public static HashSet<KeyCode> Keys = new HashSet<KeyCode>();

        internal sealed class Timed
        {
            public float time;
            public long seq;
            public MonoBehaviour owner;
            public string method;
            public Action action;
        }

        internal static int nextId, suppress;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Timed> timed = new List<Timed>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<float, Object>> destroys = new List<KeyValuePair<float, Object>>();
        internal static HashSet<string> buttonsDown = new HashSet<string>();
        static HashSet<string> pendingButtons = new HashSet<string>();
        static HashSet<long> touching = new HashSet<long>();
        static readonly List<string> sceneNames = new List<string>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Stack<List<MonoBehaviour>> loading = new Stack<List<MonoBehaviour>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static double clock;
        static DateTime startedAt = DateTime.Now;
        static long seqCounter;
        static int orderCounter;

        static partial void ResetPlugins();

        public static void Reset(string persistentDataPath, int seed)
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            colliders.Clear();
            timed.Clear();
            coroutines.Clear();
            destroys.Clear();
            touching.Clear();
            scenes.Clear();
            sceneNames.Clear();
            loading.Clear();
            suppress = 0;
            clock = 0;
            startedAt = DateTime.Now;
            Time.time = 0f;
            Time.deltaTime = FrameTime;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            MousePosition = Vector3.zero;
            MouseButton = false;
            buttonsDown.Clear();
            pendingButtons.Clear();
            Axes.Clear();
            Keys.Clear();
            Logs.Clear();
            Errors.Clear();
            Random.InitState(seed);
            // These fixed values are written on every reset, whereas Unity reports those of the
            // running device, build and screen.
            Application.platform = RuntimePlatform.Android;
            Application.version = "1.0";
            Application.bundleIdentifier = "com.example.game";
            Application.persistentDataPath = persistentDataPath;
            Application.targetFrameRate = -1;
            Application.isPlaying = true;
            if (!string.IsNullOrEmpty(persistentDataPath)) Directory.CreateDirectory(persistentDataPath);
            SystemInfo.deviceType = DeviceType.Desktop;
            SystemInfo.operatingSystem = "Android OS 9";
            Screen.width = 1280;
            Screen.height = 720;
            Analytics.Analytics.events.Clear();
            Advertisement.hostReady = true;
            Advertisement.hostResult = ShowResult.Finished;
            Advertisement.shown.Clear();
            AndroidJavaObject.calls.Clear();
            ResetPlugins();
        }

        public static void RegisterScene(string name, Action build)
        {
            if (!scenes.ContainsKey(name)) sceneNames.Add(name);
            scenes[name] = build;
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void RunSeconds(float seconds) { Step((int)Math.Ceiling(seconds / FrameTime - 1e-4)); }

        public static void Defer(float delay, Action action) { Schedule(delay, null, null, action); }

        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            var g = new GameObject(name) { assetRoot = true };
            foreach (Type t in components) g.AddComponent(t);
            return g;
        }

        public static List<GameObject> FindAll(string name)
        {
            return objects.Where(g => !g.destroyed && g.name == name && !g.IsAsset).ToList();
        }

        public static void SendApplicationFocus(bool focus) { Broadcast("OnApplicationFocus", focus); }
        public static void SendApplicationPause(bool pause) { Broadcast("OnApplicationPause", pause); }
        public static void PressButton(string name) { pendingButtons.Add(name); }

        static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.onEnabled && !mb.destroyed) Send(mb, message, arg);
        }

        static void Frame()
        {
            // Each frame advances by the fixed FrameTime times timeScale, whereas Unity measures
            // the real time elapsed since the previous frame.
            Time.deltaTime = FrameTime * Time.timeScale;
            clock += Time.deltaTime;
            Time.time = (float)clock;
            Time.frameCount++;
            buttonsDown = pendingButtons;
            pendingButtons = new HashSet<string>();
            CheckTriggers();
            MonoBehaviour[] snapshot = behaviours.ToArray();
            foreach (MonoBehaviour mb in snapshot)
                if (mb.onEnabled && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            // Only Start and Update are sent in this loop; FixedUpdate and LateUpdate, which Unity
            // also calls, are never sent here.
            foreach (MonoBehaviour mb in snapshot)
                if (mb.onEnabled && mb.started && !mb.destroyed) Send(mb, "Update");
            RunTimed();
            RunCoroutines(false);
            RunCoroutines(true);
            foreach (KeyValuePair<float, Object> d in destroys.Where(d => Due(d.Key)).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.Value);
            }
        }

        static bool Due(float time) { return Time.time >= time - 1e-4f; }

        internal static void Schedule(float delay, MonoBehaviour owner, string method, Action action)
        {
            timed.Add(new Timed { time = Time.time + delay, seq = ++seqCounter, owner = owner, method = method, action = action });
        }

        static void RunTimed()
        {
            foreach (Timed t in timed.Where(t => Due(t.time)).OrderBy(t => t.time).ThenBy(t => t.seq).ToList())
            {
                if (!timed.Remove(t)) continue;
                if (t.action != null)
                {
                    try { t.action(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                else if (t.owner && !Send(t.owner, t.method))
                    Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    continue;
                }
                if (endOfFrame != (c.wait is WaitForEndOfFrame) || (!endOfFrame && c.frame == Time.frameCount)) continue;
                if (c.wait is WaitForSeconds && !Due(c.resumeAt)) continue;
                if (c.wait is Coroutine child && !child.done) continue;
                Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void Advance(Coroutine c)
        {
            while (true)
            {
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e, c.owner);
                    more = false;
                }
                if (!more || c.done)
                {
                    c.done = true;
                    foreach (Coroutine parent in coroutines.ToArray())
                        if (!parent.done && parent.wait == c) Advance(parent);
                    return;
                }
                c.wait = c.routine.Current;
                c.frame = Time.frameCount;
                if (c.wait is WaitForSeconds w) c.resumeAt = Time.time + w.m_Seconds;
                if (c.wait is IEnumerator nested) c.wait = StartRoutine(c.owner, nested);
                if (!(c.wait is Coroutine child) || !child.done) return;
            }
        }

        /// <summary>
        /// Each newly overlapping pair in which at least one collider is a trigger gets
        /// OnTriggerEnter once; unlike Unity, OnTriggerStay and OnTriggerExit are never sent, and
        /// the pair needs no Rigidbody.
        /// </summary>
        static void CheckTriggers()
        {
            List<Collider> live = colliders.Where(c => c.Active).ToList();
            var now = new HashSet<long>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if ((!a.isTrigger && !b.isTrigger) || a.m_GameObject == b.m_GameObject || !a.Active || !b.Active || !a.Overlaps(b)) continue;
                    long key = ((long)Math.Min(a.id, b.id) << 32) | (uint)Math.Max(a.id, b.id);
                    now.Add(key);
                    if (touching.Contains(key)) continue;
                    Collider trigger = a.isTrigger ? a : b, other = a.isTrigger ? b : a;
                    SendAll(trigger.m_GameObject, "OnTriggerEnter", other);
                    SendAll(other.m_GameObject, "OnTriggerEnter", trigger);
                }
            touching = now;
        }

        static void SendAll(GameObject g, string message, object arg)
        {
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Send(mb, message, arg);
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue(type, out Dictionary<string, MethodInfo> map)) methods[type] = map = new Dictionary<string, MethodInfo>();
            if (!map.TryGetValue(name, out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
                map[name] = m;
            }
            return m;
        }

        internal static bool Send(Object target, string message) { return Send(target, message, false, null); }
        internal static bool Send(Object target, string message, object arg) { return Send(target, message, true, arg); }

        static bool Send(Object target, string message, bool withArg, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), message);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length > 1 || (ps.Length == 1 && !withArg)) return false;
            if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType) arg = Activator.CreateInstance(ps[0].ParameterType);
            try { m.Invoke(target, ps.Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
            catch (ArgumentException e) { Debug.LogException(e, target); }
            return true;
        }

        internal static void Register(GameObject g)
        {
            g.order = ++orderCounter;
            objects.Add(g);
        }

        internal static void Added(Component c)
        {
            if (c is Collider col) colliders.Add(col);
            if (!(c is MonoBehaviour mb)) return;
            mb.addIndex = ++seqCounter;
            behaviours.Add(mb);
            if (loading.Count > 0)
            {
                mb.deferred = true;
                loading.Peek().Add(mb);
            }
            if (suppress == 0) Activate(mb);
        }

        static void Activate(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.deferred || suppress > 0 || !mb.m_GameObject.activeInHierarchy || mb.m_GameObject.IsAsset) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.onEnabled && !mb.destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.onEnabled = true;
                Send(mb, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            if (!mb.onEnabled) return;
            mb.onEnabled = false;
            Send(mb, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.m_Enabled) Activate(mb);
            else Deactivate(mb);
        }

        static List<GameObject> Tree(GameObject g, bool activeOnly, List<GameObject> list)
        {
            list.Add(g);
            foreach (Transform t in g.m_Transform.children.ToArray())
                if (!activeOnly || t.m_GameObject.m_ActiveSelf) Tree(t.m_GameObject, activeOnly, list);
            return list;
        }

        internal static void HierarchyChanged(GameObject g, bool was)
        {
            if (suppress > 0 || g.destroyed || g.activeInHierarchy == was) return;
            bool now = !was;
            foreach (GameObject o in Tree(g, true, new List<GameObject>()))
                foreach (Component c in o.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    if (now) Activate(mb);
                    else
                    {
                        foreach (Coroutine r in coroutines)
                            if (r.owner == mb) r.done = true;
                        Deactivate(mb);
                    }
                }
        }

        internal static void ActivateTree(GameObject root)
        {
            if (!root.activeInHierarchy) return;
            foreach (GameObject o in Tree(root, true, new List<GameObject>()))
                foreach (Component c in o.components.ToArray())
                    if (c is MonoBehaviour mb) Activate(mb);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                List<GameObject> tree = Tree(g, false, new List<GameObject>());
                foreach (GameObject o in tree)
                    foreach (Component c in o.components.ToArray())
                        if (c is MonoBehaviour mb) Deactivate(mb);
                foreach (GameObject o in tree)
                    foreach (Component c in o.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
                Transform parent = g.m_Transform.m_Parent;
                if ((object)parent != null) parent.children.Remove(g.m_Transform);
                foreach (GameObject o in tree)
                {
                    o.destroyed = true;
                    foreach (Component c in o.components) c.destroyed = true;
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
                return;
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Deactivate(mb);
                    if (mb.awoken) Send(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.m_GameObject.components.Remove(c);
            }
            else obj.destroyed = true;
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(b => b.destroyed);
        }

        internal static List<Object> SceneObjects(Type type, bool includeInactive)
        {
            var found = new List<Object>();
            foreach (GameObject g in objects.ToArray())
            {
                if (g.destroyed || g.IsAsset || (!includeInactive && !g.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(g)) found.Add(g);
                foreach (Component c in g.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found;
        }

        /// <summary>
        /// The scene is built and activated within this call, whereas Unity's
        /// SceneManager.LoadScene completes in the next frame.
        /// </summary>
        internal static void LoadScene(string name, LoadSceneMode mode)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (mode == LoadSceneMode.Single)
                foreach (GameObject g in objects.ToArray())
                    if (!g.destroyed && (object)g.m_Transform.m_Parent == null && !g.dontDestroy && !g.assetRoot && (g.hideFlags & HideFlags.DontSave) != HideFlags.DontSave)
                        DestroyNow(g);
            var created = new List<MonoBehaviour>();
            loading.Push(created);
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { loading.Pop(); }
            foreach (MonoBehaviour mb in created) mb.deferred = false;
            foreach (MonoBehaviour mb in created.OrderBy(b => b.m_GameObject.order).ThenBy(b => b.addIndex)) Activate(mb);
            int index = sceneNames.IndexOf(name);
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.onEnabled && !mb.destroyed) Send(mb, "OnLevelWasLoaded", index);
        }
    }
}
