// Replacement of UniRx's UI bindings: ObservableEventTrigger and the UniRx.Triggers extensions that turn an
// object's UI events (pointer, drag, drop, select) into observables, and OnClickAsObservable and
// SubscribeToText over UnityEngine.UI's events and text.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UniRx.Triggers
{
    /// <summary>The UI events of the object it sits on.</summary>
    public class ObservableEventTrigger : ObservableTriggerBase, IPointerClickHandler, IPointerDownHandler,
        IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler, ISelectHandler
    {
        /// <summary>
        /// Only these seven events are streamed here; UniRx's ObservableEventTrigger also handles
        /// pointer enter, exit and up, scroll, move, submit, cancel, deselect and more.
        /// </summary>
        Subject<PointerEventData> onPointerClick, onPointerDown, onBeginDrag, onDrag, onEndDrag, onDrop;
        Subject<BaseEventData> onSelect;

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData) { Raise(onPointerClick, eventData); }
        void IPointerDownHandler.OnPointerDown(PointerEventData eventData) { Raise(onPointerDown, eventData); }
        void IBeginDragHandler.OnBeginDrag(PointerEventData eventData) { Raise(onBeginDrag, eventData); }
        void IDragHandler.OnDrag(PointerEventData eventData) { Raise(onDrag, eventData); }
        void IEndDragHandler.OnEndDrag(PointerEventData eventData) { Raise(onEndDrag, eventData); }
        void IDropHandler.OnDrop(PointerEventData eventData) { Raise(onDrop, eventData); }
        void ISelectHandler.OnSelect(BaseEventData eventData) { Raise(onSelect, eventData); }

        public IObservable<PointerEventData> OnPointerClickAsObservable() { return Stream(ref onPointerClick); }
        public IObservable<PointerEventData> OnPointerDownAsObservable() { return Stream(ref onPointerDown); }
        public IObservable<PointerEventData> OnBeginDragAsObservable() { return Stream(ref onBeginDrag); }
        public IObservable<PointerEventData> OnDragAsObservable() { return Stream(ref onDrag); }
        public IObservable<PointerEventData> OnEndDragAsObservable() { return Stream(ref onEndDrag); }
        public IObservable<PointerEventData> OnDropAsObservable() { return Stream(ref onDrop); }
        public IObservable<BaseEventData> OnSelectAsObservable() { return Stream(ref onSelect); }

        protected override void RaiseOnCompletedOnDestroy()
        {
            Complete(onPointerClick); Complete(onPointerDown); Complete(onBeginDrag); Complete(onDrag);
            Complete(onEndDrag); Complete(onDrop); Complete(onSelect);
        }
    }

    public static class ObservableEventTriggerExtensions
    {
        static IObservable<TEvent> Event<TEvent>(Component component, Func<ObservableEventTrigger, IObservable<TEvent>> stream)
        {
            var trigger = component == null ? null : ObservableTriggerExtensions.GetOrAdd<ObservableEventTrigger>(component.gameObject);
            return trigger == null ? Observable.Empty<TEvent>() : stream(trigger);
        }

        public static IObservable<PointerEventData> OnPointerClickAsObservable(this Component component) { return Event(component, t => t.OnPointerClickAsObservable()); }
        public static IObservable<PointerEventData> OnPointerDownAsObservable(this Component component) { return Event(component, t => t.OnPointerDownAsObservable()); }
        public static IObservable<PointerEventData> OnBeginDragAsObservable(this Component component) { return Event(component, t => t.OnBeginDragAsObservable()); }
        public static IObservable<PointerEventData> OnDragAsObservable(this Component component) { return Event(component, t => t.OnDragAsObservable()); }
        public static IObservable<PointerEventData> OnEndDragAsObservable(this Component component) { return Event(component, t => t.OnEndDragAsObservable()); }
        public static IObservable<PointerEventData> OnDropAsObservable(this Component component) { return Event(component, t => t.OnDropAsObservable()); }
        public static IObservable<BaseEventData> OnSelectAsObservable(this Component component) { return Event(component, t => t.OnSelectAsObservable()); }
    }
}

namespace UniRx
{
    public static class UnityEventExtensions
    {
        public static IObservable<Unit> AsObservable(this UnityEvent unityEvent)
        {
            return Observable.Create<Unit>(observer => {
                UnityAction handler = () => observer.OnNext(Unit.Default);
                unityEvent.AddListener(handler);
                return Disposable.Create(() => unityEvent.RemoveListener(handler));
            });
        }
    }

    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button)
        {
            return button.onClick.AsObservable();
        }

        public static IDisposable SubscribeToText(this IObservable<string> source, Text text)
        {
            return source.Subscribe(x => text.text = x);
        }

        public static IDisposable SubscribeToText<T>(this IObservable<T> source, Text text)
        {
            // A null value shows as empty text here; UniRx calls ToString on every value, so a
            // null there throws.
            return source.Subscribe(x => text.text = x == null ? string.Empty : x.ToString());
        }

        public static IDisposable SubscribeToText<T>(this IObservable<T> source, Text text, Func<T, string> selector)
        {
            return source.Subscribe(x => text.text = selector(x));
        }
    }
}
