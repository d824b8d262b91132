/*
 * Fills two skill panels for a pickup character: all inborn skills, and at most six available
 * skills. Clicking a panel's description opens a dialog for those skills.
 */
using System;
using System.Linq;
using Minerel.GUI;
using Minerel.Model;
using UnityEngine;

namespace Minerel.Scene
{
	public class GachaPickupViewSkillTab : MonoBehaviour
	{
		const int maxDisplayCount = 6;
		[SerializeField] private SkillsDetail inbornDetail;
		[SerializeField] private SkillsDetail availableDetail;

		public void SetCharacter(Character character)
		{
			// Skills are initialized before the inborn and available lists are read.
			character.SkillInitAll();

			var inbornSkills = character.InbornSkills;
			var availableSkills = character.AvailableSkills.Take(maxDisplayCount).ToList();
			// The inborn count is passed for both size arguments, so that panel is sized exactly
			// to its list.
			inbornDetail.Set(character.InbornSkills, character.InbornSkills.Count, character.InbornSkills.Count);
			// Only the first six available skills are shown, with the character's slot count as
			// the second argument.
			availableDetail.Set(availableSkills, character.SkillSlots, maxDisplayCount);

			inbornDetail.OnClickDescription = () =>
			{
				var arg = new SkillListDialog.Argument();
				arg.skills = inbornSkills;
				DialogBase<SkillListDialog, SkillListDialog.Argument>.Open(arg);
			};

			availableDetail.OnClickDescription = () =>
			{
				// スキルを無理やり上書き
				character.Skills = availableSkills;

				var arg = new LearnableSkillsDialog.Argument();
				arg.character = character;
				arg.isMoveFromPickup = true;
				DialogBase<LearnableSkillsDialog, LearnableSkillsDialog.Argument>.Open(arg);
			};
		}
	}
}
