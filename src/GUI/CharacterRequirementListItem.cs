/*
 * Shows one slot of a character awakening requirement: an empty slot, a greyed placeholder with an
 * owned-count label, or the assigned character with its level badge. Awake must run before
 * SetCharacterRequirement, since it creates the CanvasGroup used for the fade and wires the card's
 * click to OnClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Model;
using Minerel.Manager;
using Minerel.Model.Master;
using Character = Minerel.Model.Character;

namespace Minerel.GUI
{
    public class CharacterRequirementListItem : MonoBehaviour
    {
        [SerializeField]
        private PrefabPresenter characterListItem;
        [SerializeField]
        private Text numText;
        [SerializeField]
        private Image levelBackgroundImage;
        [SerializeField]
        private Image levelImage;
        [SerializeField]
        private Text level;
        [SerializeField]
        private GameObject plusButton;

        public Action<AwakeningCharacterRequirement> OnClick;
        private CanvasGroup canvasGroup;
        private AwakeningCharacterRequirement characterRequirement;

        public void Awake()
        {
            this.canvasGroup = this.characterListItem.gameObject.AddComponent<CanvasGroup>();
            this.characterListItem.GetContent<CharacterListItem>(t => {
                t.GetButton().OnOneClick(() =>
                {
                    // Reads the field at click time, so it passes whichever requirement was set
                    // most recently, possibly null.
                    this.OnClick?.Invoke(characterRequirement);
                });
            });
        }

        public void TextActive(bool active)
        {
            this.numText.gameObject.SetActive(active);
        }

        public void SetCharacterRequirement(AwakeningCharacterRequirement characterRequirement, Character userCharacter, int num) 
        {
            this.characterRequirement = characterRequirement;

            // Everything is hidden first so a reused slot keeps no visuals from its previous
            // requirement.
            this.characterListItem.gameObject.SetActive(false);
            TextActive(false);
            this.levelBackgroundImage.gameObject.SetActive(false);
            this.levelImage.gameObject.SetActive(false);
            this.level.gameObject.SetActive(false);
            this.plusButton.SetActive(false);

            if (characterRequirement == null)
            {
                return;
            }
            this.characterListItem.gameObject.SetActive(true);

            // A null userCharacter takes the placeholder branch, which also shows the plus button.
            if (userCharacter == null)
            {
                this.plusButton.SetActive(true);
                this.canvasGroup.alpha = 0.5f;
                // A fresh Character with only characterId set stands in for the missing one in the
                // list item.
                Character character = new Character();
                character.characterId = characterRequirement.characterId;
                this.characterListItem.GetContent<CharacterListItem>(t => t.SetCharacter(character));
                // The need is fixed at one, so the label is num over 1: num 0 gives a red "0/1",
                // num 2 a green "2/1".
                bool isEnough = 1 <= num;
                TextSetting.FontColor color = isEnough ? TextSetting.FontColor.Green : TextSetting.FontColor.Red;
                var colorCode = CommonUtil.ConvertToColorCode(TextSetting.I.GetFontColorSetting(color).color);
                TextActive(true);
                this.numText.text = $"<color={colorCode}>{num.ToString()}</color>/{1.ToString()}";
                return;
            }

            // Alpha is reset to 1 because a reused slot may still hold the 0.5 from the
            // placeholder branch.
            this.canvasGroup.alpha = 1;
            this.characterListItem.GetContent<CharacterListItem>(t => t.SetCharacter(userCharacter));

            this.levelBackgroundImage.gameObject.SetActive(true);
            this.levelImage.gameObject.SetActive(true);
            this.level.gameObject.SetActive(true);
            this.levelImage.sprite = userCharacter.GetLevelSprite();
            this.levelBackgroundImage.sprite = userCharacter.GetLevelBackgroundSprite();
            this.level.text = userCharacter.level.ToString();
        }
    }
}
