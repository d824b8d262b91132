/*
 * Shows the character's deck card in a single CardDescriptionListItem, or the empty text when the
 * character has none.
 */
using UnityEngine;
using Minerel.Model;
using Minerel.GUI;
using Minerel.Model.Master;
using Character = Minerel.Model.Character;

namespace Minerel.Scene
{
	public class CharacterDetailCinderellaDeckCard : MonoBehaviour
	{
		[SerializeField]
		PrefabPresenter deckCardDescriptionItemPrefab;

		[SerializeField]
		GameObject emptyText;

		public void Set( Character charaModel )
		{
			var deckCardDescriptionItem = deckCardDescriptionItemPrefab.Content.GetComponent<CardDescriptionListItem>();
			// The item starts hidden and stays so on a null character or while either the
			// SuccessCharacterCard or SuccessPlanningCard ObjectList is null.
			deckCardDescriptionItem.gameObject.SetActive( false );

			if ( charaModel == null )
			{
				return;
			}

			if ( Manager.Master.SuccessCharacterCard.ObjectList == null || Manager.Master.SuccessPlanningCard.ObjectList == null )
			{
				return;
			}

			var success_card = charaModel.GetSuccessDeckCard();

			if ( success_card == null )
			{
				emptyText.SetActive(true);
				return;
			}

			deckCardDescriptionItem.Set(success_card);
			deckCardDescriptionItem.gameObject.SetActive( true );
		}
	}
}
