// Stand-in for DOTween (DG.Tweening) settings, control and shortcut extension methods.
using System;
using UnityEngine;

namespace DG.Tweening {
    /// <summary>
    /// The setters store their argument on the tween and return the same tween, so calls can be
    /// chained. The shortcut extensions build TweenerCore tweens through DOTween.Make, passing the
    /// target object, a getter, a setter and a lerp.
    /// </summary>
    public static class TweenSettingsExtensions {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.curve = curve; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        /// <summary>
        /// DOTween's own From immediately sends the target to the end value. This stub only sets a
        /// flag, and TweenerCore swaps the start and end values in Startup. The target therefore
        /// stays where it is until the tween first runs past its delay.
        /// </summary>
        public static Tweener From(this Tweener t) { t.isFrom = true; return t; }
    }

    public static class TweenExtensions {
        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.playing;
        public static void Pause(this Tween t) => t.playing = false;
        public static void Play(this Tween t) => t.playing = t.active && !t.completed;

        public static void Restart(this Tween t) {
            if (!t.active) return;
            t.Rewind();
            t.playing = true;
            t.Goto(0);
        }

        public static void Complete(this Tween t) {
            if (t.active && t.loops >= 0) t.Goto(t.FullDuration);
        }

        public static void Kill(this Tween t, bool complete = false) {
            if (complete) t.Complete();
            t.active = t.playing = false;
            (t as Sequence)?.KillChildren();
        }
    }

    public static class ShortcutExtensions {
        static Tweener F(object target, DOGetter<float> g, DOSetter<float> s, float end, float d) =>
            DOTween.Make(target, g, s, end, d, (a, b, t) => a + (b - a) * t, (a, b) => a + b);

        static Tweener V3(object target, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d) =>
            DOTween.Make(target, g, s, end, d, Vector3.LerpUnclamped, (a, b) => a + b);

        static Tweener C(object target, DOGetter<Color> g, DOSetter<Color> s, Color end, float d) =>
            DOTween.Make(target, g, s, end, d, Color.LerpUnclamped, (a, b) => a + b);

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) =>
            V3(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            F(t, () => t.localPosition.y, y => { Vector3 p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            V3(t, () => t.localScale, v => t.localScale = v, endValue, duration);

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) {
            Quaternion q0 = Quaternion.identity;
            switch (mode) {
                case RotateMode.LocalAxisAdd:
                    return V3(t, () => { q0 = t.localRotation; return Vector3.zero; }, v => t.localRotation = q0 * Quaternion.Euler(v), endValue, duration);
                case RotateMode.WorldAxisAdd:
                    return V3(t, () => { q0 = t.rotation; return Vector3.zero; }, v => t.rotation = Quaternion.Euler(v) * q0, endValue, duration);
                default:
                    var tw = (TweenerCore<Vector3>)V3(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration);
                    if (mode == RotateMode.Fast) {
                        tw.endFor = (s, rel) => {
                            Vector3 e = rel ? s + endValue : endValue;
                            return new Vector3(s.x + Mathf.DeltaAngle(s.x, e.x), s.y + Mathf.DeltaAngle(s.y, e.y), s.z + Mathf.DeltaAngle(s.z, e.z));
                        };
                    }
                    return tw;
            }
        }

        public static Tweener DOColor(this Material m, Color endValue, float duration) =>
            C(m, () => m.color, c => m.color = c, endValue, duration);

        public static Tweener DOColor(this Material m, Color endValue, string property, float duration) =>
            C(m, () => m.GetColor(property), c => m.SetColor(property, c), endValue, duration);

        public static Tweener DOFade(this Material m, float endValue, float duration) =>
            F(m, () => m.color.a, a => { Color c = m.color; c.a = a; m.color = c; }, endValue, duration);
    }
}
