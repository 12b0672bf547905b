// Stand-in for the Unity player loop: MonoBehaviour messages in Unity's order, coroutines, Invoke,
// end-of-frame Destroy and scene loading. The host (player/ or a test) calls Engine.Step() once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each Step advances time by exactly this sixtieth of a second, scaled by timeScale,
        /// however much real time has passed, unlike Unity, where the frame time follows the real
        /// frame.
        /// </summary>
        public const float FrameStep = 1f / 60f;
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static bool BuildingAsset;
        static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
        static float _fixedAccumulator;
        /// <summary>Called after the fixed behaviours of each fixed step (2D physics).</summary>
        internal static event Action FixedStep;
        /// <summary>Called each frame after Update and coroutines (tweens, animators, audio, video).</summary>
        internal static event Action LateFrame;
        public static event Action<string> Quit;

        /// <summary>Everything in the loaded scenes, active first-level order.</summary>
        internal static IEnumerable<Object> SceneObjects(bool includeInactive)
        {
            foreach (var r in Roots.ToList())
                foreach (var o in Walk(r, includeInactive)) yield return o;
        }
        /// <summary>The roots of the loaded scenes (kept ones included), for the host's screen.</summary>
        public static IEnumerable<GameObject> SceneRoots() => Roots.Where(r => !r._destroyed).ToList();

        static IEnumerable<Object> Walk(GameObject g, bool inactive)
        {
            if (g._destroyed || (!inactive && !g._active)) yield break;
            yield return g;
            foreach (var c in g._components.ToList()) if (!c._destroyed) yield return c;
            foreach (var ch in g.transform._children.ToList())
                foreach (var o in Walk(ch.gameObject, inactive)) yield return o;
        }

        // ---------- messages ----------
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo Find(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return _methods[(type, name)] = m;
        }
        internal static bool Has(object target, string name) => Find(target.GetType(), name) != null;

        /// <summary>Calls a message method by name (any visibility); an IEnumerator result runs as a coroutine.</summary>
        internal static object Call(object target, string name, object[] args)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return null;
            var ps = m.GetParameters();
            var a = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                a[i] = args != null && i < args.Length ? args[i] : (ps[i].HasDefaultValue ? ps[i].DefaultValue : null);
            object r;
            try { r = m.Invoke(target, a); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
            if (r is IEnumerator en && target is MonoBehaviour mb && name != "GetEnumerator") return mb.StartCoroutine(en);
            return r;
        }

        /// <summary>How many exceptions the game's callbacks threw (each logged, as Unity does, and the frame goes on).</summary>
        public static int Errors;
        internal static void LogException(Exception e) { Errors++; Debug.LogException(e); }

        /// <summary>Brings the behaviours of a subtree (or one behaviour) in line with its active/enabled state.</summary>
        internal static void Refresh(GameObject go, Component only = null)
        {
            if (go._destroyed) return;
            bool live = go.Live;
            foreach (var c in (only != null ? new List<Component> { only } : go._components.ToList()))
            {
                if (!(c is MonoBehaviour b) || b._destroyed) continue;
                if (live && !b._awoken) { b._awoken = true; Call(b, "Awake", null); }
                bool on = live && b.enabled && !b._destroyed && go.Live;
                if (on && !b._onEnabled) { b._onEnabled = true; Call(b, "OnEnable", null); }
                else if (!on && b._onEnabled) { b._onEnabled = false; Call(b, "OnDisable", null); }
                if (!go.Live) b.StopAllCoroutines();
            }
            if (only == null)
                foreach (var ch in go.transform._children.ToList()) Refresh(ch.gameObject);
            if (only == null) Animator.Refresh(go);
        }

        internal static List<MonoBehaviour> LiveBehaviours() =>
            SceneObjects(false).OfType<MonoBehaviour>().Where(b => b._onEnabled).ToList();

        // ---------- destroy ----------
        internal static void ScheduleDestroy(Object o, float at) => _destroyQueue.Add(new KeyValuePair<Object, float>(o, at));

        internal static void DestroyNow(Object o)
        {
            if (o._destroyed) return;
            if (o is GameObject g)
            {
                Deactivate(g);
                Kill(g);
                if (g.transform._parent != null) g.transform._parent._children.Remove(g.transform);
                Roots.Remove(g);
            }
            else if (o is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour b)
                {
                    if (b._onEnabled) { b._onEnabled = false; Call(b, "OnDisable", null); }
                    if (b._awoken) Call(b, "OnDestroy", null);
                    b.StopAllCoroutines();
                    b.CancelInvoke();
                }
                c._destroyed = true;
                c.gameObject?._components.Remove(c);
            }
            else o._destroyed = true;
        }
        static void Deactivate(GameObject g)
        {
            foreach (var b in g._components.OfType<MonoBehaviour>().ToList())
                if (b._onEnabled) { b._onEnabled = false; Call(b, "OnDisable", null); }
            foreach (var ch in g.transform._children.ToList()) Deactivate(ch.gameObject);
        }
        static void Kill(GameObject g)
        {
            foreach (var b in g._components.OfType<MonoBehaviour>().ToList())
            {
                if (b._awoken && !b._destroyed) Call(b, "OnDestroy", null);
                b.StopAllCoroutines();
                b.CancelInvoke();
            }
            foreach (var ch in g.transform._children.ToList()) Kill(ch.gameObject);
            foreach (var c in g._components) c._destroyed = true;
            g._destroyed = true;
        }

        // ---------- the frame ----------
        /// <summary>Clears the world (used by tests between games and by the player at start).</summary>
        public static void Reset()
        {
            foreach (var r in Roots.ToList()) DestroyNow(r);
            Roots.Clear();
            _destroyQueue.Clear();
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            Resources.Reset();
            _fixedAccumulator = 0;
            Application.isQuitting = false;
            Errors = 0;
        }

        /// <summary>Loads a scene now and sends OnApplicationFocus(true) as the player does at start.</summary>
        public static void Start(string scene)
        {
            Reset();
            SceneManager.LoadNow(scene);
            foreach (var b in LiveBehaviours()) Call(b, "OnApplicationFocus", new object[] { true });
        }

        public static void Step()
        {
            Time.Advance(FrameStep);
            if (Time.timeScale > 0)
            {
                _fixedAccumulator += FrameStep * Time.timeScale;
                while (_fixedAccumulator >= Time.fixedDeltaTime)
                {
                    _fixedAccumulator -= Time.fixedDeltaTime;
                    Time.inFixed = true;
                    foreach (var b in LiveBehaviours()) if (b._started && b._onEnabled) Call(b, "FixedUpdate", null);
                    FixedStep?.Invoke();
                    Time.inFixed = false;
                }
            }
            foreach (var b in LiveBehaviours())
                if (!b._started && b._onEnabled) { b._started = true; Call(b, "Start", null); }
            foreach (var b in LiveBehaviours()) if (b._started && b._onEnabled) Call(b, "Update", null);
            foreach (var b in SceneObjects(false).OfType<MonoBehaviour>().ToList()) b.RunInvokes();
            foreach (var b in SceneObjects(false).OfType<MonoBehaviour>().ToList()) b.RunCoroutines(false);
            if (LateFrame != null)
                foreach (Action a in LateFrame.GetInvocationList())
                    try { a(); } catch (Exception e) { LogException(e); }
            foreach (var b in LiveBehaviours()) if (b._started && b._onEnabled) Call(b, "LateUpdate", null);
            foreach (var b in SceneObjects(false).OfType<MonoBehaviour>().ToList()) b.RunCoroutines(true);
            var due = _destroyQueue.Where(p => p.Value <= Time.time + 1e-4f).ToList();
            foreach (var p in due) { _destroyQueue.Remove(p); DestroyNow(p.Key); }
            Input.EndFrame();
            SceneManager.EndFrame();
        }

        internal static void RequestQuit()
        {
            if (Application.isQuitting) return;
            Application.isQuitting = true;
            foreach (var b in LiveBehaviours()) Call(b, "OnApplicationQuit", null);
            Quit?.Invoke("quit");
        }
    }

    public class YieldInstruction { }
    /// <summary>
    /// This class is no IEnumerator, and keepWaiting is virtual and false here, unlike Unity, where
    /// CustomYieldInstruction is an abstract IEnumerator whose keepWaiting is abstract.
    /// </summary>
    public class CustomYieldInstruction : YieldInstruction { public virtual bool keepWaiting => false; }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float s) { seconds = s; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float until;
        internal bool done;
        internal string method;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool _awoken, _onEnabled, _started;
        [NonSerialized] readonly List<Coroutine> _coroutines = new List<Coroutine>();
        [NonSerialized] readonly List<(string name, float at, float repeat)> _invokes = new List<(string, float, float)>();

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var en = Engine.Call(this, methodName, value == null ? null : new[] { value });
            var co = en as Coroutine;
            if (co != null) co.method = methodName;
            return co;
        }
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (_gameObject == null || !_gameObject.Live)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine();
            co.stack.Push(routine);
            _coroutines.Add(co);
            Resume(co);
            return co;
        }
        public void StopCoroutine(string methodName) { foreach (var c in _coroutines.Where(c => c.method == methodName).ToList()) Stop(c); }
        public void StopCoroutine(Coroutine c) { if (c != null) Stop(c); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in _coroutines.Where(c => c.stack.Contains(routine)).ToList()) Stop(c); }
        public void StopAllCoroutines() { foreach (var c in _coroutines.ToList()) Stop(c); }
        void Stop(Coroutine c) { c.done = true; _coroutines.Remove(c); }

        static void Resume(Coroutine co)
        {
            co.wait = null;
            while (co.stack.Count > 0 && !co.done)
            {
                var top = co.stack.Peek();
                if (!top.MoveNext()) { co.stack.Pop(); continue; }
                var cur = top.Current;
                if (cur is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = cur ?? "frame";
                if (cur is WaitForSeconds w) co.until = Time.time + w.seconds;
                return;
            }
            co.done = true;
        }

        internal void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in _coroutines.ToList())
            {
                if (co.done || _destroyed || !_gameObject.Live) continue;
                bool ready;
                switch (co.wait)
                {
                    case WaitForEndOfFrame _: ready = endOfFrame; break;
                    case WaitForSeconds _: ready = !endOfFrame && Time.time >= co.until - 1e-5f; break;
                    case AsyncOperation op: ready = !endOfFrame && op.isDone; break;
                    case Coroutine other: ready = !endOfFrame && other.done; break;
                    case CustomYieldInstruction cy: ready = !endOfFrame && !cy.keepWaiting; break;
                    // WaitForFixedUpdate lands in this default branch, so it resumes in the next
                    // frame's coroutine pass after Update, unlike Unity, which resumes it right
                    // after a fixed step.
                    default: ready = !endOfFrame; break;
                }
                if (ready) Resume(co);
            }
            _coroutines.RemoveAll(c => c.done);
        }

        public void Invoke(string methodName, float time) => _invokes.Add((methodName, Time.time + time, -1));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => _invokes.Add((methodName, Time.time + time, repeatRate));
        public void CancelInvoke() => _invokes.Clear();
        public void CancelInvoke(string methodName) => _invokes.RemoveAll(i => i.name == methodName);
        public bool IsInvoking(string methodName) => _invokes.Any(i => i.name == methodName);
        public bool IsInvoking() => _invokes.Count > 0;

        internal void RunInvokes()
        {
            if (_destroyed || !_gameObject.Live) return;
            foreach (var inv in _invokes.ToList())
            {
                if (Time.time + 1e-5f < inv.at || !_invokes.Contains(inv)) continue;
                _invokes.Remove(inv);
                if (inv.repeat > 0) _invokes.Add((inv.name, inv.at + inv.repeat, inv.repeat));
                Engine.Call(this, inv.name, null);
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        static float _delta;
        internal static bool inFixed;
        public static float deltaTime => inFixed ? fixedDeltaTime : _delta * timeScale;
        public static float unscaledDeltaTime => _delta;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// The real time since startup is only the unscaled frame steps added up, not wall-clock
        /// time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }
        internal static void Advance(float dt) { _delta = dt; time += dt * timeScale; unscaledTime += dt; frameCount++; }
        internal static void Reset() { timeScale = 1; time = 0; unscaledTime = 0; frameCount = 0; _delta = 0; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The header text is dropped in this stub, unlike Unity, where HeaderAttribute keeps it in its
    /// header field; TooltipAttribute and TextAreaAttribute drop their arguments in the same way,
    /// though Unity keeps tooltip, minLines and maxLines.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
}
