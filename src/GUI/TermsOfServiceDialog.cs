/*
 * Terms of service dialog built on a web view, which loads a page from the static HTML server and
 * lets the player accept only after ticking a checkbox. Show reads the callbacks from
 * TempDataManager.DialogData. Accept or the privacy policy button runs its callback once, clears
 * both callbacks and the data, and closes the dialog.
 */
using System;
using Minerel.Manager;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
    public class TermsOfServiceDialog : WebViewDialogBase<TermsOfServiceDialog>
    {
        private const string pagePath = "terms_of_service.html";

        private TermsOfServiceData Data;

        [SerializeField]
        private OmniButton acceptTosCheckBox;
        /// <summary>
        /// The checkbox state, which starts false in Awake so the accept button begins switched
        /// off.
        /// </summary>
        private BoolReactiveProperty acceptTosProperty;

        [SerializeField]
        private OmniButton acceptButton;

        [SerializeField]
        private Button privacyPolicyButton;

        public class TermsOfServiceData
        {
            public Action OnAcceptCallback { get; set; }
            public Action OnPrivacyPolicyCallback { get; set; }

            public TermsOfServiceData()
            {

            }
        }

        private void Awake()
        {
            acceptTosProperty = new BoolReactiveProperty(false);
        }

        /// <summary>
        /// The back action does nothing, so this dialog cannot be dismissed that way.
        /// </summary>
        public override void OnBackEvent()
        {
            // NOP
        }

        private void Start()
        {
            acceptTosCheckBox.OnClickUp(() =>
            {
                acceptTosProperty.Value = !acceptTosProperty.Value;
            });

            // A ReactiveProperty also emits its current value on subscription, so the checkbox and
            // accept button start out matching the unticked state. DistinctUntilChanged skips
            // values that repeat.
            acceptTosProperty.DistinctUntilChanged().Subscribe(a =>
            {
                acceptTosCheckBox.SwitchCheckbox(a);
                acceptButton.SwitchToggle(a);
                PersistentSingleton<Manager.AudioManager>.I.PlaySe(6);
            });

            acceptButton.OnClickUp(() =>
            {
                // Clicks are ignored while the checkbox is unticked.
                if (!acceptTosProperty.Value)
                {
                    return;
                }

                if (Data != null)
                {
                    if (Data.OnAcceptCallback != null)
                    {
                        // The callback runs before anything is cleared. Clearing Data makes later
                        // clicks do nothing. If there is no accept callback, the dialog stays
                        // open.
                        Data.OnAcceptCallback();
                        Data.OnAcceptCallback = null;
                        Data.OnPrivacyPolicyCallback = null;
                        Data = null;
                        Close();
                    }
                }
            });

            privacyPolicyButton.onClick.AddListener(() =>
            {
                if (Data != null)
                {
                    if (Data.OnPrivacyPolicyCallback != null)
                    {
                        // The privacy policy path also clears the accept callback, so the dialog
                        // must be shown again before the player can accept.
                        Data.OnPrivacyPolicyCallback();
                        Data.OnPrivacyPolicyCallback = null;
                        Data.OnAcceptCallback = null;
                        Data = null;
                        Close();
                    }
                }
            });
        }

        public override void Show()
        {
            server = GameDefine.StaticHTMLServerUrl;
            URL = pagePath;

            base.Show();

            // If the dialog data is not a TermsOfServiceData, the cast gives null and both buttons
            // do nothing.
            Data = TempDataManager.DialogData.data as TermsOfServiceData;
        }
    }
}
