/*
 * Swaps an attached Image's override sprite and a TextOutlineEX outline color between a normal and
 * an alternate value. Each swap has its own serialized flag. RankingBoardItem calls SetMode with
 * whether the row is the player's own.
 */
using UnityEngine;
using UnityEngine.UI;
using GUI = Minerel.GUI;

namespace Minerel.Scene.RankingBoard
{
    public class ColorSwitcher : MonoBehaviour
    {
        [SerializeField]
        bool spriteOverwrite;
        [SerializeField]
        Sprite normalSplite;
        [SerializeField]
        Sprite altSprite;
        [SerializeField]
        bool outlineColorOverwrite;
        [SerializeField]
        Color normalOutlineColor;
        [SerializeField]
        Color altOutlineColor;

        public void SetMode(bool alt)
        {
            if (spriteOverwrite)
            {
                var image = GetComponent<Image>();
                if (image)
                {
                    // Setting overrideSprite leaves the Image's base sprite untouched, so the
                    // normal sprite field may stay empty if the base sprite already looks right.
                    image.overrideSprite = alt ? altSprite : normalSplite;
                }
            }

            if (outlineColorOverwrite)
            {
                var text = GetComponent<GUI.TextOutlineEX>();
                if (text)
                {
                    text.OutlineColor = alt ? altOutlineColor : normalOutlineColor;
                }
            }
        }
    }
}
