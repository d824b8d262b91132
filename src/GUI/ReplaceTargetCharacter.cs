/*
 * Fills a status panel for the character proposed to replace a lineup slot, comparing its
 * suitability-adjusted stats against the character being replaced, which is held in
 * TempDataManager.OrderReplaceData.orderReplaceBeforeData. Callers set IsPitcher,
 * TargetPositionIndex and IsNullMember first, because DisplayReplaceTarget reads them to choose
 * which stats to compute and how to colour them. DisplayReplaceTarget writes the texts, colours
 * and up/down arrows. DisplayMode then picks which panel is visible and, for card modes, hands the
 * stored character to TargetSuccessCardItem, so it should run after DisplayReplaceTarget.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using DG.Tweening;
using UniRx;
using Minerel.Model;
using Minerel.Manager;
using Minerel.SuccessCardGame;

namespace Minerel.GUI
{
	public class ReplaceTargetCharacter : MonoBehaviour
	{
		[SerializeField] Text meetText;
		[SerializeField] ToggleUpDownIcon meetIcon;
		[SerializeField] Text powerText;
		[SerializeField] ToggleUpDownIcon powerIcon;
		[SerializeField] Text agilityText;
		[SerializeField] ToggleUpDownIcon agilityIcon;
		[SerializeField] Text defenceText;
		[SerializeField] ToggleUpDownIcon defenceIcon;
		[SerializeField] Text ballspeedText;
		[SerializeField] ToggleUpDownIcon ballspeedIcon;
		[SerializeField] Text accuracyText;
		[SerializeField] ToggleUpDownIcon accuracyIcon;
		[SerializeField] Text staminaText;
		[SerializeField] ToggleUpDownIcon staminaIcon;
		[SerializeField] Image skillGradeImage;
		[SerializeField] GameObject statusObject;
		[SerializeField] GameObject pitStatusObject;
		[SerializeField] GameObject skillGradeObject;
		[SerializeField] TargetSuccessCardItem successCardObject;
		[SerializeField] CharacterListItem characterListItemSquare;

		/// <summary>
		/// Floor applied only to the displayed ball speed; colours and arrows still compare the raw
		/// values, so before 50 and after 53 shows "55" in orange with an up arrow.
		/// </summary>
		int ballSpeedMin = 55;

		Character targetCharacter;
		bool isPitcher;
		Model.Position.Index targetPositionIndex;
		ReactiveProperty<bool> isSet = new BoolReactiveProperty(false);
		/// <summary>
		/// When true, DisplayReplaceTarget skips the comparison with the before-data and shows
		/// every stat of the active side in orange with an up arrow.
		/// </summary>
		bool isNullMember;

		public bool IsPitcher
		{
			get { return isPitcher; }
			set { isPitcher = value; }
		}

		public Model.Position.Index TargetPositionIndex
		{
			get { return targetPositionIndex; }
			set { targetPositionIndex = value; }
		}

		/// <summary>
		/// The setter swaps the whole instance, so code still holding the previous ReactiveProperty
		/// keeps observing that one.
		/// </summary>
		public ReactiveProperty<bool> IsSet
		{
			get { return isSet; }
			set { isSet = value; }
		}

		public bool IsNullMember
		{
			get { return isNullMember; }
			set { isNullMember = value; }
		}

		public void DisplayReplaceTarget(Character character)
		{
			targetCharacter = character;

			// Left as a default instance for fielders; only the pitcher branches below read it,
			// while fielder stats are computed in both cases.
			PitcherStatus pitcherStatus = new PitcherStatus();

			if (IsPitcher)
			{
				pitcherStatus = character.GetSuitabilityAppliedPitcherStatus(targetPositionIndex);
			}

			FielderStatus fielderStatus = character.GetSuitabilityAppliedFielderStatus(targetPositionIndex);

			// Character id 0 marks an empty entry: all seven stats show "0" with arrows and
			// portrait hidden; returning here also leaves the skill grade sprite and the text
			// colours as they were.
			if (character.characterId == 0)
			{
				meetText.text = "0";
				meetIcon.HiddenIcon();
				powerText.text = "0";
				powerIcon.HiddenIcon();
				agilityText.text = "0";
				agilityIcon.HiddenIcon();
				defenceText.text = "0";
				defenceIcon.HiddenIcon();

				ballspeedText.text = "0";
				ballspeedIcon.HiddenIcon();
				accuracyText.text = "0";
				accuracyIcon.HiddenIcon();
				staminaText.text = "0";
				staminaIcon.HiddenIcon();
				characterListItemSquare.gameObject.SetActive(false);
				return;
			}

			if (isNullMember)
			{
				if (IsPitcher)
				{
					ballspeedText.text = Mathf.Max(ballSpeedMin, pitcherStatus.ballSpeed).ToString();
					ballspeedText.color = TextSetting.I.GetFontColorSetting(TextSetting.FontColor.Orange).color;
					ballspeedIcon.ToggleIcon(true);
					accuracyText.text = pitcherStatus.accuracy.ToString();
					accuracyText.color = TextSetting.I.GetFontColorSetting(TextSetting.FontColor.Orange).color;
					accuracyIcon.ToggleIcon(true);
					staminaText.text = pitcherStatus.stamina.ToString();
					staminaText.color = TextSetting.I.GetFontColorSetting(TextSetting.FontColor.Orange).color;
					staminaIcon.ToggleIcon(true);
				}
				else
				{
					meetText.text = fielderStatus.meet.ToString();
					meetText.color = TextSetting.I.GetFontColorSetting(TextSetting.FontColor.Orange).color;
					meetIcon.ToggleIcon(true);
					powerText.text = fielderStatus.power.ToString();
					powerText.color = TextSetting.I.GetFontColorSetting(TextSetting.FontColor.Orange).color;
					powerIcon.ToggleIcon(true);
					agilityText.text = fielderStatus.agility.ToString();
					agilityText.color = TextSetting.I.GetFontColorSetting(TextSetting.FontColor.Orange).color;
					agilityIcon.ToggleIcon(true);
					defenceText.text = fielderStatus.defence.ToString();
					defenceText.color = TextSetting.I.GetFontColorSetting(TextSetting.FontColor.Orange).color;
					defenceIcon.ToggleIcon(true);
				}

				characterListItemSquare.SetCharacter(character);
				characterListItemSquare.gameObject.SetActive(true);
				skillGradeImage.sprite = RankIcon.GetSprite(character.GetSkillGrade());
				return;
			}

			// Stats of the character being replaced, taken at the same target position so both
			// sides get the same suitability adjustment.
			PitcherStatus beforePitcherStatus = new PitcherStatus();

			if (IsPitcher)
			{
				beforePitcherStatus = TempDataManager.OrderReplaceData.orderReplaceBeforeData.GetSuitabilityAppliedPitcherStatus(targetPositionIndex);
			}

			FielderStatus beforeFielderStatus = TempDataManager.OrderReplaceData.orderReplaceBeforeData.GetSuitabilityAppliedFielderStatus(targetPositionIndex);

			if (IsPitcher)
			{
				// Each stat gets its colour from SetTextColor and its arrow from ToggleIcon, both
				// comparing before with after; only the active side's texts are touched, so the
				// other side keeps its previous values.
				ballspeedText.text = Mathf.Max(ballSpeedMin, pitcherStatus.ballSpeed).ToString();
				SetTextColor(ballspeedText, beforePitcherStatus.ballSpeed, pitcherStatus.ballSpeed);
				ballspeedIcon.ToggleIcon(beforePitcherStatus.ballSpeed, pitcherStatus.ballSpeed);
				accuracyText.text = pitcherStatus.accuracy.ToString();
				SetTextColor(accuracyText, beforePitcherStatus.accuracy, pitcherStatus.accuracy);
				accuracyIcon.ToggleIcon(beforePitcherStatus.accuracy, pitcherStatus.accuracy);
				staminaText.text = pitcherStatus.stamina.ToString();
				SetTextColor(staminaText, beforePitcherStatus.stamina, pitcherStatus.stamina);
				staminaIcon.ToggleIcon(beforePitcherStatus.stamina, pitcherStatus.stamina);
			}
			else
			{
				meetText.text = fielderStatus.meet.ToString();
				SetTextColor(meetText, beforeFielderStatus.meet, fielderStatus.meet);
				meetIcon.ToggleIcon(beforeFielderStatus.meet, fielderStatus.meet);
				powerText.text = fielderStatus.power.ToString();
				SetTextColor(powerText, beforeFielderStatus.power, fielderStatus.power);
				powerIcon.ToggleIcon(beforeFielderStatus.power, fielderStatus.power);
				agilityText.text = fielderStatus.agility.ToString();
				SetTextColor(agilityText, beforeFielderStatus.agility, fielderStatus.agility);
				agilityIcon.ToggleIcon(beforeFielderStatus.agility, fielderStatus.agility);
				defenceText.text = fielderStatus.defence.ToString();
				SetTextColor(defenceText, beforeFielderStatus.defence, fielderStatus.defence);
				defenceIcon.ToggleIcon(beforeFielderStatus.defence, fielderStatus.defence);
			}

			characterListItemSquare.SetCharacter(character);
			characterListItemSquare.gameObject.SetActive(true);
			skillGradeImage.sprite = RankIcon.GetSprite(character.GetSkillGrade());
		}

		/// <summary>
		/// Colours a stat by the direction of change: lower than before is blue, higher is orange,
		/// equal is gray. For example, before 60 and after 55 gives blue.
		/// </summary>
		void SetTextColor(Text targetText, int beforeValue, int afterValue)
		{
			if(beforeValue > afterValue)
			{
				targetText.color = TextSetting.I.GetFontColorSetting(TextSetting.FontColor.Blue).color;
			}
			else if(beforeValue < afterValue)
			{
				targetText.color = TextSetting.I.GetFontColorSetting(TextSetting.FontColor.Orange).color;
			}
			else
			{
				targetText.color = TextSetting.I.GetFontColorSetting(TextSetting.FontColor.Gray2).color;
			}
		}

		/// <summary>
		/// Hides all four panels so that DisplayMode can then enable a single one; a mode outside
		/// the listed cases leaves all of them hidden.
		/// </summary>
		void InActiveAll()
		{
			pitStatusObject.SetActive(false);
			statusObject.SetActive(false);
			skillGradeObject.SetActive(false);
			successCardObject.gameObject.SetActive(false);
		}

		public void DisplayMode(CharacterStatusList.Mode statusMode)
		{
			InActiveAll();
			switch(statusMode)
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
					// targetCharacter is null until DisplayReplaceTarget has run, and in that case
					// the card item shows its empty image.
					successCardObject.SetSuccessStatus(targetCharacter, statusMode);
					break;
			}
		}

		/// <summary>
		/// Pair of arrow images serialized inline in the inspector; each method does nothing when
		/// either image is unassigned.
		/// </summary>
		[Serializable]
		public class ToggleUpDownIcon
		{
			public Image upIcon;
			public Image downIcon;

			public void ToggleIcon(int beforeValue, int afterValue)
			{
				if(upIcon == null || downIcon == null)
				{
					return;
				}

				// No change hides both arrows; past this check the <= below acts as <, so before 3
				// and after 5 shows up, and before 5 and after 3 shows down.
				if (beforeValue == afterValue)
				{
					HiddenIcon();
					return;
				}

				bool isUp = beforeValue <= afterValue;
				upIcon.enabled = isUp;
				downIcon.enabled = !isUp;
			}

			public void ToggleIcon(bool isStatusUp)
			{
				if(upIcon == null || downIcon == null)
				{
					return;
				}
				// Forces a direction without any comparison; here it is used for the empty-slot
				// case, where every stat counts as up.
				upIcon.enabled = isStatusUp;
				downIcon.enabled = !isStatusUp;
			}

			public void HiddenIcon()
			{
				if(upIcon == null || downIcon == null)
				{
					return;
				}
				upIcon.enabled = false;
				downIcon.enabled = false;
			}
		}
	}
}
