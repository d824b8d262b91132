/*
 * Registers bgColor at Start. The command does nothing when color is missing or when no object has
 * the main camera's name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Minerel.Charageki
{
    /// <summary>
    /// 背景色コマンド: "bgColor color=RRGGBBAA" sets the clear colour of the main camera.
    /// </summary>
    public class CommandBgColor : MonoBehaviour
    {
        void Start()
        {
            Register(ScriptVM.GetInstance());
        }

        public void Register(ScriptVM vm)
        {
            vm.AddCommand("bgColor", (args, prog) =>
            {
                string color;
                if (!CommonDef.CheckArgumentsByName(new List<string>(args), "color", out color))
                {
                    return;
                }
                // The camera is looked up by the name held in CommonDef.mainCameraName.
                GameObject cameraObject = CommonDef.GameObjectFind(CommonDef.mainCameraName);
                if (cameraObject != null)
                {
                    // The colour string is passed on as written; CommandCommon.SetColorAfterAll
                    // handles it for the Camera target type.
                    CommandCommon.SetColorAfterAll(cameraObject, color, CommandCommon.TargetType.Camera);
                }
            });
        }
    }
}
