// Replacement of UniRx's engine bindings (UniRx): coroutines as observables and observables as coroutines
// (FromCoroutine, ToObservable, StartAsCoroutine, ToYieldInstruction, run by MainThreadDispatcher), AddTo and
// TakeUntilDestroy, which end with the engine object.
using System;
using System.Collections;
using System.Runtime.ExceptionServices;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
    /// <summary>The hidden object on which UniRx runs its coroutines; made when first needed, kept across scenes.</summary>
    public sealed class MainThreadDispatcher : MonoBehaviour
    {
        static MainThreadDispatcher instance;

        static MainThreadDispatcher Instance
        {
            get
            {
                if (instance == null) {
                    var gameObject = new GameObject("MainThreadDispatcher");
                    DontDestroyOnLoad(gameObject);
                    instance = gameObject.AddComponent<MainThreadDispatcher>();
                }
                return instance;
            }
        }

        /// <summary>
        /// Runs the routine as an ordinary engine coroutine and returns it, so the yield
        /// instructions it gives are honoured. UniRx's version returns nothing and runs the routine
        /// on its own micro-coroutine runner, which supports only yield return null.
        /// </summary>
        public static Coroutine StartUpdateMicroCoroutine(IEnumerator routine)
        {
            return ((MonoBehaviour)Instance).StartCoroutine(routine);
        }
    }

    /// <summary>Waits in a coroutine until the observable ends; keeps its last value or its error.</summary>
    public class ObservableYieldInstruction<T> : IEnumerator, IDisposable
    {
        readonly IDisposable subscription;
        readonly bool reThrowOnError;
        bool moveNext = true;

        public ObservableYieldInstruction(IObservable<T> source, bool reThrowOnError)
        {
            this.reThrowOnError = reThrowOnError;
            subscription = source.Subscribe(new Observer<T>(x => {
                HasResult = true;
                Result = x;
            }, e => {
                Error = e;
                Done();
            }, Done));
        }

        void Done()
        {
            IsDone = true;
            moveNext = false;
        }

        public bool HasError { get { return Error != null; } }
        public bool HasResult { get; private set; }
        public bool IsDone { get; private set; }
        public bool IsCanceled { get; private set; }
        public T Result { get; private set; }
        public Exception Error { get; private set; }

        public object Current { get { return null; } }

        public bool MoveNext()
        {
            if (!moveNext) {
                if (reThrowOnError && HasError)
                    ExceptionDispatchInfo.Capture(Error).Throw();
                return false;
            }
            return true;
        }

        public void Reset() { }

        public void Dispose()
        {
            if (!IsDone)
                IsCanceled = true;
            moveNext = false;
            subscription.Dispose();
        }
    }

    public static partial class Observable
    {
        /// <summary>Runs the coroutine when subscribed; Unit when it ends (each yield too, if asked); disposing stops it.</summary>
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine, bool publishEveryYield = false)
        {
            return Create<Unit>(observer => {
                var running = new BooleanFlag();
                MainThreadDispatcher.StartUpdateMicroCoroutine(Run(coroutine(), observer, running, publishEveryYield));
                return Disposable.Create(() => running.Stopped = true);
            });
        }

        class BooleanFlag
        {
            public bool Stopped;
        }

        static IEnumerator Run(IEnumerator coroutine, IObserver<Unit> observer, BooleanFlag running, bool publishEveryYield)
        {
            while (!running.Stopped) {
                bool hasNext;
                try {
                    hasNext = coroutine.MoveNext();
                }
                catch (Exception e) {
                    observer.OnError(e);
                    yield break;
                }
                if (!hasNext) {
                    if (!publishEveryYield)
                        observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                    yield break;
                }
                if (publishEveryYield)
                    observer.OnNext(Unit.Default);
                yield return coroutine.Current;
            }
        }

        public static IObservable<Unit> ToObservable(this IEnumerator coroutine, bool publishEveryYield = false)
        {
            return FromCoroutine(() => coroutine, publishEveryYield);
        }

        public static ObservableYieldInstruction<T> ToYieldInstruction<T>(this IObservable<T> source, bool throwOnError = true)
        {
            return new ObservableYieldInstruction<T>(source, throwOnError);
        }

        /// <summary>Runs the observable to its end as a coroutine of its own; its last value goes to onResult.</summary>
        public static Coroutine StartAsCoroutine<T>(this IObservable<T> source, Action<T> onResult = null, Action<Exception> onError = null)
        {
            return MainThreadDispatcher.StartUpdateMicroCoroutine(WaitFor(source, onResult, onError));
        }

        /// <summary>For a coroutine: waits until the observable ends; its last value goes to onResult.</summary>
        public static IEnumerator ToAwaitableEnumerator<T>(this IObservable<T> source, Action<T> onResult = null, Action<Exception> onError = null)
        {
            return WaitFor(source, onResult, onError);
        }

        static IEnumerator WaitFor<T>(IObservable<T> source, Action<T> onResult, Action<Exception> onError)
        {
            using (var instruction = new ObservableYieldInstruction<T>(source, onError == null)) {
                yield return instruction;
                if (instruction.HasError) {
                    onError(instruction.Error);
                }
                else if (instruction.HasResult && onResult != null) {
                    onResult(instruction.Result);
                }
            }
        }

        public static IObservable<T> Concat<T>(this System.Collections.Generic.IEnumerable<IObservable<T>> sources)
        {
            return System.Reactive.Linq.Observable.Concat(sources);
        }

        /// <summary>The source until the object is destroyed.</summary>
        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, Component target)
        {
            return source.TakeUntil(target.OnDestroyAsObservable());
        }

        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, GameObject target)
        {
            return source.TakeUntil(target.OnDestroyAsObservable());
        }
    }

    public static class DisposableExtensions
    {
        /// <summary>Disposes of the subscription when the object is destroyed (at once if it already is).</summary>
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null) {
                disposable.Dispose();
                return disposable;
            }
            ObservableTriggerExtensions.GetOrAdd<ObservableDestroyTrigger>(gameObject).AddDisposableOnDestroy(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (component == null) {
                disposable.Dispose();
                return disposable;
            }
            return disposable.AddTo(component.gameObject);
        }
    }
}
