/*
 * Shows or hides a badge object. Set hides it for an amount of zero. Otherwise Set writes the
 * count and picks a pair of materials for two Images by matching kind against a serialized table.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessBondsEvidenceController : MonoBehaviour
    {
        [Serializable]
        struct BondsEvidenceImageSet
        {
            public string kind;
            public Material normal;
            public Material additive;
        }

        [SerializeField]
        GameObject _objectBondsEvidence;

        [SerializeField]
        Image image;

        [SerializeField]
        Image additiveImage;

        [SerializeField]
        Text _textAmount;

        [SerializeField]
        BondsEvidenceImageSet[] bondsEvidenceImages;

        public void Set (int amount,string kind)
        {
            if(amount == 0)
            {
                _objectBondsEvidence.SetActive(false);
                return;
            }

            SetAmount(amount);
            SetKind(kind);
            _objectBondsEvidence.SetActive(true);

        }


        void SetAmount (int value)
        {
            // An amount of one shows no count text, while 3, for example, shows "×3".
            if (value == 1)
            {
                _textAmount.text = string.Empty;
            }else
            {
                _textAmount.text = "×" + value.ToString();
            }
            
        }

        void SetKind (string kind)
        {
            // Sprites are cleared so that only the chosen materials draw each image. An unknown
            // kind leaves the previous sprites and materials in place.
            var index = Array.FindIndex(bondsEvidenceImages, s => s.kind == kind);
            if (index >=0)
            {
                image.sprite = null;
                image.material = bondsEvidenceImages[index].normal;

                additiveImage.sprite = null;
                additiveImage.material = bondsEvidenceImages[index].additive;
            }
        }
    }
}
