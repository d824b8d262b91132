using UnityEngine;

namespace Minerel.Charageki
{
    /// <summary>
    /// 演出中断コマンド: "tweenAbort" brings every running tween of the story to its end at once.
    /// </summary>
    public class CommandTweenAbort : MonoBehaviour
    {
        void Start()
        {
            Register(ScriptVM.GetInstance());
        }

        public void Register(ScriptVM vm)
        {
            vm.AddCommand("tweenAbort", (args, prog) =>
            {
                TweenManager.SkipsAllTweenMonitors();
            });
        }
    }
}
