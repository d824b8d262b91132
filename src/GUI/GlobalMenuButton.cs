/*
 * Opens the global menu dialog when its button is clicked, or runs a replacement action supplied
 * by the caller instead.
 */
using System.Collections;
using Minerel.Scene;
using Minerel.Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
    [RequireComponent(typeof(Button))]
    public class GlobalMenuButton : MonoBehaviour
    {
        public System.Action OverrideGlobalMenuButtonEvent;

        private void Awake()
        {
            bool tutorialFinished = TutorialData.GetTutorialFinished();
            if(!tutorialFinished)
            {
                // Until the tutorial is finished no click handler is added; since this check runs
                // only in Awake, finishing the tutorial later does not enable the button.
                return;
            }
            
            Button btn = GetComponent<Button>();
            btn.OnOneClick(OpenDialog);
        }

        public void OpenDialog()
        {
            if (OverrideGlobalMenuButtonEvent != null)
            {
                OverrideGlobalMenuButtonEvent();
            }
            else
            {
                GlobalMenuDialog dialog = GlobalMenuDialog.Open();
                dialog.gameObject.SetActive(false);
                StartCoroutine(DialogAnimation(dialog));
            }
        }

        private IEnumerator DialogAnimation(GlobalMenuDialog dialog)
        {
            // The dialog stays inactive for one frame and is shown on the next.
            yield return null;
            dialog.gameObject.SetActive(true);
        }
    }
}
