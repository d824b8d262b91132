/*
 * Supplies a reusable row pool and the row widget of the order check list. ListItemPool reuses
 * rows that Clear deactivated before it clones its template, so repeated Add and Clear cycles
 * create objects only when more rows are needed than before. OrderCheckListItem.SetCharacter fills
 * one row from a Character: number, striped background, thumbnail, best position, level, skills
 * and planning cards.
 */
namespace Minerel.Scene.SuccessPreparation
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Minerel.GUI;
	using Manager;
	using Model;

	using Minerel.Manager;
	using Minerel.Model.Master;
	using Character = Minerel.Model.Character;
	using Minerel.Scene.SuccessSkillSelection;
	using UnityEngine;
	using UnityEngine.UI;
	
	public class ListItemPool : MonoBehaviour
	{
		private Stack<GameObject> pooledObjects = new Stack<GameObject>();
		private List<GameObject> usedObjects = new List<GameObject>();

		[SerializeField]
		private Transform listTransform;

		[SerializeField]
		private GameObject listItemOrigin;

		private void Awake()
		{
			// Only a template that lives in a loaded scene is deactivated; a prefab asset
			// reference has no valid scene and is left untouched.
			if (listItemOrigin.scene.IsValid())
			{
				listItemOrigin.SetActive(false);
			}
		}

		public GameObject Add(bool relocate = false)
		{
			var item = Allocate();
			item.SetActive(true);

			if (relocate)
			{
				// Placing the row at the index equal to the used count keeps rows in the order
				// they were added, even when a recycled object sits elsewhere in the hierarchy.
				item.transform.SetSiblingIndex(usedObjects.Count);
			}

			usedObjects.Add(item);

			return item;
		}

		public void Clear()
		{
			foreach (var item in usedObjects)
			{
				item.SetActive(false);
				pooledObjects.Push(item);
			}

			usedObjects.Clear();
		}

		public GameObject[] GetActiveObjects()
		{
			return usedObjects.Where(o => o.activeSelf).ToArray();
		}

		private GameObject Allocate()
		{
			if (pooledObjects.Count > 0)
			{
				return pooledObjects.Pop();
			}
			else
			{
				return GameObjectUtil.Instantiate(listItemOrigin, listTransform);
			}
		}
	}

	public class OrderCheckListItem : MonoBehaviour
	{
		[SerializeField]
		private Text orderNumberText;

		[SerializeField]
		private PrefabPresenter characterThumbnailPresenter;

		[SerializeField]
		private Image positionImage;

		[SerializeField]
		private Text levelText;

		[SerializeField]
		private SkillIndicatorList skillIndicatorList;

		[SerializeField]
		private PrefabPresenter deckCardSummaryPresenter;

		[SerializeField]
		private PrefabPresenter[] shopCardSummaryPresenters;

		[SerializeField]
		private Image bgImage;

		[SerializeField]
		private Color bgColor1, bgColor2;

		void Start()
		{
			characterThumbnailPresenter.GetContent<CharacterListItem>(characterThumbnail =>
			{
				characterThumbnail.SetDetailJumpEnable(true);
				characterThumbnail.DetailDisplayMode = CharacterDetailScene.DisplayMode.ShopCharacter;
				characterThumbnail.DetailTabMode = CharacterDetailScene.TabMode.Cinderella;
			});
		}

		public void SetCharacter(Character character, int orderNumber)
		{
			if (orderNumberText)
			{
				orderNumberText.text = orderNumber.ToString();
			}

			if (bgImage)
			{
				// Odd numbers get bgColor2 and even numbers get bgColor1, which stripes the list;
				// the supporter row, numbered 0, gets bgColor1.
				bgImage.color = orderNumber % 2 != 0 ? bgColor2 : bgColor1;
			}

			characterThumbnailPresenter.GetContent<CharacterListItem>(characterThumbnail =>
			{
				characterThumbnail.SetCharacter(character);
				characterThumbnail.SetConditionActive(false);
			});
			
			if (positionImage)
			{
				positionImage.sprite = Position.GetPositionSprite(character.GetSuitablestPositionIndex());
			}

			levelText.text = character.level.ToString();

			if (skillIndicatorList)
			{
				// Inborn skills are left out, and only the remaining skills are passed to the
				// indicator list together with the character's SkillSlots.
				var skillMasters = character.Skills
					.Where(s => !s.isInborn)
					.Select(s => s.SkillMaster)
					.ToArray();
				skillIndicatorList.SetSkills(skillMasters, character.SkillSlots);
			}

			// Order number 0 or less marks the supporter row, whose cards are shown as the
			// supporter's.
			var ownerType = orderNumber <= 0 ? PlanningCardSummary.OwnerType.Supporter : PlanningCardSummary.OwnerType.Player;
			
			var deckCard = character.GetSuccessDeckCard();
			// The deck summary is hidden when the character has no success deck card.
			deckCardSummaryPresenter.gameObject.SetActive(deckCard != null);
			if (deckCard != null)
			{
				deckCardSummaryPresenter.GetContent<PlanningCardSummary>(summary =>
				{
					summary.SetPlanningCard(deckCard, ownerType);
				});
			}

			var shopCards = character.GetSuccessShopCards();
			// Each presenter shows the shop card at its own index and is hidden past the end of
			// the card list; cards beyond the number of presenters are not shown.
			for (int i = 0, iMax = shopCardSummaryPresenters.Length; i < iMax; ++i)
			{
				shopCardSummaryPresenters[i].gameObject.SetActive(i < shopCards.Count);

				if (i < shopCards.Count)
				{
					// Copying the card into a loop-local variable gives each callback its own card
					// instead of one shared variable.
					var shopCard = shopCards[i];
					shopCardSummaryPresenters[i].GetContent<PlanningCardSummary>(summary =>
					{
						summary.SetPlanningCard(shopCard, ownerType);
					});
				}
			}
		}
	}
}
