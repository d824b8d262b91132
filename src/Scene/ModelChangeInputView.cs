/*
 * Switches the model-change screen among four sub-screens and keeps exactly one
 * IModelChangeInputComponent current. SetViewMode exits the current component, picks the new one,
 * activates only its GameObject and enters it. It then updates the two tabs and raises
 * OnTitleChange with the new component's title key. The tabs switch between Input and Manual and
 * are hidden in the other two modes. Those modes are reached from the code-reissue screen and are
 * stepped back through by Back.
 */
using System;
using UnityEngine;
using Minerel.Manager;
using Minerel.GUI;

namespace Minerel.Scene {
    public class ModelChangeInputView : MonoBehaviour {
        public enum ViewMode {
            Input,
            Manual,
            CodeReissue,
            PassChange,
        }

        private ViewMode viewMode;
        /// <summary>
        /// Must be non-null before any SetViewMode call, because that method calls OnModeExit on it
        /// first; Start sets it to inputView.
        /// </summary>
        private IModelChangeInputComponent currentComponent;

        [SerializeField]
        private ModelChangeInputViewInput inputView;
        [SerializeField]
        private ModelChangeInputViewManual manualView;
        [SerializeField]
        private ModelChangeInputViewCodeReissue codeReissueView;
        [SerializeField]
        private ModelChangeInputViewPassChange passChangeView;
        [SerializeField]
        private OmniButton inputTab;
        [SerializeField]
        private OmniButton manualTab;

        /// <summary>
        /// Raised with the new component's TitleKey on every mode change; skipped when nothing is
        /// subscribed.
        /// </summary>
        public event Action<string> OnTitleChange;

        public ViewMode CurrentViewMode {
            get {
                return this.viewMode;
            }
        }

        void Start() {

            // The first SetViewMode runs exit and then enter on inputView itself, because the
            // current and next components are the same.
            this.viewMode = ViewMode.Input;
            this.currentComponent = this.inputView;
            this.SetViewMode(viewMode);

            inputTab.OnClickUp(() => {
                // Clicking the tab that is already active does nothing, so there is no exit/enter
                // and no tab sound.
                if (viewMode != ViewMode.Input) {
                    SetViewMode(ViewMode.Input);
                    PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_TAB);
                }
            });
            manualTab.OnClickUp(() => {
                if (viewMode != ViewMode.Manual) {
                    SetViewMode(ViewMode.Manual);
                    PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_TAB);
                }
            });
        }

        public void SetViewMode(ViewMode nextMode) {
            // The outgoing component is always exited before viewMode changes.
            this.currentComponent.OnModeExit();

            this.viewMode = nextMode;
            switch (this.viewMode) {
                case ViewMode.Input:
                    this.currentComponent = this.inputView;
                    break;
                case ViewMode.Manual:
                    this.currentComponent = this.manualView;
                    break;
                case ViewMode.CodeReissue:
                    this.currentComponent = this.codeReissueView;
                    break;
                case ViewMode.PassChange:
                    this.currentComponent = this.passChangeView;
                    break;
                // A value outside the four cases makes inputView current, but viewMode keeps that
                // value, so all four GameObjects below are deactivated.
                default:
                    this.currentComponent = this.inputView;
                    break;
            }

            // Each view is active only when it matches viewMode, so at most one is shown.
            this.inputView.gameObject.SetActive(this.viewMode == ViewMode.Input);
            this.manualView.gameObject.SetActive(this.viewMode == ViewMode.Manual);
            this.codeReissueView.gameObject.SetActive(this.viewMode == ViewMode.CodeReissue);
            this.passChangeView.gameObject.SetActive(this.viewMode == ViewMode.PassChange);

            this.currentComponent.OnModeEnter();
            this.SwitchTab(this.viewMode);

            if (this.OnTitleChange != null) {
                this.OnTitleChange(this.currentComponent.TitleKey);
            }
        }

        /// <summary>
        /// In Input and Manual both tabs are shown and only the matching one is toggled on. The
        /// other two modes hide both tabs. Any other value leaves the tabs unchanged.
        /// </summary>
        private void SwitchTab(ViewMode activeView) {
            switch (activeView) {
                case ViewMode.Input:
                    this.manualTab.gameObject.SetActive(true);
                    this.inputTab.gameObject.SetActive(true);
                    this.manualTab.SwitchToggle(false);
                    this.inputTab.SwitchToggle(true);
                    break;
                case ViewMode.Manual:
                    this.manualTab.gameObject.SetActive(true);
                    this.inputTab.gameObject.SetActive(true);
                    this.manualTab.SwitchToggle(true);
                    this.inputTab.SwitchToggle(false);
                    break;
                case ViewMode.CodeReissue:
                case ViewMode.PassChange:
                    this.manualTab.gameObject.SetActive(false);
                    this.inputTab.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// シーンの戻るボタンで呼び出される
        /// コード再発行　→　モデル変更入力画面
        /// パスワード変更　→　コード再発行
        /// それ以外　→　タイトル画面
        /// </summary>
        public void Back() {
            // Manual falls into the final branch, so going back from the manual tab leaves for the
            // title scene rather than returning to Input.
            if (CurrentViewMode == ViewMode.CodeReissue) {
                //コード再発行　→　モデル変更入力画面
                SetViewMode(ViewMode.Input);
            } else if (CurrentViewMode == ViewMode.PassChange) {
                //パスワード変更　→　コード再発行
                SetViewMode(ViewMode.CodeReissue);
            } else {
                SceneBase<TitleScene>.ChangeScene(SceneOption.None);
            }
        }
    }
}
