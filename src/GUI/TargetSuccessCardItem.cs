/*
 * Shows one success card of a character, either the deck card or the first or second shop card as
 * chosen by display mode. It shows the card's power, technique and speed points or, for action
 * cards, up to three effect icons. When TempDataManager.OrderReplaceData.orderReplaceBeforeData
 * holds a character, that character's card in the same slot is the baseline for the up/down
 * arrows; otherwise the points are compared with 0. A missing character or card falls back to a
 * "none" image with zeroed points.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Manager;
using Minerel.Model;
using Minerel.SuccessCardGame;
using Minerel.SuccessCardGame.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	public class TargetSuccessCardItem : MonoBehaviour
	{
		[SerializeField] PrefabPresenter successCardImage;
		[SerializeField] Image noneImage;
		[SerializeField] Text cardMenuTitleText;
		[SerializeField] GameObject cardGroup;
		[SerializeField] Text powerText;
		[SerializeField] ToggleUpDownIcon powerIcon;
		[SerializeField] Text techniqueText;
		[SerializeField] ToggleUpDownIcon techniqueIcon;
		[SerializeField] Text speedText;
		[SerializeField] ToggleUpDownIcon speedIcon;
		[SerializeField] GameObject actionGroup;
		[SerializeField] List<Image> actionIcons;

		//デッキカード、極意カード1、極意カード2
		public void SetSuccessStatus(Character character, CharacterStatusList.Mode displayMode = CharacterStatusList.Mode.SuccessCard)
		{
			// Only the deck-card mode uses the deck title; every other mode, including both shop
			// slots, uses the shop title.
			cardMenuTitleText.text = displayMode == CharacterStatusList.Mode.SuccessCard
				? NonMonoSingleton<Localize>.I.Get("SuccessCardTitle")
				: NonMonoSingleton<Localize>.I.Get("SuccessShopCardTitle");

			//キャラクターがいない
			if(character == null)
			{
				DisplayNoneImage(displayMode);
				return;
			}

			// ElementAtOrDefault yields null when the character has fewer shop cards than the slot
			// index, such as one shop card in SuccessShopCard2 mode; a mode not listed keeps the
			// default-constructed card.
			SuccessPlanningCard card = new SuccessPlanningCard();
			switch (displayMode)
			{
				case CharacterStatusList.Mode.SuccessCard:
					card = character.GetSuccessDeckCard();
					break;
				case CharacterStatusList.Mode.SuccessShopCard1:
					card = character.GetSuccessShopCards().ElementAtOrDefault(0);
					break;
				case CharacterStatusList.Mode.SuccessShopCard2:
					card = character.GetSuccessShopCards().ElementAtOrDefault(1);
					break;
			}

			//カードがない
			if(card == null)
			{
				DisplayNoneImage(displayMode);
				return;
			}

			//カードをセットする
			var creatorCardImage = successCardImage.GetContent<SuccessCardImage>();
			// Initializes the presenter's card image with this card and hides its category label;
			// the none image goes off because a card exists.
			creatorCardImage.Init(card, true);
			creatorCardImage.SetCategoryLabelActive(false);
			successCardImage.gameObject.SetActive(true);
			noneImage.enabled = false;

			//通常カードの表示
			if (!card.ActionCard)
			{
				DisplayNormalCard(card, displayMode);
			}
			//アクションカードの表示
			else
			{
				DisplayActionCard(card, displayMode);
			}
		}

		//通常カードのステータス表示
		void DisplayNormalCard(SuccessPlanningCard model, CharacterStatusList.Mode displayMode)
		{
			// Only one of the two groups is visible at a time; DisplayActionCard does the reverse.
			actionGroup.SetActive(false);
			cardGroup.SetActive(true);
			//カードステータス表示
			powerText.text = model.GetPowerPoint().ToString();
			techniqueText.text = model.GetTechniquePoint().ToString();
			speedText.text = model.GetSpeedPoint().ToString();

			//変更後の更新
			if (TempDataManager.OrderReplaceData.orderReplaceBeforeData != null)
			{
				//変更前のカード
				SuccessPlanningCard beforeSuccessCard = new SuccessPlanningCard();
				Character beforeCharacter = TempDataManager.OrderReplaceData.orderReplaceBeforeData;
				switch (displayMode)
				{
					case CharacterStatusList.Mode.SuccessCard:
						beforeSuccessCard = beforeCharacter.GetSuccessDeckCard();
						break;
					case CharacterStatusList.Mode.SuccessShopCard1:
						beforeSuccessCard = beforeCharacter.GetSuccessShopCards().ElementAtOrDefault(0);
						break;
					case CharacterStatusList.Mode.SuccessShopCard2:
						beforeSuccessCard = beforeCharacter.GetSuccessShopCards().ElementAtOrDefault(1);
						break;
				}
				// A missing previous card in this slot counts as 0, so a new card with power 12
				// shows an up arrow and a 0 stat shows none.
				if (beforeSuccessCard == null)
				{
					powerIcon.ToggleIcon(0, model.GetPowerPoint());
					techniqueIcon.ToggleIcon(0, model.GetTechniquePoint());
					speedIcon.ToggleIcon(0, model.GetSpeedPoint());
				}
				//変更前のカードがアクションカードだった
				else if(beforeSuccessCard.ActionCard)
				{
					// An action card has no points to compare, so the arrows are hidden.
					powerIcon.HiddenIcon();
					techniqueIcon.HiddenIcon();
					speedIcon.HiddenIcon();
				}
				else
				{
					powerIcon.ToggleIcon(beforeSuccessCard.GetPowerPoint(), model.GetPowerPoint());
					techniqueIcon.ToggleIcon(beforeSuccessCard.GetTechniquePoint(), model.GetTechniquePoint());
					speedIcon.ToggleIcon(beforeSuccessCard.GetSpeedPoint(), model.GetSpeedPoint());
				}
			}
			else
			{
				// Without a replacement in progress the baseline is also 0, so every positive
				// point shows an up arrow.
				powerIcon.ToggleIcon(0, model.GetPowerPoint());
				techniqueIcon.ToggleIcon(0, model.GetTechniquePoint());
				speedIcon.ToggleIcon(0, model.GetSpeedPoint());
			}
		}

		//アクションカードの表示
		void DisplayActionCard(SuccessPlanningCard model, CharacterStatusList.Mode displayMode)
		{
			actionGroup.SetActive(true);
			cardGroup.SetActive(false);
			// The sprites are queued and taken in order into the three slots; slots beyond the
			// available sprites are disabled, and sprites beyond three are not shown. actionIcons
			// needs at least three entries.
			var useActionIcons = new Queue<Sprite>(
																		model.ActionCard
																			? SuccessCardResources.I.GetActionEffectIcons(model, false)
																			: SuccessCardResources.I.GetBombEffectIcons(model)
																	);
			for(int i = 0; i < 3; i++)
			{
				var useActionIcon = useActionIcons.Count > 0 ? useActionIcons.Dequeue() : null;
				actionIcons[i].enabled = useActionIcon != null;
				if(useActionIcon == null)
				{
					continue;
				}
				actionIcons[i].sprite = useActionIcon;
			}
		}

		//カードが発見できない
		void DisplayNoneImage(CharacterStatusList.Mode displayMode)
		{
			cardGroup.SetActive(true);
			//カードステータスを０にする
			powerText.text = "0";
			techniqueText.text = "0";
			speedText.text = "0";

			actionGroup.SetActive(false);
			successCardImage.gameObject.SetActive(false);
			noneImage.enabled = true;
			// Without arrow fields configured, the zeroed texts and the none image are all that is
			// shown.
			if(powerIcon == null)
			{
				return;
			}

			if (TempDataManager.OrderReplaceData.orderReplaceBeforeData != null)
			{
				//変更前のカード
				SuccessPlanningCard beforeSuccessCard = new SuccessPlanningCard();
				var beforeCharacter = TempDataManager.OrderReplaceData.orderReplaceBeforeData;
				switch (displayMode)
				{
					case CharacterStatusList.Mode.SuccessCard:
						beforeSuccessCard = beforeCharacter.GetSuccessDeckCard();
						break;
					case CharacterStatusList.Mode.SuccessShopCard1:
						beforeSuccessCard = beforeCharacter.GetSuccessShopCards().ElementAtOrDefault(0);
						break;
					case CharacterStatusList.Mode.SuccessShopCard2:
						beforeSuccessCard = beforeCharacter.GetSuccessShopCards().ElementAtOrDefault(1);
						break;
				}

				//変更前にカードが無い、またはアクションカードだった
				if (beforeSuccessCard == null || beforeSuccessCard.ActionCard)
				{
					powerIcon.HiddenIcon();
					techniqueIcon.HiddenIcon();
					speedIcon.HiddenIcon();
				}
				else
				{
					// The lost card's points are compared with 0, so any positive value, such as a
					// previous power of 8, shows a down arrow.
					powerIcon.ToggleIcon(beforeSuccessCard.GetPowerPoint(), 0);
					techniqueIcon.ToggleIcon(beforeSuccessCard.GetTechniquePoint(), 0);
					speedIcon.ToggleIcon(beforeSuccessCard.GetSpeedPoint(), 0);
				}

			}
			else
			{
				// Unlike DisplayNormalCard, which compares with 0 in this situation, an empty slot
				// with no replacement data shows no arrows.
				powerIcon.HiddenIcon();
				techniqueIcon.HiddenIcon();
				speedIcon.HiddenIcon();
			}
		}

		/// <summary>
		/// Same arrow logic as the nested type in ReplaceTargetCharacter, but without the
		/// forced-direction overload; each method does nothing when either image is unassigned.
		/// </summary>
		[System.Serializable]
		public class ToggleUpDownIcon
		{
			public Image upIcon;
			public Image downIcon;

			public void ToggleIcon(int beforeValue, int afterValue)
			{
				if (upIcon == null || downIcon == null)
				{
					return;
				}

				if (beforeValue == afterValue)
				{
					HiddenIcon();
					return;
				}

				bool isUp = beforeValue <= afterValue;
				upIcon.enabled = isUp;
				downIcon.enabled = !isUp;
			}

			public void HiddenIcon()
			{
				if (upIcon == null || downIcon == null)
				{
					return;
				}
				upIcon.enabled = false;
				downIcon.enabled = false;
			}
		}
	}
}
