/*
 * Registers the "log" command, which formats the text argument and queues it on the
 * CharagekiManager's log. Nothing happens when there is no text argument or no manager.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Minerel.Charageki
{
    /// <summary>
    /// ログコマンド: "log text=\"...\"" adds a line to the backlog the player can read back.
    /// </summary>
    public class CommandLog : MonoBehaviour
    {
        void Start()
        {
            Register(ScriptVM.GetInstance());
        }

        public void Register(ScriptVM vm)
        {
            vm.AddCommand("log", (args, prog) =>
            {
                string text;
                // A missing text returns before args[args.Length - 1] is read, so a bare "log"
                // with an empty argument array is left alone.
                if (!CommonDef.CheckArgumentsByName(new List<string>(args), "text", out text, false))
                {
                    return;
                }
                // 引用符の中の「,」を拾うため行全体から抜き出す
                text = TextFormater.FormatText(TextFormater.ExtractFromQuotation(args[args.Length - 1], text, "text"));
                if (CharagekiManager.I != null)
                {
                    CharagekiManager.I.EnqueueLog(text);
                }
            });
        }
    }
}
