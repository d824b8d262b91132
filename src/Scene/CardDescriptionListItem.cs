/*
 * Fills one card description row from a SuccessPlanningCard: title, description, group icon,
 * power, technique and speed points, and the card image. ShowDescription switches between the
 * description group and the status group, one visible at a time. Set shows the description for
 * action cards and the stats for the rest.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.Model;
using Minerel.Manager;
using Minerel.GUI;
using Minerel.Model.Master;
using Minerel.SuccessCardGame.UI;
using SuccessPlanningCard = Minerel.Model.SuccessPlanningCard;

namespace Minerel.Scene
{
    public class CardDescriptionListItem : MonoBehaviour
    {
        [SerializeField]
        private PrefabPresenter cardPrefabPresenter;

        [SerializeField]
        private Image groupImage;

        [SerializeField]
        private Text title;

        [SerializeField]
        private Text descrition;
        
        [SerializeField]
        private GameObject descriptionGroup;

        [SerializeField]
        private GameObject statusGroup;
        

        [SerializeField]
        private Text power;
        
        [SerializeField]
        private Text technique;
        
        [SerializeField]
        private Text speed;

        


        /// <summary>
        /// カード説明部分のSet
        /// </summary>
        public void Set(SuccessPlanningCard planningCard)
        {
            // A null card leaves every field as it was from the previous Set.
            if (planningCard == null)
            {
                return;
            }

            this.title.text = planningCard.title;
            this.descrition.text = planningCard.description;

            this.descriptionGroup.SetActive(planningCard.ActionCard);

            this.groupImage.sprite = IconAtlasManager.I.GetCharacterCardGroupSprite(planningCard.cardGroup);

            this.power.text = planningCard.GetPowerPoint().ToString();
            this.technique.text = planningCard.GetTechniquePoint().ToString();
            this.speed.text = planningCard.GetSpeedPoint().ToString();
            

            // The card image is only initialised when the presenter's content carries a
            // SuccessCardImage, and always as the full-size card.
            var successCardImage = this.cardPrefabPresenter.Content.GetComponent<SuccessCardImage>();
            if (successCardImage != null)
            {
                successCardImage.Init(planningCard, smallCard: false);
            }
            this.ShowDescription( planningCard.ActionCard );
        }
        
        public void ShowDescription(bool isShow)
        {
            this.descriptionGroup.SetActive(isShow);
            // The two groups are toggled opposite, so exactly one is active after the call.
            this.statusGroup.SetActive(!isShow);
        }
    }
}
