/*
 * One row of the supporter list. It shows the captain character's thumbnail, name and level, its
 * deck card and shop cards, and a select/cancel button pair. SetSupporter fills the row and resets
 * it to unselected. SetSelection switches the visuals and can raise OnSelectEvent, which the
 * owning dialog uses to track the choice.
 */
using Minerel.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Dialog
{
    public class SuccessSupporterSelectItem : MonoBehaviour
    {
        [SerializeField]
        private PrefabPresenter characterThumbnailPresenter;
        [SerializeField]
        private PrefabPresenter deckCardSummaryPresenter;
        [SerializeField]
        private PrefabPresenter[] shopCardSummaryPresenters;
        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Text levelText;
        [SerializeField]
        private Button selectButton;
        [SerializeField]
        private Button cancelButton;
        [SerializeField]
        private GameObject unselectedBG;
        [SerializeField]
        private GameObject selectedBG;

        public Model.Supporter Supporter { get; private set; }
        public bool Selection { get; private set; }

        public event System.Action<bool> OnSelectEvent;

        void Start()
        {
            // The thumbnail can open the character details screen in ShopCharacter mode on the
            // Cinderella tab.
            characterThumbnailPresenter.GetContent<CharacterListItem>(characterThumbnail =>
            {
                characterThumbnail.SetDetailJumpEnable(true);
                characterThumbnail.DetailDisplayMode = Scene.CharacterDetailScene.DisplayMode.ShopCharacter;
                characterThumbnail.DetailTabMode = Scene.CharacterDetailScene.TabMode.Cinderella;
            });
            // Only these button clicks pass notify true; calls from code leave it false.
            selectButton.OnOneClick(() => SetSelection(true, true));
            cancelButton.OnClick(() => SetSelection(false, true));
        }

        public void SetSupporter(Model.Supporter supporter)
        {
            this.Supporter = supporter;

            nameText.text = supporter.fullName;
            characterThumbnailPresenter.GetContent<CharacterListItem>(characterThumbnail =>
            {
                characterThumbnail.SetCharacter(supporter.captainCharacter);
                characterThumbnail.SetConditionActive(false);
            });
            levelText.text = supporter.captainCharacter.level.ToString();

            var deckCard = supporter.captainCharacter.GetSuccessDeckCard();
            // The deck card summary is hidden when the captain has no deck card.
            deckCardSummaryPresenter.gameObject.SetActive(deckCard != null);
            if (deckCard != null)
            {
                deckCardSummaryPresenter.GetContent<PlanningCardSummary>(summary =>
                {
                    summary.SetPlanningCard(deckCard, PlanningCardSummary.OwnerType.Supporter);
                });
            }

            var shopCards = supporter.captainCharacter.GetSuccessShopCards();
            // With 3 presenters and 2 shop cards, the first two presenters are shown and filled
            // and the third is hidden. Cards beyond the presenter count are not shown.
            for (int i = 0, len = shopCardSummaryPresenters.Length; i < len; i++)
            {
                shopCardSummaryPresenters[i].gameObject.SetActive(i < shopCards.Count);
                if (i < shopCards.Count)
                {
                    // This local copy makes each callback capture the card from its own iteration.
                    var shopCard = shopCards[i];
                    shopCardSummaryPresenters[i].GetContent<PlanningCardSummary>(summary =>
                    {
                        summary.SetPlanningCard(shopCard, PlanningCardSummary.OwnerType.Supporter);
                    });
                }
            }

            // A newly set supporter starts unselected, and no event is raised.
            SetSelection(false);
        }

        public void SetSelection(bool selection, bool notify = false)
        {
            Selection = selection;
            // In each pair, exactly one object is active for a given selection value.
            unselectedBG.SetActive(!selection);
            selectedBG.SetActive(selection);
            selectButton.gameObject.SetActive(!selection);
            cancelButton.gameObject.SetActive(selection);

            // The event is raised only when the caller asks for it and at least one handler is
            // attached.
            if (notify && OnSelectEvent != null)
            {
                OnSelectEvent(selection);
            }
        }
    }
}
