/*
 * Shows the privacy policy page in a web view and hands control back through a callback supplied
 * by the caller. Show points the base web view at privacy_policy.html on the static HTML server,
 * then reads PrivacyPolicyData from TempDataManager.DialogData. Both the close button and the back
 * event go through OnClose.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Manager;

#pragma warning disable 0162 // Unreachable code.
#pragma warning disable 0219 // Assigned but its value is never used.
#pragma warning disable 0414 // Assigned but its value is never used.
#pragma warning disable 0618 // Obsolete.

namespace Minerel.GUI
{
    /// <summary>
    /// プライバシーポリシーダイアログ
    /// </summary>
    public class PrivacyPolicyDialog : WebViewDialogBase<PrivacyPolicyDialog>
    {
        /// <summary>
        /// 閉じるボタンが押された時のデータ
        /// </summary>
        public class PrivacyPolicyData
        {
            /// <summary>
            /// 閉じるボタンが押された時の処理
            /// </summary>
            public System.Action OnCloseCallback { get; set; }
        }

        /// <summary>
        /// プライバシーポリシーページ
        /// </summary>
        const string pagePath = "privacy_policy.html";

        private PrivacyPolicyData Data;

        [SerializeField]
        Button closeWindowButton;

        void Start()
        {
            BackKeyEnable = false;

            closeWindowButton.OnOneClick(OnClose);
        }

        public override void OnBackEvent()
        {
            OnClose();
        }

        public override void Show()
        {
            server = GameDefine.StaticHTMLServerUrl;
            URL = pagePath;
            base.Show();

            Data = TempDataManager.DialogData.data as PrivacyPolicyData;
        }

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        private void OnClose()
        {
            // The dialog closes only when a callback was supplied. Without one, the close button
            // and the back event both leave it open.
            if (Data == null || Data.OnCloseCallback == null)
            {
                return;
            }

            Data.OnCloseCallback();
            // Clearing the callback and Data makes a second tap return early, so the callback runs
            // at most once per Show.
            Data.OnCloseCallback = null;
            Data = null;

            Close();
        }
    }
}
