/*
 * Shows the capacity limit after a capacity extension does not go through. Show takes its data
 * from the shared TempDataManager dialog slot, which the opener must fill beforehand; if the slot
 * holds nothing of this type, Show returns without touching the text.
 */
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;

namespace Minerel.Scene
{
    public class CapacityExtensionCancelledDialog : DialogBase<CapacityExtensionCancelledDialog>
    {
        [SerializeField]
        private Text capacityText;

        [SerializeField]
        private Button closeButton;

        public class CapacityExtensionCancelledData
        {
            public int capacityLimit;
        }

        CapacityExtensionCancelledData Data { get; set; }

        private void Start()
        {
            closeButton.OnOneClick(() =>
            {
                Close();
            });
        }

        public void Set(CapacityExtensionCancelledData data)
        {
            Data = data;
            // The limit appears as a bare number with no localized format; for example, 200 shows
            // as "200".
            capacityText.text = data.capacityLimit.ToString();
        }

        public override void Show()
        {
            var data = TempDataManager.DialogData.data as CapacityExtensionCancelledData;
            if (data == null)
            {
                return;
            }
            Set(data);
        }
    }
}
