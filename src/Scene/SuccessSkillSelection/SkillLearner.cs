/*
 * Draws one slot in the learner list: number, character thumbnail, a balloon counting skills still
 * open to select, and the selected skills. Setup stores the learner and sets the thumbnail, Renew
 * recounts and redraws from that learner and so needs Setup first, and a tap on the button is
 * passed on through OnSelect.
 */
using System.Linq;
using Minerel.GUI;
using Minerel.Success.SkillSelection;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene.SuccessSkillSelection
{
    public class SkillLearner : MonoBehaviour
    {
        [SerializeField]
        Text numberText;

        [SerializeField]
        PrefabPresenter thumbnailPresenter;

        [SerializeField]
        GameObject baloon;

        [SerializeField]
        Text baloonText;

        [SerializeField]
        SkillIndicatorList skillIndicatorList;

        [SerializeField]
        Button selectButton;

        Learner learner;

        public event System.Action OnSelect;

        void Start()
        {
            selectButton.OnOneClick(() =>
            {
                if (OnSelect != null)
                {
                    OnSelect();
                }
            });
        }

        public void Setup(Learner learner)
        {
            this.learner = learner;
            var thumbnail = thumbnailPresenter.GetContent<CharacterListItem>();
            if (thumbnail != null)
            {
                thumbnail.SetCharacter(learner.Character);
                // The condition display is turned off for every thumbnail set here.
                thumbnail.SetConditionActive(false);
            }
        }

        public void SetNumber(int number)
        {
            numberText.text = number.ToString();
        }

        public void Renew()
        {
            // Counts exchanges that can be chosen but are neither learned nor selected, e.g. 4
            // available with 1 learned and 1 selected gives 2 and shows the balloon, while 0 hides
            // it.
            var unselectExchanges = learner.Exchanges.Count((e) => e.Available && !e.Learned && !e.Selection);
            baloon.SetActive(unselectExchanges > 0);
            baloonText.text = unselectExchanges.ToString();
            skillIndicatorList.SetLearner(learner);
        }

        public void SetThumbnailMode(CharacterStatusList.Mode mode)
        {
            // Mode changes apply only when the thumbnail is a CharacterListItemRectangular, and
            // the level shows only in Normal mode.
            var thumbnail = thumbnailPresenter.GetContent<CharacterListItemRectangular>();
            if (thumbnail != null)
            {
                thumbnail.SetMode(mode, true);
                thumbnail.SetStatusOnCharacterListScene(mode);
                thumbnail.ShowLevel(mode == CharacterStatusList.Mode.Normal);
            }
        }
    }
}
