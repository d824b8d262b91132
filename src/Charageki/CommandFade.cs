/*
 * Registers fadeIn and fadeOut at Start; both share Execute and differ only in the
 * CharagekiFadeManager call. Each call creates a monitor object flagged as a command fade, and the
 * fade's completion callback destroys it.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Minerel.Charageki
{
    /// <summary>
    /// フェードコマンド: "fadeIn time=, color=RRGGBBAA" clears the full-screen fade from the colour,
    /// "fadeOut time=, color=" covers the screen with it. The script waits for the fade through a
    /// TweenMonitor of its own, which a skip ends at once.
    /// </summary>
    public class CommandFade : MonoBehaviour
    {
        void Start()
        {
            Register(ScriptVM.GetInstance());
        }

        public void Register(ScriptVM vm)
        {
            vm.AddCommand("fadeIn", (args, prog) =>
            {
                Execute(args, prog, true);
            });

            vm.AddCommand("fadeOut", (args, prog) =>
            {
                Execute(args, prog, false);
            });
        }

        private void Execute(string[] args, Program prog, bool fadeIn)
        {
            var list = new List<string>(args);
            string value;
            // The default fade time is one second; the invariant culture keeps decimal parsing
            // independent of locale.
            float time = 1.0f;
            if (CommonDef.CheckArgumentsByName(list, "time", out value))
            {
                time = float.Parse(value, CultureInfo.InvariantCulture);
            }
            // 色は RRGGBBAA, 省略時は黒
            Color color = Color.black;
            // A missing colour, or one shorter than 8 characters, keeps black.
            if (CommonDef.CheckArgumentsByName(list, "color", out value) && value.Length >= 8)
            {
                color = new Color(
                    System.Convert.ToInt32(value.Substring(0, 2), 16) / 255.0f,
                    System.Convert.ToInt32(value.Substring(2, 2), 16) / 255.0f,
                    System.Convert.ToInt32(value.Substring(4, 2), 16) / 255.0f,
                    System.Convert.ToInt32(value.Substring(6, 2), 16) / 255.0f);
            }

            // スキップ時は即時
            if (prog.isSkip)
            {
                // A zero time hands the fade manager an immediate fade, so a skip does not wait.
                time = 0f;
            }

            // Each fade gets a new monitor object, so overlapping fades each have their own.
            var monitorObject = new GameObject("CharagekiFadeMonitor");
            monitorObject.AddComponent<TweenMonitor>().isCommandFade = true;

            // Create runs before Instance is used.
            CharagekiFadeManager.Create();
            CharagekiFadeManager.OnComplete onComplete = () =>
            {
                // The monitor may already be destroyed, for example by a scene change; Unity's
                // null check avoids destroying it twice.
                if (monitorObject != null)
                {
                    Destroy(monitorObject);
                }
            };
            if (fadeIn)
            {
                CharagekiFadeManager.Instance.FadeIn(time, color, onComplete);
            }
            else
            {
                CharagekiFadeManager.Instance.FadeOut(time, color, onComplete);
            }
        }
    }
}
