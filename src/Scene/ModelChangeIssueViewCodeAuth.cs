/*
 * Handles the code authentication panel of the issue view. EndCodeFieldEdit caches the field text,
 * and the submit button sends it as the token of an EmailTokensConfirmTask. A null or empty code
 * and any request error both show the same AuthCodeInvalid dialog with the NG sound. Success shows
 * a localized confirmation dialog. Selecting the field plays the OK sound, and both mode hooks do
 * nothing.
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
    public class ModelChangeIssueViewCodeAuth : MonoBehaviour, IModelChangeIssueComponent
    {
        [SerializeField] ModelChangeIssueView view;
        [SerializeField] Canvas canvas;
        [SerializeField] Button submitButton;
        [SerializeField] InputField codeField;

        /// <summary>
        /// The submit handler reads this cached text, not codeField, so it reflects the last
        /// EndCodeFieldEdit call, or null before any.
        /// </summary>
        string code;

        private void Start()
        {
            submitButton.OnOneClick(() =>
            {
                // Whitespace-only text is neither null nor empty, so it passes this check and is
                // sent to the server.
                if (!string.IsNullOrEmpty(code)) // 未入力チェック
                {
                    var task = new EmailTokensConfirmTask();
                    task.Param.token = code; // 認証コード
                    var info = new NetworkManager.TaskListInfo(task);
                    info.OnSuccess += () =>
                    {
                        DialogUtil.showOkDialog(
                            Localize.I.Get("modelChangeCodeAuthTitle"),
                            Localize.I.Get("modelChangeCodeAuthBody"),
                            null, null, true
                        );
                    };
                    info.OnError += response =>
                    {
                        ShowAuthCodeInvalidDialog();
                    };
                    NetworkManager.I.Connect(info);
                }
                else
                {
                    ShowAuthCodeInvalidDialog();
                }
            });

            codeField.OnSelectAsObservable().Subscribe(_ => {
                PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_OK);
            });
        }

        /// <summary>
        /// Shared by the empty-input branch and the request error handler, so both give identical
        /// feedback.
        /// </summary>
        private void ShowAuthCodeInvalidDialog()
        {
            DialogUtil.showOkDialog(
                Localize.I.Get("Error"),
                Localize.I.Get("AuthCodeInvalid"),
                null, null, true
            );
            PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_NG);
        }

        public void EndCodeFieldEdit()
        {
            this.code = codeField.text;
        }

        public void OnModeEnter()
        {
        }

        public void OnModeExit()
        {
        }
    }
}
