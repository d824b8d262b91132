// Replacement of DOTween's API (DG.Tweening.DOTween, DOVirtual, the settings and control extensions,
// DG.Tweening.Core.TweenerCore, DG.Tweening.Plugins.Options.FloatOptions) over the tweens of Tween.cs.
using System;
using System.Collections;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>A tween of a value read and written through a getter and a setter.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public TPlugOptions plugOptions;
        public T1 startValue;
        public T2 endValue;

        internal TweenerCore() { }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
        public bool snapping;
    }

    public struct NoOptions
    {
    }
}

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            TweenerCore<float, float, FloatOptions> tween = null;
            tween = Make<float, FloatOptions>(getter, v => setter(tween.plugOptions.snapping ? (float)Math.Round(v) : v), endValue, duration,
                (a, b, t) => a + (b - a) * t, (a, b) => a + b);
            return tween;
        }

        public static TweenerCore<Color, Color, NoOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Make<Color, NoOptions>(getter, setter, new Color(0f, 0f, 0f, endValue), duration,
                (a, b, t) => new Color(a.r, a.g, a.b, a.a + (b.a - a.a) * t), (a, b) => new Color(a.r, a.g, a.b, a.a + b.a));
        }

        /// <summary>Shakes the value around where it stood, ending back there.</summary>
        public static TweenerCore<Vector3, Vector3, NoOptions> Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration,
            float strength = 3f, int vibrato = 10, float randomness = 90f, bool ignoreZAxis = true, bool fadeOut = true)
        {
            var steps = Math.Max(1, (int)Math.Round(vibrato * duration));
            var points = new Vector3[steps + 1];
            // This uses an unseeded System.Random, whereas DOTween's shake draws from
            // UnityEngine.Random, so Random.InitState does not make this shake repeat.
            var random = new System.Random();
            var angle = random.NextDouble() * 360.0;
            for (int i = 1; i < steps; i++) {
                angle += 180.0 + (random.NextDouble() * 2.0 - 1.0) * randomness;
                var radians = angle * Math.PI / 180.0;
                var size = strength * (fadeOut ? 1f - (float)i / steps : 1f);
                var z = ignoreZAxis ? 0f : (float)(random.NextDouble() * 2.0 - 1.0) * size;
                points[i] = new Vector3((float)Math.Cos(radians) * size, (float)Math.Sin(radians) * size, z);
            }
            var tween = Make<Vector3, NoOptions>(getter, setter, Vector3.zero, duration, (start, end, t) => {
                var at = Math.Max(0f, Math.Min(t, 1f)) * steps;
                var index = Math.Min((int)at, steps - 1);
                var offset = points[index] + (points[index + 1] - points[index]) * (at - index);
                return start + offset;
            }, (a, b) => a);
            tween.easeType = Ease.Linear;
            return tween;
        }

        /// <summary>Kills the tweens of the target, sending them to their end first when asked.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            var count = 0;
            foreach (var tween in TweenManager.All()) {
                if (!Equals(tween.target, targetOrId) && !Equals(tween.id, targetOrId))
                    continue;
                if (complete)
                    tween.CompleteNow();
                Tween.Kill(tween);
                count++;
            }
            return count;
        }

        public static int KillAll(bool complete = false)
        {
            var all = TweenManager.All();
            foreach (var tween in all) {
                if (complete)
                    tween.CompleteNow();
                Tween.Kill(tween);
            }
            return all.Count;
        }

        /// <summary>
        /// withCallbacks is ignored here; in DOTween it makes a completed Sequence fire the
        /// callbacks it jumps past.
        /// </summary>
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            var count = 0;
            foreach (var tween in TweenManager.All()) {
                if (!Equals(tween.target, targetOrId) && !Equals(tween.id, targetOrId))
                    continue;
                tween.CompleteNow();
                count++;
            }
            return count;
        }

        /// <summary>A tween of a value from its getter to endValue: lerp gives the value at an eased time, add sums two values (for relative tweens).</summary>
        internal static TweenerCore<T, T, TOptions> Make<T, TOptions>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add) where TOptions : struct
        {
            var tween = new TweenerCore<T, T, TOptions>();
            tween.duration = duration;
            tween.endValue = endValue;
            T start = default(T), end = default(T);
            tween.startup = () => {
                start = getter();
                end = tween.isRelative ? add(start, endValue) : endValue;
                tween.startValue = start;
                return true;
            };
            tween.from = () => {
                var current = getter();
                start = tween.isRelative ? add(current, endValue) : endValue;
                end = current;
                tween.startValue = start;
                tween.startupDone = true;
                setter(start);
            };
            tween.apply = (eased, loopsDone) => setter(lerp(start, end, eased + loopsDone));
            return tween;
        }
    }

    public static class DOVirtual
    {
        /// <summary>
        /// ignoreTimeScale is ignored here; in DOTween its default of true makes the delay run on
        /// unscaled time, so Time.timeScale does not affect it.
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var sequence = DOTween.Sequence();
            sequence.Add(delay, null, callback);
            return sequence;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.easeType = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.isRelative = isRelative; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }

        /// <summary>Plays the tween from its end value to where the target stands now, which it goes to at once.</summary>
        public static T From<T>(this T t, bool isRelative = false) where T : Tweener
        {
            t.isFrom = true;
            if (isRelative)
                t.isRelative = true;
            if (t.from != null && t.active)
                t.from();
            return t;
        }

        public static TweenerCore<float, float, FloatOptions> SetOptions(this TweenerCore<float, float, FloatOptions> t, bool snapping)
        {
            t.plugOptions.snapping = snapping;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t) { s.Add(s.End, t, null); return s; }
        public static Sequence Join(this Sequence s, Tween t) { s.Add(s.LastStart, t, null); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(atPosition, t, null); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.Extend(s.End + interval); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.Add(s.End, null, callback); return s; }
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { s.Add(atPosition, null, callback); return s; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (complete)
                t.CompleteNow();
            Tween.Kill(t);
        }

        public static void Complete(this Tween t)
        {
            t.CompleteNow();
        }

        /// <summary>
        /// The argument is ignored, so this acts like Complete(); in DOTween it decides whether a
        /// Sequence fires the callbacks it skips.
        /// </summary>
        public static void Complete(this Tween t, bool withCallbacks)
        {
            t.CompleteNow();
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t.active && !t.isComplete) {
                t.isPlaying = true;
                if (t.onPlay != null)
                    t.onPlay();
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.isPlaying = false;
            return t;
        }

        /// <summary>Goes back to the start (the delay included) and plays again.</summary>
        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (!t.active)
                return;
            if (t.startupDone)
                t.GotoTime(0f);
            t.isComplete = false;
            t.elapsedDelay = includeDelay ? 0f : t.delay;
            t.isPlaying = true;
        }

        public static bool IsActive(this Tween t) { return t != null && t.active; }
        public static bool IsPlaying(this Tween t) { return t.active && t.isPlaying; }
        public static bool IsComplete(this Tween t) { return t.isComplete; }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            return includeLoops ? t.FullDuration : t.Duration;
        }

        /// <summary>For a coroutine: waits until the tween is completed or killed.</summary>
        public static IEnumerator WaitForCompletion(this Tween t)
        {
            // DOTween starts a coroutine itself and returns its YieldInstruction; here an
            // enumerator comes back, and it waits only when a running coroutine yields it.
            return new WaitForTween(t);
        }
    }
}
