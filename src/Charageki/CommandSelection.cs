/*
 * Registers the "selector" command. It loads the named prefab from the story's Resources path, or
 * failing that from external data of PREFAB type. It then instantiates the prefab under the
 * manager's root object and writes the textN arguments onto the buttons of the CharagekiSelector
 * inside it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Manager;

namespace Minerel.Charageki
{
    /// <summary>
    /// 選択肢コマンド: "selector prefab=, text1=\"...\", text2=\"...\", ..." shows the choice prefab,
    /// whose CharagekiSelector pauses the script until a choice is made and leaves its number in
    /// _SELECTION. textN is written on the N-th button.
    /// </summary>
    public class CommandSelection : MonoBehaviour
    {
        void Start()
        {
            Register(ScriptVM.GetInstance());
        }

        public void Register(ScriptVM vm)
        {
            vm.AddCommand("selector", (args, prog) =>
            {
                var list = new List<string>(args);
                string file;
                if (!CommonDef.CheckArgumentsByName(list, "prefab", out file))
                {
                    return;
                }

                // Resources を先に探し、無ければ外部データのプレハブを使う
                GameObject prefab = PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>(CharagekiManager.GetResourceBasePath() + file);
                if (prefab == null)
                {
                    var external = CharagekiManager.GetExternalData(file);
                    if (external != null && external.dataType == ExternalData.eTYPE.PREFAB)
                    {
                        prefab = external.dataLoadPrefab;
                    }
                }
                if (prefab == null)
                {
                    CoreDebug.LogError("[CommandSelection] Can NOT Find Prefab : " + file, "red");
                    return;
                }

                GameObject instance = GameObject.Instantiate(prefab) as GameObject;
                // Without a root object, the instance stays at the scene root.
                if (CharagekiManager.I.rootObject != null)
                {
                    instance.transform.SetParent(CharagekiManager.I.rootObject.transform, false);
                }

                CharagekiSelector selector = instance.GetComponentInChildren<CharagekiSelector>();
                if (selector == null)
                {
                    // With no CharagekiSelector, the prefab stays shown but no button text is set.
                    return;
                }
                // Button i takes the argument text(i+1), so the first button reads text1. Null
                // buttons and buttons with no matching argument keep their prefab text, and textN
                // arguments beyond the button count are ignored.
                for (int i = 0; i < selector.selectButtons.Count; i++)
                {
                    string key = "text" + (i + 1);
                    string text;
                    if (selector.selectButtons[i] == null || !CommonDef.CheckArgumentsByName(list, key, out text, false))
                    {
                        continue;
                    }
                    // The label must be a direct child named "Text" that carries a UI Text
                    // component; otherwise the button is left unchanged.
                    Transform label = selector.selectButtons[i].transform.Find("Text");
                    if (label != null && label.GetComponent<Text>() != null)
                    {
                        // The value is cut from the whole script line, which is the last argument,
                        // so commas inside the quotes survive.
                        label.GetComponent<Text>().text = TextFormater.FormatText(TextFormater.ExtractFromQuotation(args[args.Length - 1], text, key));
                    }
                }
            });
        }
    }
}
