/*
 * Confirms one of two skill actions, chosen by isFlowering, that may cost stars. Show fills the
 * title, button label, owned star count and message from the argument, and when stars are needed
 * it warns and switches submit off if the player holds too few. Closing returns purchase-stars
 * from the star button, submitted from the flowering button, or cancelled from the cancel button
 * or back.
 */
using Minerel.GUI;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Localize = Minerel.GUI.Localize;

namespace Minerel.Scene
{
    public class SkillUpgradeSubmitWithStarDialog : DialogBase<SkillUpgradeSubmitWithStarDialog, SkillUpgradeSubmitWithStarDialog.Argument, SkillUpgradeSubmitWithStarDialog.Result>
    {
        /// <summary>
        /// isFlowering picks between the two text variants; useStarNum is the cost and userStarNum
        /// the amount held.
        /// </summary>
        public class Argument
        {
            public bool isFlowering;
            public int useStarNum;
            public int userStarNum;
        }
        
        public enum Result
        {
            Cancelled,
            PurchaseStarSelected,
            Submitted,
        }

        private Argument argument;

        /// <summary>
        /// ダイアログタイトル
        /// </summary>
        [SerializeField]
        private Text header;

        /// <summary>
        /// ダイアログメッセージ
        /// </summary>
        [SerializeField]
        private Text message;
        
        /// <summary>
        /// ダイアログアラートメッセージ
        /// </summary>
        [SerializeField]
        private Text alert;
        
        /// <summary>
        /// 現在所持スターポイント表示名
        /// </summary>
        [SerializeField]
        private Text userStarNum;

        /// <summary>
        /// 決定ボタンテキスト
        /// </summary>
        [SerializeField]
        private Text submitButtonText;
        
        /// <summary>
        /// 決定ボタン
        /// </summary>
        [SerializeField]
        private OmniButton submitButton;

        /// <summary>
        /// スターを購入ボタン
        /// </summary>
        [SerializeField]
        private Button starButton;

        /// <summary>
        /// 開眼ボタン
        /// </summary>
        [SerializeField]
        private Button talentFloweringButton;

        /// <summary>
        /// キャンセルボタン
        /// </summary>
        [SerializeField]
        private Button cancelButton;
        
        /// <summary>
        /// スターポイントアイコン
        /// </summary>
        [SerializeField]
        private Image staricon;

        private void Awake()
        {
            starButton.OnOneClick(() => Close(Result.PurchaseStarSelected));
            talentFloweringButton.OnOneClick(() => Close(Result.Submitted));
            cancelButton.OnOneClick(() => Close(Result.Cancelled));
        }

        public override void Show(Argument arg)
        {
            argument = arg;
            // A null argument leaves every text and toggle as it was.
            if (argument == null)
            {
                return;
            }

            var hasStarNum = argument.userStarNum; // 所持量
            var useStarNum = argument.useStarNum; // 使用量

            // 値を反映
            userStarNum.text = hasStarNum.ToString();
            
            // タイトル
            header.text = argument.isFlowering ? Localize.I.Get("ConfirmTalentFlowering") : Localize.I.Get("ConfirmResolveWorrying");
            
            // ボタン
            submitButtonText.text = argument.isFlowering ? Localize.I.Get("SkillFlowering") : Localize.I.Get("ResolveWorrySkill");
            
            // スター使用量があるか
            if (argument.useStarNum > 0)
            {
                // The pink text colour is turned into a colour code and passed as the first format
                // argument, with the cost as the second.
                var color = CommonUtil.ConvertToColorCode(TextSetting.I.GetFontColorSetting(TextSetting.FontColor.Pink).color);
                var messageFormat = argument.isFlowering ? Localize.I.Get("ConfirmUseStarMessageFormSkillFlowering") : Localize.I.Get("ConfirmUseStarMessageFormSkillWorring");
                message.text = string.Format(messageFormat, color, useStarNum.ToString());
                
                // 所持数との比較
                message.transform.localPosition = new Vector3(0,-23,45);
                // Holding 3 against a cost of 5 shows the alert and switches submit off; holding 5
                // or more hides the alert and switches submit on.
                alert.gameObject.SetActive(useStarNum > hasStarNum);
                submitButton.SwitchToggle(hasStarNum >= useStarNum);
                staricon.gameObject.SetActive(true);
            }
            
            // スター使用量がない、スターポイント必要なし
            if (argument.useStarNum == 0)
            {
                // Reached only for a cost of exactly zero; a negative cost runs neither branch, so
                // the message, icon and alert keep what they showed before.
                var messageText = argument.isFlowering ? Localize.I.Get("ConfirmMessageSkillFlowering") : Localize.I.Get("ConfirmMessageResolveSkillWorring");
                message.text = messageText;
                // Without the star icon the message sits lower in the dialog.
                message.transform.localPosition = new Vector3(0,-65,45);
                staricon.gameObject.SetActive(false);
                alert.gameObject.SetActive(false);
            }
        }

        public override void OnBackEvent()
        {
            Close(Result.Cancelled);
        }
    }
}
