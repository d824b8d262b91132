/*
 * Fills one starting-member row of the preparation screen with an order number, a character
 * thumbnail and the thumbnail of the planning card that master data links to that character.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.SuccessCardGame.UI;

using DG.Tweening;

namespace Minerel.Scene.SuccessPreparation
{
	public class SuccessStartingMemberItem : MonoBehaviour
	{
		[SerializeField] private Text							 orderNumberText;
		[SerializeField] private CharacterListItemRectangular	 characterThumbnail;
		[SerializeField] private SuccessCardImage				 cardThumbnail;
		
		public void Start()
		{
			// Runs once before the first frame, so these detail-jump settings apply to whatever
			// character SetCharacter assigns later.
			characterThumbnail.SetDetailJumpEnable(true);
			characterThumbnail.DetailDisplayMode = CharacterDetailScene.DisplayMode.ShopCharacter;
			characterThumbnail.DetailTabMode = CharacterDetailScene.TabMode.Cinderella;
		}

		public void Init(int orderNumber)
		{
			orderNumberText.text = orderNumber.ToString();
		}

		public void SetCharacter(Model.Character character) {
			characterThumbnail.SetCharacter(character);
			characterThumbnail.SetConditionActive(false);

			var card = GetCard(character.characterId);
			cardThumbnail.Init(card, true);
		}

		private Model.SuccessPlanningCard GetCard(int characterId)
		{
			// Only the entry with deployCategory 0 counts, and if a character has several, the
			// first in master order wins. A missing character entry or planning card yields null,
			// which is passed to cardThumbnail.Init as is.
			var characterCard = Manager.Master.SuccessCharacterCard.FirstOrDefault(c => c.characterId == characterId && c.deployCategory == 0);
			if (characterCard == null) {
				return null;
			}
			var planningCard = Manager.Master.SuccessPlanningCard.Get(characterCard.planningCardId);
			if (planningCard == null) {
				return null;
			}
			return new Model.SuccessPlanningCard(planningCard, Model.SuccessPlanningCard.CardRootCategory.Story);
		}

		public void SetThumbnailMode(CharacterStatusList.Mode mode)
		{
			characterThumbnail.SetMode(mode, true);
			characterThumbnail.SetStatusOnCharacterListScene(mode);
			// The level text shows only in Normal mode; every other mode hides it.
			characterThumbnail.ShowLevel(mode == CharacterStatusList.Mode.Normal);
		}
	}
}
