/*
 * Shows the player's entered registration details for confirmation. Show takes an InputData from
 * TempDataManager.DialogData and, when it is present, Set fills the name, school, region and
 * birthday texts. Confirm runs the caller's OnConfirmButtonClicked once and then closes. Cancel
 * and the back key close without running it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Manager;

#pragma warning disable 0162 // Unreachable code.
#pragma warning disable 0219 // Assigned but its value is never used.
#pragma warning disable 0414 // Assigned but its value is never used.
#pragma warning disable 0618 // Obsolete.

namespace Minerel.Tutorial
{
    /// <summary>
    /// プレイヤー情報入力内容確認ダイアログ;
    /// </summary>
    public class RegisterPlayerDataConfirmDialog : DialogBase<RegisterPlayerDataConfirmDialog>
    {
        /// <summary>
        /// Set by Show and cleared after the confirm callback runs.
        /// </summary>
        private InputData Data;

        [SerializeField]
        private Text userNameText;

        [SerializeField]
        private Text schoolNameText;

        [SerializeField]
        private Text localNameText;

        [SerializeField]
        private Text birthdayText;

        [SerializeField]
        Button confirmButton;

        [SerializeField]
        Button cancelButton;

        void Start()
        {
            cancelButton.OnOneClick(() =>
            {
                Close();
            });

            confirmButton.OnOneClick(() =>
            {
                // Confirm closes even when there is no data or callback. The callback and Data are
                // cleared after the callback runs, so a repeated click cannot invoke it twice.
                if (Data != null && Data.OnConfirmButtonClicked != null)
                {
                    Data.OnConfirmButtonClicked();
                    Data.OnConfirmButtonClicked = null;
                    Data = null;
                }

                Close();
            });
        }

        public override void OnBackEvent()
        {
            Close();
        }

        private void Set()
        {
            // Set assumes Data is non-null; Show calls it only after that check.
            userNameText.text = Data.userName;
            // School name and suffix are joined with one space, so a name "North" and a suffix
            // "High" show as "North High".
            schoolNameText.text = string.Format("{0} {1}", Data.schoolName, Data.schoolSuffix);
            localNameText.text = Data.localName;
            // Month and day are the two format arguments of the RegisterUserKantokuBirthdayFormat
            // key, for example 4 and 12.
            birthdayText.text = Localize.I.Format("RegisterUserKantokuBirthdayFormat", Data.monthValue, Data.dayValue);
        }

        public override void Show()
        {
            Data = TempDataManager.DialogData.data as InputData;

            // Missing or mistyped data leaves the texts unfilled, and confirm then closes without
            // running a callback.
            if (Data == null)
            {
                return;
            }

            Set();
        }

        /// <summary>
        /// 入力内容確認ダイアログに渡す用のデータ
        /// </summary>
        public class InputData
        {
            /// <summary>
            /// 「〜中学校」か「〜高等学校」のどちらを使ったか
            /// </summary>
            public string schoolSuffix { get; set; }

            /// <summary>
            /// 学校名の地域の文字列
            /// </summary>
            public string localName { get; set; }

            /// <summary>
            /// ユーザー名（入力したもの）
            /// </summary>
            public string userName { get; set; }

            /// <summary>
            /// 学校名
            /// </summary>
            public string schoolName { get; set; }

            /// <summary>
            /// 「〜中学校」か「〜高等学校」のどちらを使ったかのインデックス
            /// </summary>
            public int schoolSuffixIndex { get; set; }

            /// <summary>
            /// 学校名の地域のインデックス
            /// </summary>
            public int localIndex { get; set; }

            /// <summary>
            /// 誕生月
            /// </summary>
            public int monthValue { get; set; }

            /// <summary>
            /// 誕生日
            /// </summary>
            public int dayValue { get; set; }

            /// <summary>
            /// 登録処理などが成功した際の処理
            /// </summary>
            public Action OnConfirmButtonClicked { get; set; }
        }
    }
}
