/*
 * Registers the "messageWindow" command, which gets the window through GetWindow and applies
 * whichever of face, window and speaker are given. Settings that are not given keep the window's
 * current state. GetWindow finds the window root by its fixed name, or builds it once from the
 * system prefab under the FRAME layer, so later calls reuse that instance.
 */
using System.Collections.Generic;
using UnityEngine;
using Minerel.Manager;

namespace Minerel.Charageki
{
    /// <summary>
    /// メッセージウィンドウコマンド: "messageWindow face=, window=, speaker=\"...\"" sets the face
    /// thumbnail (0 hides it), the window image and the speaker's name of the message window, which
    /// is made from the system prefab the first time.
    /// </summary>
    public class CommandMessageWindow : MonoBehaviour
    {
        void Start()
        {
            Register(ScriptVM.GetInstance());
        }

        public void Register(ScriptVM vm)
        {
            vm.AddCommand("messageWindow", (args, prog) =>
            {
                MessageWindow window = GetWindow();
                // No window can be had when the prefab or the FRAME layer object is missing, and
                // the command then does nothing.
                if (window == null)
                {
                    return;
                }

                var list = new List<string>(args);
                string value;
                if (CommonDef.CheckArgumentsByName(list, "face", out value))
                {
                    window.SetFaceImage(int.Parse(value));
                }
                if (CommonDef.CheckArgumentsByName(list, "window", out value))
                {
                    window.SetWindowImage(int.Parse(value));
                }
                if (CommonDef.CheckArgumentsByName(list, "speaker", out value, false))
                {
                    // The speaker name is cut from the whole script line, which is the last
                    // argument, so commas inside the quoted name survive the argument split.
                    window.SetSpeakerText(TextFormater.FormatText(TextFormater.ExtractFromQuotation(args[args.Length - 1], value, "speaker")));
                }
            });
        }

        private MessageWindow GetWindow()
        {
            GameObject obj = CommonDef.FindByRoot(CommonDef.MessageWindowBase);
            if (obj == null)
            {
                GameObject prefab = PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>(CommonDef.MessageWindowPath);
                GameObject parent = CommonDef.GameObjectFind(CommonDef.GetBaseObjectName(CommonDef.eBASEID.FRAME));
                if (prefab == null || parent == null)
                {
                    return null;
                }
                obj = GameObject.Instantiate(prefab) as GameObject;
                // Giving the instance the MessageWindowBase name is what lets the FindByRoot
                // lookup above find it on the next call.
                obj.name = CommonDef.MessageWindowBase;
                obj.transform.SetParent(parent.transform, false);
            }
            MessageWindow window = obj.GetComponentInChildren<MessageWindow>();
            if (window == null)
            {
                // If the prefab has no MessageWindow anywhere in its hierarchy, one is added on
                // the root.
                window = obj.AddComponent<MessageWindow>();
            }
            return window;
        }
    }
}
