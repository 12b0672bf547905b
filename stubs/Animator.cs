// Stand-in for Unity's Animator: parameters, speed, and a plain controller file (Resources/*.controller)
// whose states have a length, a loop flag and StateMachineBehaviours; transitions on parameters or at a
// state's end. OnStateEnter/Update/Exit are called as Unity does. Nothing is animated.
//
//   param Status int 0                # int, bool, float or trigger, with a default
//   state Run 0.5 loop: RoleRun       # the first state is the default one
//   state Jump 0.4: RoleJump, RoleAttack
//   Run -> Jump when Status == 2      # ==, !=, >, <; "Flag", "!Flag", "trigger Hurt"; joined by "and"
//   Jump -> Run at end                # at end [when ...]: once normalizedTime reaches 1
//   any -> Hurt when trigger Hurt     # from any state but the target itself
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal class State { public string name; public float length; public bool loop; public string[] behaviours; }
        internal class Transition { public string from, to; public bool atEnd; public List<string[]> conds = new List<string[]>(); }
        internal readonly List<State> states = new List<State>();
        internal readonly List<Transition> transitions = new List<Transition>();
        internal readonly Dictionary<string, (string type, float value)> parameters = new Dictionary<string, (string, float)>();
        public AnimationClip[] animationClips => states.Select(s => new AnimationClip { name = s.name, length = s.length }).ToArray();

        internal static RuntimeAnimatorController Parse(string file)
        {
            var c = new RuntimeAnimatorController();
            foreach (var raw in File.ReadAllLines(file))
            {
                var line = raw.Split('#')[0].Trim();
                if (line.Length == 0) continue;
                var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (w[0] == "param")
                    c.parameters[w[1]] = (w[2], w.Length > 3 ? (w[3] == "true" ? 1 : w[3] == "false" ? 0 : float.Parse(w[3], CultureInfo.InvariantCulture)) : 0);
                else if (w[0] == "state")
                {
                    var parts = line.Split(':');
                    var h = parts[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    c.states.Add(new State
                    {
                        name = h[1], length = float.Parse(h[2], CultureInfo.InvariantCulture), loop = h.Contains("loop"),
                        behaviours = parts.Length > 1 ? parts[1].Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray() : new string[0]
                    });
                }
                else
                {
                    var t = new Transition { from = w[0], to = w[2] };
                    int i = 3;
                    if (i < w.Length && w[i] == "at") { t.atEnd = true; i += 2; }
                    if (i < w.Length && w[i] == "when")
                        foreach (var cond in string.Join(" ", w.Skip(i + 1)).Split(" and "))
                            t.conds.Add(cond.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                    c.transitions.Add(t);
                }
            }
            return c;
        }
    }

    public class AnimationClip : Object { public float length; }
    public struct AnimatorClipInfo { public AnimationClip clip { get; internal set; } public float weight => 1; }

    public struct AnimatorStateInfo
    {
        internal string _name;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool loop { get; internal set; }
        public bool IsName(string name) => _name == name || name.EndsWith("." + _name);
        public int shortNameHash => Animator.StringToHash(_name ?? "");
        public int fullPathHash => Animator.StringToHash("Base Layer." + _name);
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorUpdateMode updateMode;
        public float speed = 1;
        [NonSerialized] readonly Dictionary<string, float> _params = new Dictionary<string, float>();
        [NonSerialized] readonly HashSet<string> _triggers = new HashSet<string>();
        [NonSerialized] RuntimeAnimatorController.State _state;
        [NonSerialized] Dictionary<string, StateMachineBehaviour[]> _behaviours;
        [NonSerialized] float _time;
        [NonSerialized] bool _running, _entered;
        static readonly List<Animator> _all = new List<Animator>();

        static Animator() { Engine.LateFrame += TickAll; }
        public Animator() { _all.Add(this); }

        public static int StringToHash(string name) { unchecked { int h = 17; foreach (char ch in name) h = h * 31 + ch; return h; } }

        /// <summary>
        /// Any name is stored, even one the controller doesn't declare, and later reads return it,
        /// while Unity warns and ignores a parameter that doesn't exist.
        /// </summary>
        public void SetInteger(string name, int value) => _params[name] = value;
        public void SetFloat(string name, float value) => _params[name] = value;
        public void SetBool(string name, bool value) => _params[name] = value ? 1 : 0;
        public void SetTrigger(string name) => _triggers.Add(name);
        public void ResetTrigger(string name) => _triggers.Remove(name);
        public int GetInteger(string name) => (int)Param(name);
        public float GetFloat(string name) => Param(name);
        public bool GetBool(string name) => Param(name) != 0;
        float Param(string name) => _params.TryGetValue(name, out var v) ? v
            : runtimeAnimatorController != null && runtimeAnimatorController.parameters.TryGetValue(name, out var d) ? d.value : 0;

        /// <summary>
        /// An unknown name restarts the current state here, with exit and enter callbacks, while
        /// Unity logs a warning and leaves the state as it is.
        /// </summary>
        public void Play(string stateName) { if (Ensure()) Switch(runtimeAnimatorController.states.FirstOrDefault(s => s.name == stateName) ?? _state); }
        /// <summary>By hash; 0 starts the current state over.</summary>
        public void Play(int stateNameHash)
        {
            if (!Ensure()) return;
            if (stateNameHash == 0) { _time = 0; return; }
            Switch(runtimeAnimatorController.states.FirstOrDefault(s => StringToHash(s.name) == stateNameHash) ?? _state);
        }
        public void Rebind() { _running = false; }

        /// <summary>
        /// The layer argument is ignored and the one state is returned, where Unity reads the given
        /// layer's state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { Ensure(); return Info(); }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer) =>
            !Ensure() ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = new AnimationClip { name = _state.name, length = _state.length } } };

        AnimatorStateInfo Info() => _state == null ? new AnimatorStateInfo() : new AnimatorStateInfo
        {
            _name = _state.name, length = _state.length, loop = _state.loop,
            normalizedTime = _state.length > 0 ? _time / _state.length : 1
        };

        /// <summary>Unity resets an Animator to its default state and parameters when its object is (re)activated.</summary>
        internal static void Refresh(GameObject go)
        {
            foreach (var a in go.GetComponentsInChildren<Animator>(true))
                if (!a.gameObject.Live && a._running) { a._running = false; a._params.Clear(); a._triggers.Clear(); }
        }

        bool Ensure()
        {
            if (runtimeAnimatorController == null) return false;
            if (!_running)
            {
                _running = true;
                _behaviours = runtimeAnimatorController.states.ToDictionary(s => s.name, s => s.behaviours
                    .Select(b => (StateMachineBehaviour)ScriptableObject.CreateInstance(Type.GetType(b + ", Assembly-CSharp") ?? throw new TypeLoadException(b))).ToArray());
                _state = runtimeAnimatorController.states[0];
                _time = 0;
                _entered = false;
            }
            return true;
        }

        void Switch(RuntimeAnimatorController.State next)
        {
            var old = Info();
            if (_entered) foreach (var b in _behaviours[_state.name]) b.OnStateExit(this, old, 0);
            _state = next;
            _time = 0;
            _entered = true;
            foreach (var b in _behaviours[_state.name].ToList()) b.OnStateEnter(this, Info(), 0);
        }

        bool Holds(RuntimeAnimatorController.Transition t, List<string> used)
        {
            if (t.atEnd && (_state.length > 0 ? _time / _state.length : 1) < 1) return false;
            foreach (var c in t.conds)
            {
                if (c[0] == "trigger") { if (!_triggers.Contains(c[1])) return false; used.Add(c[1]); continue; }
                if (c.Length == 1) { if ((c[0].StartsWith("!") ? Param(c[0].Substring(1)) == 0 : Param(c[0]) != 0) == false) return false; continue; }
                float p = Param(c[0]), v = c[2] == "true" ? 1 : c[2] == "false" ? 0 : float.Parse(c[2], CultureInfo.InvariantCulture);
                bool ok = c[1] == "==" ? p == v : c[1] == "!=" ? p != v : c[1] == ">" ? p > v : c[1] == "<" ? p < v : c[1] == ">=" ? p >= v : p <= v;
                if (!ok) return false;
            }
            return true;
        }

        void Tick()
        {
            if (!Ensure()) return;
            if (!_entered) { Switch(_state); return; }
            // AnimatePhysics advances here in the late frame with deltaTime, like Normal, while
            // Unity steps it with the physics update.
            float dt = (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
            _time += dt;
            if (_state.loop && _state.length > 0 && !runtimeAnimatorController.transitions.Any(t => t.atEnd && t.from == _state.name))
                _time %= _state.length * 1000;
            var used = new List<string>();
            var tr = runtimeAnimatorController.transitions.FirstOrDefault(t => (t.from == "any" && t.to != _state.name || t.from == _state.name) && Holds(t, used = new List<string>()));
            if (tr != null)
            {
                foreach (var u in used) _triggers.Remove(u);
                // Transitions switch at once, with no blend: the old state's exits run before the
                // new one's enters, while a Unity transition takes time with both states active.
                Switch(runtimeAnimatorController.states.First(s => s.name == tr.to));
                return;
            }
            foreach (var b in _behaviours[_state.name].ToList()) b.OnStateUpdate(this, Info(), 0);
        }

        static void TickAll()
        {
            _all.RemoveAll(a => a._destroyed);
            foreach (var a in _all.ToList())
                if (a.enabled && a.gameObject != null && a.gameObject.Live)
                    try { a.Tick(); } catch (Exception e) { Engine.LogException(e); }
        }
    }
}
