/*
 * Runs the skill screen's worrying-resolution flow. SetSkill fills the title and stone display and
 * wires the execute button, and a click opens a confirm dialog.
 * CheckSkillUpgradeConfirmDialogResult routes the chosen payment through a second dialog, and
 * Request sends the skill API call. On success, an episode scene plays first when the master data
 * has one, and PlayAnimation then runs the result animation and shows a result dialog. The skill
 * and currentSkill fields set by SetSkill are read by every later step, so SetSkill must run
 * before the button is pressed.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Charageki;
using Minerel.Charageki.Data;
using Minerel.Dialog;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Model.Master;
using Skill = Minerel.Model.Master.Skill;
using Character = Minerel.Model.Character;
using Minerel.Network;
using Minerel.Scene;

namespace Minerel.GUI
{
	public class WorryingModeContents : MonoBehaviour, ICharacterSkillContents
	{
		[SerializeField] private Text currentSkillTitle;
		[SerializeField] private SkillFloweringWorried worried;
		[SerializeField] private SoulStoneDisplayController soulStones;
        [SerializeField] private WorryingAmimationCreator worryingAnimationCreator;

		private Skill skill;
		private Skill currentSkill;
		/// <summary>
		/// Passed with every failed skill request to ShowApiErrorDialog, which receives these codes
		/// alongside the error response.
		/// </summary>
		private static readonly List<int> HandlingErrorCodes = new List<int>
		{
			80000,
			80001,
			80002,
			80003
		};

		public Character Character { get; set; }

		/// <see cref="ICharacterSkillContents.SetSkill"/>
		public void SetSkill(Skill skill, Skill currentSkill)
		{
			// The skill fields are stored only inside this guard, so the title line below reads
			// whatever this.skill already holds when worried is null.
			if (worried != null)
			{
				var skillPoints = Player.User.Get.user.skillPoints;
				worried.SetSkill(skill, currentSkill, skillPoints);
				this.skill = skill;
				this.currentSkill = currentSkill;
			}

			// 選択したスキルのタイトル
			this.currentSkillTitle.text = this.skill.title;

			// ソウルストーン
			this.soulStones.SetPoints(Minerel.Manager.Player.User.Get.user.skillPoints);

			// Clears listeners already on onClick before the new handler is added, so one click
			// does not also run the handler from an earlier SetSkill call.
			worried.ButtonExecute.onClick.RemoveAllListeners();
			worried.ButtonExecute.OnOneClick(() =>
			{
                // 効果音
                AudioManager.I.PlaySe("se_001");

                // ボイス
                AudioManager.I.PlayVoiceProfile(Character.CharacterProfileId, "voice_039");

				// 開花ダイアログ表示
				var data = new WorryingConfirmDialog.Argument
				{
					targetSkill = this.skill,
					currentSkill = this.currentSkill,
					currentStones = Player.User.Get.user.skillPoints,
					currentStar = Player.User.Get.user.Star,
				};
				// The argument is built when the button is clicked, so it carries the skill fields
				// and the stone and star counts current at that moment.
				WorryingConfirmDialog.OpenAsObservable(data)
					.Subscribe(result => CheckSkillUpgradeConfirmDialogResult(result));
			});
		}

		/// <summary>
		/// 開花ダイアログの結果に従い処理を分岐
		/// </summary>
		/// <param name="result"></param>
		public void CheckSkillUpgradeConfirmDialogResult(WorryingConfirmDialog.Result result)
		{
			switch (result)
			{
			case WorryingConfirmDialog.Result.SoulStone:
					var confirmData = new OkCancelDialog.Argument
					{
						title = NonMonoSingleton<Localize>.I.Get("ConfirmResolveWorrying"),
						description = NonMonoSingleton<Localize>.I.Get("ConfirmResovleWorryUsingStarMessage"),
						cancelButton = OkCancelDialog.ButtonParameter.Cancel(),
						okButton = new OkCancelDialog.ButtonParameter 
						{
							color = OkCancelDialog.ButtonColor.Yellow,
							text = NonMonoSingleton<Localize>.I.Get("ResolveWorrySkill")
						}
					};
					OkCancelDialog.OpenAsObservable(confirmData)
					.Subscribe(r => 
				    {
                        if (r)
						{
							// Only an OK from the confirm dialog sends the request; the SoulStone
							// choice sends resource 0, and the target level is one above the
							// current one, e.g. level 2 requests 3.
							Request(resourceType: 0, levelTo: skill.level + 1);
						}
                    });
				break;
			case WorryingConfirmDialog.Result.Star:
				// The star cost comes from the target skill's requireStar and is shown against the
				// user's current star count.
				var data = new SkillUpgradeSubmitWithStarDialog.Argument
				{
					isFlowering = false,
					useStarNum = skill.requireStar,
					userStarNum = Player.User.Get.user.Star
				};
				SkillUpgradeSubmitWithStarDialog.OpenAsObservable(data)
					.Subscribe(r =>
                    {
                        switch (r)
                        {
                            // スター購入へ遷移
                            case SkillUpgradeSubmitWithStarDialog.Result.PurchaseStarSelected:
                                DialogUtil.ShowPurchaseStarDialog();
                                break;
                            case SkillUpgradeSubmitWithStarDialog.Result.Submitted:
                                // The Star path sends resource 1, so the two payment choices
                                // differ only in this value.
                                Request(resourceType: 1, levelTo: skill.level + 1);
                                break;
                            case SkillUpgradeSubmitWithStarDialog.Result.Cancelled:
                                break;
                        }
                    });
				break;

			case WorryingConfirmDialog.Result.Cancelled:
					break;
			}
		}

		/// <summary>
		/// スキルをワーリングするAPI コール
		/// </summary>
		/// <param name="resourceType"></param>
		/// <param name="levelTo"></param>
		private void Request(int resourceType, int levelTo)
		{
			// The task takes the character id and the skill id as its two string arguments, in
			// that order.
			var task = new CharactersSkillsTask(new string[] { Character.id.ToString(), this.skill.id.ToString() });
			task.Param.resource = resourceType;
			task.Param.levelTo = levelTo;

			var taskInfo = new NetworkManager.TaskListInfo(new List<ApiTask> { task });
			taskInfo.OnSuccess += () =>
			{
				var episodeId = this.skill.onLevelUpEpisodeId;
				var master = Master.Episode.Get(episodeId);
				// A skill with no matching episode skips the scene and plays the animation at
				// once, with no delay.
				if (master == null)
				{
					this.PlayAnimation();
					return;
				}

				var parameter = new CharagekiParameter
				{
					File = master.scriptName,
					Label = master.startLabel
				};
				// The animation waits for the episode scene to finish and then starts after a 1
				// second delay, so it follows the scene's fade.
				parameter.FinishCallback = () => PlayAnimation(true);
				CharagekiMainScene.ChangeScene(parameter, SceneOption.Additive);
			};
			taskInfo.OnError += (NetworkManager.ErrorResponse res) => NetworkManager.ShowApiErrorDialog(res, HandlingErrorCodes);
			NetworkManager.I.Connect(taskInfo);
		}

        private void PlayAnimation(bool waitForCharagekiFade = false)
        {
            // The flag stays set from here until onFinishEvent clears it, which covers the whole
            // animation.
            CharacterSkillScene.Animating = true;
            WorryingAmimationCreator.Argument arg = new WorryingAmimationCreator.Argument();
            arg.characterId = Character.CharacterProfileId;
            arg.delayTime = waitForCharagekiFade ? 1.0f : 0.0f;
            // The same 7.5 second value is used on both paths; only the delay differs.
            arg.timeToDestroy = 7.5f;
            arg.onFinishEvent = delegate()
            {
                CharacterSkillScene.Animating = false;
                DialogUtil.showOkDialog(NonMonoSingleton<Localize>.I.Get("ResultResolveWorryingTitie"), string.Format(NonMonoSingleton<Localize>.I.Get("ResultResolveWorryingMessage")));
            };
            worryingAnimationCreator.PlayAnimationWith(arg);
        }
	}
}
