/*
 * Shows a rank as a sprite when the serialized number-to-sprite table has an entry for it, and as
 * text otherwise. SetNumber toggles the text object and the image object to opposite states, so at
 * most one of them is visible. Awake runs SerializeFieldTest.NotNullTest on the component.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene.RankingBoard
{
    public class RankNumber : MonoBehaviour
    {
        [Serializable]
        public struct NumberSpriteSet
        {
            public int number;
            public Sprite image;
        }

        [SerializeField, NotNull]
        Text rankNumberText = null;
        [SerializeField, NotNull]
        GameObject rankNumberTextObject = null;
        [SerializeField, NotNull]
        Image rankNumberImage = null;
        [SerializeField, NotNull]
        GameObject rankNumberImageObject = null;

        [SerializeField, NotNull]
        NumberSpriteSet[] imageSets;

        void Awake()
        {
            SerializeFieldTest.NotNullTest(this);
        }

        public void SetNumber(int number)
        {
            Sprite sprite = GetNumberSprite(number);

            if (rankNumberTextObject)
            {
                rankNumberTextObject.SetActive(!sprite);
            }
            if (rankNumberImageObject)
            {
                rankNumberImageObject.SetActive(sprite);
            }

            if (sprite)
            {
                if (rankNumberImage)
                {
                    rankNumberImage.sprite = sprite;
                    rankNumberImage.SetNativeSize();
                }
            }
            else
            {
                if (rankNumberText)
                {
                    // Zero or negative ranks render as "- " instead of a number, while a rank such
                    // as 4 with no sprite renders as "4".
                    rankNumberText.text = number <= 0 ? "- " : number.ToString();
                }
            }
        }

        Sprite GetNumberSprite(int number)
        {
            // This is a linear search for the first entry with this number. With no match,
            // FindIndex gives -1 and null comes back, which sends SetNumber down the text path.
            var index = Array.FindIndex(imageSets, i => i.number == number);
            return index >= 0 ? imageSets[index].image : null;
        }
    }
}
