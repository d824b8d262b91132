/*
 * Asks for a birth year and month, confirms the choice in an OK/cancel dialog, and stores it as a
 * Unix time for the first day of that month. Confirm closes this dialog before opening the
 * confirmation; declining reopens a fresh birthday input, while accepting runs Set. Set saves the
 * birthday and shows an acknowledgement dialog with a single button. Once that dialog closes, the
 * flow moves on to the star purchase dialog.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Dialog;

namespace Minerel.Scene
{
    public class BirthdayInputDialog : DialogBase<BirthdayInputDialog>
    {
        [SerializeField]
        private ComboBoxYear yearSelector;

        [SerializeField]
        private ComboBoxMonth monthSelector;

        [SerializeField]
        private Button cancelButton;

        [SerializeField]
        private Button confirmButton;

        // Use this for initialization
        private void Start()
        {
            cancelButton.OnOneClick(() => {
                Close();
            });

            confirmButton.OnOneClick(() => {
                Close();
                // Selector values are strings and are parsed as integers here and in Set; a
                // non-numeric value would make int.Parse throw.
                Debug.Log("[AgeInputDialog] Year=" + yearSelector.SelectedValue+  "  Month=" + monthSelector.SelectedValue);

                var dialogArgument = new OkCancelDialog.Argument
                {
                    title = Localize.I.Get("birthdayConfirmTitle"),
                    description = Localize.I.Format("birthdayConfirmBody", int.Parse(yearSelector.SelectedValue), int.Parse(monthSelector.SelectedValue)),

                    okButton = new OkCancelDialog.ButtonParameter
                    {
                        text = Localize.I.Get("Submit"),
                        color = OkCancelDialog.ButtonColor.Yellow
                    },
                    
                    cancelButton = OkCancelDialog.ButtonParameter.Cancel()
                };

                DialogBase<OkCancelDialog, OkCancelDialog.Argument, bool>.OpenAsObservable(dialogArgument)
                .Subscribe(result => {
                    // True means the Submit button was chosen; false reopens the input so the
                    // player can pick again.
                    if (result)
                    {
                        Set();
                    }else
                    {
                        BirthdayInputDialog.Open();
                    }

                });
            });
        }

        private void Set()
        {
            // The day is fixed to 1, so only the year and month are kept; the DateTime constructor
            // throws if the month falls outside 1 to 12.
            long unixtime = TimeUtil.ToUnixTime(new System.DateTime(int.Parse(yearSelector.SelectedValue), int.Parse(monthSelector.SelectedValue), 1));
            BirthdayManager.SetBirthday(unixtime);
            var dialogArgument = new OkCancelDialog.Argument
            {
                title = Localize.I.Get("birthdayInputConfirmTitle"),
                description = Localize.I.Get("birthdayInputConfirmBody"),
                okButton = null,
                cancelButton = OkCancelDialog.ButtonParameter.Ok()
            };

            DialogBase<OkCancelDialog, OkCancelDialog.Argument, bool>.OpenAsObservable(dialogArgument)
            .Subscribe(result => {
                // The acknowledgement's result is ignored, so the purchase dialog follows however
                // the dialog is closed.
                DialogUtil.ShowPurchaseStarDialog();
            });
        }
    }
}
