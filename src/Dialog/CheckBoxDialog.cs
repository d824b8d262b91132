/*
 * A dialog with a title, a description, a toggleable check box and an OK button. Show fills the
 * texts, the initial check state and the callbacks from an Argument. Pressing OK closes the dialog
 * with true and then runs the callback that matches the box's state at that moment. The back event
 * closes it with false. Awake wires both buttons once, and every later Show reuses those handlers.
 */
using System;
using UnityEngine.UI;
using Minerel.GUI;
using UnityEngine;
using Minerel.Manager;

namespace Minerel.Dialog
{
    /// <summary>
    /// チェックボックス付きダイアログ
    /// </summary>
    public class CheckBoxDialog : DialogBase<CheckBoxDialog, CheckBoxDialog.Argument, bool>
    {
        [SerializeField, NotNull]
        private UnityEngine.UI.Text titleText;

        [SerializeField, NotNull]
        private UnityEngine.UI.Text descriptionText;

        [SerializeField, NotNull]
        private UnityEngine.UI.Text checkBoxText;

        [SerializeField, NotNull]
        private UnityEngine.UI.Button checkBoxButton;

        [SerializeField, NotNull]
        private GameObject checkBox;

        [SerializeField, NotNull]
        private GameObject checkIcon;

        [SerializeField, NotNull]
        private UnityEngine.UI.Button okButton;

        private bool isChecked = false;

        private Action checkedOkAction;
        private Action noCheckedOkAction;
        
        // ----------------------------
        #region MonoBehaviour methods

        private void Awake()
        {
            // The dialog closes before either callback runs. The check state is not changed in
            // between, so at most one of the two callbacks fires per press.
            okButton.OnOneClick(() =>
            {
                this.Close(true);

                if (this.isChecked && this.checkedOkAction != null)
                {
                    this.checkedOkAction();
                }

                if (!this.isChecked && this.noCheckedOkAction != null)
                {
                    this.noCheckedOkAction();
                }
            });

            checkBoxButton.OnOneClick(() =>
            {
                // Each click flips the state, and the icon is kept in step with it.
                this.isChecked = !this.isChecked;
                if (this.checkIcon != null)
                {
                    this.checkIcon.SetActive(this.isChecked);
                }
            });
        }

        #endregion
        // ----------------------------

        public override void OnBackEvent()
        {
            Close(false);
        }

        public override void Show(Argument argument)
        {
            // A null argument closes the dialog at once with false, and nothing is filled in.
            if (argument == null)
            {
                Close(false);
                return;
            }

            // An exception while filling the texts or the icon is only logged. The callbacks and
            // the button setup below still run.
            try
            {
                this.titleText.text = String.IsNullOrEmpty(argument.title) ? String.Empty : argument.title;
                this.descriptionText.text = String.IsNullOrEmpty(argument.description) ? String.Empty : argument.description;

                this.checkBoxText.text = String.IsNullOrEmpty(argument.checkBox) ? String.Empty : argument.checkBox;
                this.isChecked = argument.isChecked;

                this.checkIcon.SetActive(this.isChecked);

            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            // Without a checked callback the whole check box is hidden, because a checked state
            // would have nothing to trigger.
            if (argument.checkedOkAction != null)
            {
                this.checkedOkAction = argument.checkedOkAction;
            }
            else
            {
                if (this.checkBox != null)
                {
                    this.checkBox.gameObject.SetActive(false);
                }
            }

            if (argument.noCheckedOkAction != null)
            {
                this.noCheckedOkAction = argument.noCheckedOkAction;
            }

            // Argument.okButton defaults to a new ButtonParameter, so the OK button stays visible
            // unless the caller sets it to null.
            if (argument.okButton != null)
            {
                SetButton(okButton, argument.okButton);
            }
            else if (okButton != null)
            {
                okButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Applies visibility and interactability directly. The sound and the label change only
        /// when the parameter gives a non-null value, so a null keeps whatever the prefab already
        /// has.
        /// </summary>
        private void SetButton(UnityEngine.UI.Button button, ButtonParameter parameter)
        {
            button.gameObject.SetActive(parameter.active);
            button.interactable = parameter.interactive;

            var buttonSound = button.GetComponent<ButtonSound>();
            if (buttonSound && parameter.se != null)
            {
                buttonSound.SetSe(parameter.se);
            }

            var label = button.GetComponentInChildren<Text>();
            if (label && parameter.text != null)
            {
                label.text = parameter.text;
            }
        }

        /// <summary>
        /// ボタンの設定
        /// </summary>
        public class ButtonParameter
        {
            /// <summary>ボタンのラベル</summary>
            public string text = null;
            /// <summary>ボタンの使用音</summary>
            public string se = null;
            /// <summary>ボタンの表示可否</summary>
            public bool active = true;
            /// <summary>ボタンの有効可否</summary>
            public bool interactive = true;

            /// <summary>
            /// Builds a parameter for an OK button with a fixed sound key. The label is the
            /// localized "Ok" string when no text is given.
            /// </summary>
            public static ButtonParameter Ok(string text = null)
            {
                return new ButtonParameter
                {
                    text = text ?? NonMonoSingleton<Localize>.I.Get("Ok"),
                    se = "se_006",
                };
            }
        }

        /// <summary>
        /// Shows which callback runs on OK. checkedOkAction also decides whether the check box is
        /// shown at all.
        /// </summary>
        public class Argument
        {
            public string title;
            public string description;

            public string checkBox;
            public bool isChecked;

            public Action checkedOkAction;
            public Action noCheckedOkAction;

            /// <summary>「はい」ボタンの設定</summary>
            public ButtonParameter okButton = new ButtonParameter();
        }
    }
}
