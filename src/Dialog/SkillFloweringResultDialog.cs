/*
 * Displays the skill gained by flowering and closes on the close button or the back event, without
 * any result value. Show passes the argument to Set, which writes the skill's title and
 * description and puts the localized level label plus the level number into two texts.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Model;
using Minerel.Model.Master;
using Minerel.Manager;
using Skill = Minerel.Model.Master.Skill;

namespace Minerel.Dialog
{
    public class SkillFloweringResultDialog : DialogBase<SkillFloweringResultDialog, SkillFloweringResultDialog.Argument>
    {
        public class Argument
        {
            public Skill targetSkill;

            public bool IsValid()
            {
                return (targetSkill != null);
            }
        }

        private Argument argument;

        [SerializeField]
        private Text bodyLevelText;
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private Text skillTitleText;
        [SerializeField]
        private Text skillLevelText;
        [SerializeField]
        private Text skillContentText;

        private void Start()
        {
            closeButton.OnOneClick(() =>
            {
                Close();
            });
        }

        private void Set(Argument arg)
        {
            argument = arg;
            // A null targetSkill leaves every text unchanged, but the dialog stays open and can
            // still be closed.
            if (!argument.IsValid())
            {
                Debug.Log("argument is not valid : " + argument.DebugDump());
                return;
            }

            var earnedSkill = argument.targetSkill;
            skillTitleText.text = earnedSkill.title;
            skillContentText.text = earnedSkill.description;
            skillLevelText.text = NonMonoSingleton<Localize>.I.Get("LEVEL") + earnedSkill.level.ToString();
            // The same level string appears twice, once in the skill card and once in the body
            // text.
            bodyLevelText.text = NonMonoSingleton<Localize>.I.Get("LEVEL") + earnedSkill.level.ToString();
        }

        public override void Show(Argument arg)
        {
            Set(arg);
        }

        public override void OnBackEvent()
        {
            Close();
        }
    }
}
