/*
 * Fills the special practice information panel from one practice: its title, description, partner
 * name and rank, plus colors, base and frame sprites chosen by card group, and a small thumbnail
 * of the partner.
 */
using Minerel.GUI;
using Minerel.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    public class SpecialPracticeInfomation : MonoBehaviour
    {
        [SerializeField] Text _rank;
        [SerializeField] Text _practiceTitle;
        [SerializeField] Text _practicePartnerName;
        [SerializeField] TextOutlineEX _practicePartnerNameOutline;
        [SerializeField] Text _practiceDiscription;

        [SerializeField] Image _practiceTitleBase;
        [SerializeField] Image _practicePartnerIconBase;
        [SerializeField] Image _practicePartnerIconFrame;
        [SerializeField] Image _practicePartnerIcon;

        /// <summary>
        /// One text color per card group, indexed by CardGroup minus one, so groups 1 to 4 map to
        /// the four entries in order.
        /// </summary>
        private readonly Color[] _colorNumber = new Color[] {
            new Color32(139, 1, 1, 255),
            new Color32(112, 71, 0, 255),
            new Color32(0, 99, 16, 255),
            new Color32(85, 1, 139, 255),
        };

        public void SetInfomation(ISpecialPractice model)
        {
            // A null model leaves the panel showing whatever it held before.
            if (model == null)
            {
                return;
            }

            _practiceTitle.text = model.Title;
            // CardGroup must be 1 to 4, since any other value indexes outside the color table; the
            // same color also tints the name outline.
            _practiceTitle.color = _colorNumber[model.CardGroup - 1];
            _practiceDiscription.text = model.Discription;
            _practicePartnerName.text = model.Name;
            _practicePartnerNameOutline.OutlineColor = _colorNumber[model.CardGroup - 1];

            _practiceTitleBase.sprite = SuccessCardResources.I.GetSpecialPracticeInfoBase(model.CardGroup);
            _rank.text = model.Level.ToString();
            _practiceTitleBase.gameObject.SetActive(true);
            _practicePartnerIconBase.sprite = SuccessCardResources.I.GetPartnerIconBase(model.CardGroup);
            // Uses the plain frame sprite, not the gauge frame used on the partner panels.
            _practicePartnerIconFrame.sprite = SuccessCardResources.I.GetPartnerIconFlame(model.CardGroup);
            // Same thumbnail naming as the partner panel, with the profile id padded to two
            // digits.
            _practicePartnerIcon.sprite = IconAtlasManager.I.GetCardThumbnailSmall(string.Format("thum_1{0:D2}0013_small", model.Model.characterProfileId));
        }
    }
}
