/*
 * Drives the password reset form of the model-change input view. The End…Edit handlers cache the
 * code and the two normalized passwords. The submit button validates them and sends a
 * ReissueTokensReissueTask. On success it opens ModelChangeCommonDialog as a completion dialog,
 * and a Next result switches the parent view back to Input mode. Any request error shows one fixed
 * failure dialog with the NG sound, whatever the server returned.
 */
using System;
using DG.Tweening;
using Minerel.Dialog;
using Minerel.GUI;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Minerel.Manager;
using Minerel.Network;
using Minerel.Tutorial;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class ModelChangeInputViewPassChange : MonoBehaviour, IModelChangeInputComponent
    {
        [SerializeField] ModelChangeInputView view;
        [SerializeField] Canvas canvas;
        [SerializeField] Button submitButton;
        [SerializeField] InputField codeField;
        [SerializeField] InputField newPasswordField;
        [SerializeField] InputField newPassConfirmField;
        [SerializeField] string titleKey;

        /// <summary>
        /// These fields are set only by the End…Edit methods. The submit handler sends these cached
        /// values, not the live field text, so each is null until its field's edit ends.
        /// </summary>
        private string code;
        private string newPassword;
        private string newPassConfirm;
        public string TitleKey => titleKey;

        private void Start()
        {
            submitButton.OnOneClick(() =>
            {
                if (ValidateForm()) // 形式チェック
                {
                    // The code is sent as the token, together with the new password and its
                    // confirmation.
                    var task = new ReissueTokensReissueTask();
                    task.Param.token = code;
                    task.Param.password = newPassword;
                    task.Param.password_confirmation = newPassConfirm;
                    var info = new NetworkManager.TaskListInfo(task);
                    info.OnSuccess += () =>
                    {
                        // The dialog data is placed in TempDataManager before OpenAsObservable, so
                        // the PassChangeComplete type is set when the dialog opens.
                        TempDataManager.ModelChangeCommonDialogData =
                            new ModelChangeCommonDialog.Data{ Type = ModelChangeCommonDialog.Data.DialogType.PassChangeComplete };
                        ModelChangeCommonDialog.OpenAsObservable()
                            .Subscribe(type =>
                            {
                                if (type == ModelChangeCommonDialog.ReturnType.Next)
                                {
                                    view.SetViewMode(ModelChangeInputView.ViewMode.Input);
                                }
                            });
                    };
                    info.OnError += response =>
                    {
                        DialogUtil.showOkDialog(
                            Localize.I.Get("PassChangeConfirm"),
                            Localize.I.Get("PassChangeFailure"),
                            null, null, true);
                        PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_NG);
                    };
                    NetworkManager.I.Connect(info);
                }
            });

            // Selecting any of the three fields only plays the OK sound and leaves the text alone.
            codeField.OnSelectAsObservable().Subscribe(_ => {
                PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_OK);
            });
            newPasswordField.OnSelectAsObservable().Subscribe(_ => {
                PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_OK);
            });
            newPassConfirmField.OnSelectAsObservable().Subscribe(_ => {
                PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_OK);
            });
        }

        public void EndCodeFieldEdit()
        {
            this.code = codeField.text;
        }
        public void EndNewPasswordFieldEdit()
        {
            // Both password fields are normalized and written back the same way. The equality
            // check in ValidateForm therefore compares normalized values.
            newPasswordField.text = newPasswordField.text.NormalizePassword();
            this.newPassword = newPasswordField.text;
        }
        public void EndNewPassConfirmFieldEdit()
        {
            newPassConfirmField.text = newPassConfirmField.text.NormalizePassword();
            this.newPassConfirm = newPassConfirmField.text;
        }

        public void OnModeEnter()
        {
        }

        public void OnModeExit()
        {
        }

        /// <summary>
        /// フォームのバリデーションをする
        /// </summary>
        /// <returns>true: 全て正常, false: 不正あり</returns>
        private bool ValidateForm()
        {
            // The passwords are checked before the code. Each must pass IsPassword(4, 12) and the
            // two must match; for example, "abcd" and "abce" fail here even though each passes on
            // its own. One PasswordInvalid message covers all three failures.
            if (!newPassword.IsPassword(4, 12) || !newPassConfirm.IsPassword(4, 12) || newPassword != newPassConfirm)
            {
                DialogUtil.showOkDialog(
                    Localize.I.Get("Error"),
                    Localize.I.Get("PasswordInvalid"),
                    null, null, true
                );
                PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_NG);
                return false;
            }
            // The code is only checked with IsSpace, so any other content is left for the server
            // request to accept or reject.
            if (code.IsSpace())
            {
                DialogUtil.showOkDialog(
                    Localize.I.Get("Error"),
                    Localize.I.Get("AuthCodeInvalid"),
                    null, null, true
                );
                PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_NG);
                return false;
            }
            return true;
        }
    }
}
