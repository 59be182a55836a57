// Stand-in for DOTween (DG.Tweening) core: tweens and sequences that run on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening {
    /// <summary>
    /// Every root tween sits in a static list that a hidden DontDestroyOnLoad object advances each
    /// Update, using scaled or unscaled delta time. Goto turns elapsed time into a loop index and a
    /// fraction, eases the fraction and renders it, and fires onComplete once until the tween is
    /// rewound. Sequences take their adopted children out of that list and drive them from their
    /// own Render, offsetting each child by its insert position.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InExpo, OutExpo, InBack, OutBack }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tween {
        internal float delay, duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal bool active = true, playing = true, autoKill = true, unscaled, relative, isFrom, started, completed;
        internal Sequence parent;
        internal object target;
        internal TweenCallback onComplete;

        internal float FullDuration => delay + duration * Math.Max(loops, 1);

        internal void Goto(float t) {
            if (target is Object o && o == null) {
                active = playing = false;
                return;
            }
            elapsed = t;
            if (t < delay) return;
            if (!started) {
                started = true;
                Startup();
            }
            float p = t - delay;
            bool done = loops >= 0 && p >= duration * Math.Max(loops, 1);
            int li = done ? Math.Max(loops, 1) - 1 : duration > 0 ? (int)(p / duration) : 0;
            float f = done || duration <= 0 ? 1 : (p - li * duration) / duration;
            if (loopType == LoopType.Yoyo && li % 2 == 1) f = 1 - f;
            Render(li, f);
            if (done && !completed) {
                completed = true;
                playing = false;
                onComplete?.Invoke();
                if (autoKill && parent == null) active = false;
            }
        }

        internal void Rewind() {
            elapsed = 0;
            completed = false;
            if (this is Sequence s) s.RewindChildren();
        }

        internal float Eased(float f) => curve != null ? curve.Evaluate(f) : DOTween.Evaluate(ease, f);
        internal virtual void Startup() { }
        internal abstract void Render(int loop, float f);
    }

    public abstract class Tweener : Tween {
        public abstract Tweener ChangeStartValue(object newStartValue, float newDuration = -1);
    }

    public class TweenerCore<T> : Tweener {
        internal DOGetter<T> getter;
        internal DOSetter<T> setter;
        internal Func<T, T, float, T> lerp;
        internal Func<T, bool, T> endFor;
        T s0, e0;
        bool startSet;

        internal override void Startup() {
            if (!startSet) s0 = getter();
            e0 = endFor(s0, relative);
            if (isFrom) (s0, e0) = (e0, s0);
        }

        internal override void Render(int loop, float f) => setter(lerp(s0, e0, Eased(f)));

        public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1) {
            s0 = (T)newStartValue;
            startSet = true;
            started = false;
            if (newDuration >= 0) duration = newDuration;
            Rewind();
            return this;
        }
    }

    public class Sequence : Tween {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        float lastStart;
        int lastLoop = -1;

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(lastStart, t);

        public Sequence Insert(float atPosition, Tween t) {
            DOTween.Adopt(t, this);
            items.Add(new KeyValuePair<float, Tween>(atPosition, t));
            lastStart = atPosition;
            duration = Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }

        public Sequence AppendInterval(float interval) {
            lastStart = duration;
            duration += interval;
            return this;
        }

        internal void RewindChildren() {
            lastLoop = -1;
            foreach (var i in items) i.Value.Rewind();
        }

        internal override void Render(int loop, float f) {
            if (loop != lastLoop) {
                if (lastLoop >= 0) foreach (var i in items) i.Value.completed = false;
                lastLoop = loop;
            }
            float pos = Eased(f) * duration;
            foreach (var i in items) {
                Tween t = i.Value;
                float local = pos - i.Key;
                if (!t.active || local < 0 || (t.completed && local >= t.FullDuration)) continue;
                t.Goto(Math.Min(local, t.FullDuration));
            }
        }

        internal void KillChildren() {
            foreach (var i in items) i.Value.active = i.Value.playing = false;
        }
    }

    public static class DOTween {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        static DOTween() {
            EngineHost.ResetHook += Clear;
        }

        static readonly Func<float, float, float, float> LerpF = (a, b, t) => a + (b - a) * t;

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            Make(null, () => startValue, setter, endValue, duration, LerpF, (s, e) => s + e);
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Make(null, getter, setter, endValue, duration, LerpF, (s, e) => s + e);
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            Make(null, getter, setter, endValue, duration, Vector3.LerpUnclamped, (s, e) => s + e);
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            Make(null, getter, setter, endValue, duration, Color.LerpUnclamped, (s, e) => s + e);

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) =>
            Add(new TweenerCore<Color> { getter = getter, setter = setter, duration = duration, lerp = Color.LerpUnclamped,
                endFor = (s, rel) => new Color(s.r, s.g, s.b, rel ? s.a + endValue : endValue) });

        public static Sequence Sequence() => Add(new Sequence());

        /// <summary>
        /// This stub always destroys the runner object and takes no argument. DOTween's own Clear
        /// destroys its object only when passed true; otherwise it just kills the tweens and clears
        /// its pools.
        /// </summary>
        public static void Clear() {
            foreach (var t in tweens) t.active = t.playing = false;
            tweens.Clear();
            if (runner != null) Object.Destroy(runner.gameObject);
            runner = null;
        }

        internal static TweenerCore<T> Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
                Func<T, T, float, T> lerp, Func<T, T, T> add) =>
            Add(new TweenerCore<T> { target = target, getter = getter, setter = setter, duration = duration, lerp = lerp,
                endFor = (s, rel) => rel ? add(s, endValue) : endValue });

        static T Add<T>(T t) where T : Tween {
            if (runner == null) {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
            return t;
        }

        internal static void Adopt(Tween t, Sequence s) {
            tweens.Remove(t);
            t.parent = s;
        }

        internal static void Tick(float dt, float unscaledDt) {
            foreach (var t in tweens.ToArray()) {
                if (!t.active || !t.playing) continue;
                try {
                    t.Goto(t.elapsed + (t.unscaled ? unscaledDt : dt));
                } catch (Exception e) {
                    Debug.LogWarning("DOTween: tween killed after an error in its target: " + e.Message);
                    t.active = false;
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static float Evaluate(Ease e, float t) {
            const float hp = (float)Math.PI / 2, s = 1.70158f;
            switch (e) {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - (float)Math.Cos(t * hp);
                case Ease.OutSine: return (float)Math.Sin(t * hp);
                case Ease.InOutSine: return 0.5f * (1 - (float)Math.Cos(t * 2 * hp));
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InExpo: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    class DOTweenComponent : MonoBehaviour {
        void Update() => DOTween.Tick(Time.deltaTime, Time.unscaledDeltaTime);
    }
}
