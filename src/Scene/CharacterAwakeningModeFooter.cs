/*
 * A footer for choosing the base character to awaken. On mode entry and at the start of each list
 * change it removes material characters and those whose rarity value is at least SSR's, then
 * refreshes the shown count. Picking an item opens the awakening scene with an empty material
 * selection.
 */
using Minerel.GUI;
using UnityEngine;

namespace Minerel.Scene
{
	public class CharacterAwakeningModeFooter : MonoBehaviour, ICharacterListViewFooter {
		[SerializeField] private CharacterListScene view;

		public void OnModeEnter()
		{
			RemoveNonAwakeCharacter();
		}

		public void OnModeExit() {}

		public void OnCharacterListChangeStarted()
		{
			RemoveNonAwakeCharacter();
		}

		public void OnCharacterListChangeEnded() {}

		public void OnItemSelected(CharacterListItemRectangular charaItem)
		{
			CharacterAwakeningScene.ChangeScene(
				charaItem.Model.id,
				new AwakeningMaterialSelectModeFooter.Selected()
			);
		}

		private void RemoveNonAwakeCharacter()
		{
			var characterList = view.GetCharacterList();
			characterList.RemoveAll(a => a.CharacterMaster.IsMaterial() || (int)a.Rarity >= (int)Model.RarityEnum.SSR);
			view.UpdateCharacterNum();
		}

	}
}
