using System.Collections.Generic;
using UnityEngine;

namespace Minerel.Charageki
{
    /// <summary>
    /// 反転コマンド: "flip target=, value=" turns the object to face the other way (value=true) or
    /// back (value=false) by the sign of its horizontal scale.
    /// </summary>
    public class CommandFlipChange : MonoBehaviour
    {
        void Start()
        {
            Register(ScriptVM.GetInstance());
        }

        public void Register(ScriptVM vm)
        {
            vm.AddCommand("flip", (args, prog) =>
            {
                var list = new List<string>(args);
                string target;
                string value;
                bool flip = true;
                CommonDef.CheckArgumentsByName(list, "target", out target);
                if (CommonDef.CheckArgumentsByName(list, "value", out value))
                {
                    flip = bool.Parse(value);
                }
                GameObject obj = CommonDef.GameObjectFind(target);
                if (obj != null)
                {
                    Vector3 scale = obj.transform.localScale;
                    scale.x = flip ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
                    obj.transform.localScale = scale;
                }
            });
        }
    }
}
