/*
 * Shows a guide in a dialog: Show passes the given link to the guide view, and closing by button
 * or back input hides the dialog and clears the view's objects.
 */
using Minerel.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Dialog
{
    public class GuideDialog : DialogBase<GuideDialog, string, ulong>
    {
        [SerializeField]
        Minerel.GUI.GuideView guideView;

        [SerializeField]
        Button closeButton;

        void Start()
        {

            this.closeButton.OnOneClick(() =>
            {
                Close();
            });

        }

        public override void Show(string link)
        {
            guideView.InitContent(link);
        }

        public override void OnBackEvent()
        {
            Close();
        }

        public override void Hide()
        {
            base.Hide();
            guideView.ClearObjects();
        }
    }
}
