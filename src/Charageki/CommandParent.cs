/*
 * Registers the "parent" command, which moves the target under the parent object when both names
 * are found and otherwise does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Minerel.Charageki
{
    /// <summary>
    /// 親子付けコマンド: "parent target=, parent=" moves an object under another, keeping its local
    /// position.
    /// </summary>
    public class CommandParent : MonoBehaviour
    {
        void Start()
        {
            Register(ScriptVM.GetInstance());
        }

        public void Register(ScriptVM vm)
        {
            vm.AddCommand("parent", (args, prog) =>
            {
                var list = new List<string>(args);
                string target;
                string parent;
                CommonDef.CheckArgumentsByName(list, "target", out target);
                CommonDef.CheckArgumentsByName(list, "parent", out parent);
                GameObject targetObject = CommonDef.GameObjectFind(target);
                GameObject parentObject = CommonDef.GameObjectFind(parent);
                if (targetObject != null && parentObject != null)
                {
                    // With worldPositionStays set to false, the local position, rotation and scale
                    // values are kept, so the object now sits in its new parent's space.
                    targetObject.transform.SetParent(parentObject.transform, false);
                }
            });
        }
    }
}
