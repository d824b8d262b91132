/*
 * Dialog that shows a fixed localized limit message and the number of items the player holds. Show
 * takes its data from TempDataManager.DialogData.data, so whoever opens the dialog must store an
 * ItemLimitationWarningData there first.
 */
using UnityEngine;
using Minerel.Tutorial;
using Minerel.Manager;
using Minerel.Scene;
using Minerel.Network;
using Minerel.GUI;
using UnityEngine.UI;
using UniRx;
using Minerel.Scene.MainStory;


namespace Minerel.Scene {
    public class ItemLimitationWarningDialog : DialogBase<ItemLimitationWarningDialog>
    {
        [SerializeField] private Text itemLimitText;
        [SerializeField] private Text possessionItemText;
        [SerializeField] private Button closeButton;
        private ItemLimitationWarningData Data {get; set;}
        public class ItemLimitationWarningData
        {
            public string bodytext;

            public int possessionItems;
        }

        void Start()
        {

            closeButton.OnOneClick(() =>
            {
                Close();
            });
        }

        public void Set(ItemLimitationWarningData data)
        {
            Data = data;

            // The message always comes from the localization key, and bodytext in the data is not
            // read here.
            itemLimitText.text = Localize.I.Get("ItemLimitationCancelPurchase");

            possessionItemText.text = data.possessionItems.ToString();
        }

        public override void Show()
        {
            // The as cast gives null for missing or other-typed data, and Show then returns with
            // the texts unchanged.
            Data = TempDataManager.DialogData.data as ItemLimitationWarningData;
            if (Data == null) return;

            Set(Data);
        }

    }
}
