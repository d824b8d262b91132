/*
 * Switches among the issue screen's input, code authentication and manual panels using three
 * matching tab buttons. Start selects Input, and each tab calls SetViewMode only when its mode is
 * not already current. SetViewMode calls OnModeExit on the outgoing component, records the new
 * mode and component, and activates only that panel's GameObject. It then sets the tab toggles so
 * the active tab is on and the other two are off.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Minerel.GUI;
using UniRx;
using UniRx.Triggers;
using Minerel.Manager;
using Minerel.Tutorial;
using Minerel.Dialog;

namespace Minerel.Scene
{
    public class ModelChangeIssueView : MonoBehaviour
    {
        public enum ViewMode
        {
            Input,
            CodeAuth,
            Manual,
        }

        /// <summary>
        /// viewMode and currentComponent change together in SetViewMode. currentComponent must not
        /// be null when SetViewMode runs, because SetViewMode calls OnModeExit on it.
        /// </summary>
        ViewMode viewMode;
        IModelChangeIssueComponent currentComponent;

        [SerializeField] ModelChangeIssueViewInput inputView;
        [SerializeField] ModelChangeIssueViewCodeAuth codeAuthView;
        [SerializeField] ModelChangeIssueViewManual manualView;

        [SerializeField] OmniButton inputTab;
        [SerializeField] OmniButton codeAuthTab;
        [SerializeField] OmniButton manualTab;

        public ViewMode CurrentViewMode => viewMode;

        void Start()
        {
            viewMode = ViewMode.Input;
            // currentComponent must be set before this first SetViewMode call, which invokes
            // OnModeExit on it. Because viewMode already equals Input, Se.SwitchTab is skipped on
            // this pass.
            currentComponent = inputView;
            SetViewMode(viewMode);
            inputTab.OnClickUp(() =>
            {
                if (viewMode != ViewMode.Input)
                {
                    SetViewMode(ViewMode.Input);
                }
            });
            codeAuthTab.OnClickUp(() =>
            {
                if (viewMode != ViewMode.CodeAuth)
                {
                    SetViewMode(ViewMode.CodeAuth);
                }
            });
            manualTab.OnClickUp(() =>
            {
                if (viewMode != ViewMode.Manual)
                {
                    SetViewMode(ViewMode.Manual);
                }
            });
        }

        public void SetViewMode(ViewMode nextMode)
        {
            if (viewMode != nextMode)
            {
                // Se.SwitchTab is called only on a real mode change, so reselecting the current
                // mode skips it.
                Se.SwitchTab();
            }

            currentComponent.OnModeExit();

            viewMode = nextMode;
            switch (viewMode)
            {
                case ViewMode.Input:
                    currentComponent = inputView;
                    break;
                case ViewMode.CodeAuth:
                    currentComponent = codeAuthView;
                    break;
                case ViewMode.Manual:
                    currentComponent = manualView;
                    break;
                // A value outside the enum falls back to inputView as the component. None of the
                // SetActive checks match such a value, though, so every panel is hidden and
                // SwitchTab changes no toggle.
                default:
                    currentComponent = inputView;
                    break;
            }

            inputView.gameObject.SetActive(viewMode == ViewMode.Input);
            codeAuthView.gameObject.SetActive(viewMode == ViewMode.CodeAuth);
            manualView.gameObject.SetActive(viewMode == ViewMode.Manual);

            SwitchTab(viewMode);
        }

        /// <summary>
        /// Each listed mode turns its own tab on and the other two off. A mode with no case leaves
        /// all toggles as they were.
        /// </summary>
        private void SwitchTab(ViewMode activeView)
        {
            switch (activeView)
            {
                case ViewMode.Input:
                    manualTab.SwitchToggle(false);
                    codeAuthTab.SwitchToggle(false);
                    inputTab.SwitchToggle(true);
                    break;
                case ViewMode.CodeAuth:
                    manualTab.SwitchToggle(false);
                    codeAuthTab.SwitchToggle(true);
                    inputTab.SwitchToggle(false);
                    break;
                case ViewMode.Manual:
                    manualTab.SwitchToggle(true);
                    codeAuthTab.SwitchToggle(false);
                    inputTab.SwitchToggle(false);
                    break;
            }
        }
    }
}
