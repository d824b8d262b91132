/*
 * Shows one skill level that can still be unlocked and drives the unlock flow for it. SetSkill
 * fills the level and the three soul-stone costs, turning a cost red when the owned points fall
 * short. Start wires the execute button to a confirm dialog. Its result picks either the
 * soul-stone path, which asks for an OK/Cancel check, or the star path, which shows a star cost
 * dialog; both end in Request. Request sends one CharactersSkillsTask and keeps
 * CharacterSkillScene.Animating true while it runs. On success it plays the flowering animation
 * and then opens the result dialog.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Dialog;
using Minerel.Manager;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Minerel.Scene;
using Minerel.Model.Master;
using Minerel.Model;
using Minerel.Network;

namespace Minerel.GUI
{
    public class SkillFloweringItemUpgradable : SkillFloweringItem
    {
        /// <summary>
        /// Plays the unlock animation after a successful request; Request uses it inside OnSuccess,
        /// so it has to be assigned before the button can be pressed.
        /// </summary>
        public FloweringAnimationCreator floweringAnimationCreator { get; set; }

        // Variates
        [SerializeField] private Text level;
        [SerializeField] private Text smallPoints;
        /// <summary>
        /// FormerlySerializedAs lets Unity load values that were saved under the field name
        /// "middlePoints", so existing scenes and prefabs keep this reference.
        /// </summary>
        [FormerlySerializedAs("middlePoints")]
        [SerializeField] private Text mediumPoints;
        [SerializeField] private Text largePoints;

        /// <summary>
        /// Exposed read-only through ButtonExecute; Start attaches the click handler to it.
        /// </summary>
        [SerializeField] private Button buttonExecute;
        public Button ButtonExecute { get { return buttonExecute; } }

        // Error Handling Codes
        private static readonly List<int> HandlingErrorCodes = new List<int>
        {
            80000,
            80001,
            80002,
            80003,
        };

        /// <summary>
        /// Registers the click handler once when Unity starts the component. Each click copies the
        /// player's current skill points and star count into the dialog argument, so the dialog
        /// shows the amounts as of that click.
        /// </summary>
        private void Start()
        {
            ButtonExecute.OnOneClick(delegate
            {
                var arg = new SkillFloweringConfirmDialog.Argument
                {
                    targetSkill = skill,
                    currentSkill = currentSkill,
                    currentStones = Player.User.Get.user.skillPoints,
                    currentStar = Player.User.Get.user.Star
                };

                AudioManager.I.PlayVoiceProfile(Character.CharacterProfileId, "voice_056", false);
                // The chosen result goes to CheckSkillUpgradeConfirmDialogResult, which decides
                // between the soul-stone and star paths.
                SkillFloweringConfirmDialog.OpenAsObservable(arg, false).Subscribe(CheckSkillUpgradeConfirmDialogResult);
            });
        }

        /// <summary>
        /// Base setup runs first; a null skill is logged and leaves every label unchanged. Each
        /// cost label gets a × prefix, so requireSmall 3 shows as "×3".
        /// </summary>
        public override void SetSkill(Model.Master.Skill skill, Model.Master.Skill currentSkill, SkillPoints currentPoints)
        {
            base.SetSkill(skill, currentSkill, currentPoints);
            if (skill == null)
            {
                Debug.LogError("[SkillFloweringItemUpgradable] skill master is null");
                return;
            }

            level.text = skill.level.ToString();
            smallPoints.text = "×" + skill.requireSmall;
            mediumPoints.text = "×" + skill.requireMedium;
            largePoints.text = "×" + skill.requireLarge;

            // 必要な魂が足りない場合、ポイントを赤くする
            if (currentPoints == null)
            {
                // Without owned points there is nothing to compare, so the labels keep their
                // current color.
                return;
            }

            // Only a shortfall changes a label: owning 2 small points against requireSmall 3 turns
            // the small label red, while an equal or higher amount leaves its color untouched. A
            // label without a TextPreset is skipped.
            if (currentPoints.small < skill.requireSmall)
            {
                var preset = smallPoints.gameObject.GetComponent<TextPreset>();
                if (preset != null)
                {
                    preset.SetFontColor(TextSetting.FontColor.Red);
                }
            }

            if (currentPoints.medium < skill.requireMedium)
            {
                var preset = mediumPoints.gameObject.GetComponent<TextPreset>();
                if (preset != null)
                {
                    preset.SetFontColor(TextSetting.FontColor.Red);
                }
            }

            if (currentPoints.large < skill.requireLarge)
            {
                var preset = largePoints.gameObject.GetComponent<TextPreset>();
                if (preset != null)
                {
                    preset.SetFontColor(TextSetting.FontColor.Red);
                }
            }
        }

        /// <summary>
        /// Cancelling at any stage ends the flow without a request; only OK on the soul-stone check
        /// or Submitted on the star dialog reaches Request.
        /// </summary>
        public void CheckSkillUpgradeConfirmDialogResult(SkillFloweringConfirmDialog.Result result)
        {   
            switch (result)
            {
                // 魂石で開花する場合
                case SkillFloweringConfirmDialog.Result.SoulStone:
                {
                    var arg = new OkCancelDialog.Argument
                    {
                        title = Localize.I.Get("ConfirmTalentFlowering"),
                        description = Localize.I.Get("ConfirmSkillUpgrageUsingStarMessage"),
                        cancelButton = OkCancelDialog.ButtonParameter.Cancel(),
                        okButton = new OkCancelDialog.ButtonParameter
                        {
                            color = OkCancelDialog.ButtonColor.Yellow,
                            text = Localize.I.Get("SkillFlowering")
                        }
                    };

                    OkCancelDialog.OpenAsObservable(arg, false).Subscribe(
                        r =>
                        {
                            if (r)
                            {
                                // Resource 0 marks the soul-stone path; the target level is this
                                // item's skill level.
                                Request(0, skill.level);
                            }
                        });
                    break;
                }

                // 星で開花する場合
                case SkillFloweringConfirmDialog.Result.Star:
                {
                    // Collects each master level in the same skill tree that is above the current
                    // level and at most the target level, skipping level 1. With current level 2
                    // and target 4, levels 3 and 4 are summed. If skill or currentSkill is null,
                    // the first filter drops everything and the cost is 0.
                    var targetSkillReq = Master.Skill.Where(_ => skill != null && currentSkill != null)
                        .Where(a => a.skillTreeId == skill.skillTreeId)
                        .Where(a => a.level != 1 && currentSkill.level < a.level && a.level <= skill.level)
                        .ToList();
            
                    int requireStarAmount = targetSkillReq.Sum(a => a.requireStar);
                    
                    // The dialog receives the summed star cost and the player's star count so it
                    // can compare them.
                    var star = SkillUpgradeSubmitWithStarDialog.OpenAsObservable(new SkillUpgradeSubmitWithStarDialog.Argument
                    {
                        isFlowering = true,
                        useStarNum = requireStarAmount,
                        userStarNum = Player.User.Get.user.Star
                    }, false);

                    star.Subscribe(
                        r =>
                        {
                            switch (r)
                            {
                                // Choosing to buy stars opens the purchase dialog and ends this
                                // flow, so the player has to press the button again after buying.
                                case SkillUpgradeSubmitWithStarDialog.Result.PurchaseStarSelected:
                                    DialogUtil.ShowPurchaseStarDialog();
                                    break;
                                case SkillUpgradeSubmitWithStarDialog.Result.Submitted:
                                    // Resource 1 marks the star path.
                                    Request(1, skill.level);
                                    break;
                                case SkillUpgradeSubmitWithStarDialog.Result.Cancelled:
                                    break;
                            }
                        });
                    break;
                }
                case SkillFloweringConfirmDialog.Result.Cancelled:
                    break;
            }
        }

        /// <summary>
        /// Targets the character's first skill whose master is in the same skill tree as this item.
        /// It asks the server to raise that skill to levelTo, paying with the given resource type.
        /// </summary>
        private void Request(int resourceType, int levelTo)
        {
            var targetUserSkill = Character.Skills.Where(a => a.SkillMaster.skillTreeId == skill.skillTreeId).
                FirstOrDefault();

            var req = new CharactersSkillsTask(new[] { this.Character.id.ToString(), targetUserSkill.skillId.ToString() });
            req.Param.resource = resourceType;
            req.Param.levelTo = levelTo;

            var task = new NetworkManager.TaskListInfo
            (
                new List<ApiTask>
                {
                    req
                }
            );

            // Set before connecting so the scene knows work is in progress; it is cleared either
            // when the flowering animation finishes or when the request fails.
            CharacterSkillScene.Animating = true;

            // On success the animation plays first, and the result dialog opens only from its
            // finish callback, so the two never overlap.
            task.OnSuccess += delegate
            {
                var arg = new FloweringAnimationCreator.Argument
                {
                    characterProfileId = this.Character.CharacterProfileId,
                    delayTime = 0,
                    timeToDestroy = 3f,
                    onFinishEvent = delegate
                    {
                        CharacterSkillScene.Animating = false;

                        var lst = Master.Skill.Where(a => a.skillTreeId == skill.skillTreeId)
                                                .Where(a => a.level > 1 && targetUserSkill.SkillMaster.level <= a.level && a.level <= levelTo)
                                                .ToList();

                        string replacedDescription = string.Empty;
                        foreach (var i in lst)
                        {
                            replacedDescription += i.description + "\n";
                        }

                        var dialogArg = new SkillFloweringResultDialog.Argument
                        {
                            targetSkill = skill
                        };

                        SkillFloweringResultDialog.Open(dialogArg);
                    }
                };

                floweringAnimationCreator.PlayAnimationWith(arg);
            };

            // On failure the animating flag is reset and the API error dialog is shown, with the
            // listed codes passed in as the ones to handle.
            task.OnError += (res) =>
            {
                CharacterSkillScene.Animating = false;
                NetworkManager.ShowApiErrorDialog(res, HandlingErrorCodes);
            };

            NetworkManager.I.Connect(task);
        }
    }
}
