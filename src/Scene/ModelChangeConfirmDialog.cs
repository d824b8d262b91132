/*
 * Shows the user id, name and youth rank from a PretransferResponse in TempDataManager.DialogData,
 * then closes with Do or Cancel. The back key counts as Cancel.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model.Auth;
using Minerel.Dialog;

namespace Minerel.Scene
{
    public class ModelChangeConfirmDialog : DialogBase<ModelChangeConfirmDialog, int, ModelChangeConfirmDialog.ReturnType>
    {
        public enum ReturnType
        {
            Cancel,
            Do
        }
        // cancel button
        [SerializeField]
        Button cancelButton = null;
        // exec button
        [SerializeField]
        Button doButton = null;

        [SerializeField]
        Text userNameText = null;

        [SerializeField]
        Text userIdText = null;

        [SerializeField]
        Text rankText = null;

        void Awake()
        {
            // Cancel and Do are the only values this dialog closes with.
            cancelButton.OnOneClick(() =>
            {
                Close(ModelChangeConfirmDialog.ReturnType.Cancel);
            });

            doButton.OnOneClick(() =>
            {
                Close(ModelChangeConfirmDialog.ReturnType.Do);
            });
        }

        public override void Show()
        {
            var data = TempDataManager.DialogData.data as PretransferResponse;
            // Null data or any other data type skips filling, so the texts keep what they held.
            if (data != null)
            {
                // The numeric id and rank are shown through ToString with no extra formatting.
                userIdText.text = data.user.id.ToString();
                userNameText.text = data.user.fullName;
                rankText.text = data.user.youthRank.ToString();
            }
        }

        public override void OnBackEvent()
        {
            Close(ModelChangeConfirmDialog.ReturnType.Cancel);
        }
    }
}
