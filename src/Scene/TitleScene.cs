/*
 * Runs the title screen. SceneStart checks for a rooted device, wires the buttons, and then starts
 * a chain of coroutines: logo, then the attention notice, then the background animation. Each step
 * advances `sequence`, and the start button reads it to decide whether a tap is ignored, skips the
 * animation or starts login. Login refreshes constants (and the user when registered) and then the
 * manifest. An unregistered player may first sign in to Google Play Games to restore an
 * identifier, and CheckRegistration then routes to the tutorial, the restoration dialogs, tutorial
 * recovery, or downloads followed by My Page. The static flags keep the logo and the attention
 * notice from showing again while the app process lives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Network;
using Minerel.Scene.Title;
using Minerel.Tutorial;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityNativeDeviceInfo;
using Random = UnityEngine.Random;

namespace Minerel.Scene
{
    [SceneManifest("Title", ClearHistory = true, LoadingScreenType = LoadingScreen.ScreenType.Opaque)]
    [TipsTag("common")]
    public class TitleScene : SceneBase<TitleScene>
    {
        /// <summary>
        /// The member order matters: the start button compares with &lt;=, so a tap during
        /// Initiaze, LogoShowing or AttentionShowing is ignored.
        /// </summary>
        public enum Sequence
        {
            Initiaze,
            LogoShowing,
            AttentionShowing,
            AnimationPlaying,
            Ready,
        }

        /// <summary>
        /// Upper bound for the random title voice profile; Random.Range with int arguments excludes
        /// the maximum, so the code adds 1 to reach profiles 1 through 30.
        /// </summary>
        private const int AvailableCharactersCount = 30;
        /// <summary>
        /// Voice profile used for the company voice that plays with the logo.
        /// </summary>
        private const int companyVoiceProfileId = 1;

        /// <summary>
        /// Current stage of the title flow. The coroutines write it; the start button and
        /// SkipBackAnimation read it.
        /// </summary>
        private Sequence sequence;

        [SerializeField] private GameObject titleAnimation;
        private Animator titleAnimator;
        [SerializeField] private AttentionView attentionView;
        [SerializeField] private LogoView logoView;
        [SerializeField] private TitleBannerController titleBanner;
        [SerializeField] private Text versionText;
        [SerializeField] private Text userIdText;
        [SerializeField] private Button changeDeviceButton;
        [SerializeField] private Button backupButton;
        [SerializeField] private Button clearCacheButton;
        [SerializeField] private Button informationButton;
        [SerializeField] private Button startButton;
        [SerializeField] private GameObject tapToStart;
        [SerializeField] private GameObject buttonBlocker;

        private GPGSManager gpgsManager;

        /// <summary>
        /// Set by SkipBackAnimation so that the wait in ShowAttention ends without waiting for the
        /// animator.
        /// </summary>
        private bool skipped;

        /// <summary>
        /// Static, so the value survives a reload of this scene, such as the one in TakeOverUser,
        /// and the logo and notice appear only once per process.
        /// </summary>
        private static bool logoViewShownOnce;
        private static bool attentionViewShownOnce;

        /// <summary>
        /// Activates the views that have not been shown yet before the first frame; SceneStart sets
        /// the same states again.
        /// </summary>
        private void Awake()
        {
            // ロゴビューは一度でたら消えるようにしてみる。
            if (!logoViewShownOnce)
            {
                logoView.gameObject.SetActive(true);
            }

            if (!attentionViewShownOnce)
            {
                attentionView.gameObject.SetActive(true);
            }

            titleAnimation.SetActive(true);
        }

        public override void SceneStart()
        {
            sequence = Sequence.Initiaze;
            skipped = false;
            // The animator is cached here because StartBackAnimation, SkipBackAnimation and
            // IsPlayingBackAnimation all use it.
            titleAnimator = this.titleAnimation.GetComponent<Animator>();
            logoView.gameObject.SetActive(!logoViewShownOnce);
            attentionView.gameObject.SetActive(!attentionViewShownOnce);
            titleBanner.Hide();

            // On a rooted device the method stops here: InitUI never runs, so the start button is
            // never wired and the only way forward is the quit dialog.
            if (CheckRoot()) return;

            InitUI();

            StartCoroutine(ShowLogo());

            // Attestation starts after the logo coroutine is queued; this class does not handle
            // its result.
            SafetyNet.Android.SafetyNetClient.Attest();
        }

        /// <summary>
        /// An empty or null ID gives "-" right-aligned in five characters. Any other ID is parsed
        /// as ulong and grouped by thousands, so "1234567" becomes "1,234,567".
        /// </summary>
        private static string UserIdString()
        {
            var userId = AuthUtil.GetUserId();
            if (string.IsNullOrEmpty(userId))
            {
                return string.Format("{0,5}", "-");
            }

            return string.Format("{0:#,0}", ulong.Parse(userId));
        }

        /// <summary>
        /// UI準備
        /// </summary>
        private void InitUI()
        {
            versionText.text = "Ver: " + Application.version;

            userIdText.text = "ID: " + UserIdString();

            // PressStart
            startButton.OnOneClick(() =>
            {
                // 間違えてタップしてしまうことの無いようにシーケンスが進む前にタップしても何もしない
                if (sequence <= Sequence.AttentionShowing)
                {
                    return;
                }

                // アニメーション中にタップしたらスキップ
                if (sequence == Sequence.AnimationPlaying)
                {
                    SkipBackAnimation();
                    return;
                }

                // STARTをタップした時にキャラクター名付きの挨拶が流れる。
                CallRandomCharaVoice();

                // Constants (and the user, when registered) are refreshed and the manifest is
                // downloaded before CallCheckRegistration decides where to go.
                RequestLogin(CallCheckRegistration);
            });

            // 全くプレイしたことない場合引継ぎと、インフォメーションボタンを消しておく
            if (TutorialData.GetTutorialFinished())
            {
                // The information button gets a handler only after the tutorial is finished; in
                // the other branch it is hidden. The cached My Page data is cleared here.
                informationButton.OnOneClick(() => AnnouncementScene.ChangeScene(false, false));
                TempDataManager.MyPageData.Clear();
            }
            else
            {
                // バックアップボタンも消しておく。
                informationButton.gameObject.SetActive(false);
                // Backup is hidden for players who have not finished the tutorial.
                backupButton.gameObject.SetActive(false);
            }

            // With no user ID there is no cache tied to an account, so the clear-cache button is
            // hidden rather than wired.
            var userId = AuthUtil.GetUserId();
            if (string.IsNullOrEmpty(userId))
            {
                clearCacheButton.gameObject.SetActive(false);
            }
            else
            {
                clearCacheButton.OnOneClick(() =>
                {
                    ClearAssetCache();
                });
            }

            changeDeviceButton.OnOneClick(() => ModelChangeInputScene.ChangeScene(SceneOption.None));
            backupButton.OnOneClick(() => ShowBackUpDialog());
            // CallCheckRegistration and SetIdentifierFromCloud both use gpgsManager. They can only
            // run after the start button, which is wired above, so the manager is always ready by
            // then.
            gpgsManager = new GPGSManager();
            gpgsManager.Prepare();
        }

        /// <summary>
        /// A registered player goes straight to CheckRegistration. An unregistered one sees a
        /// transparent loading screen while the Google Play Games sign-in runs. On success
        /// SetIdentifierFromCloud tries to restore an identifier before it calls CheckRegistration;
        /// on failure CheckRegistration runs directly. The loading handler may be null, so each use
        /// is guarded.
        /// </summary>
        private void CallCheckRegistration()
        {
            // 未登録の場合はGPGSへのサインインを試みる
            if (!AuthUtil.IsRegistered())
            {
                var loadingHandler = ModalScreenManager.I.GetLoadingHandler();
                if (loadingHandler != null) loadingHandler.Show(LoadingScreen.ScreenType.Transparent);
                gpgsManager.SignIn((bool a) =>
                {
                    if (loadingHandler != null) loadingHandler.Dispose();
                    if (a)
                    {
                        StartCoroutine(SetIdentifierFromCloud());
                    }
                    else
                    {
                        CheckRegistration();
                    }
                });
            }
            else
            {
                CheckRegistration();
            }
        }

        /// <summary>
        /// ロゴ表示。
        /// </summary>
        private IEnumerator ShowLogo()
        {
            // The first time, the logo shows with the company voice and the coroutine waits until
            // the logo view deactivates its own GameObject. The attention step then starts as a
            // new coroutine, so the stages always run in this order.
            sequence = Sequence.LogoShowing;

            if (!logoViewShownOnce)
            {
                logoView.gameObject.SetActive(true);
                logoView.Show();
                AudioManager.I.PlayVoiceSystem(companyVoiceProfileId, AudioManager.SystemVoiceId.Company);
                yield return new WaitWhile(() => logoView.gameObject.activeSelf);
                logoViewShownOnce = true;
            }
            else
            {
                logoView.gameObject.SetActive(false);
            }

            StartCoroutine(ShowAttention());
        }

        /// <summary>
        /// アテンション表示
        /// </summary>
        private IEnumerator ShowAttention()
        {
            // Same pattern as ShowLogo for the attention notice. After it, the BGM, the animation
            // trigger and the banner request all start in the same frame.
            sequence = Sequence.AttentionShowing;

            if (!attentionViewShownOnce)
            {
                attentionView.gameObject.SetActive(true);
                attentionView.Show();
                yield return new WaitWhile(() => attentionView.gameObject.activeSelf);
                attentionViewShownOnce = true;
            }
            else
            {
                attentionView.gameObject.SetActive(false);
            }

            // BGM鳴らし始め
            AudioManager.I.PlayBgm("bgm_024");

            // アニメーション開始
            StartBackAnimation();

            RequestTitleBanner();

            yield return null;  // triggerが効かない場合があるので1フレーム待つ
            // Taps only begin to skip from here on, one frame after the Standby trigger.
            sequence = Sequence.AnimationPlaying;

            // Ends when IsPlayingBackAnimation reports completion or the player skips, whichever
            // comes first.
            yield return new WaitWhile(() => IsPlayingBackAnimation() && !skipped);

            tapToStart.SetActive(true);

            // Tap To Start状態へ遷移
            sequence = Sequence.Ready;
        }

        private void StartBackAnimation()
        {
            // The animator uses this bool to leave its idle state and play the title animation.
            titleAnimator.SetBool("Standby", true);
        }

        /// <summary>
        /// CrossFade with duration 0 on layer 0 at normalized time 1 jumps straight to the end of
        /// Ani_Pre_Title. IsPlayingBackAnimation therefore reports false at once, and the skipped
        /// flag releases the wait as well.
        /// </summary>
        private void SkipBackAnimation()
        {
            if (sequence != Sequence.AnimationPlaying)
            {
                return;
            }

            // Stand_bye
            titleAnimator.CrossFade("Ani_Pre_Title", 0, 0, 1);
            skipped = true;
        }

        /// <summary>
        /// Reads layer 0. The Finish state counts as stopped; any state other than Ani_Pre_Title
        /// counts as still playing. Inside Ani_Pre_Title, playback continues while normalizedTime
        /// is below 1: 0.4 means playing, 1.0 means done.
        /// </summary>
        private bool IsPlayingBackAnimation()
        {
            var info = titleAnimator.GetCurrentAnimatorStateInfo(0);
            var isFinish = info.IsName("Base Layer.Finish");
            if (isFinish)
            {
                return false;
            }

            var isBackPose = info.IsName("Base Layer.Ani_Pre_Title");
            if (!isBackPose)
            {
                return true;    //常駐状態前は動いている扱いにしておく
            }
            var played = info.normalizedTime < 1;
            return played;
        }

        /// <summary>
        /// Success callback of RequestTitleBanner. It releases the button blocker first, so buttons
        /// are usable whether or not a banner appears. The banner stays hidden before the tutorial
        /// is finished, or when there is no banner data or an empty list.
        /// </summary>
        private void ShowTitleBanner()
        {
            buttonBlocker.SetActive(false);

            // チュートリアル未終了時は、TitleBannerを表示しない
            if (!TutorialData.GetTutorialFinished())
            {
                titleBanner.Hide();
                return;
            }

            if (Player.TitleBanner.IsNull() || Player.TitleBanner.Get.titleBanners.Count == 0)
            {
                titleBanner.Hide();
                return;
            }

            titleBanner.Show();
            titleBanner.SetBanner(Player.TitleBanner.Get);
        }

        /// <summary>
        /// With the tutorial unfinished the profile is always 1; otherwise it is any of 1 through
        /// 30.
        /// </summary>
        private void CallRandomCharaVoice()
        {
            var profileId = 1;  // 未プレイの場合は一に固定
            if (TutorialData.GetTutorialFinished())
            {
                profileId = Random.Range(1, AvailableCharactersCount + 1);
            }

            AudioManager.I.PlayVoiceSystem(profileId, AudioManager.SystemVoiceId.Title);
        }

        /// <summary>
        /// root化端末検知
        /// </summary>
        /// <returns></returns>
        private bool CheckRoot()
        {
            // Returns false right away on a normal device. On a rooted one it opens an OK-only
            // dialog (cancelButton is null) and quits when the result is true.
            if (RootCheckUtil.IsRoot() == false) return false;

            var arg = new OkCancelDialog.Argument
            {
                // 「デバイスにセキュリティ上の問題があります」
                title = Localize.I.Get("isRedTitle"),

                // 「デバイスにセキュリティ上の問題があります。アプリを終了します」
                description = Localize.I.Get("isRedBody"),

                // 「OK」
                okButton = OkCancelDialog.ButtonParameter.Ok(),
                cancelButton = null
            };

            // 「OkCancelDialog」を作成
            var obsOpen = DialogBase<OkCancelDialog, OkCancelDialog.Argument, bool>.OpenAsObservable(arg, false);

            obsOpen.Subscribe(result =>
            {
                // OKならアプリを落とす
                if (result)
                {
                    Quit();
                }
            });

            // True tells SceneStart to stop the title flow.
            return true;
        }

        /// <summary>
        /// タイトルバナーを取得する
        /// </summary>
        private void RequestTitleBanner()
        {
            // The blocker stays on until the banner request ends; both the success and the error
            // path switch it off.
            buttonBlocker.SetActive(true);

            var taskList = new NetworkManager.TaskListInfo(new TitleTask());
            // No loading screen, so the title animation stays visible while the banner loads.
            taskList.EnableLoadingScreen = false;
            taskList.OnSuccess += ShowTitleBanner;
            taskList.OnError += response =>
            {
                Debug.LogError("[TitleScene]TitleBanner更新失敗  Error: " + response.errorMessage);
                buttonBlocker.SetActive(false);
            };

            NetworkManager.I.Connect(taskList);
        }

        /// <summary>
        /// ログインをリクエスト
        /// </summary>
        private void RequestLogin(Action callback)
        {
            // ConstantsTask is always sent. UserTask is added only when the player is registered
            // and the identifier-registered preference key exists. On success the manifest
            // download runs and then the callback.
            var taskList = new List<ApiTask> { new ConstantsTask() };

            // user取得
            if (AuthUtil.IsRegistered() && PrefUtil.HasKey("Auth.IdentifierRegistered"))
            {
                taskList.Add(new UserTask());
            }

            var task = new NetworkManager.TaskListInfo(taskList);

            task.OnSuccess += () =>
            {
                AssetBundleManager.DownloadManifest(callback);
            };

            task.OnError += response =>
            {
                Debug.LogError("[TitleScene]User, SharedConstants更新失敗  Error: " + response.errorMessage);

                // For these two error codes, when authentication info exists without registration,
                // the identifier is deleted and the whole request is retried with the same
                // callback.
                if (response.error.code == 130003 ||
                    response.error.code == 180002)
                {
                    // アカウントが壊れている場合も改めてClientAuthからやり直してみる
                    if (AuthUtil.HasAuthenticationInfoWithoutRegistration())
                    {
                        // 要するにUUIDが古いんだろうなぁという前提の良く分からない処理
                        DeviceInfo.Instance.DeleteIdentifier();
                        Debug.Log("古いデータを消したので再ログイン");
                        RequestLogin(callback);
                        return;
                    }
                }

                // 壊れている場合は、壊れている旨のダイアログを出してアプリケーションを落とす
                if (response.error.code == 130003)
                {
                    // 「引継ぎまたはサポートセンター経由でお問い合わせください。」
                    var _ = IdentifierBrokenDialog.OpenAsObservable(true, true).Subscribe();
                    // Returning here means the retry dialog below is not shown for this code.
                    return;
                }

                // あとはリトライダイアログが出てくるように
                NetworkManager.ShowApiErrorDialog(response);
            };

            // Any other error reaches ShowApiErrorDialog above.
            NetworkManager.I.Connect(task);
        }

        /// <summary>
        /// 登録状況とチュートリアルの進行状況を確認して遷移する。
        /// </summary>
        private void CheckRegistration()
        {
            // CloudDataでログインかどうか
            // 初回検査はuuidは取れるけれどもクラウドデータに上げたuuidではない。
            var hasCloudData = AuthUtil.HasAuthenticationInfoWithoutRegistration() && !AuthUtil.GetCloudAuthData();

            if (hasCloudData)
            {
                // CloudDataログイン二回無いように
                AuthUtil.SetCloudAuthDataUsed();

                var request = new LoginTask();
                // Retry is off, so a failed login goes straight to OnError and to the tutorial
                // instead of a retry dialog.
                request.RetryEnabled = false;
                var login = new NetworkManager.TaskListInfo(request);
                Debug.Log("[CloudData Login] Start!!");

                login.OnSuccess += () =>
                {
                    Debug.Log("[CloudData Login] Success!!");
                    var userTask = new UserTask();
                    var userRequest = new NetworkManager.TaskListInfo(userTask);
                    Debug.Log("[CloudData UserTask] Start!!");

                    userRequest.OnSuccess += () =>
                    {
                        Debug.Log("[CloudData UserTask] Success!!");
                        // After login and user load, the account restoration dialog's bool result
                        // feeds RestorationCheck.
                        DialogBase<AccountRestrationDialog, Unit, bool>.OpenAsObservable().Subscribe((a) =>
                        {
                            RestorationCheck(a);
                        });
                    };
                    userRequest.OnError += _ =>
                    {
                        Debug.Log("[CloudData UserTask] Failed!!");
                        // Failure of either cloud request always falls back to a fresh start in
                        // the tutorial.
                        TutorialScene.ChangeScene();
                    };
                    NetworkManager.I.Connect(userRequest);
                };
                login.OnError += _ =>
                {
                    Debug.Log("[CloudData Login] Failed!!");
                    TutorialScene.ChangeScene();
                };

                NetworkManager.I.Connect(login);
                return;
            }

            if (!AuthUtil.IsRegistered())
            {
                TutorialScene.ChangeScene();
                return;
            }

            // Task中はフラグが立っているので最終判断には使えない
            // 終了済みかで判定
            if (!TutorialData.GetTutorialFinished())
            {
                // manifest更新
                AssetBundleManager.DownloadManifest(() =>
                {
                    // Masterデータ取得
                    AssetBundleManager.DownloadMasterData(() =>
                    {
                        // マスターをリセットする
                        Master.Reset();

                        // Only the EditSheets part of the tutorial assets is requested before
                        // progress recovery.
                        var downloadTutorialPart = (int)TutorialManager.DownloadPart.EditSheets;
                        TutorialManager.StartAssetDownload((TutorialManager.DownloadPart)downloadTutorialPart,
                            () =>
                            {
                                TutorialManager.I.RecoveryProgress();
                            });
                    });
                });
            }
            else
            {
                // manifestの更新
                // 他端末にてできた更新を反映するため、呼び出しが必要
                AssetBundleManager.DownloadManifest(() =>
                {
                    // Masterデータの最新取得
                    AssetBundleManager.DownloadMasterData(() =>
                    {
                        // マスターをリセットする
                        Master.Reset();

                        // AssetBundleの更新と取得。
                        AssetBundleManager.BulkDownloadAssets(
                            GoToMyPage,
                            null,
                            LoadingScreen.ScreenType.AssetDownload);
                    }, null, LoadingScreen.ScreenType.Transparent);
                });
            }
        }

        /// <summary>
        /// アセットバンドルのキャッシュを全削除する
        /// </summary>
        private void ClearAssetCache()
        {
            // Nothing is deleted until the player accepts the confirmation dialog.
            AssetBundleDialogHelper.ShowCacheClearConfirmDialog(() => StartCoroutine(OnAcceptClearAssetCache()));
        }

        /// <summary>
        /// Shows a transparent loading screen, waits for DeleteAllAssetBundle to finish, hides the
        /// screen, and then shows the completion dialog.
        /// </summary>
        private IEnumerator OnAcceptClearAssetCache()
        {
            // ローディング表示
            var loadingHandler = ModalScreenManager.I.GetLoadingHandler();
            if (loadingHandler != null) loadingHandler.Show(LoadingScreen.ScreenType.Transparent);

            // キャッシュ削除
            yield return AssetBundleManager.DeleteAllAssetBundle();

            // ローディング非表示
            if (loadingHandler != null) loadingHandler.Dispose();

            // 完了ダイアログ
            AssetBundleDialogHelper.ShowCacheClearCompleteDialog(() => { }, null);
        }

        /// <summary>
        /// Refreshes the manifest first. With nothing to update it only shows the already-completed
        /// dialog; otherwise a confirmation leads to a bulk download and then a completion dialog.
        /// </summary>
        private void PredownloadAssetBundle()
        {
            AssetBundleManager.DownloadManifest(() =>
            {
                // 全ダウンロード完了済みで、ダウンロード更新もない
                if (!AssetBundleManager.HasUpdateAsset())
                {
                    AssetBundleDialogHelper.ShowDownloadAlreadyCompletedDialog(null);
                    return;
                }

                AssetBundleDialogHelper.ShowDownloadConfirmDialog(() => AssetBundleManager.BulkDownloadAssets(() =>
                {
                    AssetBundleDialogHelper.ShowDownloadingCompleteDialog(() => { });
                }, (error) => { }, LoadingScreen.ScreenType.AssetDownload));
            });
        }

        private void GoToMyPage()
        {
            MyPageScene.ChangeScene();
        }

        /// <summary>
        /// アカウント引き継ぎ認証後、引継ぎが終了Flagが立っていた場合の追加処理
        /// </summary>
        private void TakeOverUser()
        {
            // Marks the account registered and the tutorial completed and finished, then reloads
            // this scene. The reload reaches the registered, tutorial-finished path, and the
            // static flags skip the logo and notice if they were already shown.
            AuthUtil.SetRegistered();
            TutorialData.SetTurorialProgress(TutorialProgress.ProgressCompleted);
            TutorialData.SetTutorialFinished(true);
            TitleScene.ChangeScene();
        }

        /// <summary>
        /// Polls each frame until the device info callback gives a non-empty string; an empty
        /// result leaves it waiting. If the device info is "default" or differs from the stored
        /// identifier, it calls CheckRegistration without changes. Otherwise it fetches the
        /// identifier the same way. "default" again leads to CheckRegistration without changes, and
        /// any other value is set on DeviceInfo before CheckRegistration. Each path ends in a
        /// single CheckRegistration call.
        /// </summary>
        private IEnumerator SetIdentifierFromCloud()
        {
            //deviceinfoである程度一致確認をして、一致していればDeviceinfo情報をもとにしてIdentifierを取得している
            //一致していなくてもIdentiferを取得する事で念の為処理を行っています。
            var deviceinfoString = string.Empty;
            StartCoroutine(gpgsManager.GetDeviceinfo((string callbackString) =>
            {
                deviceinfoString = callbackString;
            }));


            while (string.IsNullOrEmpty(deviceinfoString))
            {
                yield return null;
            }

            if (deviceinfoString == "default" || deviceinfoString != AuthUtil.GetGPGSIdentifier())
            {
                Debug.Log(deviceinfoString + "と" + AuthUtil.GetGPGSIdentifier() + "は一致していません");
                CheckRegistration();
                yield break;
            }

            var identifierString = string.Empty;
            StartCoroutine(gpgsManager.GetIdentifier((string callbackString) =>
            {
                identifierString = callbackString;
            }));


            while (string.IsNullOrEmpty(identifierString))
            {
                yield return null;
            }

            if (identifierString == "default")
            {
                CheckRegistration();
                yield break;
            }
            Debug.Log("identifierString をSetします。");
            DeviceInfo.Instance.SetIdentifier(identifierString);
            CheckRegistration();
        }

        /// <summary>
        /// True asks the player to confirm restoration: OK runs TakeOverUser. False asks the player
        /// to confirm going back: OK starts the tutorial. Cancel in either dialog reopens the
        /// account restoration dialog, which calls this method again, so the player loops until
        /// they confirm one choice.
        /// </summary>
        private void RestorationCheck(bool execute)
        {
            if (execute)
            {
                //「アカウント復旧を実行しますか？」
                var arg = new OkCancelDialog.Argument
                {
                    title = Localize.I.Get("RestrationDialogExecuteTitle"),

                    //「復旧を実行すると、説明欄中の注意事項もご確認ください」
                    description = Localize.I.Get("RestrationDialogExecuteBody"),

                    //「復旧を実行する」
                    okButton = new OkCancelDialog.ButtonParameter
                    {
                        text = Localize.I.Get("RestrationDialogExecuteConfirm"),
                        color = OkCancelDialog.ButtonColor.Yellow
                    },

                    cancelButton = OkCancelDialog.ButtonParameter.Cancel()

                };
                DialogBase<OkCancelDialog, OkCancelDialog.Argument, bool>
                   .OpenAsObservable(arg).Subscribe(a =>
                   {
                       if (a)
                       {
                           TakeOverUser();
                       }
                       else
                       {
                           DialogBase<AccountRestrationDialog, Unit, bool>.OpenAsObservable().Subscribe(RestorationCheck);
                       }
                   });
            }
            else
            {
                //「アカウント復旧先の選択を戻す場合は？」
                var arg = new OkCancelDialog.Argument
                {
                    title = Localize.I.Get("RestrationDialogCancelTitle"),

                    //「アカウント選択に戻ります」
                    description = Localize.I.Get("RestrationDialogCancelBody"),

                    okButton = new OkCancelDialog.ButtonParameter
                    {
                        text = Localize.I.Get("Ok"),
                        color = OkCancelDialog.ButtonColor.Yellow
                    },

                    cancelButton = OkCancelDialog.ButtonParameter.Cancel()
                };

                DialogBase<OkCancelDialog, OkCancelDialog.Argument, bool>
                    .OpenAsObservable(arg).Subscribe(a =>
                    {
                        if (a)
                        {
                            // チュートリアルへ
                            TutorialScene.ChangeScene();
                        }
                        else
                        {
                            DialogBase<AccountRestrationDialog, Unit, bool>.OpenAsObservable().Subscribe(RestorationCheck);
                        }
                    });
            }
        }

        /// <summary>
        /// While the attention view is active the back key does nothing; at other times it asks
        /// before quitting.
        /// </summary>
        public override void SceneBackKeyDelegate()
        {
            //アテンションビュー中はバックキーを押されても無視する
            if (attentionView.gameObject.activeSelf) return;

            Dialog.OkCancelDialog.ShowSimpleDialog(
                Localize.I.Get("ApplicationQuitTitle"),
                Localize.I.Get("ApplicationQuitBody"))
            .Subscribe(result =>
            {
                // OKならアプリを落とす
                if (result)
                {
                    Quit();
                }
            });
        }

        /// <summary>
        /// On OK, the current device identifier is saved to the cloud through AuthUtil.SaveCloud;
        /// cancel does nothing.
        /// </summary>
        private void ShowBackUpDialog()
        {
            //「アカウント引き継ぎを実行しますか？」
            var arg = new OkCancelDialog.Argument
            {
                title = Localize.I.Get("GooglePlayGamesTakeOverTitle"),

                //「Google Play ゲームに紐づいているデータに、今のデータを上書きいたします。」
                description = Localize.I.Get("GooglePlayGamesTakeOverBody"),

                //「引き継ぎ方法を変える」
                okButton = new OkCancelDialog.ButtonParameter
                {
                    text = Localize.I.Get("GooglePlayGamesTakeOverTrue"),
                    color = OkCancelDialog.ButtonColor.Yellow
                },

                cancelButton = OkCancelDialog.ButtonParameter.Cancel()

            };
            DialogBase<OkCancelDialog, OkCancelDialog.Argument, bool>
               .OpenAsObservable(arg).Subscribe(a =>
               {
                   if (a)
                   {
                       AuthUtil.SaveCloud(DeviceInfo.Instance.GetIdentifier());
                   }
               });
        }

        // マスク中非表示
        public override void Mask()
        {
            // The base class masks first; then the title animation is hidden so it does not show
            // through the mask.
            base.Mask();
            titleAnimation.SetActive(false);
        }

        // マスク解除で再表示
        public override void Unmask()
        {
            base.Unmask();
            // Reactivated after the base unmask, matching the order in Mask.
            titleAnimation.SetActive(true);
        }

        /// <summary>
        /// アプリケーションを終了する
        /// </summary>
        private static void Quit()
        {
            // Static and shared by the root dialog and the back-key dialog.
            Application.Quit();
        }
    }
}
