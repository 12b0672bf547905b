// Stand-in for DOTween (namespace DG.Tweening): the shortcuts the game calls (DOScale, DOMove, DOMoveY, DOLocalMove,
// DORotate, CanvasGroup.DOFade), DOTween.Sequence() with Append/Insert, and OnComplete. Tweens run on scaled time,
// advance once a frame after Update and coroutines (Engine.LateFrame), ease linearly, end exactly on their final
// value and then call OnComplete. A tween whose target has been destroyed is dropped without a word.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    /// <summary>Anything that plays over time: a single Tweener or a Sequence of tweens.</summary>
    public abstract class Tween
    {
        const float Epsilon = 1e-5f;
        internal Action onComplete;
        internal bool isComplete;

        internal abstract float Duration { get; }
        internal abstract bool TargetDestroyed { get; }
        /// <summary>Puts the target where the tween is at this local time (0..Duration).</summary>
        internal abstract void Apply(float time);

        /// <summary>Moves the tween to a local time; at its end it lands on the final value and calls OnComplete.</summary>
        internal void Goto(float time)
        {
            if (isComplete) return;
            bool end = time >= Duration - Epsilon;
            Apply(end ? Duration : time);
            if (!end) return;
            isComplete = true;
            onComplete?.Invoke();
        }
    }

    /// <summary>One value of one target going from where it is when the tween starts to an end value.</summary>
    public sealed class Tweener : Tween
    {
        readonly Object _target;
        readonly float _duration;
        readonly Func<Vector3> _get;
        readonly Action<Vector3> _set;
        readonly Vector3 _end;
        readonly bool _angles;
        Vector3 _start;
        bool _started;

        internal Tweener(Object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end, bool angles = false)
        {
            _target = target;
            _duration = Math.Max(0, duration);
            _get = get;
            _set = set;
            _end = end;
            _angles = angles;
            TweenRunner.Add(this);
        }

        internal override float Duration => _duration;
        internal override bool TargetDestroyed => _target == null;

        internal override void Apply(float time)
        {
            if (!_started)
            {
                _started = true;
                _start = _get();
                // Euler angles read back in [0, 360]; a reading a hair under 360 is 0 (no spin round the whole circle).
                if (_angles) _start = new Vector3(Angle(_start.x), Angle(_start.y), Angle(_start.z));
            }
            _set(_duration <= 0 ? _end : Vector3.LerpUnclamped(_start, _end, time / _duration));
        }

        static float Angle(float a) => 360 - a < 1e-3f ? 0 : a;
    }

    /// <summary>Tweens on one timeline: appended ones one after another, inserted ones at their time.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> _items = new List<KeyValuePair<float, Tween>>();
        float _duration;

        internal Sequence()
        {
            TweenRunner.Add(this);
        }

        internal override float Duration => _duration;

        internal override bool TargetDestroyed
        {
            get
            {
                foreach (var item in _items)
                    if (item.Value.TargetDestroyed) return true;
                return false;
            }
        }

        /// <summary>Adds a tween at the end of the sequence.</summary>
        public Sequence Append(Tween t) => Insert(_duration, t);

        /// <summary>Adds a tween starting at the given time of the sequence.</summary>
        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null || t == this) return this;
            TweenRunner.Remove(t);   // from now on only this sequence drives it
            atPosition = Math.Max(0, atPosition);
            // kept in start order (stable), so a tween ending this frame lands before the next one reads its start
            int at = _items.Count;
            while (at > 0 && _items[at - 1].Key > atPosition) at--;
            _items.Insert(at, new KeyValuePair<float, Tween>(atPosition, t));
            _duration = Math.Max(_duration, atPosition + t.Duration);
            return this;
        }

        internal override void Apply(float time)
        {
            foreach (var item in _items.ToArray())
                if (time >= item.Key && !item.Value.isComplete)
                    item.Value.Goto(time - item.Key);
        }
    }

    public static class DOTween
    {
        /// <summary>A new empty sequence, playing from the next frame update.</summary>
        public static Sequence Sequence() => new Sequence();
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, () => target.position, v => target.position = v, endValue);

        /// <summary>Moves only the world y; x and z stay whatever they are.</summary>
        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            new Tweener(target, duration, () => new Vector3(0, target.position.y, 0),
                v => { Vector3 p = target.position; p.y = v.y; target.position = p; }, new Vector3(0, endValue, 0));

        /// <summary>Moves the local position; with snapping each value is rounded to a whole number.</summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            new Tweener(target, duration, () => target.localPosition,
                v => target.localPosition = snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v,
                endValue);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, () => target.localScale, v => target.localScale = v, endValue);

        /// <summary>Turns the world euler angles numerically from where they are to endValue (180 to 360 goes forward).</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, true);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            new Tweener(target, duration, () => new Vector3(target.alpha, 0, 0), v => target.alpha = v.x, new Vector3(endValue, 0, 0));
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>Calls action once the tween has reached its end (not when it is dropped).</summary>
        public static T OnComplete<T>(this T t, Action action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    /// <summary>Drives the tweens that play on their own (not inside a sequence) once a frame.</summary>
    static class TweenRunner
    {
        static readonly List<Tween> _playing = new List<Tween>();
        static readonly Dictionary<Tween, float> _elapsed = new Dictionary<Tween, float>();

        static TweenRunner()
        {
            Engine.LateFrame += Update;
        }

        internal static void Add(Tween t)
        {
            _playing.Add(t);
            _elapsed[t] = 0;
        }

        internal static void Remove(Tween t)
        {
            _playing.Remove(t);
            _elapsed.Remove(t);
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in _playing.ToArray())
            {
                if (!_elapsed.ContainsKey(t)) continue;   // taken into a sequence or dropped meanwhile
                if (t.TargetDestroyed)
                {
                    Remove(t);
                    continue;
                }
                float time = _elapsed[t] += dt;
                // off the list before OnComplete runs, so the callback may start new tweens freely
                if (time >= t.Duration - 1e-5f) Remove(t);
                t.Goto(time);
            }
        }
    }
}
