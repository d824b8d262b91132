/*
 * Shows club budget and pocket money after a sale as the old amount followed by a highlighted
 * gain, reading its data from TempDataManager.DialogData. Closing by button or back runs the
 * data's one-shot callback before the dialog closes.
 */
using System;
using Minerel.GUI;
using Minerel.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class CharacterSellResultDialog : DialogBase<CharacterSellResultDialog>
    {
        CharacterSellResultDialogData Data { get; set; }
        [SerializeField] Text teamMoneyText;
        [SerializeField] Text personalMoneyText;
        [SerializeField] Button closeButton;

        void Start(){

            this.closeButton.OnOneClick(() => {
                this.OnCloseDialog();
                Close();
            });
        }

        public override void OnBackEvent(){
            this.OnCloseDialog();
            base.OnBackEvent();
        }

        /// <summary>
        /// Runs the callback once, nulls it, and drops the data, so a second close does nothing
        /// more.
        /// </summary>
        void OnCloseDialog(){
            if(this.Data != null && this.Data.onCloseDialog != null){
                this.Data.onCloseDialog();
                this.Data.onCloseDialog = null;
            }
            this.Data = null;
        }

        public override void Show(){
            CharacterSellResultDialogData data = TempDataManager.DialogData.data as CharacterSellResultDialogData;
            if(data == null){
                return;
            }

            this.Data = data;
            // The old amount is the total minus the gain; with teamMoney 1500 and addTeamMoney
            // 500, this shows 1000 followed by a colored +500.
            teamMoneyText.text = (data.teamMoney - data.addTeamMoney).ToString() + "<color=#ed368c> +" + data.addTeamMoney.ToString() + "</color>";
            personalMoneyText.text = (data.personalMoney - data.addPersonalMoney).ToString() + "<color=#ed368c> +" + data.addPersonalMoney.ToString() + "</color>";
        }


        #region User

        public class CharacterSellResultDialogData
        {
            /// <summary>
            /// Gains and totals are taken from the user data after the sale.
            /// </summary>
            public ulong addTeamMoney;

            public ulong addPersonalMoney;
            public ulong teamMoney;

            public ulong personalMoney;
            /// <summary>
            /// Called once when the dialog closes by button or back.
            /// </summary>
            public System.Action onCloseDialog;
        }
        #endregion

    }
}
