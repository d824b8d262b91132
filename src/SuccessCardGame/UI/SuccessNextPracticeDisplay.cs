/*
 * Shows the partner of the next special practice: icon base and frame by card group, plus a small
 * card thumbnail.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Manager;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessNextPracticeDisplay : MonoBehaviour
    {
        [SerializeField]
        private Image _characterIcon;

        [SerializeField]
        private Image _carracterIconBase;

        [SerializeField]
        private Image _carracterIconFrame;

        private ISpecialPractice _model;

        public void SetNextCharacter()
        {
            _model = PersistentSingleton<SuccessCardManager>.I.GetNextSpecialPractice();

            // Hidden when the card manager has no next special practice.
            gameObject.SetActive(_model != null);

            if (_model == null)
            {
                return;
            }

            _carracterIconBase.sprite = SuccessCardResources.I.GetPartnerIconBase(_model.CardGroup);
            _carracterIconFrame.sprite = SuccessCardResources.I.GetPartnerIconFlame(_model.CardGroup);
            // The thumbnail name embeds the profile id padded to two digits: id 5 gives
            // "thum_1050013_small", and longer ids widen the name.
            _characterIcon.sprite = PersistentSingleton<IconAtlasManager>.I.GetCardThumbnailSmall(string.Format("thum_1{0:D2}0013_small", _model.Model.characterProfileId));
        }
    }
}
