// Replacement of DOTween's shortcuts (DG.Tweening.ShortcutExtensions): tweens of a Transform's position,
// rotation and scale, with the component as the tween's target; DOKill and DOComplete by target.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t) { return a + (b - a) * t; }
        internal static Color Lerp(Color a, Color b, float t) { return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t); }

        internal static T Targeted<T>(T tween, object target) where T : Tween
        {
            tween.target = target;
            return tween;
        }

        static TweenerCore<Vector3, Vector3, NoOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, object target)
        {
            return Targeted(DOTween.Make<Vector3, NoOptions>(getter, setter, endValue, duration, Lerp, (a, b) => a + b), target);
        }

        internal static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration, object target)
        {
            return Targeted(DOTween.To(getter, setter, endValue, duration), target);
        }

        // Transform

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            // The snapping argument is ignored in this stub and the values move smoothly. In
            // DOTween, true snaps the tweened values to whole numbers. The same holds for every
            // shortcut here that takes snapping.
            return To(() => target.position, v => target.position = v, endValue, duration, target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return To(() => target.localPosition, v => target.localPosition = v, endValue, duration, target);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To(() => target.localPosition.x, x => {
                var p = target.localPosition;
                target.localPosition = new Vector3(x, p.y, p.z);
            }, endValue, duration, target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(() => target.localScale, v => target.localScale = v, endValue, duration, target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(() => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, mode, target);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(() => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, mode, target);
        }

        /// <summary>
        /// Turns through Euler angles: Fast takes the short way to an absolute end, FastBeyond360 and relative
        /// tweens turn by the whole angle given.
        /// </summary>
        static Tweener Rotate(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, RotateMode mode, object target)
        {
            var tween = To(getter, setter, endValue, duration, target);
            var startup = tween.startup;
            tween.startup = () => {
                startup();
                // Only Fast changes the path in this stub: WorldAxisAdd and LocalAxisAdd tween
                // straight through the Euler angles to endValue, like FastBeyond360. DOTween
                // instead adds those values as a rotation about the world or local axes, and
                // always treats the end value as relative.
                if (mode == RotateMode.Fast && !tween.isRelative) {
                    var start = tween.startValue;
                    endValue = new Vector3(Shortest(start.x, endValue.x), Shortest(start.y, endValue.y), Shortest(start.z, endValue.z));
                    var end = endValue;
                    tween.apply = (eased, loopsDone) => setter(Lerp(start, end, eased + loopsDone));
                }
                return true;
            };
            return tween;
        }

        static float Shortest(float from, float to)
        {
            var change = (to - from) % 360f;
            if (change > 180f) change -= 360f;
            if (change < -180f) change += 360f;
            return from + change;
        }

        /// <summary>Jumps to the end position: a straight move with numJumps arcs of the given height on top.</summary>
        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            // This stub builds the jump as one Tweener. DOTween's DOLocalJump returns a Sequence
            // and honours snapping.
            var jumps = Math.Max(1, numJumps);
            var tween = DOTween.Make<Vector3, NoOptions>(() => target.localPosition, v => target.localPosition = v, endValue, duration, (a, b, t) => {
                var step = t * jumps - (float)Math.Floor(t * jumps);
                return Lerp(a, b, t) + new Vector3(0f, jumpPower * 4f * step * (1f - step), 0f);
            }, (a, b) => a + b);
            return Targeted(tween, target);
        }

        /// <summary>Swings the scale out by the punch and back, vibrato times, settling where it started.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            var tween = DOTween.Make<Vector3, NoOptions>(() => target.localScale, v => target.localScale = v, punch, duration, (a, b, t) => {
                if (t >= 1f)
                    return a;
                var swing = (float)Math.Sin(t * Math.PI * Math.Max(1, vibrato));
                if (swing < 0f)
                    swing *= Math.Max(0f, Math.Min(elasticity, 1f));
                return a + b * (swing * (1f - t));
            }, (a, b) => a);
            tween.easeType = Ease.Linear;
            return Targeted(tween, target);
        }

        // Control by target

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            return DOTween.Complete(target, withCallbacks);
        }
    }
}
