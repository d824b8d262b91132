/*
 * Shows one bench member as a thumbnail plus a level label, or hides both when given no character.
 * On Start it re-applies whatever Model the thumbnail already holds, then turns on the jump to the
 * character detail screen in shop-character mode on the Cinderella tab, so a caller can swap or
 * clear the member later through SetCharacter.
 */
namespace Minerel.Scene.SuccessPreparation
{
    using UnityEngine;
    using UnityEngine.UI;

    using Minerel.GUI;
    using Minerel.Model;

    public class SuccessBenchMemberItem : MonoBehaviour
    {
        [SerializeField]
        CharacterListItem characterThumbnail;
        [SerializeField]
        GameObject levelObject;
        [SerializeField]
        Text levelText;

        void Start()
        {
            // Re-applying the thumbnail's own Model syncs the level label and visibility at
            // startup; a null Model hides the whole item.
            SetCharacter(characterThumbnail.Model);

            characterThumbnail.SetDetailJumpEnable(true);
            characterThumbnail.DetailDisplayMode = CharacterDetailScene.DisplayMode.ShopCharacter;
            characterThumbnail.DetailTabMode = CharacterDetailScene.TabMode.Cinderella;
        }

        public void SetCharacter(Character character)
        {
            if (character == null)
            {
                characterThumbnail.gameObject.SetActive(false);
                levelObject.SetActive(false);
                return;
            }

            characterThumbnail.gameObject.SetActive(true);
            characterThumbnail.SetCharacter(character);
            // The condition indicator is switched off after the thumbnail's SetCharacter call.
            characterThumbnail.SetConditionActive(false);

            levelObject.SetActive(true);
            levelText.text = character.level.ToString();
        }
    }
}
