/*
 * Fills the clear animation for a special practice with the rank change, its title, the clear
 * counts per stat and the partner's character image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    public class SpecialPracticeClearAnimationContoroller : CharacterImageAnimationContoroller
    {
        [SerializeField] Text _rankBeforeText;
        [SerializeField] Text _rankAfterText;
        [SerializeField] SuccessCardScoreDisplay _scoreDisplay;
        [SerializeField] Text _title;

        public void SetPartner(ISpecialPractice model, SpecialPracticePartner.ClearStatus clearStatus)
        {
            // On Clear one is subtracted from Level, so Level 3 shows rank 2 becoming 3; any other
            // status shows 3 becoming 4.
            var rank = model.Level + (clearStatus == SpecialPracticePartner.ClearStatus.Clear ? -1 : 0);
            _rankBeforeText.text = rank.ToString();
            _rankAfterText.text = (rank+1).ToString();

            // The title is taken for the before rank.
            _title.text = model.Model.GetTitle(rank);
            _scoreDisplay.UpdateToSuccessCardScore(new SuccessCardScore(
                                            model.PowerClearCount,
                                            model.SpeedClearCount,
                                            model.TechniqueClearCount));

            this.SetAllCharacterToSameImage(model.ImageId);

        }
    }
}
