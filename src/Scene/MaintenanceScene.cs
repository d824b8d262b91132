/*
 * Shows the maintenance notice and leads back to the title once play may resume. The notice HTML
 * is written to a file, which the web view then loads. The retry button is enabled after a fixed
 * delay, a timer from MaintenanceContents can redirect automatically, and returning from the
 * background redirects once the maintenance end time has passed. Every exit to the title goes
 * through RedirectTitle.
 */
namespace Minerel.Scene
{
    using System;
    using System.IO;
    using Minerel.GUI;
    using Minerel.GUI.WebView;
    using Minerel.Manager;
    using Minerel.Model;
    using UniRx;
    using UniRx.Triggers;
    using UnityEngine;
    using UnityEngine.UI;

    [SceneManifest("Maintenance", ClearHistory = true, LoadingScreenType = LoadingScreen.ScreenType.Transparent)]
    public class MaintenanceScene : SceneBase<MaintenanceScene>
    {
        [SerializeField]
        private Button informationButton;

        [SerializeField]
        private Button officialSiteButton;

        [SerializeField]
        private Button RetryButton;

        [SerializeField]
        private UnityEngine.UI.Text RetryText;

        [SerializeField]
        private WebView webView;

        // リトライボタンを押せるようになるまでの時間
        private int retryMillisecond = 15000;

        /// <summary>
        /// 捨てる
        /// </summary>
        public override void SceneBackKeyDelegate()
        {
        }

        private void Start()
        {
            // 「メンテナンス情報」を押した時の挙動
            this.informationButton.OnOneClick(
                () =>
                {
                    // タップしたら開かなくする
                    this.webView.gameObject.SetActive(false);
                    AnnouncementScene.ChangeScene(false);
                });

            // 「公式サイト」を押した時の挙動
            this.officialSiteButton.OnOneClick(
                () =>
                {
                    Application.OpenURL("https://official-site.example");
                });

            // 「リトライ」を押した時の挙動
            this.RetryButton.OnOneClick(
                () =>
                {
                    this.RedirectTitle();
                });

            // 一定時間リトライボタンを押せないようにする
            var msTimer = Observable
                .Timer(TimeSpan.FromMilliseconds(this.retryMillisecond))
                .Subscribe(_ =>
                {
                    // リトライボタンを押せるようにする
                    this.RetryButton.interactable = true;
                    // This runs after retryMillisecond, which is 15000 ms. Nothing in this class
                    // turns the button or its text off again.
                    this.RetryText.enabled = true;
                });

            // フロントエンドからメンテナンス情報を書き出してそれを読み込む（Webviewでは文字サイズ変更が出来ないから、直接表示も無理）
            var maintenanceContents = MaintenanceContents.HTMLMessage;
            // The file is overwritten on each visit because append is false, so an earlier notice
            // is replaced.
            string path = Path.Combine(Application.persistentDataPath, "maintenance.html");
            Debug.Log(path);
            using (var writer = new StreamWriter(path, false))
            {
                writer.Write(maintenanceContents);
            }
            // The using block has already closed the writer, so the file is complete before the
            // web view is pointed at it.
            this.webView.Url = "file://" + path;
            this.webView.Init();
            this.webView.Load();

            // リトライ待ち時間の設定
            int retryTimer = MaintenanceContents.RetryTimer;
            // RetryTimer is in seconds, unlike retryMillisecond, and zero or a negative value
            // means no automatic redirect.
            if (retryTimer > 0)
            {
                var timer = Observable
                .Timer(TimeSpan.FromSeconds(retryTimer))
                .Subscribe(_ =>
                {
                    // AddTo(this) disposes the subscription when this object is destroyed, so
                    // leaving another way cancels the pending redirect.
                    this.RedirectTitle();
                }).AddTo(this);
            }
        }

        /// <summary>
        /// タイトルにリダイレクト
        /// </summary>
        private void RedirectTitle()
        {
            // TempDataManager・ゲーム内で保有している値を在るだけリセットしてから、リダイレクトを行う
            TempDataManager.ClearAll();
            this.webView.gameObject.SetActive(false);
            SceneBase<TitleScene>.ChangeScene();
        }

        /// <summary>
        /// 復帰時にメンテナンス終了を確認する
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            // Unity passes true when the app goes to the background and false when it returns;
            // only the return is acted on.
            if (pauseStatus)
            {
                Debug.Log("applicationWillResignActive or onPause");
            }
            else
            {
                Debug.Log("applicationDidBecomeActive or onResume");

                // 最終メンテナンス終了日時
                DateTime maintenanceEndTime = MaintenanceContents.EndTime;
                // A default DateTime has year 1, so an end time that was never set is skipped.
                // Otherwise, the player is sent to the title once TimeManager.Now reaches the end
                // time.
                if (maintenanceEndTime.Year > 1 && TimeManager.Now >= maintenanceEndTime)
                {
                    // タイトルに戻して再設定
                    this.RedirectTitle();
                }
            }
        }
    }
}
