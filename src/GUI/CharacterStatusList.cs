/*
 * Shows one of several images of a character in a single Image, selected by Mode. Each mode's
 * sprite is generated by CharacterSpriteGenerator on first request and cached until SetCharacter
 * clears the cache.
 */
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	public class CharacterStatusList : MonoBehaviour
	{
		public enum Mode
		{
			Normal = 0,
			Status = 1,
			SkillGrade = 2,
			SuccessCard = 3,
			SuccessShopCard1 = 4,
			SuccessShopCard2 = 5
		}

		[SerializeField]
		private Image statusImage;

		private Sprite statusSprite;

		private Sprite skillGradeSprite;

		private Sprite deckCardSprite;

		private Sprite shopCard1Sprite;

		private Sprite shopCard2Sprite;

		private Character character;

		private SuccessPlanningCard deckCard;

		private System.Collections.Generic.List<SuccessPlanningCard> shopCards;

		/// <summary>
		/// Cycles Normal → Status → SkillGrade → SuccessCard → SuccessShopCard1 → SuccessShopCard2.
		/// The default branch wraps the last mode, and any other value, back to Normal.
		/// </summary>
		public static Mode GetNextStatusMode(Mode statusShowMode)
		{
			switch (statusShowMode)
			{
			case Mode.Normal:
				return Mode.Status;
			case Mode.Status:
				return Mode.SkillGrade;
			case Mode.SkillGrade:
				return Mode.SuccessCard;
			case Mode.SuccessCard:
				return Mode.SuccessShopCard1;
			case Mode.SuccessShopCard1:
				return Mode.SuccessShopCard2;
			default:
				return Mode.Normal;
			}
		}

		/// <summary>
		/// Clears all cached sprites so images of the previous character are not shown. It then
		/// switches to Normal, which has no sprite, so the image is hidden.
		/// </summary>
		public void SetCharacter(Character character)
		{
			this.character = character;
			if (character != null)
			{
				deckCard = character.GetSuccessDeckCard();
				shopCards = character.GetSuccessShopCards();
			}
			else
			{
				deckCard = null;
				shopCards = null;
			}
			statusSprite = null;
			skillGradeSprite = null;
			deckCardSprite = null;
			shopCard1Sprite = null;
			shopCard2Sprite = null;
			ChangeModeOnCharacterListScene(Mode.Normal);
		}

		public void ChangeModeOnCharacterListScene(Mode mode)
		{
			Sprite sprite = GetSprite(mode);
			statusImage.sprite = sprite;
			// The implicit Sprite-to-bool conversion hides the Image when no sprite is available.
			statusImage.enabled = sprite;
		}

		private Sprite GetSprite(Mode mode)
		{
			switch (mode)
			{
			case Mode.Status:
				// If the generator returns null, the cache stays empty and generation is retried
				// on the next request.
				if (statusSprite == null && character != null)
				{
					statusSprite = CharacterSpriteGenerator.I.GetStatusSprite(character);
				}
				return statusSprite;
			case Mode.SkillGrade:
				if (skillGradeSprite == null && character != null)
				{
					skillGradeSprite = CharacterSpriteGenerator.I.GetStoryEvaluationSprite(character);
				}
				return skillGradeSprite;
			case Mode.SuccessCard:
				if (deckCardSprite == null && deckCard != null)
				{
					deckCardSprite = CharacterSpriteGenerator.I.GetSuccessCardSprite(deckCard, false);
				}
				return deckCardSprite;
			case Mode.SuccessShopCard1:
				if (shopCard1Sprite == null && shopCards != null)
				{
					// A missing slot passes a null card, which renders the generator's empty card.
					// With one shop card, slot 1 shows it and slot 2 shows the empty card.
					SuccessPlanningCard card = (shopCards.Count > 0) ? shopCards[0] : null;
					shopCard1Sprite = CharacterSpriteGenerator.I.GetSuccessCardSprite(card, true);
				}
				return shopCard1Sprite;
			case Mode.SuccessShopCard2:
				if (shopCard2Sprite == null && shopCards != null)
				{
					SuccessPlanningCard card2 = (shopCards.Count > 1) ? shopCards[1] : null;
					shopCard2Sprite = CharacterSpriteGenerator.I.GetSuccessCardSprite(card2, true);
				}
				return shopCard2Sprite;
			// Normal mode has no sprite.
			default:
				return null;
			}
		}
	}
}
