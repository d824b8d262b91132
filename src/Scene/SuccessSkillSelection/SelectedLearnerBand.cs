/*
 * Shows the learner being edited: thumbnail, status summary, one-based position and selected skill
 * slots, with left and right buttons that ask for the previous or next learner through OnMove.
 * Start configures the thumbnail's detail jump and wires the buttons, and SetLearner refreshes
 * every part for a given learner and index.
 */
using System;
using Minerel.GUI;
using Minerel.Success.SkillSelection;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene.SuccessSkillSelection
{
    public class SelectedLearnerBand : MonoBehaviour
    {
        [SerializeField]
        PrefabPresenter thumbnailPresenter;

        [SerializeField]
        SkillIndicatorList skillIndicators;

        [SerializeField]
        Text orderText;

        [SerializeField]
        Button toLeftButton;

        [SerializeField]
        Button toRightButton;

        [SerializeField]
        StatusSammary statusSammary;

        public event Action<int> OnMove;

        void Start()
        {
            thumbnailPresenter.GetContent<CharacterListItem>((characterThumbnail) =>
            {
                characterThumbnail.SetDetailJumpEnable(true);
                characterThumbnail.DetailDisplayMode = CharacterDetailScene.DisplayMode.ShopCharacter; // 詳細を開くと成長シーンでは無いので、
                characterThumbnail.DetailTabMode = CharacterDetailScene.TabMode.Cinderella; // 「装備中スキル」タブ表示は不可能。
            });

            // Only an offset of -1 or 1 is sent; the listener decides how to wrap past either end.
            this.toLeftButton.OnClick(() =>
            {
                if (OnMove != null)
                {
                    OnMove(-1);
                }
            });

            this.toRightButton.OnClick(() =>
            {
                if (OnMove != null)
                {
                    OnMove(1);
                }
            });

        }

        public void SetLearner(Learner learner, int index)
        {
            // The thumbnail is skipped when the presenter has no CharacterListItem, while the
            // summary, order and skills are still set.
            var thumbnail = thumbnailPresenter.GetContent<CharacterListItem>();
            if (thumbnail != null)
            {
                thumbnail.SetCharacter(learner.Character);
            }

            statusSammary.SetCharacter(learner.Character);
            // Index 0 is shown as 1.
            orderText.text = (index + 1).ToString();
            skillIndicators.SetLearner(learner);
        }
    }
}
