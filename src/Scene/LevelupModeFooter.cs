/*
 * A footer for choosing the base character to level up. On the first entry ever, it shows the
 * level-up tutorial tips and records that they were shown. On entry and at the start of each list
 * change it removes material characters and refreshes the count. Picking an item opens the
 * level-up scene for that character with an empty material list.
 */
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Tutorial;
using UnityEngine;

namespace Minerel.Scene
{
	public class LevelupModeFooter : MonoBehaviour, ICharacterListViewFooter {
		[SerializeField] private CharacterListScene view;
		[SerializeField] private TutorialTipsView tutorialTipsView;

		public void OnModeEnter()
		{
			if (!TutorialData.GetTipsDisplayed(TutorialTipsType.LevelupCharaExplanation)) {
				// Two image entries and six text-key entries, shown in list order.
				System.Collections.Generic.List<CommentaryData> dataList = new System.Collections.Generic.List<CommentaryData>() {
					new CommentaryData(8, CommentaryPattern.Image, true, true, CommentaryPosition.Bottom, false),
					new CommentaryData("levelUp1", CommentaryPattern.String, true, false, CommentaryPosition.Bottom, false),
					new CommentaryData("levelUp2", CommentaryPattern.String, true, false, CommentaryPosition.Bottom, false),
					new CommentaryData("levelUp3", CommentaryPattern.String, true, false, CommentaryPosition.Bottom, false),
					new CommentaryData(9, CommentaryPattern.Image, true, true, CommentaryPosition.Bottom, false),
					new CommentaryData("levelUp4", CommentaryPattern.String, true, false, CommentaryPosition.Bottom, false),
					new CommentaryData("levelUp5", CommentaryPattern.String, true, false, CommentaryPosition.Bottom, false),
					new CommentaryData("levelUp6", CommentaryPattern.String, true, false, CommentaryPosition.Bottom, false),
				};
				tutorialTipsView.SetTipsImage(dataList);
				// The flag is set right after the tips are queued, so later entries skip them.
				TutorialData.SetTipsDisplayed(TutorialTipsType.LevelupCharaExplanation, true);
			}

			var characterList = view.GetCharacterList();
			characterList.RemoveAll(a => a.CharacterMaster.IsMaterial());
			view.UpdateCharacterNum();
		}

		public void OnModeExit() { }

		public void OnCharacterListChangeStarted()
		{
			var characterList = view.GetCharacterList();
			characterList.RemoveAll(a => a.CharacterMaster.IsMaterial());
			view.UpdateCharacterNum();
		}

		public void OnCharacterListChangeEnded() { }
		
		public void OnItemSelected(CharacterListItemRectangular charaItem)
		{
			LevelupScene.ChangeScene(charaItem.Model.id, new System.Collections.Generic.List<ulong>());
		}
	}
}
