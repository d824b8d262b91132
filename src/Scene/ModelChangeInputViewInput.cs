/*
 * Runs the email-and-password data takeover form of the model-change input view. The End…Edit
 * handlers cache the address and the normalized password. The submit button calls Transfer, which
 * validates them and sends a PretransferTask. If this device's platform differs from the one in
 * the response, the user must confirm first. DoTransfer then opens a confirmation dialog, and on
 * Do it sends TransfersEmailTask. On success it stores the new identifier, fetches tutorial
 * progress, then clears the network cache and Player and returns to the title scene.
 */
using System;
using System.Collections.Generic;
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
    /// <summary>
    /// Both mode hooks are empty, and TitleKey only exposes the serialized titleKey string.
    /// </summary>
    public class ModelChangeInputViewInput : MonoBehaviour, IModelChangeInputComponent
    {
        [SerializeField] ModelChangeInputView view;
        [SerializeField] Canvas canvas;
        [SerializeField] Button submitButton;
        [SerializeField] Button codeReissueButton;
        [SerializeField] InputField addressField;
        [SerializeField] InputField passwordField;
        [SerializeField] string titleKey;

        /// <summary>
        /// These fields are set only by EndAddressFieldEdit and EndPasswordFieldEdit. Transfer and
        /// DoTransfer read these fields rather than the InputFields, so they hold the last
        /// committed value, or null before any edit ends.
        /// </summary>
        string address;
        string password;
        public string TitleKey => titleKey;

        /// <summary>
        /// Error codes passed to NetworkManager.ShowApiErrorDialog when the final transfer request
        /// fails. Because the list is static readonly, every instance shares it.
        /// </summary>
        readonly static List<int> HandlingErrorCodes = new List<int>
        {
            130000,
            130002,
            130003
        };

        private void Start()
        {
            // The reissue button only switches the parent view's mode and leaves the cached
            // address and password untouched.
            codeReissueButton.OnOneClick(() =>
            {
                view.SetViewMode(ModelChangeInputView.ViewMode.CodeReissue);
            });
            submitButton.OnOneClick(Transfer);

            // Selecting either field only plays the OK sound effect. It does not read or change
            // the text.
            addressField.OnSelectAsObservable().Subscribe(_ => {
                PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_OK);
            });
            passwordField.OnSelectAsObservable().Subscribe(_ => {
                PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_OK);
            });
        }

        public void EndAddressFieldEdit()
        {
            this.address = addressField.text;
        }
        /// <summary>
        /// Normalizes the typed password and writes the result back into the field, so the field
        /// shows exactly what will be sent. ValidateForm and both requests then use this normalized
        /// value, not the raw input.
        /// </summary>
        public void EndPasswordFieldEdit()
        {
            passwordField.text = passwordField.text.NormalizePassword();
            this.password = passwordField.text;
        }

        public void OnModeEnter()
        {
        }

        public void OnModeExit()
        {
        }

        private void Transfer()
        {
            // ValidateForm has already shown its error dialog and sound when it returns false, so
            // no request is made in that case.
            if (!ValidateForm()) return;

            // The pretransfer response model is needed twice: for the platform comparison below
            // and as the argument to DoTransfer.
            var task = new PretransferTask();
            task.Param.email = address;
            task.Param.password = password;
            var info = new NetworkManager.TaskListInfo(task);
            info.OnSuccess += () =>
            {
                // When the device platform differs from the platform in the returned user record,
                // a confirmation dialog must be accepted first. A false result ends the flow with
                // no further request. A matching platform goes straight to DoTransfer.
                if (UnityNativeDeviceInfo.DeviceInfo.Instance.Platform() != task.Model.user.platform)
                {
                    var data = new OkCancelDialog.Argument()
                    {
                        title = Localize.I.Get("PlatformChangeConfirm"),
                        description = Localize.I.Get("PlatformChangeConfirmBody"),
                        okButton = new OkCancelDialog.ButtonParameter
                        {
                            color = OkCancelDialog.ButtonColor.Yellow,
                            text = Localize.I.Get("Confirm")
                        }
                    };
                    // The dialog yields a bool, and only true continues to DoTransfer.
                    OkCancelDialog.OpenAsObservable(data, false).Subscribe(result =>
                    {
                        if (result)
                        {
                            DoTransfer(task.Model);
                        }
                    });
                }
                else
                {
                    DoTransfer(task.Model);
                }
            };
            info.OnError += response =>
            {
                var errorCode = response.error.code;
                // Error code 10002 shows the localized EmailAddressInvalid text. Any other code
                // shows the server's errorMessage. Both branches play the NG sound after opening
                // the dialog.
                switch (errorCode)
                {
                    case 10002:
                        DialogUtil.showOkDialog(
                            Localize.I.Get("Error"), 
                            Localize.I.Get("EmailAddressInvalid"),
                            null, null, true );
                        PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_NG);
                        break;
                    default:
                        DialogUtil.showOkDialog(
                            Localize.I.Get("Error"), 
                            response.errorMessage,
                            null, null, true );
                        PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_NG);
                        break;
                }
            };
            NetworkManager.I.Connect(info);
        }

        /// <summary>
        /// Stores the pretransfer response in TempDataManager.DialogData.data before opening
        /// ModelChangeConfirmDialog, so it is in place when the dialog opens. Only ReturnType.Do
        /// sends TransfersEmailTask, using the same cached address and password as the pretransfer
        /// step.
        /// </summary>
        private void DoTransfer(Model.Auth.PretransferResponse data)
        {
            // A null response ends the flow silently, with no dialog.
            if (data == null) return;
            TempDataManager.DialogData.data = data;
            ModelChangeConfirmDialog.OpenAsObservable()
                .Subscribe(type =>
                {
                    if (type == ModelChangeConfirmDialog.ReturnType.Do)
                    {
                        var transferTask = new TransfersEmailTask();
                        transferTask.Param.email = address;
                        transferTask.Param.password = password;
                        var info = new NetworkManager.TaskListInfo(transferTask);
                        info.OnSuccess += () =>
                        {
                            // The try covers only the synchronous part of this handler: storing
                            // the identifier and starting the progress request. Code inside the
                            // progress callbacks runs later, outside this catch.
                            try
                            {
                                // The identifier from the transfer response is stored before the
                                // tutorial progress request is created and sent.
                                AuthUtil.SetIdentifier(transferTask.Model.identifier);
                                var tutorialProgressTask = new GetTutorialProgressTask();
                                var progressInfo = new NetworkManager.TaskListInfo(tutorialProgressTask);
                                progressInfo.OnSuccess += () =>
                                {
                                    var tutorial = tutorialProgressTask.GetResult();
                                    if (tutorial != null)
                                    {
                                        TutorialData.SetTurorialProgress(tutorial.progress);
                                        // Marks the tutorial finished when the server flag is set
                                        // or when progress equals 999. For example, finished=false
                                        // with progress=999 still sets finished to true.
                                        TutorialData.SetTutorialFinished(tutorial.finished || tutorial.progress == 999);
                                    }
                                    // The OK action clears the network cache and Player data, in
                                    // that order, and then changes to the title scene.
                                    DialogUtil.showOkDialog(
                                        Localize.I.Get("DataTakeoverConfirm"),
                                        Localize.I.Get("DataTakeoverSuccess"),
                                        () =>
                                        {
                                            NetworkManager.I.ClearCache();
                                            Player.Clear();
                                            TitleScene.ChangeScene();
                                        },
                                        null, true);
                                };
                                // The transfer has already succeeded at this point, so a failed
                                // progress fetch shows the same success dialog and reset. Only the
                                // local tutorial data is left unchanged.
                                progressInfo.OnError += response =>
                                {
                                    DialogUtil.showOkDialog(
                                        Localize.I.Get("DataTakeoverConfirm"),
                                        Localize.I.Get("DataTakeoverSuccess"),
                                        () =>
                                        {
                                            NetworkManager.I.ClearCache();
                                            Player.Clear();
                                            TitleScene.ChangeScene();
                                        }, 
                                        null, true);
                                };

                                NetworkManager.I.Connect(progressInfo);
                            }
                            catch (Exception e)
                            {
                                // After an exception the error is logged, and the failure dialog's
                                // OK returns to the title scene without clearing the cache or
                                // Player.
                                Debug.LogError(e);
                                DialogUtil.showOkDialog(
                                    Localize.I.Get("DataTakeoverConfirm"), 
                                    Localize.I.Get("DataTakeoverFailure"), 
                                    () => TitleScene.ChangeScene(),
                                    null, true);
                            }
                        };
                        info.OnError += response =>
                        {
                            // Errors from the final transfer request go to ShowApiErrorDialog
                            // together with HandlingErrorCodes.
                            NetworkManager.ShowApiErrorDialog(response, HandlingErrorCodes);
                        };
                        NetworkManager.I.Connect(info);
                    }
                });
        }

        /// <summary>
        /// Checks the email first, then the password with IsPassword(4, 12). The first failure
        /// shows its dialog, plays the NG sound and returns false, so at most one error appears per
        /// submit.
        /// </summary>
        private bool ValidateForm()
        {
            if (!address.IsEmailAddress())
            {
                DialogUtil.showOkDialog(
                    Localize.I.Get("Error"),
                    Localize.I.Get("EmailAddressInvalid"),
                    null, null, true
                );
                PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_NG);
                return false;
            }
            if (!password.IsPassword(4, 12))
            {
                DialogUtil.showOkDialog(
                    Localize.I.Get("Error"),
                    Localize.I.Get("PasswordInvalid"),
                    null, null, true
                );
                PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_NG);
                return false;
            }
            return true;
        }
    }
}
