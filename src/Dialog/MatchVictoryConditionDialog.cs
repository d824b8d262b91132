/*
 * Shows a match's victory condition and asks whether to take on the match. Show fills the
 * description and reconnaissance report texts and wires the buttons. It sets the character
 * portrait from master data, then passes the data, state position and prefab to State.Show.
 * Challenge closes with true; cancel and the back key close with false.
 */
using Minerel.GUI;
using Minerel.Match.VictoryCondition;
using VictoryCondition = Minerel.Match.VictoryCondition;
using UnityEngine;
using UnityEngine.UI;
using Character = Minerel.Model.Master.Character;

namespace Minerel.Dialog
{
	public class MatchVictoryConditionDialog : DialogBase<MatchVictoryConditionDialog, VictoryCondition.Data, bool>
	{
		[SerializeField]
		Text description = null;

		[SerializeField]
		Text reconnaissanceReport = null;

		[SerializeField]
		Button challenge = null;

		[SerializeField]
		Button cancel = null;

		[SerializeField]
		Image character = null;

		[SerializeField]
		GameObject statePosition = null;

		[SerializeField]
		GameObject statePrefab = null;

		public override void Show(VictoryCondition.Data data)
		{
			if(data == null)
            {
				Debug.LogError("data is null");
				return;
            }
			TextSet(data.description, data.reconnaissanceReport);
			ButtonSet();
			CharacterImageSet(data.characterId);
			State.Show(data, statePosition, statePrefab);
		}

		public override void OnBackEvent()
		{
			// Unlike the reward dialogs, the back key closes at any time, with no interactable
			// check.
			Close(false);
		}

		/// <summary>
		/// テキストセット
		/// </summary>
		/// <param name="descriptionText"></param>
		/// <param name="reconnaissanceReportText"></param>
		void TextSet(string descriptionText, string reconnaissanceReportText)
		{
			//------ダイアログに表示される文章-------
			if (description == null)
			{
				Debug.LogError("description is null");
            }
			else
			{
				description.text = descriptionText;
			}

			//------ダイアログに表示される偵察報告文章-------
			if (reconnaissanceReport == null)
			{
				Debug.LogError("reconnaissanceReport is null");
				// A missing report field ends TextSet only after the description has been set.
				return;
			}
			reconnaissanceReport.text = reconnaissanceReportText;
		}

		/// <summary>
		/// ボタンセット
		/// </summary>
		void ButtonSet()
		{
			if (cancel == null)
			{
				Debug.LogError("cancel is null");
			}
			else
			{
				cancel.OnClick(() => Close(false));
			}
			// 挑戦ボタン
			if (challenge == null)
			{
				Debug.LogError("challenge is null");
				// Cancel is wired before this check, so it still works when challenge is missing.
				return;
			}
            challenge.OnClick(() => Close(true));
        }

		/// <summary>
		/// キャラクター画像セット
		/// </summary>
		/// <param name="characterId"></param>
		void CharacterImageSet(int characterId)
		{
			// The master lookup runs before the image check; a missing image or character only
			// logs and leaves the image unchanged.
			Character chara = Manager.Master.Character.Get(characterId);
			if (character == null)
			{
				Debug.LogError("character is null");
				return;
			}
			if (chara == null)
			{
				Debug.LogError("chara is null");
				return;
			}
			character.sprite = chara.GetCharacterSprite();
			character.material = chara.GetCharacterMaterial();
			// Turning off raycastTarget keeps the portrait from receiving pointer events.
			character.raycastTarget = false;
		}
	}
}
