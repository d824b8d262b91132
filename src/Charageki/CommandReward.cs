using System.Collections.Generic;
using UnityEngine;

namespace Minerel.Charageki
{
    /// <summary>
    /// 報酬コマンド: "reward background=" shows the rewards of the episode (points, bond tokens,
    /// treasure boxes) that the scene parameter holds; background=false leaves the backdrop off.
    /// </summary>
    public class CommandReward : MonoBehaviour
    {
        void Start()
        {
            Register(ScriptVM.GetInstance());
        }

        public void Register(ScriptVM vm)
        {
            vm.AddCommand("reward", (args, prog) =>
            {
                string value;
                bool background = true;
                if (CommonDef.CheckArgumentsByName(new List<string>(args), "background", out value))
                {
                    background = bool.Parse(value);
                }
                if (CharagekiManager.I != null && CharagekiManager.I.MainScene != null)
                {
                    CharagekiManager.I.MainScene.ShowRewards(background);
                }
            });
        }
    }
}
