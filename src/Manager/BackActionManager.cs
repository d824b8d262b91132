/*
 * Turns the Escape key, which Unity also reports for the Android back button, into one back action
 * per press. The press is ignored while a scene change is requested or an API call runs. The front
 * dialog takes it first. The current scene's back delegate runs only when no dialog is open and no
 * loading screen is showing.
 */
using UnityEngine;

namespace Minerel.Manager {
    public class BackActionManager : PersistentSingleton<BackActionManager> {
        [RuntimeInitializeOnLoadMethod()]
        static void Init() {
            I.enabled = true;
        }

        public void BackAction() {
            if (PersistentSingleton<SceneManager>.I.Requesting) {
                return;
            }

            if (PersistentSingleton<NetworkManager>.I.ApiRunning) {
                return;
            }

            var isModalLoading = PersistentSingleton<ModalScreenManager>.I.GetLoadingHandler().Showing;

            var dialog = DialogManager.FrontDialog;
            if (dialog) {
                //ローディングが表示中のときにバックボタンが押されたら、システムダイアログの場合のみ処理する
                if (!isModalLoading || dialog.SystemDialog)
                    dialog.OnBackEvent();

                return;
            }

            //ローディング表示中
            if (isModalLoading) {
                return;
            }

            //チュートリアルが実行された場合で一旦シーン遷移が機能して無い状態のためタイトルシーンは特別扱い
            if (!Tutorial.TutorialData.GetTutorialFinished()) {
                var titleScene = PersistentSingleton<SceneManager>.I.CurrentScene.GetComponent<Scene.TitleScene>();
                var modelChangeInputScene = PersistentSingleton<SceneManager>.I.CurrentScene.GetComponent<Scene.ModelChangeInputScene>();
                // Before the tutorial is finished, only the title and model change input scenes
                // receive the back key; any other scene swallows it.
                if (titleScene == null && modelChangeInputScene == null) {
                    return;
                }
            }
            PersistentSingleton<SceneManager>.I.CurrentScene.SceneBackKeyDelegate();
        }

        void Update() {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                BackAction();
            }
        }
    }
}
