/*
 * Confirms a finished star purchase by showing a localized added-stars message and the new total
 * from its Argument; the confirm button and the back event both close the dialog with true.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

using Minerel.GUI;

namespace Minerel.Scene
{
    public class PurchaseStarResultDialog : DialogBase<PurchaseStarResultDialog, PurchaseStarResultDialog.Argument, bool>
    {
        [SerializeField] private Text addStarsText;
        [SerializeField] private Text possessionStarsText;

        [SerializeField] private Button confirmButton;

        private void Start()
        {
            confirmButton.OnOneClick(() => { Close(true); });
        }

        /// <summary>
        /// ShopPurchaseStarResult is a format string whose first placeholder receives the added
        /// count.
        /// </summary>
        private void Set(int added, int current)
        {
            addStarsText.text = string.Format(Localize.I.Get("ShopPurchaseStarResult"), added);
            possessionStarsText.text = current.ToString();
        }

        public override void Show(Argument arg)
        {
            Set(arg.addedStars, arg.currentStars);
        }

        public override void OnBackEvent()
        {
            Close(true);
        }

        public class Argument
        {
            public int addedStars;
            public int currentStars;
        }
    }
}
