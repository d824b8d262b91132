/*
 * Code-reissue screen: the user enters an email address, and on submit it is checked with
 * IsEmailAddress and sent in a ReissueTokensTask. On success a completion dialog opens, and its
 * Next result moves to the password-change mode. On error a failure dialog appears with the NG
 * sound. The code-input button goes straight to password change without any request.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using UniRx.Triggers;
using Minerel.Network;
using Minerel.Manager;
using Minerel.GUI;
using Minerel.Dialog;

namespace Minerel.Scene {
    /// <summary>
    /// コードを再発行する画面
    /// </summary>
    public class ModelChangeInputViewCodeReissue : MonoBehaviour, IModelChangeInputComponent {
        [SerializeField]
        private ModelChangeInputView view;
        [SerializeField]
        private Canvas canvas;
        [SerializeField]
        private Button submitButton;
        [SerializeField]
        private Button codeInputButton;
        [SerializeField]
        private InputField addressField;
        [SerializeField]
        private string titleKey;

        /// <summary>
        /// Set only by EndAddressFieldEdit, so a submit checks the text as it was at the last call,
        /// not the live field text.
        /// </summary>
        private string address;

        public string TitleKey {
            get {
                return this.titleKey;
            }
        }

        void Start() {
            codeInputButton.OnOneClick(() => {
                view.SetViewMode(ModelChangeInputView.ViewMode.PassChange);
            });
            submitButton.OnOneClick(() => {
                // If validation fails, no request is sent; ValidateForm has already shown the
                // error.
                if (ValidateForm()) {
                    var task = new ReissueTokensTask();
                    task.Param.email = address;

                    var taskInfo = new NetworkManager.TaskListInfo(task);
                    taskInfo.OnSuccess += () => {
                        var dialogData = new ModelChangeCommonDialog.Data();
                        dialogData.Type = ModelChangeCommonDialog.Data.DialogType.CodeIssueComplete;
                        // The dialog type is stored in TempDataManager before the dialog opens.
                        TempDataManager.ModelChangeCommonDialogData = dialogData;
                        ModelChangeCommonDialog.OpenAsObservable()
                        .Subscribe(type => {
                            // Any other return value leaves the screen on code reissue.
                            if (type == ModelChangeCommonDialog.ReturnType.Next) {
                                view.SetViewMode(ModelChangeInputView.ViewMode.PassChange);
                            }
                        });
                    };
                    taskInfo.OnError += (response) => {
                        var localize = NonMonoSingleton<Localize>.I;
                        DialogUtil.showOkDialog(localize.Get("CodeIssueConfirm"), localize.Get("MailSendFailure"));
                        PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_NG);
                    };

                    PersistentSingleton<NetworkManager>.I.Connect(taskInfo);
                }
            });
            // Selecting the address field plays the OK sound.
            addressField.OnSelectAsObservable()
            .Subscribe(_ => {
                PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_OK);
            });
        }
        public void EndAddressFieldEdit() {
            this.address = this.addressField.text;
        }

        /// <summary>
        /// Entering and leaving the mode do nothing, so the field text and the stored address
        /// survive mode switches.
        /// </summary>
        public void OnModeEnter() {
        }
        public void OnModeExit() {
        }

        /// <summary>
        /// Returns false after showing an invalid-address dialog and playing the NG sound; returns
        /// true otherwise.
        /// </summary>
        bool ValidateForm() {
            if (!this.address.IsEmailAddress()) {
                var localize = NonMonoSingleton<Localize>.I;
                DialogUtil.showOkDialog(localize.Get("Error"), localize.Get("EmailAddressInvalid"));
                PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_NG);
                return false;
            }
            return true;
        }
    }
}
