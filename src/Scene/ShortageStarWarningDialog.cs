/*
 * Dialog that shows required and possessed star counts from data the opener stores in
 * TempDataManager.DialogData.data. Cancel closes the dialog, and confirm closes it and then opens
 * the star purchase dialog.
 */
using UnityEngine;
using Minerel.Tutorial;
using Minerel.Manager;
using Minerel.Scene;
using Minerel.Network;
using Minerel.GUI;
using UnityEngine.UI;
using UniRx;


namespace Minerel.Scene {
public class ShortageStarWarningDialog : DialogBase<ShortageStarWarningDialog>
    {
        [SerializeField] private Text requiredStarsText;
        [SerializeField] private Text possessionStarsText;
        [SerializeField] private Button cancelButton;
        [SerializeField] private Button confirmButton;

        private ShortageStarWarningData Data {get; set;}

        public class ShortageStarWarningData
        {
            public int required;

            public int possession;
        }

        void Start()
        {
            cancelButton.OnOneClick(() =>
            {
                Close();
            });

            confirmButton.OnOneClick(() =>
            {
                // This dialog is closed before PurchaseStarDialog is opened.
                Close();
                PurchaseStarDialog.Open();
            });
        }

        public void Set(ShortageStarWarningData data)
        {
            requiredStarsText.text = Localize.I.Format("ShopShortageStarBody", data.required);

            possessionStarsText.text = data.possession.ToString();

        }

        public override void Show()
        {
            // The as cast gives null when the stored data is absent or of another type, and Show
            // then returns without updating the texts.
            Data = TempDataManager.DialogData.data as ShortageStarWarningData;
            if (Data == null) return;

            Set(Data);
        }
    }
}
