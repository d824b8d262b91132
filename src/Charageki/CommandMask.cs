using UnityEngine;

namespace Minerel.Charageki
{
    /// <summary>
    /// マスクコマンド: "mask name=, file=, x=, y=, base=" puts a masking image object, made from the
    /// system mask prefab, on a layer; its children are cut to the image.
    /// </summary>
    public class CommandMask : MonoBehaviour
    {
        void Start()
        {
            Register(ScriptVM.GetInstance());
        }

        public void Register(ScriptVM vm)
        {
            vm.AddCommand("mask", (args, prog) =>
            {
                CommandSprite.CreateImageObject(args, CommonDef.maskPath);
            });
        }
    }
}
