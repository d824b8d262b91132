/*
 * Confirmation dialog that shows a balance through the ShopRealCurrency format and closes with a
 * bool result: false from cancel, true from confirm.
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
    /// <summary>
    /// The generic arguments let Show receive an Argument and Close report a bool.
    /// </summary>
    public class UnderAgeWarningDialog : DialogBase<UnderAgeWarningDialog,UnderAgeWarningDialog.Argument,bool>
    {
        [SerializeField] private Text balanceText;
        [SerializeField] private Button cancelButton;
        [SerializeField] private Button confirmButton;

        public class Argument
        {
            public int balance { get; set; }
        }

        void Start()
        {
            cancelButton.OnOneClick(() =>
            {
                Close(false);
            });

            confirmButton.OnOneClick(() =>
            {
                Close(true);
            });
        }

        public override void Show(Argument argument)
        {
            balanceText.text = Localize.I.Format("ShopRealCurrency", argument.balance.ToString());
        }
    }
}
