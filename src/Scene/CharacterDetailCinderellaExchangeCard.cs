/*
 * Rebuilds a grid of exchange cards for a character: the grid is cleared, then one
 * CardDescriptionListItem is instantiated from the prefab, filled and added per shop card.
 */
using UnityEngine;
using Minerel.Model;
using Minerel.GUI;
using Minerel.Model.Master;
using Character = Minerel.Model.Character;

namespace Minerel.Scene
{
	public class CharacterDetailCinderellaExchangeCard : MonoBehaviour
	{
		[SerializeField]
		GameObject exchangeCardPrefab;

		[SerializeField]
		GridViewController exchangeCardsGrid;

		[SerializeField]
		GameObject emptyText;
		
		public void Set( Character charaModel )
		{
			var exchangeCards = charaModel.GetSuccessShopCards();

			this.exchangeCardsGrid.DeleteAllNode();
			// A null or empty list leaves the grid empty and shows the empty text.
			if ( exchangeCards == null || exchangeCards.Count <= 0 )
			{
				emptyText.SetActive(true);
				return;
			}
			foreach( var card in exchangeCards )
			{
				var exchangeCard = GameObjectUtil.InstantiateWith<CardDescriptionListItem>(exchangeCardPrefab);
				exchangeCard.Set(card);
				this.exchangeCardsGrid.AddNode(exchangeCard.gameObject);
			}
		}
	}
}
