/*
 * Registers three punch commands that share Execute. Execute finds the target, reads x, y and z as
 * the push and reads duration (one second by default). It then runs the tween builder that the
 * command passed in and marks the object with a TweenMonitor. Position and rotation go out to the
 * current value plus the push in half the time and yoyo back in the other half, while scale uses
 * DOTween's own punch.
 */
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using UnityEngine;

namespace Minerel.Charageki
{
    /// <summary>
    /// パンチコマンド: "punchPosition", "punchRotation", "punchScale" with target=, x=, y=, z=,
    /// duration= push the object's local position, angles or scale by the amount and bring it back.
    /// </summary>
    public class CommandPunch : MonoBehaviour
    {
        void Start()
        {
            Register(ScriptVM.GetInstance());
        }

        public void Register(ScriptVM vm)
        {
            vm.AddCommand("punchPosition", (args, prog) =>
            {
                // Example: x=20 with duration=1 moves 20 units out in 0.5 s and back in 0.5 s,
                // ending where it began.
                Execute(args, prog, (t, punch, duration) => t.DOLocalMove(t.localPosition + punch, duration / 2).SetLoops(2, LoopType.Yoyo));
            });

            vm.AddCommand("punchRotation", (args, prog) =>
            {
                Execute(args, prog, (t, punch, duration) => t.DOLocalRotate(t.localEulerAngles + punch, duration / 2).SetLoops(2, LoopType.Yoyo));
            });

            vm.AddCommand("punchScale", (args, prog) =>
            {
                Execute(args, prog, (t, punch, duration) => t.DOPunchScale(punch, duration));
            });
        }

        private void Execute(string[] args, Program prog, System.Action<Transform, Vector3, float> tween)
        {
            var list = new List<string>(args);
            string value;
            string target;
            CommonDef.CheckArgumentsByName(list, "target", out target);
            GameObject obj = CommonDef.GameObjectFind(target);
            // スキップ時は戻った状態のまま
            if (obj == null || prog.isSkip)
            {
                return;
            }

            // Axes that are not given stay 0, so "punchPosition target=a, y=10" pushes along y
            // only.
            Vector3 punch = Vector3.zero;
            float duration = 1.0f;
            if (CommonDef.CheckArgumentsByName(list, "x", out value))
            {
                punch.x = float.Parse(value, CultureInfo.InvariantCulture);
            }
            if (CommonDef.CheckArgumentsByName(list, "y", out value))
            {
                punch.y = float.Parse(value, CultureInfo.InvariantCulture);
            }
            if (CommonDef.CheckArgumentsByName(list, "z", out value))
            {
                punch.z = float.Parse(value, CultureInfo.InvariantCulture);
            }
            if (CommonDef.CheckArgumentsByName(list, "duration", out value))
            {
                duration = float.Parse(value, CultureInfo.InvariantCulture);
            }

            tween(obj.transform, punch, duration);

            // The component is added only if absent, so repeated punches leave one TweenMonitor on
            // the object.
            if (obj.GetComponent<TweenMonitor>() == null)
            {
                obj.AddComponent<TweenMonitor>();
            }
        }
    }
}
