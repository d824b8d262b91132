// Replacement of UniRx's operators (UniRx.Observable, UniRx.ObservableExtensions), handing on to
// System.Reactive. Time operators run on game time (see Frame.cs); First/Last answer observables, as in UniRx.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using Rx = System.Reactive.Linq.Observable;
using RxUnit = System.Reactive.Unit;

namespace UniRx
{
    public static class ObservableExtensions
    {
        static readonly Action<Exception> Rethrow = e => ExceptionDispatchInfo.Capture(e).Throw();
        static readonly Action Nop = () => { };

        public static IDisposable Subscribe<T>(this IObservable<T> source)
        {
            return source.Subscribe(new Observer<T>(_ => { }, Rethrow, Nop));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new Observer<T>(onNext, Rethrow, Nop));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
        {
            return source.Subscribe(new Observer<T>(onNext, onError, Nop));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted)
        {
            return source.Subscribe(new Observer<T>(onNext, Rethrow, onCompleted));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            return source.Subscribe(new Observer<T>(onNext, onError, onCompleted));
        }
    }

    public static partial class Observable
    {
        static IObservable<Unit> AsUniRxUnit(IObservable<RxUnit> source)
        {
            return Rx.Select(source, _ => Unit.Default);
        }

        // Factories

        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe)
        {
            return Rx.Create(subscribe);
        }

        public static IObservable<T> Return<T>(T value)
        {
            return Rx.Return(value);
        }

        public static IObservable<Unit> ReturnUnit()
        {
            return Rx.Return(Unit.Default);
        }

        public static IObservable<T> Empty<T>()
        {
            return Rx.Empty<T>();
        }

        public static IObservable<Unit> FromEvent(Action<Action> addHandler, Action<Action> removeHandler)
        {
            return AsUniRxUnit(Rx.FromEvent(addHandler, removeHandler));
        }

        public static IObservable<T> FromEvent<T>(Action<Action<T>> addHandler, Action<Action<T>> removeHandler)
        {
            return Rx.FromEvent(addHandler, removeHandler);
        }

        public static IObservable<T> ToObservable<T>(this IEnumerable<T> source)
        {
            return Rx.ToObservable(source);
        }

        /// <summary>The last values of all sources, once every source has completed.</summary>
        public static IObservable<T[]> WhenAll<T>(params IObservable<T>[] sources)
        {
            return WhenAll((IEnumerable<IObservable<T>>)sources);
        }

        public static IObservable<T[]> WhenAll<T>(IEnumerable<IObservable<T>> sources)
        {
            var lasts = new List<IObservable<T>>();
            foreach (var source in sources)
                lasts.Add(Rx.TakeLast(source, 1));
            if (lasts.Count == 0)
                return Rx.Return(new T[0]);
            // A source that completes without a value makes the result end with no array here,
            // while UniRx's WhenAll puts default(T) in that source's slot.
            return Rx.Select(Rx.CombineLatest(lasts), list => {
                var array = new T[list.Count];
                list.CopyTo(array, 0);
                return array;
            });
        }

        public static IObservable<Unit> WhenAll(params IObservable<Unit>[] sources)
        {
            return WhenAll((IEnumerable<IObservable<Unit>>)sources);
        }

        public static IObservable<Unit> WhenAll(IEnumerable<IObservable<Unit>> sources)
        {
            return Rx.Select(WhenAll<Unit>(sources), _ => Unit.Default);
        }

        public static IObservable<T> Concat<T>(params IObservable<T>[] sources)
        {
            return Rx.Concat(sources);
        }

        public static IObservable<T> Concat<T>(this IObservable<T> first, params IObservable<T>[] seconds)
        {
            var all = new IObservable<T>[seconds.Length + 1];
            all[0] = first;
            seconds.CopyTo(all, 1);
            return Rx.Concat(all);
        }

        // Filtering and projection

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return Rx.Where(source, predicate);
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, int, bool> predicate)
        {
            return Rx.Where(source, predicate);
        }

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector)
        {
            return Rx.Select(source, selector);
        }

        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector)
        {
            return Rx.SelectMany(source, selector);
        }

        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, IObservable<TR> other)
        {
            return Rx.SelectMany(source, other);
        }

        public static IObservable<TR> SelectMany<T, TC, TR>(this IObservable<T> source, Func<T, IObservable<TC>> collectionSelector, Func<T, TC, TR> resultSelector)
        {
            return Rx.SelectMany(source, collectionSelector, resultSelector);
        }

        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source)
        {
            return Rx.DistinctUntilChanged(source);
        }

        public static IObservable<T> DistinctUntilChanged<T, TKey>(this IObservable<T> source, Func<T, TKey> keySelector)
        {
            return Rx.DistinctUntilChanged(source, keySelector);
        }

        public static IObservable<T> Take<T>(this IObservable<T> source, int count)
        {
            return Rx.Take(source, count);
        }

        public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other)
        {
            return Rx.TakeUntil(source, other);
        }

        public static IObservable<T> First<T>(this IObservable<T> source)
        {
            return Rx.FirstAsync(source);
        }

        public static IObservable<T> First<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return Rx.FirstAsync(source, predicate);
        }

        public static IObservable<T> FirstOrDefault<T>(this IObservable<T> source)
        {
            return Rx.FirstOrDefaultAsync(source);
        }

        public static IObservable<T> FirstOrDefault<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return Rx.FirstOrDefaultAsync(source, predicate);
        }

        public static IObservable<T> DefaultIfEmpty<T>(this IObservable<T> source, T defaultValue)
        {
            return Rx.DefaultIfEmpty(source, defaultValue);
        }

        public static IObservable<T> AsObservable<T>(this IObservable<T> source)
        {
            return Rx.AsObservable(source);
        }

        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source)
        {
            return Rx.Select(source, _ => Unit.Default);
        }

        // Side effects and errors

        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext)
        {
            return Rx.Do(source, onNext);
        }

        public static IObservable<T> DoOnError<T>(this IObservable<T> source, Action<Exception> onError)
        {
            return Rx.Do(source, _ => { }, onError);
        }

        public static IObservable<T> DoOnCompleted<T>(this IObservable<T> source, Action onCompleted)
        {
            return Rx.Do(source, _ => { }, onCompleted);
        }

        /// <summary>Runs the action when the source ends, by completion or by error.</summary>
        public static IObservable<T> DoOnTerminate<T>(this IObservable<T> source, Action onTerminate)
        {
            return Rx.Do(source, _ => { }, _ => onTerminate(), onTerminate);
        }

        /// <summary>Runs the action when the subscription is disposed before the source ends.</summary>
        public static IObservable<T> DoOnCancel<T>(this IObservable<T> source, Action onCancel)
        {
            return Create<T>(observer =>
            {
                bool ended = false;
                var subscription = source.Subscribe(observer.OnNext, e => { ended = true; observer.OnError(e); }, () => { ended = true; observer.OnCompleted(); });
                return Disposable.Create(() =>
                {
                    subscription.Dispose();
                    if (!ended)
                    {
                        ended = true;
                        onCancel();
                    }
                });
            });
        }

        /// <summary>Once the source completes, goes on with the observable made from its last value (none if it was empty).</summary>
        public static IObservable<TR> ContinueWith<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector)
        {
            return Rx.SelectMany(Rx.TakeLast(source, 1), selector);
        }

        public static IObservable<TR> ContinueWith<T, TR>(this IObservable<T> source, IObservable<TR> other)
        {
            return ContinueWith(source, _ => other);
        }

    }
}
