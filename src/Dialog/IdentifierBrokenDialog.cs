/*
 * Offers three choices for a broken stored identifier. Cancel returns to the title scene. Delete
 * wipes the stored identifier and tutorial flags after a confirmation. Contact opens the contact
 * page with device details and then returns to the title. The back input also leads to the title
 * scene.
 */
using Minerel.GUI;
using Minerel.Scene;
using Minerel.Tutorial;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Dialog
{
    public class IdentifierBrokenDialog : GUI.DialogBase<IdentifierBrokenDialog, bool, bool>
    {
        [SerializeField]
        private Button cancelButton;

        [SerializeField]
        private Button deleteButton;

        [SerializeField]
        private Button contactButton;

        void Start()
        {
            cancelButton.OnOneClick(() =>
            {
                SceneBase<TitleScene>.ChangeScene();
            });

            deleteButton.OnOneClick(() =>
            {
                OkCancelDialog.Argument arg = new OkCancelDialog.Argument
                {
                    title = Localize.I.Get("Error"),
                    description = Localize.I.Get("ErrorIdentifierIsBrokenConfirm"),
                    okButton = new OkCancelDialog.ButtonParameter()
                    {
                        text = Localize.I.Get("Ok"),
                        se = "se_001",
                        color = OkCancelDialog.ButtonColor.Yellow,
                    },
                    cancelButton = OkCancelDialog.ButtonParameter.Cancel(),
                };

                // Declining the confirmation does nothing, so this dialog stays open for another
                // choice.
                OkCancelDialog.OpenAsObservable(arg, true).Subscribe(ok =>
                {
                    if (ok == true)
                    {
                        // The identifier preferences and tutorial flags are both cleared before
                        // the scene change, so the title scene runs without the old identifier or
                        // tutorial progress.
                        AuthUtil.DeleteIdentifierPrefs();
                        TutorialData.ClearTutorialFlags();

                        // トップタイトル画面へ通常遷移を行う
                        Close(false);
                        SceneBase<TitleScene>.ChangeScene();
                    }
                });
            });

            contactButton.OnOneClick(() =>
            {
                var platform = UnityNativeDeviceInfo.DeviceInfo.Instance.Platform();
                // A missing or non-numeric stored user id is passed as 0 so the contact page still
                // opens.
                ulong userId;
                ulong.TryParse(AuthUtil.GetUserId(), out userId);
                var deviceName = UnityNativeDeviceInfo.DeviceInfo.Instance.DeviceName();
                var osVersion = UnityNativeDeviceInfo.DeviceInfo.Instance.OSVersion();
                var appVersion = UnityNativeDeviceInfo.DeviceInfo.Instance.AppVersionCode();

                // GameDefine.GetContactUrl builds the page address from the platform, user id,
                // device name, OS version and app version code. The scene then changes to the
                // title while the page is open outside the app.
                Application.OpenURL(GameDefine.GetContactUrl(platform, userId, deviceName, osVersion, appVersion));
                SceneBase<TitleScene>.ChangeScene();
            });
        }

        public override void OnBackEvent()
        {
            base.OnBackEvent();
            SceneBase<TitleScene>.ChangeScene();
        }
    }
}
