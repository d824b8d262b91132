using System;
using System.Collections.Generic;
using System.Reflection;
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
        /// Adds a click action that runs once for a burst of repeated taps, so a double tap cannot
        /// start the same thing twice.
        /// </summary>
        public static void OnOneClick(this Button button, Action action)
        {
            OneClick(button, _ => action(), action.Method);
        }

        /// <summary>
        /// The one-click listeners each button holds, by the code that set them; the same code setting one again
        /// replaces its earlier one, as lists that reuse their items set their taps again on every refresh.
        /// </summary>
        private static readonly ConditionalWeakTable<Button, Dictionary<MethodInfo, UnityAction>> oneClicks = new ConditionalWeakTable<Button, Dictionary<MethodInfo, UnityAction>>();

        /// <summary>
        /// OnOneClick that hands the clicked button to the action.
        /// </summary>
        public static void OnOneClickThis(this Button button, Action<Button> action)
        {
            OneClick(button, action, action.Method);
        }

        private static void OneClick(Button button, Action<Button> action, MethodInfo setter)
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
            var listeners = oneClicks.GetOrCreateValue(button);
            UnityAction previous;
            if (listeners.TryGetValue(setter, out previous))
            {
                button.onClick.RemoveListener(previous);
            }
            listeners[setter] = listener;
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
        /// Adds an action that runs once when the button is held down for a while; the same code setting one
        /// again replaces its earlier one.
        /// </summary>
        public static void OnLongPress(this Button button, Action action)
        {
            LongPress(button, _ => action(), action.Method);
        }

        public static void OnLongPressThis(this Button button, Action<Button> action)
        {
            LongPress(button, action, action.Method);
        }

        private static void LongPress(Button button, Action<Button> action, MethodInfo setter)
        {
            var handler = button.GetComponent<LongPressHandler>();
            if (handler == null)
            {
                handler = button.gameObject.AddComponent<LongPressHandler>();
            }
            handler.OnLongPressed[setter] = () => action(button);
        }

        /// <summary>
        /// Raises OnLongPressed when a press is held long enough; leaving the button or letting go
        /// first cancels it.
        /// </summary>
        private class LongPressHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
        {
            public readonly Dictionary<MethodInfo, Action> OnLongPressed = new Dictionary<MethodInfo, Action>();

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
                foreach (var action in new List<Action>(OnLongPressed.Values))
                {
                    action();
                }
            }
        }
    }
}
