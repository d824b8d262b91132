/*
 * Shows a lineup member's suitability-adjusted stats, portrait, skill grade and position label,
 * without any before/after comparison. IsPitcher must be set before SetCharacter, which fills
 * either the pitcher or the fielder texts and then calls DisplayMode with Normal to reveal the
 * matching panel. Later DisplayMode calls switch panels, and the card modes pass the stored
 * Character to TargetSuccessCardItem.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using DG.Tweening;
using Minerel.Model;
using Minerel.SuccessCardGame;

namespace Minerel.GUI
{
	public class TargetCharacter : MonoBehaviour
	{
		[SerializeField] Text meetText;
		[SerializeField] Text powerText;
		[SerializeField] Text agilityText;
		[SerializeField] Text defenceText;
		[SerializeField] Text ballspeedText;
		[SerializeField] Text accuracyText;
		[SerializeField] Text staminaText;
		[SerializeField] Image stamenIcon;
		[SerializeField] Image benchIcon;
		[SerializeField] Image skillGradeImage;
		[SerializeField] GameObject statusObject;
		[SerializeField] GameObject pitStatusObject;
		[SerializeField] GameObject skillGradeObject;
		[SerializeField] TargetSuccessCardItem successCardObject;
		[SerializeField] CharacterListItem characterListItemSquare;
		[SerializeField] Image positionImage;

		/// <summary>
		/// Floor for the displayed ball speed only; a stored 48 shows as 55.
		/// </summary>
		int ballSpeedMin = 55;

		Character targetCharacter;
		bool isPitcher;

		public bool IsPitcher
		{
			get { return isPitcher; }
			set { isPitcher = value; }
		}

		public void SetCharacter(TeamCharacter character)
		{
			targetCharacter = character.Character;

			// Bench members show the bench icon and hide the position label; starters show the
			// other icon.
			if (character.IsBenchMember)
			{
				benchIcon.enabled = true;
				positionImage.enabled = false;
			}
			else
			{
				stamenIcon.enabled = true;
			}
			
			if (isPitcher)
			{
				if(character.id != 0)
				{
					// A pitcher's suitability uses the position index derived from their pitcher
					// turn, not their lineup Position.
					PitcherStatus pitcherStatus = character.Character.GetSuitabilityAppliedPitcherStatus(Position.GetIndexByPitcherTurn(character.PitcherTurn));

					ballspeedText.text = Mathf.Max(ballSpeedMin, pitcherStatus.ballSpeed).ToString();

					accuracyText.text = pitcherStatus.accuracy.ToString();

					staminaText.text = pitcherStatus.stamina.ToString();
					characterListItemSquare.SetCharacter(character.Character);
					characterListItemSquare.gameObject.SetActive(true);
					skillGradeImage.sprite = RankIcon.GetSprite(character.Character.GetSkillGrade());
					positionImage.sprite = Position.GetPositionLabelSprite(character.Position);
				}
				else
				{
					// id 0 is an empty slot: stats read "0" and the portrait hides, but the
					// position label is still set so the slot shows its role; the skill grade
					// sprite is left unchanged.
					ballspeedText.text = "0";
					accuracyText.text = "0";
					staminaText.text = "0";
					positionImage.sprite = Position.GetPositionLabelSprite(character.Position);
					characterListItemSquare.gameObject.SetActive(false);
				}
			}
			else
			{
				if (character.id != 0)
				{
					// Fielders use their lineup Position for the suitability adjustment.
					FielderStatus fielderStatus = character.Character.GetSuitabilityAppliedFielderStatus(character.Position);
					
					meetText.text = fielderStatus.meet.ToString();
					powerText.text = fielderStatus.power.ToString();
					agilityText.text = fielderStatus.agility.ToString();
					defenceText.text = fielderStatus.defence.ToString();
					characterListItemSquare.SetCharacter(character.Character);
					characterListItemSquare.gameObject.SetActive(true);
					skillGradeImage.sprite = RankIcon.GetSprite(character.Character.GetSkillGrade());
					positionImage.sprite = Position.GetPositionLabelSprite(character.Position);
				}
				else
				{
					meetText.text = "0";
					powerText.text = "0";
					agilityText.text = "0";
					defenceText.text = "0";
					positionImage.sprite = Position.GetPositionLabelSprite(character.Position);
					characterListItemSquare.gameObject.SetActive(false);
				}
			}

			DisplayMode(CharacterStatusList.Mode.Normal);
		}

		void InActiveAll()
		{
			pitStatusObject.SetActive(false);
			statusObject.SetActive(false);
			skillGradeObject.SetActive(false);
			successCardObject.gameObject.SetActive(false);
		}

		public void DisplayMode(CharacterStatusList.Mode statusMode)
		{
			// Every call starts from all panels hidden, so switching modes never leaves two
			// visible; modes not listed show none.
			InActiveAll();

			switch (statusMode)
			{
				case CharacterStatusList.Mode.Normal:
				case CharacterStatusList.Mode.Status:
					if (isPitcher)
					{
						pitStatusObject.SetActive(true);
					}
					else
					{
						statusObject.SetActive(true);
					}
					break;
				case CharacterStatusList.Mode.SkillGrade:
					skillGradeObject.SetActive(true);
					break;

				case CharacterStatusList.Mode.SuccessCard:
				case CharacterStatusList.Mode.SuccessShopCard1:
				case CharacterStatusList.Mode.SuccessShopCard2:
					successCardObject.gameObject.SetActive(true);
					// targetCharacter is null until SetCharacter runs; the card item then shows
					// its empty state.
					successCardObject.SetSuccessStatus(targetCharacter, statusMode);
					break;
			}
		}
	}
}
