using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Charageki
{
    /// <summary>
    /// キャラクターコマンド: "chara name=, id=, x=, y=, base=" shows the standing picture of the card
    /// with that character id, as an image object made from the system sprite prefab.
    /// </summary>
    public class CommandChara : MonoBehaviour
    {
        void Start()
        {
            Register(ScriptVM.GetInstance());
        }

        public void Register(ScriptVM vm)
        {
            vm.AddCommand("chara", (args, prog) =>
            {
                string id;
                if (!CommonDef.CheckArgumentsByName(new List<string>(args), "id", out id))
                {
                    return;
                }
                var master = Manager.Master.Character.Get(int.Parse(id));
                if (master == null)
                {
                    CoreDebug.LogError("[CommandChara] character not found : " + id, "red");
                    return;
                }

                GameObject obj = CommandSprite.CreateImageObject(args, CommonDef.spritePath);
                if (obj != null && obj.GetComponent<Image>() != null)
                {
                    obj.GetComponent<Image>().sprite = master.GetCharacterSprite();
                }
            });
        }
    }
}
