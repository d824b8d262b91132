/*
 * Shows the terms of service in a WebView and closes with true only after the player ticks the
 * accept checkbox and presses accept. A BoolReactiveProperty holds the checkbox state. Its
 * subscription keeps the checkbox graphic and the accept button's visibility in step with it. The
 * privacy policy button opens a separate CommonWebViewDialog. Update enables the WebView only
 * while this dialog is in front and not animating.
 */
using Minerel.GUI;
using Minerel.GUI.WebView;
using Minerel.Manager;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Dialog
{
    public class TermsOfServiceDialog : DialogBase<TermsOfServiceDialog, Unit, bool>
    {
        private const string TermsOfServicePath = "terms_of_service.html";
        private const string PrivacyPolicyPath = "privacy_policy.html";

        [SerializeField]
        private WebView webView;

        [SerializeField]
        private OmniButton acceptTosCheckBox;

        [SerializeField]
        private Button acceptButton;

        [SerializeField]
        private Button privacyPolicyButton;

        private readonly BoolReactiveProperty acceptTosProperty = new BoolReactiveProperty(false);

        private void Start()
        {
            // Each click flips the accepted state and plays sound effect 6. The subscription below
            // then updates the visuals.
            this.acceptTosCheckBox.OnClickUp(() =>
            {
                this.acceptTosProperty.Value = !this.acceptTosProperty.Value;
                AudioManager.I.PlaySe(6);
            });

            // The property sends its current value on subscribe, so the accept button starts
            // hidden because the initial value is false.
            this.acceptTosProperty.Subscribe(accepted =>
            {
                this.acceptTosCheckBox.SwitchCheckbox(accepted);
                this.acceptButton.gameObject.SetActive(accepted);
            });

            this.acceptButton.OnOneClick(() =>
            {
                // Checks the state again, so a click cannot close the dialog unless the terms are
                // accepted.
                if (!this.acceptTosProperty.Value)
                {
                    return;
                }

                this.Close(true);
            });

            this.privacyPolicyButton.OnOneClick(() =>
            {
                var arg = new CommonWebViewDialog.Argument
                {
                    title = Localize.I.Get("PrivacyPolicy"),
                    url = GameDefine.StaticHTMLServerUrl + "/privacy_policy.html",
                };
                DialogBase<CommonWebViewDialog, CommonWebViewDialog.Argument>.Open(arg);
            });
        }

        private void Update()
        {
            // Runs every frame. The WebView turns off during open and close animations, and
            // whenever another dialog is in front.
            this.webView.enabled =
                !this.NowAnimating &&
                DialogManager.FrontDialog == this;
        }

        public override void Show()
        {
            this.webView.OpenUrl(GameDefine.StaticHTMLServerUrl + "/terms_of_service.html");
            // With animation enabled, the WebView starts disabled and Update turns it on once the
            // animation finishes.
            this.webView.enabled = !this.AnimationEnable;
        }
    }
}
