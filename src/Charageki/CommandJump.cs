/*
 * Registers the "jump" script command on the VM at Start. When run, it finds the target, starts
 * from its current local position and replaces any of x, y and z that are given. It then starts a
 * DOTween jump with a default power of 30, one hop and one second. While the program is being
 * skipped, the tween is completed in the same call.
 */
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using UnityEngine;

namespace Minerel.Charageki
{
    /// <summary>
    /// ジャンプコマンド: "jump target=, x=, y=, z=, power=, count=, duration=" moves the object to
    /// the local position in hops.
    /// </summary>
    public class CommandJump : MonoBehaviour
    {
        void Start()
        {
            Register(ScriptVM.GetInstance());
        }

        public void Register(ScriptVM vm)
        {
            vm.AddCommand("jump", (args, prog) =>
            {
                var list = new List<string>(args);
                string value;
                string target;
                CommonDef.CheckArgumentsByName(list, "target", out target);
                GameObject obj = CommonDef.GameObjectFind(target);
                if (obj == null)
                {
                    return;
                }

                // Axes that are not given keep their current value, so "jump target=a, y=50" ends
                // with a at local y 50 while x and z stay where they are.
                Vector3 position = obj.transform.localPosition;
                float power = 30f;
                int count = 1;
                float duration = 1.0f;
                if (CommonDef.CheckArgumentsByName(list, "x", out value))
                {
                    position.x = float.Parse(value, CultureInfo.InvariantCulture);
                }
                if (CommonDef.CheckArgumentsByName(list, "y", out value))
                {
                    position.y = float.Parse(value, CultureInfo.InvariantCulture);
                }
                if (CommonDef.CheckArgumentsByName(list, "z", out value))
                {
                    position.z = float.Parse(value, CultureInfo.InvariantCulture);
                }
                if (CommonDef.CheckArgumentsByName(list, "power", out value))
                {
                    power = float.Parse(value, CultureInfo.InvariantCulture);
                }
                if (CommonDef.CheckArgumentsByName(list, "count", out value))
                {
                    count = int.Parse(value);
                }
                if (CommonDef.CheckArgumentsByName(list, "duration", out value))
                {
                    duration = float.Parse(value, CultureInfo.InvariantCulture);
                }

                obj.transform.DOLocalJump(position, power, count, duration);
                // スキップ時は到達点へ
                if (prog.isSkip)
                {
                    // DOKill(true) completes the tweens on this transform before killing them, so
                    // the object lands on the end position rather than stopping mid-hop.
                    obj.transform.DOKill(true);
                }

                // The component is added only when absent, so repeated jumps leave a single
                // TweenMonitor on the object.
                if (obj.GetComponent<TweenMonitor>() == null)
                {
                    obj.AddComponent<TweenMonitor>();
                }
            });
        }
    }
}
