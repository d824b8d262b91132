using System;
using UnityEngine;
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
        /// Adds a click action that runs once for a burst of repeated taps, so a double tap cannot
        /// start the same thing twice.
        /// </summary>
        public static void OnOneClick(this Button button, Action action)
        {
            float lastClickTime = float.MinValue;
            button.onClick.AddListener(() =>
            {
                var now = Time.realtimeSinceStartup;
                if (now - lastClickTime < IgnoreSeconds)
                {
                    return;
                }
                lastClickTime = now;
                action();
            });
        }
    }
}
