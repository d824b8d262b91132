/*
 * Fills the Skill tab for one character with the grade icon, the inborn and learned skill panels,
 * their description dialogs, and breaking balls for pitchers. Set finishes by flagging IsReady, so
 * the scene does not fill it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
	public class CharacterDetailSkill : MonoBehaviour, ICharacterDetailComponent
	{
		public Character Model { get; set; }
		public bool IsReady { get; set; }
		[SerializeField] public CharacterDetailScene view;
		[SerializeField] private Image storyEvaluationImage;
		[SerializeField] private SkillsDetail inbornSkills;
		[SerializeField] private SkillsDetail cinderellaSkills;
		[SerializeField] private BreakingBallDetail breakingBalls;

		public void Set(Character charaModel)
		{
			Model = charaModel;
			storyEvaluationImage.sprite = RankIcon.GetSprite(Model.GetSkillGrade());
			
			Debug.Log(string.Format("[CharacterDetailSkill] Chara={0}  SkillScore={1}  SkillGrade={2}", Model.id, Model.GetSkillGradeScore(), Model.GetSkillGrade()));
			
			List<Skill> inbornSkills = charaModel.InbornSkills;
			// Skills not flagged as inborn go to the second panel, sized by SkillSlots out of a
			// maximum of skillSlotBase plus BorrowableMaxSkillCount.
			var cinderellaSkills = charaModel.Skills.Where(a => !a.isInborn).ToList();

			this.inbornSkills.Set(inbornSkills, inbornSkills.Count, inbornSkills.Count); // 生まれながらの特技だから持ち替えなし
			this.cinderellaSkills.Set(
				cinderellaSkills,
				charaModel.SkillSlots,
				Manager.SharedConstants.I.character.skillSlotBase + Character.BorrowableMaxSkillCount
				);
			// These handlers capture the list and model set here, so the inborn dialog shows this
			// call's inborn skills.
			this.inbornSkills.OnClickDescription = () =>
			{
				if (Model != null)
				{
					SkillListDialog.Argument arg = new SkillListDialog.Argument()
					{
						skills = inbornSkills,
					};
					SkillListDialog.Open(arg);
				}
			};
			this.cinderellaSkills.OnClickDescription = () =>
			{
				if (Model != null)
				{
					LearnableSkillsDialog.Argument arg = new LearnableSkillsDialog.Argument()
					{
						character = Model,
						isMoveFromPickup = false,
					};
					LearnableSkillsDialog.Open(arg);
				}
			};

			breakingBalls.Set(Model);
			// Breaking balls are filled for every character but shown only for pitchers.
			breakingBalls.gameObject.SetActive(Model.IsPitcher());

			IsReady = true;
		}

		public void OnModeEnter()
		{
			return;
		}

		public void OnModeExit()
		{
			return;
		}
	}
}
