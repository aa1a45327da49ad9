// Stand-in for the Unity engine's player loop. Not a Unity API: the host program (and the tests)
// register scene setups here, load scenes and drive frames. One frame runs, in order: Start of new
// behaviours, Invoke calls that are due, Update, coroutines, work posted from other threads (HTTP
// replies, which the frame waits for), LateUpdate, 2D collisions, OnGUI, end-of-frame coroutines,
// destruction, a pending scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Queue<Action> posted = new Queue<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int nextOrder, suspended;
        static bool loading;
        static string pendingScene;

        internal static UnityEngine.SceneManagement.Scene activeScene = new UnityEngine.SceneManagement.Scene("", -1);

        /// <summary>Every line Debug writes, in order, since the last Reset.</summary>
        public static readonly List<string> LogLines = new List<string>();
        /// <summary>Where Debug lines go besides LogLines; the host prints them.</summary>
        public static Action<string> Output = Console.WriteLine;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        class InvokeEntry { public MonoBehaviour mb; public string method; public float due, rate; }

        /// <summary>Adds a scene to the build list; its build index is the order of registration.</summary>
        public static void RegisterScene(string name, Action setup) => scenes.Add(new KeyValuePair<string, Action>(name, setup));
        public static IEnumerable<string> SceneNames => scenes.Select(s => s.Key);
        internal static int BuildIndexOf(string name) => scenes.FindIndex(s => s.Key == name);
        internal static string SceneNameAt(int index) => index >= 0 && index < scenes.Count ? scenes[index].Key : null;

        /// <summary>
        /// Destroys every object, clears time, input, logs and pending work, and points PlayerPrefs at
        /// dataPath; the registered scenes stay.
        /// </summary>
        public static void Reset(string dataPath)
        {
            foreach (GameObject g in objects.ToList()) DestroyNow(g);
            objects.Clear(); pendingStart.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear();
            lock (posted) posted.Clear();
            pendingScene = null; loading = false; suspended = 0;
            activeScene = new UnityEngine.SceneManagement.Scene("", -1);
            QuitRequested = false;
            LogLines.Clear();
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Load();
            VoxelBusters.NativePlugins.NPBinding.Reset();
            Networking.NetworkServer.Reset();
            Networking.NetworkManager.ClientAttempts.Clear();
            Purchasing.StoreController.Paying = false;
        }

        /// <summary>Loads a scene at once, outside a frame.</summary>
        public static void LoadScene(string name) { pendingScene = name; DoPendingLoad(); }

        /// <summary>Runs frames of FrameTime for the given seconds, stopping early on Application.Quit.</summary>
        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < n && !QuitRequested; i++) Frame();
        }

        /// <summary>Queues work from another thread to run on the main thread in the next frame.</summary>
        public static void Post(Action action) { lock (posted) posted.Enqueue(action); }

        public static void Frame()
        {
            // Every frame is exactly FrameTime (1/60 s) of game time, scaled by timeScale,
            // whatever the wall clock does, unlike Unity, whose frame lengths vary.
            Time.Advance(FrameTime);
            Input.BeginFrame();
            RunPendingStarts();
            RunInvokes();
            foreach (MonoBehaviour mb in Behaviours()) if (mb.started) Send(mb, "Update");
            RunCoroutines(false);
            StandInHttp.WaitForReplies();
            while (true)
            {
                Action a;
                lock (posted) { if (posted.Count == 0) break; a = posted.Dequeue(); }
                Guard(a);
            }
            foreach (MonoBehaviour mb in Behaviours()) if (mb.started) Send(mb, "LateUpdate");
            // 2D physics steps once here, after LateUpdate, and no FixedUpdate message is sent;
            // Unity steps physics in its fixed-update phase before Update, possibly several times
            // or not at all in one frame.
            Physics2D.Simulate();
            GUI.BeginFrame();
            // OnGUI is sent once a frame; Unity calls it at least twice a frame, for layout and
            // repaint, and again for input events.
            foreach (MonoBehaviour mb in Behaviours()) if (mb.started) Send(mb, "OnGUI");
            RunCoroutines(true);
            RunDestroys();
            DoPendingLoad();
            PlayerPrefs.Flush();
        }

        // ---- objects and scenes ----

        internal static void Register(GameObject g) { g.order = nextOrder++; objects.Add(g); }

        internal static bool IsAsset(GameObject g) => g.transform.root.gameObject.isAsset;

        /// <summary>A template object outside every scene (a prefab): it never runs and Find never sees it.</summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name) { isAsset = true };
        }

        /// <summary>The objects of the loaded scenes, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects() => objects.Where(g => !g.destroyed && !IsAsset(g)).ToList();

        static List<MonoBehaviour> Behaviours() =>
            objects.Where(g => !g.destroyed && g.activeInHierarchy && !IsAsset(g))
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.enabled).ToList();

        internal static void SceneLoadRequested(string name) => pendingScene = name;

        static void DoPendingLoad()
        {
            if (pendingScene == null) return;
            string name = pendingScene;
            pendingScene = null;
            int index = BuildIndexOf(name);
            if (index < 0)
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject g in objects.Where(o => !o.destroyed && o.transform.parent == null && !o.keepOnLoad && !o.isAsset).ToList())
                DestroyNow(g);
            activeScene = new UnityEngine.SceneManagement.Scene(name, index);
            Time.LevelLoaded();
            Debug.Log($"Loading scene {name}");
            loading = true;
            try { scenes[index].Value(); }
            finally { loading = false; }
            foreach (GameObject g in Objects()) if (g.activeInHierarchy) Activate(g, false);
        }

        // ---- lifecycle ----

        internal static void ComponentAdded(Component c)
        {
            if (loading || suspended > 0 || !(c is MonoBehaviour mb) || IsAsset(c.gameObject)) return;
            if (c.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            if (loading || suspended > 0 || IsAsset(g)) return;
            if (nowActive) Activate(g, true);
            else Deactivate(g);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (loading || suspended > 0 || IsAsset(mb.gameObject)) return;
            if (mb.enabled) Wake(mb);
            else if (mb.onEnableCalled) { mb.onEnableCalled = false; Send(mb, "OnDisable"); }
        }

        static void Activate(GameObject g, bool recurse)
        {
            if (!g.activeInHierarchy) return;
            foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList()) Wake(mb);
            if (recurse) foreach (Transform c in g.transform.children.ToList()) Activate(c.gameObject, true);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Send(mb, "OnEnable");
            }
            if (!mb.started && !mb.startQueued) { mb.startQueued = true; pendingStart.Add(mb); }
        }

        static void Deactivate(GameObject g)
        {
            foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
            {
                StopCoroutines(mb);
                if (mb.onEnableCalled) { mb.onEnableCalled = false; Send(mb, "OnDisable"); }
            }
            foreach (Transform c in g.transform.children.ToList()) if (c.gameObject.activeSelf) Deactivate(c.gameObject);
        }

        static void RunPendingStarts()
        {
            while (pendingStart.Count > 0)
            {
                List<MonoBehaviour> batch = pendingStart.OrderBy(m => m.gameObject.order).ToList();
                pendingStart.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.startQueued = false;
                    if (mb.destroyed || mb.started || !mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    if (Send(mb, "Start") is IEnumerator e) StartCoroutine(mb, e);
                }
            }
        }

        // ---- messages ----

        /// <summary>Calls the named method of the behaviour, of any visibility, with or without the argument.</summary>
        public static object Send(MonoBehaviour mb, string message, object arg = null)
        {
            MethodInfo m = Find(mb.GetType(), message);
            if (m == null) return null;
            object result = null;
            Guard(() => result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }));
            return result;
        }

        static MethodInfo Find(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out MethodInfo m)) return m;
            for (Type x = t; x != null && m == null; x = x.BaseType)
                m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= 1);
            methods[(t, name)] = m;
            return m;
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogError($"{e.GetType().Name}: {e.Message}\n{e.StackTrace}");
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            if (routine == null) { co.done = true; return co; }
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines) if (c.owner == (object)mb) c.done = true;
        }

        static void Step(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; return; }
                IEnumerator top = co.stack.Peek();
                bool more = false;
                Guard(() => more = top.MoveNext());
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                switch (top.Current)
                {
                    case WaitForSeconds w:
                        co.resumeAt = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _:
                        co.endOfFrame = true; return;
                    case Coroutine c:
                        if (c.done) continue;
                        co.waitFor = c; return;
                    case CustomYieldInstruction y:
                        co.stack.Push(y); continue;
                    case IEnumerator e:
                        co.stack.Push(e); continue;
                    default:
                        return;
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || co.owner.destroyed) { co.done = true; continue; }
                if (endOfFrame) { if (co.endOfFrame) { co.endOfFrame = false; Step(co); } continue; }
                if (co.endOfFrame || co.lastFrame == Time.frameCount) continue;
                if (co.waitFor != null)
                {
                    if (!co.waitFor.done) continue;
                    co.waitFor = null;
                }
                else if (co.resumeAt >= 0)
                {
                    if (Time.time < co.resumeAt) continue;
                    co.resumeAt = -1;
                }
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate) =>
            invokes.Add(new InvokeEntry { mb = mb, method = method, due = Time.time + time, rate = rate });

        internal static void CancelInvoke(MonoBehaviour mb, string method) =>
            invokes.RemoveAll(i => i.mb == (object)mb && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToList())
            {
                if (!invokes.Contains(e)) continue;
                if (e.mb.destroyed) { invokes.Remove(e); continue; }
                if (Time.time < e.due) continue;
                if (e.rate > 0) e.due += e.rate; else invokes.Remove(e);
                MethodInfo m = Find(e.mb.GetType(), e.method);
                if (m == null) Debug.LogError($"Trying to Invoke method: {e.mb.GetType().Name}.{e.method} couldn't be called.");
                else Guard(() => m.Invoke(e.mb, null));
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object o, float t) => toDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + t));

        static void RunDestroys()
        {
            foreach (var kv in toDestroy.Where(k => Time.time >= k.Value).ToList())
            {
                toDestroy.Remove(kv);
                switch (kv.Key)
                {
                    case GameObject g: DestroyNow(g); break;
                    case Component c: DestroyComponent(c); break;
                    default: kv.Key.destroyed = true; break;
                }
            }
        }

        static void DestroyNow(GameObject g)
        {
            if (g.destroyed) return;
            foreach (Transform c in g.transform.children.ToList()) DestroyNow(c.gameObject);
            foreach (Component c in g.components.ToList()) if (!(c is Transform)) DestroyComponent(c);
            g.transform.parentT?.children.Remove(g.transform);
            g.destroyed = true;
            g.transform.destroyed = true;
            objects.Remove(g);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                CancelInvoke(mb, null);
                if (mb.onEnableCalled) { mb.onEnableCalled = false; Send(mb, "OnDisable"); }
                if (mb.awoken) Send(mb, "OnDestroy");
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        // ---- cloning ----

        internal static void Suspend(bool on) => suspended += on ? 1 : -1;

        internal static void Activated(GameObject clone)
        {
            if (!loading && !IsAsset(clone) && clone.activeInHierarchy) Activate(clone, true);
        }
    }
}
