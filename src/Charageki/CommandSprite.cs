/*
 * Registers "sprite", which builds an image object from the system sprite prefab, and "texChange",
 * which swaps the image of a named object. CreateImageObject is shared with the mask and balloon
 * commands. It instantiates the given prefab under the layer chosen by base, names it, places it
 * at x and y, and hands the file to SetSprite. SetSprite looks the file up under the story's
 * Resources path first, then in external data of TEXSPRITE type, and sets the result on the
 * object's Image.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Manager;

namespace Minerel.Charageki
{
    /// <summary>
    /// スプライトコマンド: "sprite name=, file=, x=, y=, base=" puts an image object made from the
    /// system sprite prefab on a layer (base is a CommonDef.eBASEID name, FIRST if left out);
    /// "texChange target=, file=" swaps the image of an object already shown.
    /// </summary>
    public class CommandSprite : MonoBehaviour
    {
        void Start()
        {
            Register(ScriptVM.GetInstance());
        }

        public void Register(ScriptVM vm)
        {
            vm.AddCommand("sprite", (args, prog) =>
            {
                CreateImageObject(args, CommonDef.spritePath);
            });

            vm.AddCommand("texChange", (args, prog) =>
            {
                var list = new List<string>(args);
                string target;
                string file;
                if (!CommonDef.CheckArgumentsByName(list, "target", out target))
                {
                    // target= takes precedence and name= is only the fallback, so "texChange
                    // name=a, file=b" also works.
                    CommonDef.CheckArgumentsByName(list, "name", out target);
                }
                CommonDef.CheckArgumentsByName(list, "file", out file);
                GameObject obj = CommonDef.GameObjectFind(target);
                // An unknown target leaves everything as it is.
                if (obj != null)
                {
                    SetSprite(obj, file);
                }
            });
        }

        /// <summary>
        /// 指定のプレハブから画像オブジェクトを作ってレイヤーに置く. 作ったオブジェクトを返す.
        /// </summary>
        public static GameObject CreateImageObject(string[] args, string prefabPath)
        {
            var list = new List<string>(args);
            string name;
            string file;
            string value;
            CommonDef.CheckArgumentsByName(list, "name", out name);
            CommonDef.CheckArgumentsByName(list, "file", out file);

            CommonDef.eBASEID baseId = CommonDef.eBASEID.FIRST;
            if (CommonDef.CheckArgumentsByName(list, "base", out value))
            {
                // Enum.Parse is case-sensitive here and throws on any name that is not an eBASEID
                // member.
                baseId = (CommonDef.eBASEID)System.Enum.Parse(typeof(CommonDef.eBASEID), value);
            }

            GameObject prefab = PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>(prefabPath);
            GameObject parent = CommonDef.GameObjectFind(CommonDef.GetBaseObjectName(baseId));
            // A missing prefab or a missing layer object stops creation, and callers get null,
            // which CommandTextFlex checks.
            if (prefab == null || parent == null)
            {
                CoreDebug.LogError("[CommandSprite] can't create : " + name, "red");
                return null;
            }

            GameObject obj = GameObject.Instantiate(prefab) as GameObject;
            obj.name = name;
            // With false, the prefab's local values are kept, and the lines below then overwrite
            // the position.
            obj.transform.SetParent(parent.transform, false);

            Vector3 position = Vector3.zero;
            if (CommonDef.CheckArgumentsByName(list, "x", out value))
            {
                position.x = float.Parse(value, CultureInfo.InvariantCulture);
            }
            if (CommonDef.CheckArgumentsByName(list, "y", out value))
            {
                position.y = float.Parse(value, CultureInfo.InvariantCulture);
            }
            // z is always 0, and an x or y that is left out also becomes 0 rather than the
            // prefab's own position.
            obj.transform.localPosition = position;

            SetSprite(obj, file);
            return obj;
        }

        /// <summary>
        /// Resources を先に探し、無ければ外部データの画像を使う.
        /// </summary>
        public static void SetSprite(GameObject obj, string file)
        {
            if (string.IsNullOrEmpty(file))
            {
                // A null or empty file leaves the prefab's own image in place.
                return;
            }
            Sprite sprite = PersistentSingleton<ResourceManager>.I.LoadObject<Sprite>(CharagekiManager.GetResourceBasePath() + file);
            if (sprite == null)
            {
                var external = CharagekiManager.GetExternalData(file);
                if (external != null && external.dataType == ExternalData.eTYPE.TEXSPRITE)
                {
                    sprite = external.dataSprite;
                }
            }
            Image image = obj.GetComponent<Image>();
            // If neither source yields a sprite, or the object has no Image on its root, the image
            // stays unchanged.
            if (image != null && sprite != null)
            {
                image.sprite = sprite;
            }
        }
    }
}
