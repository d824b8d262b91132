using Minerel.GUI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Dialog
{
    /// <summary>
    /// Asks, when the device holds an account's cloud data, whether to restore that account:
    /// closes with true to restore it, false to go on without it.
    /// </summary>
    public class AccountRestrationDialog : DialogBase<AccountRestrationDialog, Unit, bool>
    {
        [SerializeField]
        private Button restoreButton;

        [SerializeField]
        private Button cancelButton;

        private void Start()
        {
            this.restoreButton.OnOneClick(() => this.Close(true));
            this.cancelButton.OnOneClick(() => this.Close(false));
        }
    }
}
