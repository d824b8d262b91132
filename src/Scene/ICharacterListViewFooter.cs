using Minerel.GUI;

namespace Minerel.Scene
{
	/// <summary>
	/// The footer of one CharacterListScene view mode. The scene tells the current footer when its
	/// mode is entered and left, when the character list is being rebuilt, and which item was tapped.
	/// </summary>
	public interface ICharacterListViewFooter
	{
		void OnModeEnter();

		void OnModeExit();

		void OnCharacterListChangeStarted();

		void OnCharacterListChangeEnded();

		void OnItemSelected(CharacterListItemRectangular charaItem);
	}
}
