/*
 * Footer for talent selection mode: characters whose master is material are removed from the
 * view's character list and the shown count is updated, both on mode entry and at the start of
 * every list change. On the first entry it also shows the skill explanation tips once and records
 * that they were displayed. Tapping an item switches to the skill scene for that item's character,
 * and the exit and change-ended hooks do nothing.
 */
using System.Collections.Generic;
using Minerel.Model;
using UnityEngine;
using Minerel.Manager;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using Minerel.GUI;
using Minerel.Dialog;


namespace Minerel.Scene
{
	public class TalentCharacterSelectModeFooter : MonoBehaviour, ICharacterListViewFooter
	{
		[SerializeField] CharacterListScene view;

		[SerializeField] TutorialTipsView tutorialTipsView;

		public void OnModeEnter()
		{
			// The displayed flag is set right after the tips are handed to the view, so later
			// entries skip them.
			if (!Tutorial.TutorialData.GetTipsDisplayed(Tutorial.TutorialTipsType.SkillExplanation)) {
				List<CommentaryData> commentaryDataList = new List<CommentaryData> () {
					new CommentaryData("skill1", CommentaryPattern.String, false, false, CommentaryPosition.Bottom),
					new CommentaryData(10, CommentaryPattern.Image, true, true, CommentaryPosition.Bottom),
					new CommentaryData("skill2", CommentaryPattern.String, true, false, CommentaryPosition.Bottom),
					new CommentaryData("skill3", CommentaryPattern.String, true, false, CommentaryPosition.Bottom),
					new CommentaryData("skill4", CommentaryPattern.String, true, false, CommentaryPosition.Bottom),
					new CommentaryData("skill5", CommentaryPattern.String, true, false, CommentaryPosition.Bottom),
					new CommentaryData("skill6", CommentaryPattern.String, true, false, CommentaryPosition.Bottom),
					new CommentaryData("skill7", CommentaryPattern.String, true, false, CommentaryPosition.Bottom),
				};
				tutorialTipsView.SetTipsImage(commentaryDataList);
				Tutorial.TutorialData.SetTipsDisplayed(Tutorial.TutorialTipsType.SkillExplanation, true);
			}

			// The count is updated after filtering so it matches the reduced list.
			view.GetCharacterList().RemoveAll(a => a.CharacterMaster.IsMaterial());
			view.UpdateCharacterNum();
		}

		public void OnModeExit()
		{
		}

		public void OnCharacterListChangeStarted()
		{
			// The same filter is applied again here, so material characters stay out of the list
			// after it changes.
			view.GetCharacterList().RemoveAll(a => a.CharacterMaster.IsMaterial());
			view.UpdateCharacterNum();
		}

		public void OnCharacterListChangeEnded()
		{
		}


		public void OnItemSelected(CharacterListItemRectangular charaItem)
		{
			// The tapped item's character is passed straight to the skill scene; this mode keeps
			// no selection state of its own.
			CharacterSkillScene.ChangeScene(charaItem.GetCharacterListStatus.Chara);
		}
	}
}
