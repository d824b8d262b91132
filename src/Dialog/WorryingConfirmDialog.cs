/*
 * Asks how to resolve a skill's worry: with soul stones or with stars. Show passes the Argument to
 * Set, which checks it and looks up, in master data, the level-1 skill of the target's skill tree.
 * Set then enables the star button or its disabled twin depending on whether that skill's star
 * requirement is positive. It enables the stone button or its twin depending on whether the held
 * stones cover the small, medium and large requirements, and fills the texts and stone displays.
 * Start wires the enabled buttons to Close with a Result, and back closes with Cancelled.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Minerel.GUI;
using Minerel.Model.Master;
using Minerel.Model;
using Skill = Minerel.Model.Master.Skill;

namespace Minerel.Dialog
{
    /// <summary>
    /// 悩み解決確認ダイアログ
    /// </summary>
    public class WorryingConfirmDialog : DialogBase<WorryingConfirmDialog, WorryingConfirmDialog.Argument, WorryingConfirmDialog.Result>
    {
        private Argument argument;

        [SerializeField]
        Text headerText; //ダイアログのヘッダー文

        [SerializeField]
        Text bodyText; //ダイアログのメッセージ

        [SerializeField]
        Text shortageWarningText; //ダイアログのソウルストーン不足警告メッセージ

        [SerializeField]
        Text incapableText; //ダイアログのスター不可能メッセージ

        [SerializeField]
        Button cancelButton; //[キャンセル]ボタン

        [SerializeField]
        Button useStonesButton; //[ソウルストーンを使う]ボタン

        [SerializeField]
        Button useStonesDisabledButton; //[ソウルストーンを使う](使用不可能)ボタン

        [SerializeField]
        Button useStarButton; //[スターを使う]ボタン

        [SerializeField]
        Button useStarDisabledButton; //[スターを使う](使用不可能)ボタン

        [SerializeField]
        Text starAmountText; //[スター使用数減少]表示テキスト

        [SerializeField]
        SoulStoneDisplayController currentStoneDisplay; //[現在所持ソウルストーン数表示]コンポーネント

        [SerializeField]
        SoulStoneDisplayController requiredStoneDisplay; //[必要ソウルストーン数表示]コンポーネント

        /// <summary>
        /// The disabled button variants get no handler, so tapping them does not close the dialog.
        /// </summary>
        void Start()
        {
            cancelButton.OnOneClick(() => {
                Close(Result.Cancelled);
            });

            useStonesButton.OnOneClick(() => {
                Close(Result.SoulStone);
            }); 
            
            useStarButton.OnOneClick(() =>
            {
                Close(Result.Star);
            });
        }

        /// <summary>
        /// ダイアログの表示用データを設定します
        /// </summary>
        void Set(Argument arg)
        {
            argument = arg;
            // An invalid argument is logged and Set returns before any text, button or display is
            // touched.
            if (!arg.IsValid())
            {
                Debug.Log("argument is not valid : " + DebugDumpExtension.DebugDump(arg));
                return;
            }
            // 条件に応じて、スターを使用可能に設定
            var starUseable = GetWorriedStar(argument.targetSkill) > 0;

            useStarButton.gameObject.SetActive(starUseable);
            useStarDisabledButton.gameObject.SetActive(!starUseable);

            // 表示要素の設定
            headerText.text = Localize.I.Get("ConfirmResolveWorrying");
            bodyText.text = starUseable ? Localize.I.Get("ConfirmMessageSellectStarOrSoul") : Localize.I.Get("ConfirmMessageSellectSoul");
            incapableText.gameObject.SetActive(!starUseable);
            if (!starUseable) {
                incapableText.text = Localize.I.Get("NotUseStarForWorryingMessage");
            }

            // The stones are enough only if all three kinds cover their requirement; see
            // IsRequiedPoints.
            var stonesEnough = IsRequiedPoints(argument.currentStones, GetWorriedSkillPoints(argument.targetSkill));

            shortageWarningText.gameObject.SetActive(!stonesEnough);

            useStonesButton.gameObject.SetActive(stonesEnough);
            useStonesDisabledButton.gameObject.SetActive(!stonesEnough);

            // The required star count is shown with its unit even when it is 0 and star use is
            // off.
            starAmountText.text = GetWorriedStar(argument.targetSkill).ToString() + Localize.I.Get("StarUnit");

            currentStoneDisplay.SetPoints(argument.currentStones);
            requiredStoneDisplay.SetPoints(GetWorriedSkillPoints(argument.targetSkill), argument.currentStones, false);
        }

        public override void Show(Argument arg)
        {
            Set(arg);
        }

        public override void OnBackEvent()
        {
            Close(Result.Cancelled);
        }

        public enum Result
        {
            Cancelled,
            SoulStone,
            Star
        }

        public class Argument
        {
            public Skill targetSkill;       // スキル選択シーンで表示しているスキルを設定してください
            public Skill currentSkill;      // 変更前のスキル　現在、使用していないので、未設定で可
            public SkillPoints currentStones; // 現在所持しているソウルストーンを設定してください
            public int currentStar;         // 現在のスター数　未使用なので未設定可

            /// <summary>
            /// Only targetSkill and currentStones are required; the other fields are not read by
            /// this dialog.
            /// </summary>
            public bool IsValid()
            {
                return targetSkill != null && currentStones != null;
            }
        }

        // 悩み解決に必要な属性ポイントを取得する
        private static SkillPoints GetWorriedSkillPoints(Skill worriedSkill)
        {
            var nextSkill = GetWorriedNextSkill(worriedSkill);

            // Copies the small, medium and large requirements of the level-1 skill into a new
            // SkillPoints.
            var worriedSkillPoints = new SkillPoints();
            worriedSkillPoints.small = nextSkill.requireSmall;
            worriedSkillPoints.medium = nextSkill.requireMedium;
            worriedSkillPoints.large = nextSkill.requireLarge;
            return worriedSkillPoints;
        }

        // 悩み解決に必要なスター数を取得する
        private static int GetWorriedStar(Skill worriedSkill)
        {
            var nextSkill = GetWorriedNextSkill(worriedSkill);
            return nextSkill.requireStar;
        }

        /// <summary>
        /// Returns the first master Skill with the same skillTreeId and level 1, or null through
        /// FirstOrDefault when none matches. For example, a target in tree 5 yields tree 5's
        /// level-1 entry.
        /// </summary>
        private static Skill GetWorriedNextSkill(Skill worriedSkill)
		{
            var nextSkill = Manager.Master.Skill.Where(a => a.skillTreeId == worriedSkill.skillTreeId && a.level == 1).FirstOrDefault();
			return nextSkill;
		}

        /// <summary>
        /// A null on either side returns false, so the stone button is shown as disabled. For
        /// example, current (3,2,0) against required (2,2,1) fails on large, since 1 &gt; 0.
        /// </summary>
        private static bool IsRequiedPoints(SkillPoints current, SkillPoints required)
        {
            if (current == null || required == null) { return false; }

            return required.small <= current.small &&
                required.medium <= current.medium &&
                required.large <= current.large;
        }
    }
}
