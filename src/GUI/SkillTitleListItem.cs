/*
 * A selectable list row wrapping a SkillTitle hosted by a PrefabPresenter, forwarding skill and
 * inborn data to it and toggling cursor, max-level and learned icons. Clicks go through one stored
 * Action set by SetOnClick, so the button listener added in Awake never needs rebinding.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Manager;
using Minerel.Model;
using SkillMasterModel = Minerel.Model.Master.Skill;

namespace Minerel.GUI
{
	public class SkillTitleListItem : MonoBehaviour
	{
		[SerializeField]
		PrefabPresenter skillTitlePresenter;

		[SerializeField]
		GameObject cursor;

		[SerializeField]
		Button selectButton;

		[SerializeField]
		GameObject maxIcon;

		[SerializeField]
		GameObject learnedIcon;

		public SkillMasterModel Skill
		{
			get; private set;
		}

		public bool Selected
		{
			get; private set;
		}

		// Called in the callback of OnClick-Event
		Action onClick;

		/// <summary>
		/// Hides all optional icons up front; each is null-checked, so any of them may be left
		/// unassigned.
		/// </summary>
		void Awake ()
		{
			Selected = false;
			
			this.selectButton.OnClick(delegate {
				if(onClick != null)
				{
					onClick();
				}
			});
			if(cursor != null)
			{
				cursor.SetActive(false);
			}
			
			if(maxIcon != null)
			{
				maxIcon.SetActive(false);
			}

			if(learnedIcon != null)
			{
				learnedIcon.SetActive(false);
			}
		}

		public void SetSkill(SkillMasterModel skill)
		{
			this.Skill = skill;
			
			var title = skillTitlePresenter.GetContent<SkillTitle>();
			if(title == null)
			{
				return;
			}
			
			title.SetSkill(skill);
		}

		/// <summary>
		/// Finds the highest-level master skill sharing this skill's skillTreeId and shows the max
		/// icon when this skill is that entry and not a worry skill; e.g. tree entries at levels 1,
		/// 2 and 3 with a level 3 skill turn it on.
		/// </summary>
		void ToggleMaxLevel(Model.Skill skill)
		{
			SkillMasterModel maxLevelSkill = Manager.Master.Skill
				.Where(a => a.skillTreeId == skill.SkillMaster.skillTreeId)
				.OrderByDescending(a => a.level)
				.Take(1)
				.First();

			this.SetMaxLevelIcon(skill.SkillMaster.id == maxLevelSkill.id && !skill.SkillMaster.isWorry);
		}


		public void SetSkill(Model.Skill skill)
		{
			this.Skill = skill.SkillMaster;
			
			var title = skillTitlePresenter.GetContent<SkillTitle>();
			if(title == null)
			{
				return;
			}

			// Only inborn skills update the max-level icon; for others it keeps its previous
			// state.
			if (skill.isInborn)
				ToggleMaxLevel(skill);

			title.SetSkill(skill);
		}
		public void SetInborn(bool isInborn)
		{
			var title = skillTitlePresenter.GetContent<SkillTitle>();
			if(title == null)
			{
				return;
			}

			title.SetInborn(isInborn);
		}


		public void SetSelected(bool selected)
		{
			this.Selected = selected;
			
			if(cursor == null)
			{
				return;
			}
			
			cursor.SetActive(selected);
		}
		
		public void SetMaxLevelIcon(bool isMaxLevel)
		{
			if(maxIcon == null)
			{
				return;
			}
			
			maxIcon.SetActive(isMaxLevel);
		}
		
		public void SetLearned(bool isLearned)
		{
			if(learnedIcon == null)
			{
				return;
			}
			
			learnedIcon.SetActive(isLearned);
		}

		public void SetOnClick(Action onClick)
		{
			this.onClick = onClick;
		}
	}
}
