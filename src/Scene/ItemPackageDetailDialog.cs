/*
 * Shows a package product's details as a confirm/cancel dialog that returns true when confirmed
 * and false when cancelled. Show puts the product title into a localized header format and uses
 * the product description as the body.
 */
using Minerel.GUI;
using Minerel.Iap;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class ItemPackageDetailDialog : DialogBase<ItemPackageDetailDialog, ItemPackageDetailDialog.Argument, bool>
    {
        [SerializeField]
        private Text headerText;
        [SerializeField]
        private Text bodyText;
        [SerializeField]
        private Button cancelButton;
        [SerializeField]
        private Button confirmButton;

        #region IMonoBehaviour implements

        void Start()
        {
            cancelButton.OnOneClick(() => { Close(false); });
            confirmButton.OnOneClick(() => { Close(true); });
        }

        #endregion

        public override void Show(Argument argument)
        {
            headerText.text =
                Localize.I.Format("ShopPurchasePackageDetailHeader", argument.itemModel.title);
            bodyText.text = argument.itemModel.description;
        }

        /// <summary>
        /// Carries the product whose title and description Show reads.
        /// </summary>
        public class Argument
        {
            public IapProduct itemModel;
        }
    }
}
