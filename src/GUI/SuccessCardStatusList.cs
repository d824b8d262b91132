/*
 * Shows one success card preview with a label telling shop cards from deck cards, and swaps to a
 * placeholder object when no card is given. Each reference is tested with Unity's implicit bool,
 * so unassigned fields are skipped.
 */
using Minerel.Model;
using Minerel.SuccessCardGame.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	public class SuccessCardStatusList : MonoBehaviour
	{
		[SerializeField] private PrefabPresenter successCardImage;

		[SerializeField] private Image labelImage;

		[SerializeField] private Sprite deckCardLabelSprite;

		[SerializeField] private Sprite shopCardLabelSprite;

		[SerializeField] private GameObject noCardObject;

		public void SetCard(SuccessPlanningCard card, bool isShopCard)
		{
			if (successCardImage)
			{
				successCardImage.gameObject.SetActive(card != null);

				// Init receives the card even when it is null; the presenter object is already
				// hidden in that case.
				successCardImage.GetContent<SuccessCardImage>(cardImage =>
				                                              {
					                                              cardImage.Init(card, false);
					                                              cardImage.SetCategoryLabelActive(false);
				                                              });
			}

			if (labelImage)
			{
				labelImage.sprite = isShopCard ? shopCardLabelSprite : deckCardLabelSprite;
			}

			if (noCardObject)
			{
				noCardObject.SetActive(card == null);
			}
		}
	}
}
