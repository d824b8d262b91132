/*
 * Holds the setup shared by the pitching and batting cuts. SetUpCommonData writes into the
 * caller's fields through ref parameters (hitting flag, strikeout cut-in handler, pitch texts,
 * three skill-colour flags), then fills the skill list, status and performance panels for the
 * member. InitPlayAnimation later shows those panels and copies the flags into the animator, so it
 * relies on SetUpCommonData having run first.
 */
using UnityEngine;
using UnityEngine.UI;

using Minerel.Match.Data;
using Minerel.Match.UI;

namespace Minerel.Match
{
	public static class PickupAnimationPitchingBattingCutCommon
	{
		public static void SetUpCommonData(PickupAnimation.AnimationPattern pattern, AtBat atBat, PlayerBase playerBase, 
			ref bool isHitting, ref System.Action OnCutinAnimation,
			ref Text ballTitle, ref Text ballSpeed, ref bool hasRareSkill, ref bool hasNormalSkill, ref bool hasBadSkill,
			GameObject targetObject, bool isPlayerTurn)
		{
			if (pattern == PickupAnimation.AnimationPattern.OutStruckOut)
			{
				isHitting = false;
				Context.UIParts.CutinString.SetType(CutinString.Type.StrikeOut);
				// OnCutinAnimation is a ref parameter, so this handler is added to the caller's
				// own delegate field.
				OnCutinAnimation += () =>
				{
					Context.UIParts.CutinString.StartAnimation();
				};
			}
			else
			{
				isHitting = true;
			}

			if (ballTitle != null)
			{
				ballTitle.text = atBat.ballTitle;
			}
			else
			{
				Debug.LogError("ballTitle is null.");
			}

			if (ballSpeed != null)
			{
				ballSpeed.text = atBat.ballSpeed;
			}
			else
			{
				Debug.LogError("ballSpeed is null.");
			}

			var member = Context.GameData.playerTeam.GetMember(playerBase.memberId);
			// When the member is not in the player team the method stops here, leaving the skill
			// flags, skill list, panels and character data untouched.
			if (member == null)
			{
				return;
			}

			var skillList = playerBase.skills;
			// Flags are only ever set to true here, so their false starting values must come from
			// the caller. Inactive skills raise no flag but still go to SetSkills with the rest of
			// the list.
			foreach (var skill in skillList)
			{
				skill.SetSkillType(member.characterId);
				if (skill.inActive)
				{
					continue;
				}
				if (skill.type == Skill.Type.Rare || skill.type == Skill.Type.TalentRare)
				{
					hasRareSkill = true;
				}
				if (skill.type == Skill.Type.Normal || skill.type == Skill.Type.Talent)
				{
					hasNormalSkill = true;
				}
				if (skill.type == Skill.Type.Bad)
				{
					hasBadSkill = true;
				}
			}
			Context.UIParts.PersonalSkillList.SetActive(true);
			Context.UIParts.PersonalSkillList.SetSkills(skillList, playerBase.skillSlots);

			if (isPlayerTurn)
			{
				Context.UIParts.PlayerStatus.SetBatter(member);
				Context.UIParts.TodaysPerformance.SetBatter(member, atBat.serialNumber);
			}
			else
			{
				Context.UIParts.PlayerStatus.SetPitcher(member);
				Context.UIParts.TodaysPerformance.SetPitcher(member, atBat.serialNumber);
			}

			var eventObj = targetObject.GetComponentsInChildren<PickupAnimationEvent>(true);
			foreach (var obj in eventObj)
			{
				obj.SetCharaData(member.character.groupId, member.character.characterProfileId);
			}
		}

		/// <summary>
		/// Parameter order (rare, bad, normal) differs from SetUpCommonData's (rare, normal, bad);
		/// rare maps to hasPink, bad to hasRed, normal to hasBlue.
		/// </summary>
		public static void InitPlayAnimation(Animator animator, bool isHitting, bool hasRareSkill, bool hasBadSkill, bool hasNormalSkill)
		{
			Context.UIParts.PlayerStatus.SetActive(true);
			Context.UIParts.TodaysPerformance.SetActive(true);

			animator.SetBool("isHitting", isHitting);
			animator.SetBool("hasPink", hasRareSkill);
			animator.SetBool("hasRed", hasBadSkill);
			animator.SetBool("hasBlue", hasNormalSkill);
		}
	}
}
