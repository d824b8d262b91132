/*
 * Reports a finished item purchase. Show stores the Argument in Data and fills a localized result
 * line with the item name, plus the owned item and star counts. Closing returns true.
 */
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class PurchaseItemResultDialog : DialogBase<PurchaseItemResultDialog, PurchaseItemResultDialog.Argument, bool>
    {
        [SerializeField]
        private Text resultText;
        [SerializeField]
        private Text possessionItemsText;
        [SerializeField]
        private Text possessionStarsText;
        [SerializeField]
        private Button closeButton;

        /// <summary>
        /// Filled by PurchaseItemConfirmDialog after a successful purchase, with the star count
        /// read once the request has succeeded.
        /// </summary>
        public class Argument
        {
            public int possessionStar;
            public string name;
            public int possessionItem;
        }

        private void Start()
        {
            closeButton.OnOneClick(() => { Close(true); });
        }

        public override void Show(Argument data)
        {
            Data = data;

            resultText.text = Localize.I.Format(
                "PurchaseItemResultBody",data.name);
            possessionItemsText.text = data.possessionItem.ToString();
            // Unlike in the confirm dialog, stars here are shown without the 999999 cap.
            possessionStarsText.text = data.possessionStar.ToString();
        }

        public Argument Data { get; set; }
    }
}
