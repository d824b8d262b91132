/*
 * Fills the deck-card and exchange-card sections for a character and grows the layout's bottom
 * padding so extra exchange cards fit.
 */
using UnityEngine;
using Minerel.Model;
using Minerel.GUI;

namespace Minerel.Scene
{
	public class CharacterDetailCinderella : MonoBehaviour, ICharacterDetailComponent
	{
		public Character Model { get; set; }
		public bool IsReady { get; set; }

		[SerializeField]
		private UnityEngine.UI.VerticalLayoutGroup verticalLayoutGroup;
		[SerializeField]
		private int cardDescriptionListItemHeight;

		[SerializeField]
		private CharacterDetailCinderellaDeckCard deckCard;

		[SerializeField]
		private CharacterDetailCinderellaExchangeCard exchangeCard;

		public void Set( Character charaModel )
		{
			deckCard.Set( charaModel );
			exchangeCard.Set( charaModel );

			// Counts rows beyond the first: 3 shop cards at height 200 give 400, and with 0 or 1
			// card the padding is left unchanged.
			int extension = ( charaModel.GetSuccessShopCards().Count - 1 ) * cardDescriptionListItemHeight;
			if ( extension > 0 )
			{
				this.verticalLayoutGroup.padding.bottom = extension;
			}
		}

		public void OnModeEnter()
		{
		}

		public void OnModeExit()
		{
		}
	}
}
