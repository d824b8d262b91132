/*
 * Fills one card panel for a SuccessPlanningCard. A null card switches the panel to a blank image.
 * Otherwise Set restores the title and card image, then picks the action layout (description) or
 * the practice layout (power, speed and technique values) from ActionCard.
 */
using Minerel.SuccessCardGame.UI;

using Minerel.Model;
using Minerel.Model.Master;
using SuccessPlanningCard = Minerel.Model.SuccessPlanningCard;
using Minerel.Manager;

using UnityEngine;
using UnityEngine.UI;
using Minerel;
using Minerel.GUI;
using DG.Tweening;

using UnityEngine.EventSystems;
using UnityEngine.Events;



namespace Minerel.GUI
{
    public class TrainingMenuComponent : MonoBehaviour
    {
        [SerializeField]
        PrefabPresenter successCardImage;

        [SerializeField]
        UnityEngine.UI.Image blankImage;

        [SerializeField]
        GameObject cardTitleGroup;

        [SerializeField]
        UnityEngine.UI.Text cardTitle;

        [SerializeField]
        UnityEngine.UI.Image cardTypeImage;

        [SerializeField]
        GameObject practiceGroup;

        [SerializeField]
        UnityEngine.UI.Text powerText;

        [SerializeField]
        UnityEngine.UI.Text speedText;

        [SerializeField]
        UnityEngine.UI.Text techniqueText;

        [SerializeField]
        GameObject actionGroup;

        [SerializeField]
        UnityEngine.UI.Text descriptionText;
        public void Set(SuccessPlanningCard cardModel)
        {
            if(cardModel == null)
            {
                SetBlank();
                return;
            }
            // Set turns the blank image off and switches cardTitleGroup and the card image
            // content back on, in case SetBlank hid them earlier.
            blankImage.enabled = false;
            cardTitleGroup.SetActive(true);
            successCardImage.Content.SetActive(true);
            if(cardModel.ActionCard)
            {
                SetAction(cardModel);
            }
            else
            {
                SetPractice(cardModel);
            }
        }
        /// <summary>
        /// Shows the practice group and hides the action group, then fills the image, title, card
        /// group icon and three point values.
        /// </summary>
        void SetPractice(SuccessPlanningCard cardModel)
        {
            practiceGroup.SetActive(true);
            actionGroup.SetActive(false);

            successCardImage.GetContent<SuccessCardImage>().Init(cardModel,false);
            cardTitle.text = cardModel.title;
            cardTypeImage.sprite = IconAtlasManager.I.GetCharacterCardGroupSprite(cardModel.cardGroup);
            powerText.text = cardModel.GetPowerPoint().ToString();
            speedText.text = cardModel.GetSpeedPoint().ToString();
            techniqueText.text = cardModel.GetTechniquePoint().ToString();
        }
        /// <summary>
        /// Mirrors SetPractice but shows the action group and the card's description instead of
        /// point values.
        /// </summary>
        void SetAction(SuccessPlanningCard cardModel)
        {
            practiceGroup.SetActive(false);
            actionGroup.SetActive(true);

            successCardImage.GetContent<SuccessCardImage>().Init(cardModel,false);
            cardTitle.text = cardModel.title;
            cardTypeImage.sprite = IconAtlasManager.I.GetCharacterCardGroupSprite(cardModel.cardGroup);
            descriptionText.text = cardModel.description;
        }

        /// <summary>
        /// Hides both groups, the title and the card image and shows the blank image; Set undoes
        /// each of these for a non-null card.
        /// </summary>
        void SetBlank()
        {
            practiceGroup.SetActive(false);
            actionGroup.SetActive(false);

            cardTitleGroup.SetActive(false);

            successCardImage.Content.SetActive(false);

            blankImage.enabled = true;
        }
    }
}
