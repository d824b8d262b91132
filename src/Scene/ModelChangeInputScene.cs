/*
 * Scene that hosts ModelChangeInputView, passing its title changes to the common header and
 * sending both the header back button and the back key to the view's Back.
 */
using UnityEngine;
using Minerel.GUI;

namespace Minerel.Scene {
    /// <summary>
    /// モデル変更画面へ遷移するための画面
    /// </summary>
    [SceneManifest("ModelChangeInput", ClearHistory = true, LoadingScreenType = LoadingScreen.ScreenType.Transparent)]
    public class ModelChangeInputScene : SceneBase<ModelChangeInputScene> {
        [SerializeField]
        private ModelChangeInputView view;
        [SerializeField]
        private CommonHeader commonHeader; // ヘッダー

        // 初期化処理
        void Awake() {
            // Subscribing in Awake catches the first title the view raises from its own Start.
            view.OnTitleChange += (titleKey) => { commonHeader.SetTitle(titleKey); };
            commonHeader.CommonBackButton.OverrideBackButtonEvent = () => {
                view.Back();
            };
        }
        public override void SceneBackKeyDelegate() {
            view.Back();
        }
    }
}
