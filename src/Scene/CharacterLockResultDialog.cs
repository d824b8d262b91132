/*
 * Shows a result dialog that, when closed by its button, runs a callback passed in through
 * TempDataManager.DialogData. Show keeps the shared data only when it is a
 * CharacterLockResultDialogData.
 */
using System;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Network;
using UnityEngine.UI;
using UnityEngine;

namespace Minerel.Scene
{
    public class CharacterLockResultDialog : DialogBase<CharacterLockResultDialog>
    {
        CharacterLockResultDialogData Data { get; set; }
        [SerializeField] Button closeButton;

        void Start(){

            // The callback is nulled after it runs and Data is cleared, so a given callback runs
            // at most once.
            this.closeButton.OnOneClick(() => {
                if(Data != null && Data.onCloseDialog != null){
                    Data.onCloseDialog();
                    Data.onCloseDialog = null;
                }
                Data = null;
                Close();
            });
        }

        public override void Show(){
            CharacterLockResultDialogData data = TempDataManager.DialogData.data as CharacterLockResultDialogData;
            if(data == null){
                // Data that is null or of another type leaves Data as it was.
                return;
            }

            this.Data = data;
        }

        #region User

        public class CharacterLockResultDialogData
        {
            public Action onCloseDialog;
        }
        #endregion

    }
}
