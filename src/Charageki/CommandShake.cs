/*
 * Registers three shake commands that share Execute, each passing a getter and a setter for local
 * position, local Euler angles or local scale. Execute reads strength, duration and vibrato, with
 * defaults of 3, one second and 10. It runs DOTween's generic Shake on the chosen value and gives
 * the object a TweenMonitor if it has none.
 */
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using UnityEngine;

namespace Minerel.Charageki
{
    /// <summary>
    /// 揺れコマンド: "shakePosition", "shakeRotation", "shakeScale" with target=, strength=,
    /// duration=, vibrato= shake the object's local position, angles or scale around where they
    /// stand, ending back there.
    /// </summary>
    public class CommandShake : MonoBehaviour
    {
        void Start()
        {
            Register(ScriptVM.GetInstance());
        }

        public void Register(ScriptVM vm)
        {
            vm.AddCommand("shakePosition", (args, prog) =>
            {
                Execute(args, prog, t => t.localPosition, (t, v) => t.localPosition = v);
            });

            vm.AddCommand("shakeRotation", (args, prog) =>
            {
                Execute(args, prog, t => t.localEulerAngles, (t, v) => t.localEulerAngles = v);
            });

            vm.AddCommand("shakeScale", (args, prog) =>
            {
                Execute(args, prog, t => t.localScale, (t, v) => t.localScale = v);
            });
        }

        private void Execute(string[] args, Program prog, System.Func<Transform, Vector3> getter, System.Action<Transform, Vector3> setter)
        {
            var list = new List<string>(args);
            string value;
            string target;
            CommonDef.CheckArgumentsByName(list, "target", out target);
            GameObject obj = CommonDef.GameObjectFind(target);
            // スキップ時は揺らさない(元の位置で終わるので)
            if (obj == null || prog.isSkip)
            {
                return;
            }

            // Defaults apply per argument, so "shakeScale target=a, strength=0.2" shakes for one
            // second with a vibrato of 10.
            float strength = 3f;
            float duration = 1.0f;
            int vibrato = 10;
            if (CommonDef.CheckArgumentsByName(list, "strength", out value))
            {
                strength = float.Parse(value, CultureInfo.InvariantCulture);
            }
            if (CommonDef.CheckArgumentsByName(list, "duration", out value))
            {
                duration = float.Parse(value, CultureInfo.InvariantCulture);
            }
            if (CommonDef.CheckArgumentsByName(list, "vibrato", out value))
            {
                vibrato = int.Parse(value);
            }

            Transform t = obj.transform;
            // SetTarget ties the generic tween to the transform, which DOTween.Shake does not do
            // by itself, so target-based calls such as DOKill on the transform reach it.
            DOTween.Shake(() => getter(t), v => setter(t, v), duration, strength, vibrato).SetTarget(t);

            // Only one TweenMonitor is added, however often the object is shaken.
            if (obj.GetComponent<TweenMonitor>() == null)
            {
                obj.AddComponent<TweenMonitor>();
            }
        }
    }
}
