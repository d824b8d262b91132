// Replacement of UniRx's time and frame operators (Timer, Interval, Delay, ThrottleFirst, NextFrame, TimerFrame,
// DelayFrame, EveryUpdate, ObserveEveryValueChanged): they run on the engine
// stand-in's frame loop (UnityEngine.EngineLoop) and its game time (UnityEngine.Time.time). The time
// operators hand on to System.Reactive over a scheduler whose clock is moved to the game time as each
// frame starts.
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public enum FrameCountType
    {
        Update,
        FixedUpdate,
        EndOfFrame,
    }

    /// <summary>The frame loop as UniRx sees it: callbacks as a frame starts and as it ends, and the game clock.</summary>
    static class FrameLoop
    {
        static HistoricalScheduler gameTime = new HistoricalScheduler(DateTimeOffset.UnixEpoch);
        static readonly List<Action> started = new List<Action>();
        static readonly List<Action> ended = new List<Action>();

        public static long FrameCount { get; private set; }

        /// <summary>The scheduler of the time operators: its clock is the game time.</summary>
        public static IScheduler GameTime { get { return gameTime; } }

        static FrameLoop()
        {
            UnityEngine.EngineLoop.FrameStarted += OnFrameStarted;
            UnityEngine.EngineLoop.FrameEnded += () => Run(ended);
            UnityEngine.EngineLoop.WasReset += StartOver;
        }

        // The engine started over: what waited on the old game clock or frames is dropped (as it starts over, so
        // that what the new start schedules before its first frame stays).
        static void StartOver()
        {
            gameTime = new HistoricalScheduler(DateTimeOffset.UnixEpoch);
            started.Clear();
            ended.Clear();
            FrameCount = 0;
        }

        static void OnFrameStarted()
        {
            FrameCount = UnityEngine.Time.frameCount;
            var now = DateTimeOffset.UnixEpoch + TimeSpan.FromSeconds(UnityEngine.Time.time);
            if (now > gameTime.Clock) {
                try {
                    gameTime.AdvanceTo(now);
                }
                catch (Exception e) {
                    gameTime.Stop();
                    UnityEngine.Debug.LogException(e);
                }
            }
            Run(started);
        }

        static void Run(List<Action> actions)
        {
            foreach (var action in actions.ToArray()) {
                try {
                    action();
                }
                catch (Exception e) {
                    UnityEngine.Debug.LogException(e);
                }
            }
        }

        /// <summary>Calls the action each time a frame starts (or ends) until the answer is disposed.</summary>
        public static IDisposable Each(FrameCountType timing, Action action)
        {
            var list = timing == FrameCountType.EndOfFrame ? ended : started;
            list.Add(action);
            return Disposable.Create(() => list.Remove(action));
        }
    }

    public static partial class Observable
    {
        // Game time

        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return Rx.Timer(dueTime, FrameLoop.GameTime);
        }

        public static IObservable<long> Interval(TimeSpan period)
        {
            return Rx.Interval(period, FrameLoop.GameTime);
        }

        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return Rx.Delay(source, dueTime, FrameLoop.GameTime);
        }

        /// <summary>Passes a value on, then lets none through until the time has passed.</summary>
        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return Rx.Create<T>(observer => {
                var open = true;
                var gate = new System.Reactive.Disposables.SerialDisposable();
                var subscription = source.Subscribe(new Observer<T>(x => {
                    if (!open)
                        return;
                    open = false;
                    gate.Disposable = FrameLoop.GameTime.Schedule(dueTime, () => open = true);
                    observer.OnNext(x);
                }, observer.OnError, observer.OnCompleted));
                return System.Reactive.Disposables.StableCompositeDisposable.Create(subscription, gate);
            });
        }

        // Frames

        /// <summary>The frame count, as each frame starts.</summary>
        public static IObservable<long> EveryUpdate()
        {
            return Rx.Create<long>(observer => FrameLoop.Each(FrameCountType.Update, () => observer.OnNext(FrameLoop.FrameCount)));
        }

        public static IObservable<Unit> NextFrame(FrameCountType frameCountType = FrameCountType.Update)
        {
            return Rx.Select(TimerFrame(1, frameCountType), _ => Unit.Default);
        }

        /// <summary>0 once the given number of frames have passed, then completes.</summary>
        public static IObservable<long> TimerFrame(int frameCount, FrameCountType delayTiming = FrameCountType.Update)
        {
            return Rx.Create<long>(observer => {
                var left = Math.Max(frameCount, 1);
                IDisposable each = null;
                each = FrameLoop.Each(delayTiming, () => {
                    if (--left > 0)
                        return;
                    each.Dispose();
                    observer.OnNext(0L);
                    observer.OnCompleted();
                });
                return each;
            });
        }

        /// <summary>Each value, the given number of frames later.</summary>
        public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount, FrameCountType frameCountType = FrameCountType.Update)
        {
            return Rx.Create<T>(observer => {
                var pending = new List<KeyValuePair<int, Action>>();
                var each = FrameLoop.Each(frameCountType, () => {
                    for (int i = 0; i < pending.Count; i++)
                        pending[i] = new KeyValuePair<int, Action>(pending[i].Key - 1, pending[i].Value);
                    while (pending.Count > 0 && pending[0].Key <= 0) {
                        var action = pending[0].Value;
                        pending.RemoveAt(0);
                        action();
                    }
                });
                var subscription = source.Subscribe(new Observer<T>(
                    x => pending.Add(new KeyValuePair<int, Action>(frameCount, () => observer.OnNext(x))),
                    e => pending.Add(new KeyValuePair<int, Action>(frameCount, () => observer.OnError(e))),
                    () => pending.Add(new KeyValuePair<int, Action>(frameCount, observer.OnCompleted))));
                return System.Reactive.Disposables.StableCompositeDisposable.Create(subscription, each);
            });
        }
    }

    public static class ObserveExtensions
    {
        /// <summary>
        /// The selected value now and after each frame in which it changed. Ends when the source, if an
        /// engine object, is destroyed.
        /// </summary>
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector,
            FrameCountType frameCountType = FrameCountType.Update)
            where TSource : class
        {
            var comparer = EqualityComparer<TProperty>.Default;
            return Rx.Create<TProperty>(observer => {
                var unityObject = source as UnityEngine.Object;
                var last = propertySelector(source);
                observer.OnNext(last);
                IDisposable each = null;
                each = FrameLoop.Each(frameCountType, () => {
                    if ((object)unityObject != null && unityObject == null) {
                        each.Dispose();
                        observer.OnCompleted();
                        return;
                    }
                    var current = propertySelector(source);
                    if (comparer.Equals(last, current))
                        return;
                    last = current;
                    observer.OnNext(current);
                });
                return each;
            });
        }
    }
}
