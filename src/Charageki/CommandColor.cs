/*
 * Registers color at Start. The command finds the target, parses the hex colour, and starts a
 * tween on the object's ColorController, adding one if missing. It also makes sure the object has
 * a TweenMonitor.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Minerel.Charageki
{
    /// <summary>
    /// 色コマンド: "color target=, color=RRGGBBAA, duration=" fades the object's colour (Text,
    /// Image, RawImage or camera background) to the colour through its ColorController.
    /// </summary>
    public class CommandColor : MonoBehaviour
    {
        void Start()
        {
            Register(ScriptVM.GetInstance());
        }

        public void Register(ScriptVM vm)
        {
            vm.AddCommand("color", (args, prog) =>
            {
                var list = new List<string>(args);
                string value;
                string target;
                CommonDef.CheckArgumentsByName(list, "target", out target);
                GameObject obj = CommonDef.GameObjectFind(target);
                // A colour shorter than 8 characters cancels the command; a longer one uses only
                // its first 8.
                if (obj == null || !CommonDef.CheckArgumentsByName(list, "color", out value) || value.Length < 8)
                {
                    return;
                }

                // Each pair is one hex byte divided by 255; for example, "FF800080" gives (1,
                // 0.502, 0, 0.502).
                Color color = new Color(
                    System.Convert.ToInt32(value.Substring(0, 2), 16) / 255.0f,
                    System.Convert.ToInt32(value.Substring(2, 2), 16) / 255.0f,
                    System.Convert.ToInt32(value.Substring(4, 2), 16) / 255.0f,
                    System.Convert.ToInt32(value.Substring(6, 2), 16) / 255.0f);
                // The default is one second. The invariant culture parses "0.5" the same in every
                // locale.
                float duration = 1.0f;
                if (CommonDef.CheckArgumentsByName(list, "duration", out value))
                {
                    duration = float.Parse(value, CultureInfo.InvariantCulture);
                }

                ColorController controller = obj.GetComponent<ColorController>();
                if (controller == null)
                {
                    controller = obj.AddComponent<ColorController>();
                }
                // The tween starts first so that a skip's EndTween(true) has a target and jumps
                // straight to it.
                controller.StartTween(color, duration);
                // スキップ時は目標の色へ
                if (prog.isSkip)
                {
                    controller.EndTween(true);
                }

                // Added only if absent, so repeated color commands keep a single TweenMonitor on
                // the object.
                if (obj.GetComponent<TweenMonitor>() == null)
                {
                    obj.AddComponent<TweenMonitor>();
                }
            });
        }
    }
}
