using System.Collections.Generic;
using UnityEngine;

namespace Minerel.Charageki
{
    /// <summary>
    /// 表示順コマンド: "order target=, index=" sets the object's place among its siblings, later
    /// ones being drawn over earlier ones; an index below 0 puts it last.
    /// </summary>
    public class CommandOrder : MonoBehaviour
    {
        void Start()
        {
            Register(ScriptVM.GetInstance());
        }

        public void Register(ScriptVM vm)
        {
            vm.AddCommand("order", (args, prog) =>
            {
                var list = new List<string>(args);
                string target;
                string index;
                CommonDef.CheckArgumentsByName(list, "target", out target);
                GameObject obj = CommonDef.GameObjectFind(target);
                if (obj == null || !CommonDef.CheckArgumentsByName(list, "index", out index))
                {
                    return;
                }
                int value = int.Parse(index);
                if (value < 0)
                {
                    obj.transform.SetAsLastSibling();
                }
                else
                {
                    obj.transform.SetSiblingIndex(value);
                }
            });
        }
    }
}
