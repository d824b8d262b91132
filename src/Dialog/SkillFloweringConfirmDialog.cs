/*
 * Shows the confirmation step before flowering a skill and reports how the player chose to pay.
 * Show passes the argument to Set, which collects the master skill rows of the target's tree that
 * lie above the current level and up to the target level. The static helpers then sum those rows'
 * soul stone and star costs. The sums decide which button of each enabled/disabled pair and which
 * text is visible. Start wires the three live buttons so the dialog closes with Cancelled,
 * SoulStone or Star, and the back event also closes with Cancelled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Model;
using Minerel.Model.Master;
using Minerel.Manager;
using Skill = Minerel.Model.Master.Skill;

namespace Minerel.Dialog
{
    // 開花用確認ダイアログ
    public class SkillFloweringConfirmDialog : DialogBase<SkillFloweringConfirmDialog, SkillFloweringConfirmDialog.Argument, SkillFloweringConfirmDialog.Result>
    {
        public enum Mode
        {
            Worrying,
            Flowering,
        }

        /// <summary>
        /// Value handed back on close; the disabled button variants get no handler here, so only
        /// the live buttons can produce SoulStone or Star.
        /// </summary>
        public enum Result
        {
            Cancelled,
            SoulStone,
            Star,
        }

        public class Argument
        {
            public Skill targetSkill;
            public Skill currentSkill;
            public SkillPoints currentStones;
            public int currentStar;

            /// <summary>
            /// Only targetSkill and currentStones are required; a null currentSkill passes this
            /// check and instead makes the tree query in Set return no rows.
            /// </summary>
            public bool IsValid()
            {
                return (targetSkill != null) && (currentStones != null);
            }
        }

        private Argument argument;

        [SerializeField]
        private Text skillTitleText;
        [SerializeField]
        private Text skillLevelText;
        [SerializeField]
        private Text skillContentText;
        [SerializeField]
        private Text headerText;
        [SerializeField]
        private Text bodyText;
        [SerializeField]
        private Text bodyLevelText;
        [SerializeField]
        private Text shortageWarningText;
        [SerializeField]
        private Text incapableText;
        [SerializeField]
        private Button cancelButton;
        [SerializeField]
        private Button useStonesButton;
        [SerializeField]
        private Button useStonesDisabledButton;
        [SerializeField]
        private Button useStarButton;
        [SerializeField]
        private Button useStarDisabledButton;
        [SerializeField]
        private Text starAmountText;
        [SerializeField]
        private SoulStoneDisplayController currentStoneDisplay;
        [SerializeField]
        private SoulStoneDisplayController requiredStoneDisplay;

        private void Start()
        {
            cancelButton.OnOneClick(() =>
            {
                Close(Result.Cancelled);
            });

            useStonesButton.OnOneClick(() =>
            {
                Close(Result.SoulStone);
            });

            useStarButton.OnOneClick(() =>
            {
                Close(Result.Star);
            });
        }

        private void Set(Argument arg)
        {
            argument = arg;
            // On invalid input the labels and buttons are left as they were, and the dialog stays
            // open.
            if (!argument.IsValid())
            {
                Debug.Log("argument is not valid : " + argument.DebugDump());
                return;
            }

            // These are the levels still to pay for: rows of the same tree, skipping level 1,
            // whose level is above the current one and not above the target. For example, current
            // level 2 and target 4 keep levels 3 and 4. The first Where drops every row when
            // either skill is null.
            var skillTree =
                Master.Skill
                    .Where(_ => (arg.targetSkill != null) && (arg.currentSkill != null))
                    .Where(a => a.skillTreeId == arg.targetSkill.skillTreeId)
                    .Where(a => (a.level != 1) && (arg.currentSkill.level < a.level) && !(a.level > arg.targetSkill.level))
                    .ToList();

            var earnedSkill = argument.targetSkill;

            skillTitleText.text = earnedSkill.title;
            skillContentText.text = earnedSkill.description;
            skillLevelText.text = NonMonoSingleton<Localize>.I.Get("LEVEL") + earnedSkill.level.ToString();

            var accumulatedStones = GetAccumulatedSkillPoints(skillTree);
            var accumulatedStar = GetAccumulatedStars(skillTree);
            // Zero (an empty range) and -1 (a level without a star cost) both count as no star
            // option.
            var hasStar = accumulatedStar > 0;

            useStarButton.gameObject.SetActive(hasStar);
            useStarDisabledButton.gameObject.SetActive(!hasStar);

            bodyText.gameObject.SetActive(hasStar);
            incapableText.gameObject.SetActive(!hasStar);

            if(!hasStar)
            {
                // The message is formatted with the first level in the range that has no star
                // cost, or with -1 if none is found.
                incapableText.text = NonMonoSingleton<Localize>.I.Format("NotUseStarForSkillFloweringMessage", GetNotUseStarLevel(skillTree));
            }

            headerText.text = NonMonoSingleton<Localize>.I.Get("ConfirmTalentFlowering");
            bodyLevelText.text = NonMonoSingleton<Localize>.I.Get("LEVEL") + earnedSkill.level.ToString();

            // Stones can be used only if current holdings cover the summed cost in all three
            // sizes.
            var isRemain = IsRequiedPoints(argument.currentStones, accumulatedStones);
            shortageWarningText.gameObject.SetActive(!isRemain);
            useStonesButton.gameObject.SetActive(isRemain);
            useStonesDisabledButton.gameObject.SetActive(!isRemain);

            // This is shown even when the star option is off, where the value may be 0 or -1.
            starAmountText.text = accumulatedStar + NonMonoSingleton<Localize>.I.Get("StarUnit");

            currentStoneDisplay.SetPoints(argument.currentStones);
            requiredStoneDisplay.SetPoints(accumulatedStones, argument.currentStones, false);
        }

        public override void Show(Argument arg)
        {
            Set(arg);
        }

        public override void OnBackEvent()
        {
            Close(Result.Cancelled);
        }

        /// <summary>
        /// Adds requireSmall, requireMedium and requireLarge across the range separately. An empty
        /// list gives all zeros, and null gives null, which IsRequiedPoints treats as not enough.
        /// </summary>
        private static SkillPoints GetAccumulatedSkillPoints(List<Skill> skillTree)
        {
            if(skillTree == null)
            {
                return null;
            }

            var accumulatedStones = new SkillPoints
            {
                small = skillTree.Sum(a => a.requireSmall),
                medium = skillTree.Sum(a => a.requireMedium),
                large = skillTree.Sum(a => a.requireLarge),
            };

            return accumulatedStones;
        }

        /// <summary>
        /// Sums requireStar over the range, ignoring level 1. Any other row with a star cost of
        /// zero or less makes the whole result -1, so costs 2 and 3 give 5, while 2 and 0 give -1.
        /// </summary>
        private static int GetAccumulatedStars(List<Skill> skillTree)
        {
            if (skillTree == null)
            {
                return -1;
            }

            var accumulatedStars = 0;
            foreach (var skill in skillTree)
            {
                var requireStar = skill.requireStar;
                if (skill.level == 1)
                {
                    // Skip lvl 1
                    continue;
                }

                // NOTE: If any skill has requireStar == 0, flowering using star is disabled completely
                if (requireStar <= 0)
                {
                    return -1;
                }

                accumulatedStars += requireStar;
            }

            return accumulatedStars;
        }

        /// <summary>
        /// Repeats the check in GetAccumulatedStars and returns the level of the first row, in list
        /// order, that has no star cost.
        /// </summary>
        private static int GetNotUseStarLevel(List<Skill> skillTree)
        {
            if (skillTree == null)
            {
                return -1;
            }

            foreach (var skill in skillTree)
            {
                var requireStar = skill.requireStar;
                if (skill.level == 1)
                {
                    // Skip lvl 1
                    continue;
                }

                // NOTE: If any skill has requireStar == 0, flowering using star is disabled completely
                if (requireStar <= 0)
                {
                    return skill.level;
                }
            }

            return -1;
        }

        /// <summary>
        /// True only when each size held is at least the required amount, for example held 5/2/1
        /// against needed 3/2/0. Any null argument gives false.
        /// </summary>
        private static bool IsRequiedPoints(SkillPoints current, SkillPoints required)
        {
            if ((current == null) || (required == null))
            {
                return false;
            }

            var isRequiedPoints =
                (required.small <= current.small)
                && (required.medium <= current.medium)
                && (required.large <= current.large);

            return isRequiedPoints;
        }
    }
}
