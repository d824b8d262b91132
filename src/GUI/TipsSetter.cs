/*
 * On every enable, takes the first scene in the SceneManager history whose type carries a TipsTag
 * attribute, asks TipsManager for a tip with that tag, or with null if no scene is tagged, and
 * shows it, with empty text for a null tip.
 */
namespace Minerel.GUI
{
    using System;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
    using Minerel.Manager;

    public class TipsSetter : MonoBehaviour
    {
        [SerializeField]
        private Text tipText;

        private void OnEnable()
        {
            var tag = PersistentSingleton<SceneManager>.I.History
                .Select(i => GetTipsTag(i.SceneType))
                .FirstOrDefault(t => t != null);
            var tip = TipsManager.PickTip(tag);
            
            tipText.text = tip != null ? tip : string.Empty;
        }

        private static string GetTipsTag(Type sceneType)
        {
            var attr = sceneType.GetCustomAttributes(false).OfType<TipsTag>().FirstOrDefault();
            return attr == null ? null : attr.Tag;
        }
    }
}
