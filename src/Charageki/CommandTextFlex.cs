/*
 * Registers "textFlex", which builds a balloon through CommandSprite.CreateImageObject, writes the
 * quoted text into its first child Text and queues that text on the story log. Also registers
 * "textFlexOff", which destroys the named balloon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Manager;

namespace Minerel.Charageki
{
    /// <summary>
    /// 吹き出しコマンド: "textFlex name=, text=\"...\", x=, y=, base=" shows a speech balloon that
    /// fits its text, made from the system balloon prefab; "textFlexOff name=" removes it.
    /// </summary>
    public class CommandTextFlex : MonoBehaviour
    {
        void Start()
        {
            Register(ScriptVM.GetInstance());
        }

        public void Register(ScriptVM vm)
        {
            vm.AddCommand("textFlex", (args, prog) =>
            {
                GameObject obj = CommandSprite.CreateImageObject(args, CommonDef.textFlexPath);
                string text;
                if (obj == null || !CommonDef.CheckArgumentsByName(new List<string>(args), "text", out text, false))
                {
                    // A balloon created without a text argument stays on screen empty, and nothing
                    // is logged.
                    return;
                }
                Text uiText = obj.GetComponentInChildren<Text>();
                if (uiText != null)
                {
                    uiText.text = TextFormater.FormatText(TextFormater.ExtractFromQuotation(args[args.Length - 1], text, "text"));
                }
                if (CharagekiManager.I != null)
                {
                    // The log gets the formatted text when a Text component was found, and
                    // otherwise the raw argument.
                    CharagekiManager.I.EnqueueLog(uiText != null ? uiText.text : text);
                }
            });

            vm.AddCommand("textFlexOff", (args, prog) =>
            {
                string name;
                CommonDef.CheckArgumentsByName(new List<string>(args), "name", out name);
                GameObject obj = CommonDef.GameObjectFind(name);
                if (obj != null)
                {
                    // Unity's Destroy removes the object at the end of the current frame, not at
                    // once.
                    Destroy(obj);
                }
            });
        }
    }
}
