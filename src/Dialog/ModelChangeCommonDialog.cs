/*
 * Shows a completion message for one of three account steps and closes with ReturnType.Ok or
 * ReturnType.Next, depending on which button was pressed. Show reads its Data from
 * TempDataManager.ModelChangeCommonDialogData, so that field must be set before the dialog is
 * shown. Data turns its DialogType into localization keys for the title, body and next-button
 * label. Both buttons are wired once in Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Manager;

namespace Minerel.Dialog
{
    public class ModelChangeCommonDialog : DialogBase<ModelChangeCommonDialog, int, ModelChangeCommonDialog.ReturnType>
    {
        public enum ReturnType
        {
            Ok,
            Next
        }

        /// <summary>
        /// Only the dialog type is stored. Title, Body and NextButtonLabel are recomputed from Type
        /// on every read, so changing Type changes all three.
        /// </summary>
        public class Data
        {
            /**
             * The type of launch dialog
             */
            public DialogType Type { get; set; }

            /**
             * Title
             */
            public string Title
            {
                get
                {
                    string key = "";
                    // Only CodeIssueComplete and PassChangeComplete have their own keys.
                    // InfoInputComplete and any other value fall to the last branch, so type 0
                    // gives the TransferCodeInputFinished title.
                    if (Type == DialogType.CodeIssueComplete)
                    {
                        key = "CodeIssueFinished";
                    }
                    else if (Type == DialogType.PassChangeComplete)
                    {
                        key = "PassChangeFinished";
                    }
                    else
                    {
                        key = "TransferCodeInputFinished";
                    }
                    return Localize.I.Get(key);
                }
            }

            /**
             * Text
             */
            public string Body
            {
                get
                {
                    string key = "";
                    if (Type == DialogType.CodeIssueComplete)
                    {
                        key = "CodeIssueCompleteBody";
                    }
                    else if (Type == DialogType.PassChangeComplete)
                    {
                        key = "PassChangeCompleteBody";
                    }
                    else
                    {
                        // This is the fallback for InfoInputComplete (value 0). Value 0 is also
                        // the default of a new Data, so a Data whose Type was never set shows this
                        // body.
                        key = "CodeIssueConfirmedBody";
                    }
                    return Localize.I.Get(key);
                }
            }

            /**
             * Button text displayed on the next button
             */
            public string NextButtonLabel
            {
                get
                {
                    string key = "";
                    if (Type == DialogType.CodeIssueComplete)
                    {
                        key = "CodeIssueCompleteButton";
                    }
                    else if (Type == DialogType.PassChangeComplete)
                    {
                        key = "PassChangeCompleteButton";
                    }
                    else
                    {
                        key = "CodeConfirmButton";
                    }
                    return Localize.I.Get(key);
                }
            }

            /**
             * Button text that displays Ok button
             */
            public string OkButtonLabel
            {
                get
                {
                    // Unlike the other three labels, this one does not depend on Type.
                    return Localize.I.Get("Ok");
                }
            }

            /**
            * Dialog type
            */
            public enum DialogType
            {
                InfoInputComplete = 0,
                CodeIssueComplete = 1,
                PassChangeComplete = 2
            }
        }

        // Title
        [SerializeField]
        Text title = null;
        // Main text
        [SerializeField]
        Text body = null;
        // Next button
        [SerializeField]
        Button nextButton = null;
        // Ok button
        [SerializeField]
        Button okButton = null;

        // Next button label
        [SerializeField]
        Text nextButtonLabel = null;
        // Ok button label
        [SerializeField]
        Text okButtonLabel = null;

        // dialog launch data
        private Data data;

        void Awake()
        {
            // Ok and Next are the only two values a button press can close with.
            okButton.OnOneClick(() =>
            {
                Close(ModelChangeCommonDialog.ReturnType.Ok);
            });

            nextButton.OnOneClick(() =>
            {
                Close(ModelChangeCommonDialog.ReturnType.Next);
            });
        }

        public override void Show()
        {
            data = TempDataManager.ModelChangeCommonDialogData;
            // With no data set, the texts keep whatever they already held.
            if (data != null)
            {
                title.text = data.Title;
                body.text = data.Body;

                nextButtonLabel.text = data.NextButtonLabel;
                okButtonLabel.text = data.OkButtonLabel;
            }
        }

        /// <summary>
        /// The back key closes with Ok, never with Next.
        /// </summary>
        public override void OnBackEvent()
        {
            Close(ModelChangeCommonDialog.ReturnType.Ok);
        }
    }
}
