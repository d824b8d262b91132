/*
 * Shows a character list item, hosted by a PrefabPresenter, with a level text beside it. It
 * forwards long press enabling and level-up bonus display to that item.
 */
using UnityEngine;
using UnityEngine.UI;

using Minerel.Model;
using Minerel.Manager;

namespace Minerel.GUI
{
    public class CharacterListItemSquareWithLevel : MonoBehaviour
    {
		CharacterListItem characterListItem;
        /// <summary>
        /// Looked up from the presenter's Content on first use and cached, so the presenter's
        /// content must exist before any method here runs.
        /// </summary>
        CharacterListItem CharacterListItem
        {
            get
            {
                if (characterListItem == null)
                {
                    characterListItem = characterListItemPresenter.Content.GetComponent<CharacterListItem>();
                }
                return characterListItem;
            }
        }

        [SerializeField]
		PrefabPresenter characterListItemPresenter;

		[SerializeField]
		Text level;
		
        [SerializeField]
        public Button button;

        public void SetEnableLongPress()
        {
            CharacterListItem.SetDetailJumpEnable(true);
        }

		public void SetCharacter(Model.Character character)
		{
            // A null character hides both the item and the level text and leaves their old
            // contents in place.
            CharacterListItem.gameObject.SetActive(character != null);
            level.gameObject.SetActive(character != null);
			
            if (character != null)
			{
                CharacterListItem.SetCharacter(character);
				level.text = character.level +"";
			}
		}

		public void SetLevelupBonus(Model.Character character, Model.Character baseCharacter)
		{
			CharacterListItem.SetMaterialLevelupBonusIndication(character.GetLevelupBonus(baseCharacter));
		}
    }
}
