// Replacement of DOTween (DG.Tweening): tweens and sequences that interpolate over game time. Each frame, as
// the engine stand-in's frame loop (UnityEngine.EngineLoop) starts, every playing tween moves on by
// UnityEngine.Time.deltaTime: delays, loops (Restart, Yoyo, Incremental), eases, relative and From tweens,
// callbacks, Kill, Complete and WaitForCompletion. A tween whose target engine object is destroyed is killed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental,
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd,
    }

    public abstract class Tween
    {
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = DOTween.defaultEaseType;
        internal bool isRelative;
        internal bool isFrom;
        internal bool autoKill = true;
        internal bool isSequenced;
        internal TweenCallback onStart, onPlay, onUpdate, onStepComplete, onComplete, onKill;

        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool startupDone;
        internal bool startFired;
        internal float elapsedDelay;
        internal float position;
        internal int completedLoops;

        public object target;
        public object id;

        internal Tween()
        {
            TweenManager.Add(this);
        }

        /// <summary>The length of one loop, without the delay.</summary>
        internal virtual float Duration { get { return duration; } }

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : Duration * loops; } }

        /// <summary>Takes the start values; false when there is nothing left to tween.</summary>
        internal abstract bool Startup();

        /// <summary>Puts the target where the tween stands: time into the current loop, the loops done so far.</summary>
        internal abstract void Apply(float loopTime, int loopsDone, bool backwards);

        internal bool TargetDestroyed
        {
            get
            {
                var unityObject = target as UnityEngine.Object;
                return (object)unityObject != null && unityObject == null;
            }
        }

        /// <summary>Moves the tween on by the given time (its delay first).</summary>
        internal void Advance(float deltaTime)
        {
            if (!active || !isPlaying || isComplete)
                return;
            if (elapsedDelay < delay) {
                elapsedDelay += deltaTime;
                if (elapsedDelay < delay)
                    return;
                deltaTime = elapsedDelay - delay;
            }
            GotoTime(ElapsedTotal + deltaTime);
            if (active && onUpdate != null)
                onUpdate();
        }

        float ElapsedTotal { get { return completedLoops * Duration + position; } }

        /// <summary>Goes to a time on the tween's whole timeline (loops included), firing the callbacks it passes.</summary>
        internal void GotoTime(float time)
        {
            if (!active)
                return;
            if (!startupDone) {
                startupDone = true;
                if (!Startup()) {
                    Kill(this);
                    return;
                }
            }
            if (!startFired) {
                startFired = true;
                if (onStart != null)
                    onStart();
                if (!active)
                    return;
            }
            var length = Duration;
            var full = FullDuration;
            if (time >= full) {
                time = full;
            }
            int loopsDone;
            float loopTime;
            if (length <= 0f) {
                loopsDone = loops < 0 ? 0 : loops;
                loopTime = 0f;
            }
            else {
                loopsDone = (int)Math.Floor(time / length);
                loopTime = time - loopsDone * length;
            }
            var finished = time >= full;
            if (finished && loopsDone > 0) {
                loopsDone--;
                loopTime = length;
            }
            var stepsCompleted = loopsDone - completedLoops;
            completedLoops = loopsDone;
            position = loopTime;
            var backwards = loopType == LoopType.Yoyo && loopsDone % 2 == 1;
            Apply(backwards ? length - loopTime : loopTime, loopsDone, backwards);
            for (int i = 0; i < stepsCompleted && active; i++) {
                if (onStepComplete != null)
                    onStepComplete();
            }
            if (finished && active) {
                isComplete = true;
                isPlaying = false;
                if (onStepComplete != null)
                    onStepComplete();
                if (onComplete != null)
                    onComplete();
                if (autoKill && !isSequenced)
                    Kill(this);
            }
        }

        internal static void Kill(Tween tween)
        {
            if (!tween.active)
                return;
            tween.active = false;
            tween.isPlaying = false;
            TweenManager.Remove(tween);
            if (tween.onKill != null)
                tween.onKill();
        }

        /// <summary>Sends the tween to its end (once the delay is done), firing its callbacks.</summary>
        internal void CompleteNow()
        {
            if (!active || isComplete || loops < 0)
                return;
            elapsedDelay = delay;
            isPlaying = true;
            GotoTime(FullDuration);
        }

        /// <summary>The ease of the time through one loop, 0 to 1.</summary>
        internal float Eased(float loopTime)
        {
            var length = Duration;
            return Easing.Evaluate(easeType, length <= 0f ? 1f : loopTime / length);
        }
    }

    public class Tweener : Tween
    {
        internal Func<bool> startup;
        internal Action<float, int> apply;
        internal Action from;

        internal Tweener() { }

        internal override bool Startup()
        {
            return startup == null || startup();
        }

        internal override void Apply(float loopTime, int loopsDone, bool backwards)
        {
            if (TargetDestroyed) {
                Kill(this);
                return;
            }
            apply(Eased(loopTime), loopType == LoopType.Incremental ? loopsDone : 0);
        }
    }

    public sealed class Sequence : Tween
    {
        struct Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        float lastStart;
        float lastTime;

        internal Sequence() { easeType = Ease.Linear; }

        internal override bool Startup() { return true; }

        internal void Add(float start, Tween tween, TweenCallback callback)
        {
            if (tween != null) {
                tween.isSequenced = true;
                tween.isPlaying = true;
                TweenManager.Remove(tween);
                duration = Math.Max(duration, start + tween.delay + (tween.loops < 0 ? tween.Duration : tween.FullDuration));
            }
            else {
                duration = Math.Max(duration, start);
            }
            lastStart = start;
            items.Add(new Item { start = start, tween = tween, callback = callback });
        }

        internal float End { get { return duration; } }
        internal float LastStart { get { return lastStart; } }

        internal void Extend(float time) { duration = Math.Max(duration, time); }

        internal override void Apply(float loopTime, int loopsDone, bool backwards)
        {
            var time = Duration <= 0f ? loopTime : Eased(loopTime) * Duration;
            float previous;
            if (!applied || loopsDone != appliedLoops) {
                previous = backwards ? float.PositiveInfinity : -1f;
                applied = true;
                appliedLoops = loopsDone;
            }
            else {
                previous = lastTime;
            }
            lastTime = time;
            foreach (var item in items.ToArray()) {
                if (!active)
                    return;
                if (item.callback != null) {
                    if (backwards ? (item.start < previous && item.start >= time) : (item.start > previous && item.start <= time))
                        item.callback();
                    continue;
                }
                var child = item.tween;
                var local = time - item.start - child.delay;
                if (!child.active || (local < 0f && !child.startupDone))
                    continue;
                var childEnd = child.loops < 0 ? child.Duration : child.FullDuration;
                var childTime = Math.Max(0f, Math.Min(local, childEnd));
                if (child.isComplete && childTime >= childEnd)
                    continue;
                child.elapsedDelay = child.delay;
                child.isPlaying = true;
                child.isComplete = false;
                child.GotoTime(childTime);
                if (child.active && child.onUpdate != null)
                    child.onUpdate();
            }
        }

        bool applied;
        int appliedLoops;
    }

    /// <summary>The playing tweens, moved on as each frame starts.</summary>
    static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            UnityEngine.EngineLoop.FrameStarted += Update;
            // The engine started over: the old tweens are dropped.
            UnityEngine.EngineLoop.WasReset += tweens.Clear;
        }

        internal static void Add(Tween tween) { tweens.Add(tween); }

        internal static void Remove(Tween tween) { tweens.Remove(tween); }

        internal static List<Tween> All() { return new List<Tween>(tweens); }

        static void Update()
        {
            // In this stub every tween moves on by the scaled Time.deltaTime as the frame starts,
            // and no global or per-tween timeScale is applied. DOTween can instead run a tween in
            // LateUpdate or FixedUpdate, or on unscaled time, through SetUpdate, and it scales the
            // time by DOTween.timeScale and each tween's timeScale.
            var deltaTime = UnityEngine.Time.deltaTime;
            foreach (var tween in tweens.ToArray()) {
                if (!tween.active)
                    continue;
                if (tween.TargetDestroyed) {
                    Tween.Kill(tween);
                    continue;
                }
                try {
                    tween.Advance(deltaTime);
                }
                catch (Exception e) {
                    UnityEngine.Debug.LogException(e);
                    Tween.Kill(tween);
                }
            }
        }
    }

    /// <summary>Waits until the tween is completed or killed.</summary>
    class WaitForTween : IEnumerator
    {
        readonly Tween tween;

        public WaitForTween(Tween tween) { this.tween = tween; }

        public object Current { get { return null; } }
        public bool MoveNext() { return tween.active && !tween.isComplete; }
        public void Reset() { }
    }
}
