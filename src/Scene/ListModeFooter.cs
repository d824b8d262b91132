/*
 * A footer for plain browsing. The lock button switches the list to Lock view mode, and picking an
 * item opens that character's detail scene in Normal display mode on the Status tab, loaded with
 * SceneOption.Additive.
 */
using UnityEngine.UI;
using UnityEngine;
using Minerel.GUI;

namespace Minerel.Scene
{
	public class ListModeFooter : MonoBehaviour, ICharacterListViewFooter {
		[SerializeField] private CharacterListScene view;
		[SerializeField] private Button lockModeButton;

		void Start()
		{
			lockModeButton.OnOneClick(() => {
				view.SetViewModeAnimated(CharacterListScene.ViewMode.Lock, false);
			});
		}

		public void OnModeEnter()
		{
		}

		public void OnModeExit() {}

		public void OnCharacterListChangeStarted() {}

		public void OnCharacterListChangeEnded() {}

		public void OnItemSelected(CharacterListItemRectangular charaItem)
		{
			var arg = new CharacterDetailScene.Argument {
				character = charaItem.GetCharacterListStatus.Chara,
				displayMode = CharacterDetailScene.DisplayMode.Normal,
				startTabMode = CharacterDetailScene.TabMode.Status
			};
			CharacterDetailScene.ChangeScene(arg, SceneOption.Additive);
		}

	}
}
