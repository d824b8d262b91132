/*
 * Handles the form that issues transfer information from an email address and a password. The
 * public End…Edit methods copy the field text into private fields and normalize the passwords in
 * place. The submit button validates those stored copies, not the live field text. A valid form
 * sends an EmailTokensTask through the network manager. On success, a completion dialog's Next
 * result switches the parent view to code authentication; on failure, an error dialog is shown.
 * Selecting any of the three fields plays the OK sound.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Minerel.GUI;
using Minerel.Dialog;
using Minerel.Network;
using Minerel.Manager;

namespace Minerel.Scene
{
    public class ModelChangeIssueViewInput : MonoBehaviour, IModelChangeIssueComponent
    {
        [SerializeField]
        ModelChangeIssueView view;

        [SerializeField]
        Canvas canvas;

        [SerializeField]
        InputField addressField;
        
        [SerializeField]
        InputField passwordField;
        
        [SerializeField]
        InputField passConfirmField;
        
        [SerializeField]
        Button submitButton;

        string address;
        string password;
        string passConfirm;

        void Start()
        {
            // An invalid form sends no request; ValidateForm has already shown the reason and
            // played the NG sound.
            submitButton.OnOneClick(() => 
            {
                if (ValidateForm())
                {
                    // 引き継ぎ情報発行を実行
                    var task = new EmailTokensTask();
                    task.Param.email = address;
                    task.Param.password = password;
                    task.Param.password_confirmation = passConfirm;

                    // The success and error callbacks are attached to this wrapper, and the
                    // wrapper is then passed to Connect at the end of the handler.
                    NetworkManager.TaskListInfo taskListInfo = new NetworkManager.TaskListInfo(task);
                    taskListInfo.OnSuccess += delegate {
                        // The completion type is placed in shared temp data before
                        // OpenAsObservable, so the dialog opened next finds it there.
                        TempDataManager.ModelChangeCommonDialogData = new ModelChangeCommonDialog.Data {
                            Type = ModelChangeCommonDialog.Data.DialogType.InfoInputComplete
                        };
                        ModelChangeCommonDialog.OpenAsObservable().Subscribe(type => {
                            // Only the Next result moves on to code authentication; any other
                            // result leaves the current view mode as it is.
                            if (type == ModelChangeCommonDialog.ReturnType.Next) {
                                view.SetViewMode(ModelChangeIssueView.ViewMode.CodeAuth);
                            }
                        });
                    };
                    taskListInfo.OnError += delegate (NetworkManager.ErrorResponse response) {
                        // Server code 10002 reuses the local invalid-address message; any other
                        // code shows the errorMessage supplied by the server.
                        switch (response.error.code) 
                        {
                            case 10002:
                            DialogUtil.showOkDialog(Localize.I.Get("Error"), Localize.I.Get("EmailAddressInvalid"));
                            PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_NG);                            
                            break;
                            default:
                                DialogUtil.showOkDialog(Localize.I.Get("Error"), response.errorMessage);
                                PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_NG);
                                break;
                        }
                    };
                    PersistentSingleton<NetworkManager>.I.Connect(taskListInfo);
                }
                
            });

            // InputFieldにフォーカスが当たったときにSE再生
            addressField.OnSelectAsObservable()
                .Subscribe(_ => 
                {
                    PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_OK);
                });
            passwordField.OnSelectAsObservable()
                .Subscribe(_ => 
                {
                    PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_OK);
                });
            passConfirmField.OnSelectAsObservable()
                .Subscribe(_ => 
                {
                    PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_OK);
                });
        }

        public void EndAddressFieldEdit()
        {
            address = addressField.text;
        }

        public void EndPasswordFieldEdit()
        {
            // The normalized text is written back to the field, so what the user sees matches the
            // value that is validated and sent.
            passwordField.text = passwordField.text.NormalizePassword();
            password = passwordField.text;
        }

        public void EndPassConfirmFieldEdit()
        {
            passConfirmField.text = passConfirmField.text.NormalizePassword();
            passConfirm = passConfirmField.text;
        }



        /// <summary>
        /// These are the mode hooks of IModelChangeIssueComponent; this input view does nothing on
        /// entering or leaving a mode.
        /// </summary>
        public void OnModeEnter() { }
        public void OnModeExit() { }

        // Formチェック
        private bool ValidateForm()
        {
            Debug.Log(this.address);

            // The check uses the values last stored by the End…Edit methods, not the current text
            // of the fields.
            if (!this.address.IsEmailAddress())
            {
                DialogUtil.showOkDialog(Localize.I.Get("Error"), Localize.I.Get("EmailAddressInvalid"));    
                PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_NG);                                        
                return false;
            }

            // Both passwords must pass IsPassword with the arguments 4 and 12 and must also be
            // equal: "abcd" and "abce" fail even if each one passes on its own.
            if (!this.password.IsPassword(4, 12) || !this.passConfirm.IsPassword(4, 12) || this.password != this.passConfirm)
            {
                DialogUtil.showOkDialog(Localize.I.Get("Error"), Localize.I.Get("PasswordInvalid"));
                PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_NG);
                return false;
            }

            return true;
        }
    }
}
