// Stand-in for the Unity player loop: it keeps the scene, calls the life-cycle methods by name through
// reflection, runs coroutines, Invoke, fixed steps with 2D triggers, and destroys objects at frame end.
// The example program (the Unity player's part) and the tests drive it with Run/Step.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
        internal virtual bool KeepWaiting => false;
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal IEnumerator _root;
        internal string _name;
        internal bool _done;
        internal object _wait;
        internal float _until;
        internal override bool KeepWaiting => !_done;
    }

    public static class Engine
    {
        static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_startQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float time)> s_destroy = new List<(Object, float)>();
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        internal static readonly List<Collider2D> s_colliders = new List<Collider2D>();
        static readonly HashSet<(Collider2D, Collider2D)> s_contacts = new HashSet<(Collider2D, Collider2D)>();
        static readonly ConcurrentQueue<Action> s_posted = new ConcurrentQueue<Action>();
        static readonly ConcurrentDictionary<(Type, string), MethodInfo> s_methods = new ConcurrentDictionary<(Type, string), MethodInfo>();
        static int s_building;
        static string s_pendingScene;
        static AsyncOperation s_pendingOp;
        internal static readonly Stopwatch s_clock = Stopwatch.StartNew();
        static double s_lastFrame = -1, s_fixedAcc;

        class InvokeEntry { public MonoBehaviour mb; public string name; public float time, repeat; }

        /// <summary>The example installs this: it builds the named scene (called by SceneManager.LoadScene).</summary>
        public static Action<string> SceneBuilder;
        public static string ActiveScene { get; private set; } = "";
        /// <summary>Every log line, toast and scene change goes through here (the example prints them).</summary>
        public static Action<string> Output = Console.WriteLine;

        sealed class BuildScope : IDisposable { public void Dispose() => s_building--; }
        /// <summary>Objects made inside this scope (prefabs, assets) stay out of the scene and its life cycle.</summary>
        public static IDisposable Building() { s_building++; return new BuildScope(); }
        internal static bool IsBuilding => s_building > 0;

        internal static void AddRoot(GameObject go)
        {
            if (IsBuilding || go._destroyed) return;
            go._inScene = true;
            if (!s_roots.Contains(go)) s_roots.Add(go);
            go.RefreshActive();
        }
        /// <summary>Puts a root built inside Building() into the scene (its Awake/OnEnable run now).</summary>
        public static void Spawn(params GameObject[] roots)
        {
            // 先全部放进场景，再激活：Awake 时场景里的物体都已可查找
            foreach (var r in roots) { r._inScene = true; if (!s_roots.Contains(r)) s_roots.Add(r); }
            foreach (var r in roots) r.RefreshActive();
        }
        internal static void RemoveRoot(GameObject go) => s_roots.Remove(go);
        internal static IEnumerable<GameObject> Roots() => s_roots.Where(r => !r._destroyed && r.transform._parent == null).ToArray();
        internal static IEnumerable<GameObject> AllSceneObjects() => Roots().SelectMany(r => r.Walk(true));
        /// <summary>Scene objects and the assets that code has loaded (Resources.FindObjectsOfTypeAll).</summary>
        public static IEnumerable<GameObject> SceneObjects => AllSceneObjects();

        public static void Post(Action a) => s_posted.Enqueue(a);

        internal static MethodInfo FindMethod(Type t, string name)
        {
            return s_methods.GetOrAdd((t, name), k =>
            {
                for (var ty = k.Item1; ty != null && ty != typeof(MonoBehaviour); ty = ty.BaseType)
                {
                    var ms = ty.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == k.Item2 && !m.IsGenericMethod).ToArray();
                    if (ms.Length > 0) return ms.OrderBy(m => m.GetParameters().Length).First();
                }
                return null;
            });
        }

        static object Call(MonoBehaviour mb, MethodInfo m, object arg)
        {
            try
            {
                var ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { ps[0].ParameterType.IsInstanceOfType(arg) || arg == null ? arg : Convert.ChangeType(arg, ps[0].ParameterType) };
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static bool CallByName(MonoBehaviour mb, string name, object arg = null)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            var r = Call(mb, m, arg);
            if (r is IEnumerator it && !mb._destroyed && mb.gameObject.activeInHierarchy) StartCoroutine(mb, it);
            return true;
        }

        static void Message(MonoBehaviour mb, string name, object arg = null)
        {
            if (!mb._destroyed) CallByName(mb, name, arg);
        }

        /// <summary>Wakes and enables a component added inside Building() to a live object (the example's add command).</summary>
        public static void Activate(Component c)
        {
            if (c._destroyed) return;
            if (c is Collider2D col) { if (!s_colliders.Contains(col)) s_colliders.Add(col); return; }
            if (!(c is MonoBehaviour mb)) return;
            if (!mb._awoken)
            {
                mb._awoken = true;
                s_behaviours.Add(mb);
                Message(mb, "Awake");
                if (!mb.gameObject.activeInHierarchy) return;
            }
            if (mb.enabled) EnableChanged(mb, true);
        }

        internal static void Deactivate(Component c)
        {
            if (c is Collider2D col) { s_colliders.Remove(col); DropContacts(col); return; }
            if (!(c is MonoBehaviour mb) || !mb._awoken) return;
            if (mb.enabled) Message(mb, "OnDisable");
            StopAllCoroutines(mb);
        }

        internal static void EnableChanged(MonoBehaviour mb, bool on)
        {
            if (on)
            {
                Message(mb, "OnEnable");
                if (!mb._started && !mb._startQueued) { mb._startQueued = true; s_startQueue.Add(mb); }
            }
            else Message(mb, "OnDisable");
        }

        internal static void ScheduleDestroy(Object obj, float t) => s_destroy.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            if (obj is GameObject go)
            {
                if (go._wasActive) { go._activeSelf = false; go.RefreshActive(); }
                foreach (var g in go.Walk(true).Reverse().ToArray())
                {
                    foreach (var c in g._components.ToArray()) DestroyComponent(c);
                    g._destroyed = true;
                }
                go.transform._parent?._children.Remove(go.transform);
                s_roots.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c.gameObject._wasActive) Deactivate(c);
                DestroyComponent(c);
                c.gameObject._components.Remove(c);
            }
            else obj._destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c._destroyed) return;
            if (c is MonoBehaviour mb && mb._awoken) Message(mb, "OnDestroy");
            if (c is Collider2D col) { s_colliders.Remove(col); DropContacts(col); }
            if (c is MonoBehaviour m)
            {
                StopAllCoroutines(m);
                CancelInvoke(m, null);
                s_behaviours.Remove(m);
            }
            c._destroyed = true;
        }

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator it, string name = null)
        {
            if (it == null) return null;
            var co = new Coroutine { _owner = mb, _root = it, _name = name };
            co._stack.Push(it);
            Advance(co);
            if (!co._done) s_coroutines.Add(co);
            return co;
        }

        // 运行协程到下一个等待点
        static void Advance(Coroutine co)
        {
            while (co._stack.Count > 0)
            {
                var it = co._stack.Peek();
                bool more;
                try { more = it.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co._done = true; return; }
                if (co._done) return;
                if (!more) { co._stack.Pop(); continue; }
                var cur = it.Current;
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction)) { co._stack.Push(nested); continue; }
                co._wait = cur;
                if (cur is WaitForSeconds w) co._until = Time.time + w._seconds;
                return;
            }
            co._done = true;
        }

        static bool Ready(Coroutine co, string phase)
        {
            switch (co._wait)
            {
                case WaitForSeconds _: return phase == "update" && Time.time >= co._until;
                case WaitForFixedUpdate _: return phase == "fixed";
                case YieldInstruction y: return phase == "update" && !y.KeepWaiting;
                case CustomYieldInstruction c: return phase == "update" && !c.keepWaiting;
                default: return phase == "update";
            }
        }

        static void RunCoroutines(string phase)
        {
            foreach (var co in s_coroutines.ToArray())
            {
                if (co._done || !Ready(co, phase)) continue;
                co._wait = null;
                Advance(co);
            }
            s_coroutines.RemoveAll(c => c._done);
        }

        internal static void StopCoroutine(MonoBehaviour mb, Coroutine c) { if (c != null && c._owner == mb) c._done = true; }
        internal static void StopCoroutine(MonoBehaviour mb, IEnumerator it) { foreach (var c in s_coroutines) if (c._owner == mb && c._root == it) c._done = true; }
        internal static void StopCoroutine(MonoBehaviour mb, string name) { foreach (var c in s_coroutines) if (c._owner == mb && c._name == name) c._done = true; }
        internal static void StopAllCoroutines(MonoBehaviour mb) { foreach (var c in s_coroutines) if (c._owner == mb) c._done = true; }

        // ---------- Invoke ----------
        internal static void Invoke(MonoBehaviour mb, string name, float t, float repeat)
        {
            if (FindMethod(mb.GetType(), name) == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called."); return; }
            s_invokes.Add(new InvokeEntry { mb = mb, name = name, time = Time.time + t, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string name) => s_invokes.RemoveAll(e => e.mb == (object)mb && (name == null || e.name == name));
        internal static bool IsInvoking(MonoBehaviour mb, string name) => s_invokes.Any(e => e.mb == (object)mb && (name == null || e.name == name));

        static void RunInvokes()
        {
            foreach (var e in s_invokes.OrderBy(e => e.time).ToArray())
            {
                if (e.time > Time.time || !s_invokes.Contains(e)) continue;
                if (e.repeat > 0) e.time += e.repeat; else s_invokes.Remove(e);
                if (!e.mb._destroyed) CallByName(e.mb, e.name);
            }
        }

        // ---------- 2D triggers ----------
        static void DropContacts(Collider2D col)
        {
            foreach (var p in s_contacts.Where(p => p.Item1 == (object)col || p.Item2 == (object)col).ToArray())
            {
                s_contacts.Remove(p);
                SendTrigger(p.Item1, p.Item2, "OnTriggerExit2D");
            }
        }
        static void SendTrigger(Collider2D a, Collider2D b, string msg)
        {
            foreach (var (x, y) in new[] { (a, b), (b, a) })
                if (!x.gameObject._destroyed)
                    foreach (var c in x.gameObject._components.OfType<MonoBehaviour>().ToArray())
                        if (c.isActiveAndEnabled) Message(c, msg, y);
        }
        /// <summary>
        /// Only OnTriggerEnter2D and OnTriggerExit2D are sent, at most once per fixed step, for
        /// overlapping active colliders on different objects, and this method looks at no
        /// Rigidbody2D. Unity also sends OnTriggerStay2D while a pair stays in contact, sends
        /// collision messages for contacts between non-trigger colliders, and needs a Rigidbody2D
        /// on one collider of the pair.
        /// </summary>
        static void RunPhysics()
        {
            var cols = s_colliders.Where(c => c.isActiveAndEnabled).ToArray();
            var shapes = cols.Select(c => c.WorldShape()).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                {
                    if (cols[i].gameObject == cols[j].gameObject || !Collider2D.Overlap(shapes[i], shapes[j])) continue;
                    var key = cols[i].GetInstanceID() < cols[j].GetInstanceID() ? (cols[i], cols[j]) : (cols[j], cols[i]);
                    now.Add(key);
                }
            foreach (var p in s_contacts.Where(p => !now.Contains(p)).ToArray()) { s_contacts.Remove(p); SendTrigger(p.Item1, p.Item2, "OnTriggerExit2D"); }
            foreach (var p in now.Where(p => !s_contacts.Contains(p)).ToArray())
            {
                if (p.Item1._destroyed || p.Item2._destroyed) continue;
                s_contacts.Add(p); SendTrigger(p.Item1, p.Item2, "OnTriggerEnter2D");
            }
        }

        // ---------- frames ----------
        static void RunStarts()
        {
            while (s_startQueue.Count > 0)
            {
                var list = s_startQueue.ToArray();
                s_startQueue.Clear();
                foreach (var mb in list)
                {
                    mb._startQueued = false;
                    if (mb._started || mb._destroyed) continue;
                    if (!mb.isActiveAndEnabled) continue;
                    mb._started = true;
                    Message(mb, "Start");
                }
            }
        }

        static void ForEachLive(string method)
        {
            foreach (var mb in s_behaviours.ToArray())
            {
                if (!mb._started || mb._destroyed || !mb.isActiveAndEnabled) continue;
                var m = FindMethod(mb.GetType(), method);
                if (m != null) Call(mb, m, null);
            }
        }

        /// <summary>Runs one frame of dt seconds: starts, fixed steps, Update, coroutines, Invoke, LateUpdate, destroys, scene change.</summary>
        public static void Step(float dt)
        {
            while (s_posted.TryDequeue(out var a)) { try { a(); } catch (Exception e) { Debug.LogException(e); } }
            float sdt = Math.Min(dt, Time.maximumDeltaTime) * Time.timeScale;
            RunStarts();
            s_fixedAcc += sdt;
            float frameTime = Time.time + sdt;
            Time.inFixed = true;
            while (s_fixedAcc >= Time.fixedDeltaTime && Time.timeScale > 0)
            {
                s_fixedAcc -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                ForEachLive("FixedUpdate");
                RunPhysics();
                RunCoroutines("fixed");
            }
            Time.inFixed = false;
            Time.time = frameTime;
            Time.deltaTime = sdt;
            RunStarts();
            Input.BeginFrame();
            ForEachLive("Update");
            RunCoroutines("update");
            RunInvokes();
            ForEachLive("LateUpdate");
            // OnRenderObject is called once per frame for each started, active and enabled
            // behaviour, with no camera involved. Unity calls it after each camera renders the
            // scene.
            ForEachLive("OnRenderObject");
            foreach (var d in s_destroy.Where(d => d.time <= Time.time).ToArray()) { s_destroy.Remove(d); DestroyNow(d.obj); }
            Input.EndFrame();
            if (s_pendingScene != null) LoadPending();
        }

        /// <summary>Runs frames in real time (about 60 a second) for the given seconds, or until the condition holds.</summary>
        public static bool Run(float seconds, Func<bool> until = null)
        {
            double end = s_clock.Elapsed.TotalSeconds + seconds;
            while (s_clock.Elapsed.TotalSeconds < end)
            {
                if (until != null && until()) return true;
                Frame();
                double wait = 1.0 / 60 - (s_clock.Elapsed.TotalSeconds - s_lastFrame);
                if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
            return until != null && until();
        }

        /// <summary>One real-time frame: its length is the time since the last one.</summary>
        public static void Frame()
        {
            double now = s_clock.Elapsed.TotalSeconds;
            float dt = s_lastFrame < 0 ? 1f / 60 : (float)(now - s_lastFrame);
            s_lastFrame = now;
            Step(dt);
        }

        // ---------- scenes ----------
        internal static void RequestScene(string name, AsyncOperation op)
        {
            s_pendingScene = name; s_pendingOp = op;
        }

        /// <summary>Replaces the scene now: everything not kept by DontDestroyOnLoad goes, then the builder builds the new one.</summary>
        public static void LoadScene(string name)
        {
            foreach (var r in s_roots.ToArray()) if (!r._dontDestroy) DestroyNow(r);
            // This also drops delayed destroys aimed at DontDestroyOnLoad objects, even though
            // those objects survive the load. Unity still destroys them when their delay runs out.
            s_destroy.Clear();
            ActiveScene = name;
            Output("[scene] " + name);
            if (SceneBuilder == null) Debug.LogError("no scene builder installed");
            else try { SceneBuilder(name); } catch (Exception e) { Debug.LogException(e); }
            SceneManagement.SceneManager.RaiseLoaded(name);
        }

        static void LoadPending()
        {
            var name = s_pendingScene; var op = s_pendingOp;
            s_pendingScene = null; s_pendingOp = null;
            LoadScene(name);
            if (op != null) op._done = true;
        }

        /// <summary>Clears the whole engine state (tests start each case on an empty world).</summary>
        public static void Reset()
        {
            foreach (var r in s_roots.ToArray()) DestroyNow(r);
            s_roots.Clear(); s_behaviours.Clear(); s_startQueue.Clear(); s_coroutines.Clear(); s_destroy.Clear();
            s_invokes.Clear(); s_colliders.Clear(); s_contacts.Clear(); s_pendingScene = null; s_pendingOp = null;
            while (s_posted.TryDequeue(out _)) { }
            ActiveScene = ""; s_lastFrame = -1;
        }
    }

    public static class Time
    {
        public static float time { get => inFixed ? fixedTime : _time; internal set => _time = value; }
        static float _time;
        internal static bool inFixed;
        public static float deltaTime { get => inFixed ? fixedDeltaTime : _dt; internal set => _dt = value; }
        static float _dt = 1f / 60;
        /// <summary>The project's time setting: 0.001 s a fixed step (s_danren, s_duoren, s_jiemu count steps as ms).</summary>
        public static float fixedDeltaTime { get; set; } = 0.001f;
        public static float fixedTime { get; internal set; }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup => (float)Engine.s_clock.Elapsed.TotalSeconds;
    }
}
