/*
 * Shows one Help master entry, looked up by id, as a titled TML content view with a close button.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.Manager;
using Minerel.GUI;

namespace Minerel.Dialog
{
    public class InstantHelpDialog : GUI.DialogBase<InstantHelpDialog, int>
    {
        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private TMLBase tmlBase;

        [SerializeField]
        private Text titleText;

        void Start()
        {
            this.closeButton.OnOneClick(() =>
            {
                Close();
            });
        }

        public override void Show(int helpId)
        {
            Model.Master.Help helpMaster = Manager.Master.Help.Get(helpId);
            // An unknown id leaves the title and content from any earlier Show unchanged.
            if (helpMaster != null)
            {
                tmlBase.InitContent(helpMaster.content, true);
                titleText.text = helpMaster.title;
            }
        }
    }
}
