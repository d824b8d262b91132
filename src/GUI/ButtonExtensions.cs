using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Minerel.GUI
{
    public static class ButtonExtensions
    {
        /// <summary>
        /// Taps that follow an accepted one within this many seconds are ignored.
        /// </summary>
        private const float IgnoreSeconds = 0.5f;

        /// <summary>
        /// A press held this many seconds is a long press.
        /// </summary>
        private const float LongPressSeconds = 0.5f;

        /// <summary>
        /// Sets the click action that runs once for a burst of repeated taps, so a double tap cannot
        /// start the same thing twice.
        /// </summary>
        public static void OnOneClick(this Button button, Action action)
        {
            button.OnOneClickThis(_ => action());
        }

        /// <summary>
        /// The one-click listener each button holds; a later OnOneClick replaces it, as lists that reuse their
        /// items set it again on every refresh.
        /// </summary>
        private static readonly ConditionalWeakTable<Button, UnityAction> oneClicks = new ConditionalWeakTable<Button, UnityAction>();

        /// <summary>
        /// OnOneClick that hands the clicked button to the action.
        /// </summary>
        public static void OnOneClickThis(this Button button, Action<Button> action)
        {
            float lastClickTime = float.MinValue;
            UnityAction listener = () =>
            {
                var now = Time.realtimeSinceStartup;
                if (now - lastClickTime < IgnoreSeconds)
                {
                    return;
                }
                lastClickTime = now;
                action(button);
            };
            UnityAction previous;
            if (oneClicks.TryGetValue(button, out previous))
            {
                button.onClick.RemoveListener(previous);
            }
            oneClicks.AddOrUpdate(button, listener);
            button.onClick.AddListener(listener);
        }

        /// <summary>
        /// Adds a click action that runs on every tap.
        /// </summary>
        public static void OnClick(this Button button, Action action)
        {
            button.onClick.AddListener(() => action());
        }

        /// <summary>
        /// Sets the action that runs once when the button is held down for a while; a later call replaces it.
        /// </summary>
        public static void OnLongPress(this Button button, Action action)
        {
            button.OnLongPressThis(_ => action());
        }

        public static void OnLongPressThis(this Button button, Action<Button> action)
        {
            var handler = button.GetComponent<LongPressHandler>();
            if (handler == null)
            {
                handler = button.gameObject.AddComponent<LongPressHandler>();
            }
            handler.OnLongPressed = () => action(button);
        }

        /// <summary>
        /// Raises OnLongPressed when a press is held long enough; leaving the button or letting go
        /// first cancels it.
        /// </summary>
        private class LongPressHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
        {
            public Action OnLongPressed;

            private bool pressing;
            private float pressedTime;

            public void OnPointerDown(PointerEventData eventData)
            {
                pressing = true;
                pressedTime = Time.realtimeSinceStartup;
            }

            public void OnPointerUp(PointerEventData eventData)
            {
                pressing = false;
            }

            public void OnPointerExit(PointerEventData eventData)
            {
                pressing = false;
            }

            private void Update()
            {
                if (!pressing || Time.realtimeSinceStartup - pressedTime < LongPressSeconds)
                {
                    return;
                }
                pressing = false;
                if (OnLongPressed != null)
                {
                    OnLongPressed();
                }
            }
        }
    }
}
