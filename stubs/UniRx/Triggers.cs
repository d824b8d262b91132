// Replacement of UniRx.Triggers: components that turn an object's engine messages (Update, OnEnable,
// OnDestroy) into observables, added to the object on first use. Every stream of a trigger completes when its object is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx.Triggers
{
    public abstract class ObservableTriggerBase : MonoBehaviour
    {
        bool calledDestroy;
        Subject<Unit> onDestroy;
        List<IDisposable> disposeOnDestroy;

        /// <summary>A stream of this trigger, completed when the object is destroyed.</summary>
        protected IObservable<T> Stream<T>(ref Subject<T> subject)
        {
            if (calledDestroy)
                return Observable.Empty<T>();
            return subject ?? (subject = new Subject<T>());
        }

        protected static void Raise<T>(Subject<T> subject, T value)
        {
            if (subject != null)
                subject.OnNext(value);
        }

        public IObservable<Unit> OnDestroyAsObservable()
        {
            if (calledDestroy)
                return Observable.ReturnUnit();
            return onDestroy ?? (onDestroy = new Subject<Unit>());
        }

        internal void AddDisposableOnDestroy(IDisposable disposable)
        {
            if (calledDestroy) {
                disposable.Dispose();
                return;
            }
            (disposeOnDestroy ?? (disposeOnDestroy = new List<IDisposable>())).Add(disposable);
        }

        protected virtual void RaiseOnCompletedOnDestroy() { }

        protected static void Complete<T>(Subject<T> subject)
        {
            if (subject != null)
                subject.OnCompleted();
        }

        protected void OnDestroy()
        {
            if (calledDestroy)
                return;
            calledDestroy = true;
            if (onDestroy != null) {
                onDestroy.OnNext(Unit.Default);
                onDestroy.OnCompleted();
            }
            RaiseOnCompletedOnDestroy();
            if (disposeOnDestroy != null) {
                foreach (var disposable in disposeOnDestroy.ToArray())
                    disposable.Dispose();
                disposeOnDestroy = null;
            }
        }
    }

    public sealed class ObservableDestroyTrigger : ObservableTriggerBase
    {
    }

    public sealed class ObservableUpdateTrigger : ObservableTriggerBase
    {
        Subject<Unit> update;

        void Update() { Raise(update, Unit.Default); }

        public IObservable<Unit> UpdateAsObservable() { return Stream(ref update); }

        protected override void RaiseOnCompletedOnDestroy() { Complete(update); }
    }

    public sealed class ObservableEnableTrigger : ObservableTriggerBase
    {
        Subject<Unit> onEnable;
        Subject<Unit> onDisable;

        void OnEnable() { Raise(onEnable, Unit.Default); }
        void OnDisable() { Raise(onDisable, Unit.Default); }

        public IObservable<Unit> OnEnableAsObservable() { return Stream(ref onEnable); }
        public IObservable<Unit> OnDisableAsObservable() { return Stream(ref onDisable); }

        protected override void RaiseOnCompletedOnDestroy() { Complete(onEnable); Complete(onDisable); }
    }

    public static class ObservableTriggerExtensions
    {
        internal static T GetOrAdd<T>(GameObject gameObject) where T : Component
        {
            var trigger = gameObject.GetComponent<T>();
            return trigger != null ? trigger : gameObject.AddComponent<T>();
        }

        static T Trigger<T>(Component component) where T : Component
        {
            return component == null ? null : GetOrAdd<T>(component.gameObject);
        }

        public static IObservable<Unit> UpdateAsObservable(this Component component)
        {
            var trigger = Trigger<ObservableUpdateTrigger>(component);
            return trigger == null ? Observable.Empty<Unit>() : trigger.UpdateAsObservable();
        }

        public static IObservable<Unit> UpdateAsObservable(this GameObject gameObject)
        {
            return gameObject == null ? Observable.Empty<Unit>() : GetOrAdd<ObservableUpdateTrigger>(gameObject).UpdateAsObservable();
        }

        public static IObservable<Unit> OnEnableAsObservable(this Component component)
        {
            var trigger = Trigger<ObservableEnableTrigger>(component);
            return trigger == null ? Observable.Empty<Unit>() : trigger.OnEnableAsObservable();
        }

        public static IObservable<Unit> OnDestroyAsObservable(this Component component)
        {
            var trigger = Trigger<ObservableDestroyTrigger>(component);
            return trigger == null ? Observable.ReturnUnit() : trigger.OnDestroyAsObservable();
        }

        public static IObservable<Unit> OnDestroyAsObservable(this GameObject gameObject)
        {
            return gameObject == null ? Observable.ReturnUnit() : GetOrAdd<ObservableDestroyTrigger>(gameObject).OnDestroyAsObservable();
        }
    }
}
