// Replacement of UniRx (namespace UniRx): Unit, Disposable, Subject, ScheduledNotifier and ReactiveProperty, handing
// on to System.Reactive. IObservable<T> and IObserver<T> are the System ones.
using System;
using System.Collections.Generic;
using Rx = System.Reactive;

namespace UniRx
{
    [Serializable]
    public struct Unit : IEquatable<Unit>
    {
        public static Unit Default { get { return default(Unit); } }

        public bool Equals(Unit other) { return true; }
        public override bool Equals(object obj) { return obj is Unit; }
        public override int GetHashCode() { return 0; }
        public override string ToString() { return "()"; }

        public static bool operator ==(Unit first, Unit second) { return true; }
        public static bool operator !=(Unit first, Unit second) { return false; }
    }

    public static class Disposable
    {
        public static readonly IDisposable Empty = Rx.Disposables.Disposable.Empty;

        public static IDisposable Create(Action disposeAction)
        {
            return Rx.Disposables.Disposable.Create(disposeAction);
        }
    }

    public interface ISubject<TSource, TResult> : IObserver<TSource>, IObservable<TResult> { }

    public interface ISubject<T> : ISubject<T, T> { }

    /// <summary>Hands values on to its observers.</summary>
    public class Subject<T> : ISubject<T>, IDisposable
    {
        readonly Rx.Subjects.Subject<T> inner = new Rx.Subjects.Subject<T>();

        public bool HasObservers { get { return inner.HasObservers; } }

        public void OnNext(T value) { inner.OnNext(value); }
        public void OnError(Exception error) { inner.OnError(error); }
        public void OnCompleted() { inner.OnCompleted(); }
        public IDisposable Subscribe(IObserver<T> observer) { return inner.Subscribe(observer); }
        public void Dispose() { inner.Dispose(); }
    }

    /// <summary>Progress that its observers hear of as it is reported.</summary>
    public class ScheduledNotifier<T> : IObservable<T>, IProgress<T>
    {
        readonly Subject<T> trigger = new Subject<T>();

        public void Report(T value) { trigger.OnNext(value); }
        public IDisposable Subscribe(IObserver<T> observer) { return trigger.Subscribe(observer); }
    }

    public interface IReadOnlyReactiveProperty<T> : IObservable<T>
    {
        T Value { get; }
        bool HasValue { get; }
    }

    public interface IReactiveProperty<T> : IReadOnlyReactiveProperty<T>
    {
        new T Value { get; set; }
    }

    /// <summary>A value that tells its observers of each change; a new observer gets the current value first.</summary>
    [Serializable]
    public class ReactiveProperty<T> : IReactiveProperty<T>, IDisposable
    {
        static readonly IEqualityComparer<T> comparer = EqualityComparer<T>.Default;

        T value;
        Subject<T> publisher;
        IDisposable sourceConnection;
        bool isDisposed;

        public ReactiveProperty() : this(default(T)) { }

        public ReactiveProperty(T initialValue)
        {
            value = initialValue;
            HasValue = true;
        }

        public ReactiveProperty(IObservable<T> source)
        {
            sourceConnection = source.Subscribe(new Observer<T>(x => Value = x, e => { }, () => { }));
        }

        public ReactiveProperty(IObservable<T> source, T initialValue) : this(initialValue)
        {
            sourceConnection = source.Subscribe(new Observer<T>(x => Value = x, e => { }, () => { }));
        }

        public bool HasValue { get; private set; }

        public T Value
        {
            get { return value; }
            set
            {
                if (HasValue && comparer.Equals(this.value, value))
                    return;
                SetValueAndForceNotify(value);
            }
        }

        public void SetValueAndForceNotify(T value)
        {
            this.value = value;
            HasValue = true;
            if (isDisposed)
                return;
            if (publisher != null)
                publisher.OnNext(value);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (isDisposed) {
                observer.OnCompleted();
                return Disposable.Empty;
            }
            if (publisher == null)
                publisher = new Subject<T>();
            var subscription = publisher.Subscribe(observer);
            if (HasValue)
                observer.OnNext(value);
            return subscription;
        }

        public void Dispose()
        {
            if (isDisposed)
                return;
            isDisposed = true;
            if (sourceConnection != null)
                sourceConnection.Dispose();
            if (publisher != null) {
                publisher.OnCompleted();
                publisher.Dispose();
            }
        }

        public override string ToString()
        {
            return value == null ? "null" : value.ToString();
        }
    }

    [Serializable] public class IntReactiveProperty : ReactiveProperty<int> { public IntReactiveProperty() { } public IntReactiveProperty(int initialValue) : base(initialValue) { } }
    [Serializable] public class LongReactiveProperty : ReactiveProperty<long> { public LongReactiveProperty() { } public LongReactiveProperty(long initialValue) : base(initialValue) { } }
    [Serializable] public class BoolReactiveProperty : ReactiveProperty<bool> { public BoolReactiveProperty() { } public BoolReactiveProperty(bool initialValue) : base(initialValue) { } }
    [Serializable] public class FloatReactiveProperty : ReactiveProperty<float> { public FloatReactiveProperty() { } public FloatReactiveProperty(float initialValue) : base(initialValue) { } }
    [Serializable] public class StringReactiveProperty : ReactiveProperty<string> { public StringReactiveProperty() { } public StringReactiveProperty(string initialValue) : base(initialValue) { } }

    public static class ReactivePropertyExtensions
    {
        public static ReactiveProperty<T> ToReactiveProperty<T>(this IObservable<T> source)
        {
            return new ReactiveProperty<T>(source);
        }

        public static ReactiveProperty<T> ToReactiveProperty<T>(this IObservable<T> source, T initialValue)
        {
            return new ReactiveProperty<T>(source, initialValue);
        }
    }

    /// <summary>An observer made of the three callbacks.</summary>
    class Observer<T> : IObserver<T>
    {
        readonly Action<T> onNext;
        readonly Action<Exception> onError;
        readonly Action onCompleted;

        public Observer(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            this.onNext = onNext;
            this.onError = onError;
            this.onCompleted = onCompleted;
        }

        public void OnNext(T value) { onNext(value); }
        public void OnError(Exception error) { onError(error); }
        public void OnCompleted() { onCompleted(); }
    }
}
