/*
 * Runs batches of API tasks in order on one coroutine. Each batch waits in taskInfoQueue, so a
 * Connect call made while a run is active only waits its turn. For each batch the coroutine first
 * waits out any SafetyNet attestation and any loss of connection. It then puts a constants or
 * login task ahead of an authenticated task when the token has expired, skips task types whose
 * cache entry is still live, and runs each task. Client errors go to the batch's own error
 * callback. Other errors go to CommonErrorHandling, which shows a dialog, changes scene or asks
 * for an automatic retry. After each batch it may update assets, signals success through
 * TaskListInfo and decides again whether the loading screen should show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pathfinding.Serialization.JsonFx;
using SafetyNet.Android;
using Minerel.Asset;
using Minerel.Dialog;
using Minerel.GUI;
using static Minerel.GUI.LoadingScreen;
using Minerel.Model;
using Minerel.Model.Constants;
using Minerel.Network;
using Minerel.Scene;
using UniRx;
using UnityEngine;

namespace Minerel.Manager
{
    /// <summary>
    /// Persistent singleton whose entry point is Connect. A coroutine is started only when the
    /// batch queue is empty, and that coroutine keeps taking batches added while it runs, so
    /// batches from separate Connect calls never run side by side.
    /// </summary>
    public class NetworkManager : PersistentSingleton<NetworkManager>
    {
        /// <summary>
        /// One batch of API tasks plus its completion signals. Subscribers receive one Unit and
        /// then completion when the whole batch succeeds. Failed sends completion with no value.
        /// </summary>
        public class TaskListInfo : IObservable<Unit>
        {
            /// <summary>
            /// Backs the IObservable side. Both Succeed and Failed complete it.
            /// </summary>
            Subject<Unit> subject = new Subject<Unit>();

            /// <summary>
            /// Raised after the subject completes on success. AsyncTaskListCoroutine also attaches
            /// handlers here that record cache expiry for cacheable tasks, so those entries are
            /// written only when the whole batch succeeds.
            /// </summary>
            public event Action OnSuccess;
            /// <summary>
            /// With no handler attached, Failed falls back to ShowApiErrorDialog with no target
            /// list, whose OK button returns to the title scene.
            /// </summary>
            public event Action<ErrorResponse> OnError;

            /// <summary>
            /// Wraps a single task in a one-item list. Both constructors default to no asset-update
            /// check and a visible loading screen.
            /// </summary>
            public TaskListInfo(ApiTask task)
            {
                var list = new List<ApiTask>();
                list.Add(task);
                this.TaskList = list;
                this.CheckAssetUpdate = false;
                this.EnableLoadingScreen = true;
            }
            /// <summary>
            /// The list is stored as given. It must hold at least one task, because the coroutine
            /// peeks its copy without checking for emptiness.
            /// </summary>
            public TaskListInfo(List<ApiTask> list)
            {
                this.TaskList = list;
                this.CheckAssetUpdate = false;
                this.EnableLoadingScreen = true;
            }

            public List<ApiTask> TaskList { get; private set; }
            /// <summary>
            /// When true, the coroutine runs an asset bundle check after this batch and after every
            /// later batch in the same run.
            /// </summary>
            public bool CheckAssetUpdate { get; set; }
            /// <summary>
            /// The transparent loading screen stays up while any queued batch has this set.
            /// </summary>
            public bool EnableLoadingScreen { get; set; }

            public IDisposable Subscribe(IObserver<Unit> observer)
            {
                return subject.Subscribe(observer);
            }

            /// <summary>
            /// Subscribers see the Unit and the completion before any OnSuccess handler runs,
            /// including the handlers that record cache entries.
            /// </summary>
            public void Succeed()
            {
                subject.OnNext(Unit.Default);
                subject.OnCompleted();
                if (OnSuccess != null)
                {
                    OnSuccess();
                }
            }

            /// <summary>
            /// A failure sends completion only, with no value.
            /// </summary>
            public void Failed(ErrorResponse errorResponse)
            {
                subject.OnCompleted();
                if (OnError != null)
                {
                    OnError(errorResponse);
                }
                else
                {
                    ShowApiErrorDialog(errorResponse);
                }
            }
        }

        /// <summary>
        /// Shape of the JSON error body. GetErrorInfo deserializes server responses into it.
        /// </summary>
        public class ErrorResponse
        {
            /// <summary>
            /// Text used when a code has no entry in the shared error table. GetErrorMessage also
            /// returns it when parsing throws.
            /// </summary>
            public static readonly string undefinedErrorMessage = "UNDEFINED ERROR MESSAGE";

            public class Error
            {
                public int code { get; set; }
                public string message { get; set; }
            }

            public Error error { get; set; }

            /// <summary>
            /// errorCodeからエラーメッセージを取得する
            /// </summary>
            public string errorMessage
            {
                get
                {
                    // Three fallbacks apply in order: no error object, no shared error table
                    // loaded, and a code missing from the table. Only a code present in
                    // SharedConstants errors yields its configured message.
                    if (this.error == null)
                    {
                        return "エラー内容が見つかりません。";
                    }

                    var constsErrors = SharedConstants.I.errors;
                    if (constsErrors == null)
                    {
                        return string.Format("共通エラー定義が読み込めませんでした。 code:{0}", error.code);
                    }

                    // Takes the first table entry whose errorCode equals the response code. A code
                    // with no entry falls through to undefinedErrorMessage.
                    var errorModel = constsErrors.Find(constError => constError.errorCode == this.error.code);
                    if (errorModel != null)
                    {
                        return errorModel.errorMessage;
                    }
                    else
                    {
                        return ErrorResponse.undefinedErrorMessage;
                    }
                }
            }
        }
        /// <summary>
        /// Real-time seconds a batch waits for an attestation in progress before treating it as a
        /// timeout.
        /// </summary>
        const float TimeoutForSafetyNetAttesting = 20.0f;   //SafetyNetのAttest待ち時間
        /// <summary>
        /// Automatic retries of a failing task before the player is asked. With 3, a task runs up
        /// to four times: the first attempt plus three retries, each one second apart.
        /// </summary>
        public int RetryLimit = 3;
        /// <summary>
        /// Only CommonErrorHandling sets this, and the coroutine reads it right after the call. The
        /// coroutine resets it to false before each call, so any case that never sets it ends the
        /// batch.
        /// </summary>
        bool isNeedRetrying;
        /// <summary>
        /// Chooses which task is put in for an authenticated task without a valid token. When
        /// false, ConstantsTask goes in and the flag is set. When true, LoginTask goes in and the
        /// flag is cleared. As a field, the alternation carries across batches.
        /// </summary>
        bool refreshedConstans;
        /// <summary>
        /// The head is the batch now running. It stays queued until that batch finishes, so a
        /// non-zero Count tells Connect that a run is in progress.
        /// </summary>
        Queue<TaskListInfo> taskInfoQueue = new Queue<TaskListInfo>();
        /// <summary>
        /// Maps a task type name to its expiry time in TimeManager.ClientTimeStamp units. Tasks of
        /// the same class share one entry.
        /// </summary>
        Dictionary<string, long> cacheList = new Dictionary<string, long>();
        /// <summary>
        /// Assigned by the coroutine's using statement and disposed when the coroutine exits.
        /// UpdateLoadingScreenMode shows or hides the screen through it.
        /// </summary>
        LoadingScreen.Handler loadingScreenHandler;

        #region API Error Reponse Parser


        /// <summary>
        /// A parse failure is logged and replaced by a new ErrorResponse whose error is null.
        /// errorMessage reports that as not found, and CommonErrorHandling treats it like an
        /// expired login.
        /// </summary>
        private ErrorResponse GetErrorInfo(string responseText)
        {
            try
            {
                ErrorResponse errorInfo = (ErrorResponse)JsonReader.Deserialize(responseText, typeof(ErrorResponse));
                return errorInfo;
            }
            catch (Exception ex)
            {
                Debug.LogError("[ApiTask] cannot parse responseText into ErrorResponse: " + ex.Message);
            }
            return new ErrorResponse();
        }

        #endregion

        #region アクセッサ

        /// <summary>
        /// Set while a batch coroutine works. It is false while the offline retry dialog is open,
        /// after a run ends, and after the player declines a retry.
        /// </summary>
        public bool ApiRunning { get; private set; }

        /// <summary>
        /// Static so it can be read without the instance. Awake sets it to 3001 and copies it to
        /// the OAuth token.
        /// </summary>
        public static int SignaturePort { get; set; }

        public bool Logined
        {
            get
            {
                // Login state comes only from the stored OAuth token's expiry check.
                // CommonErrorHandling zeroes ExpireAt on login errors.
                return !OAuth2MacRails.OAuth2MacToken.Instance.IsExpired();
            }
        }
        #endregion

        public override void Awake()
        {
            base.Awake();
            SignaturePort = 3001;
            // Copies the port to the token instance during Awake, before any batch can run.
            OAuth2MacRails.OAuth2MacToken.Instance.SignaturePort = SignaturePort;
        }

        /// <summary>
        /// 接続
        /// </summary>
        public void Connect(TaskListInfo info)
        {
            // A non-empty queue means a coroutine is already draining it, so the new batch just
            // waits behind the others.
            if (taskInfoQueue.Count > 0)
            {
                taskInfoQueue.Enqueue(info);
            }
            else
            {
                // When shared constants are not loaded yet, a constants batch is queued ahead of
                // the caller's batch and inherits its loading-screen setting, so it runs first.
                if (SharedConstants.I == null)
                {
                    taskInfoQueue.Enqueue(new TaskListInfo(new ConstantsTask())
                    {
                        EnableLoadingScreen = info.EnableLoadingScreen
                    });
                }

                // The coroutine enqueues info itself and runs synchronously up to its first yield,
                // so loadingScreenHandler is assigned before UpdateLoadingScreenMode below uses
                // it.
                StartCoroutine(AsyncTaskListCoroutine(info));
            }
            UpdateLoadingScreenMode();
        }

        /// <summary>
        /// Drains taskInfoQueue one batch at a time. It exits when the queue is empty, when
        /// attestation fails, or when the player declines a retry. The last two clear every queued
        /// batch and return to the title scene.
        /// </summary>
        IEnumerator AsyncTaskListCoroutine(TaskListInfo taskinfo)
        {
            taskInfoQueue.Enqueue(taskinfo);
            var requireAssetUpdateCheck = false;
            using (this.loadingScreenHandler = ModalScreenManager.I.GetLoadingHandler())
            {
                ApiRunning = true;

                //SafetyNetのAttest待ち
                if (SafetyNetClient.IsAttesting)
                {
                    // Waits until attestation ends or 20 real-time seconds pass, whichever comes
                    // first.
                    float timeoutTime = Time.realtimeSinceStartup + NetworkManager.TimeoutForSafetyNetAttesting;
                    yield return new WaitWhile(() => SafetyNetClient.IsAttesting && Time.realtimeSinceStartup < timeoutTime);                    
                }
                //SafetyNetのAttest失敗orタイムアウトした場合終了
                if (SafetyNetClient.IsAttesting || SafetyNetClient.IsAttestFailed())
                {
                    // An attestation still running after the wait counts as a timeout. Either case
                    // drops every queued batch, including ones from later Connect calls, and OK
                    // returns to the title scene.
                    Debug.LogError("SafetyNetのAttest失敗orタイムアウト");
                    DialogUtil.showOkDialog(
                            Minerel.GUI.Localize.I.Get("Error"),
                            Minerel.GUI.Localize.I.Get("AttestFailed"),
                            () =>
                            {
                                TitleScene.ChangeScene();
                            },
                            null,
                            true,
                            true
                        );
                    taskInfoQueue.Clear();
                    yield break;
                }

                // 自動リトライ制御
                var retryCounter = 0;
                do
                {
                    // Outer loop: one pass per batch, always the queue head. The head is removed
                    // only at the end of the pass.
                    TaskListInfo info = taskInfoQueue.Peek();
                    // Copies the batch's tasks, so dequeuing here leaves TaskList unchanged.
                    Queue<ApiTask> taskQueue = new Queue<ApiTask>(info.TaskList);
                    var isSuccess = true;
                    retryCounter = 0;

                    if (info.CheckAssetUpdate)
                    {
                        requireAssetUpdateCheck = true;
                    }

                    // Inner loop: one pass per attempt at the head task. continue jumps to the
                    // Count check, so a task that is neither dequeued nor cleared is tried again.
                    do
                    {
                        // 端末がオフラインなら中断
                        var waitingCount = 0;
                        // Polls every half second. The break fires when waitingCount reaches 31,
                        // so the wait lasts about 15.5 seconds if the device stays offline.
                        while (Application.internetReachability == NetworkReachability.NotReachable)
                        {
                            yield return new WaitForSeconds(0.5f);
                            waitingCount++;
                            if (waitingCount > 30)
                            {
                                break;
                            }
                        }
                        // ApiRunning is false while the player chooses. Retry re-runs the offline
                        // wait for the same task. Declining drops every batch and ends the run.
                        if (Application.internetReachability == NetworkReachability.NotReachable)
                        {
                            this.ApiRunning = false;
                            var retry = false;
                            yield return ShowRetryDialig((result) => retry = result);
                            this.ApiRunning = retry;
                            if (retry)
                            {
                                continue;
                            }
                            else
                            {
                                TitleScene.ChangeScene();
                                taskInfoQueue.Clear();
                                yield break;
                            }
                        }

                        // Marks a task put in ahead of the original. When such a task succeeds,
                        // the original stays at the head and runs next.
                        var interruption = false;

                        ApiTask task = taskQueue.Peek();
                        // With no valid token and a task that needs auth, the first pass runs
                        // ConstantsTask, the next runs LoginTask, and once Logined is true the
                        // original task runs. A LoginTask is never replaced.
                        if (task.RequireAuth && !Logined && !(task is LoginTask))
                        {
                            if (this.refreshedConstans)
                            {
                                task = new LoginTask();
                                this.refreshedConstans = false;
                            }
                            else
                            {
                                task = new ConstantsTask();
                                this.refreshedConstans = true;
                            }
                            interruption = true;
                        }

                        // The type name is the cache key.
                        string taskName = task.GetType().Name;
                        Debug.Log(taskName);
                        // キャッシュチェック
                        if (task.CacheEnabled && cacheList.ContainsKey(taskName))
                        {
                            // A live entry skips the task without sending a request. An expired
                            // entry is removed, so the task runs and can be cached again.
                            long expiryTime = cacheList[taskName];
                            if (TimeManager.ClientTimeStamp < expiryTime)
                            {
                                Debug.Log("[NetworkManager] " + taskName + " Cache Enable");
                                taskQueue.Dequeue();
                                continue;
                            }

                            cacheList.Remove(taskName);
                        }

                        if (task.CacheEnabled)
                        {
                            // Registers cache recording to run when the whole batch succeeds. A
                            // task retried several times adds several handlers, and the
                            // ContainsKey check stops Add from throwing on the repeated key.
                            info.OnSuccess += () =>
                            {
                                if (!cacheList.ContainsKey(taskName))
                                {
                                    cacheList.Add(taskName, task.CacheLifetime + TimeManager.ClientTimeStamp);
                                    Debug.Log("[NetworkManager] " + taskName + " Add Cache");
                                }
                            };
                        }

                        // 処理実行
                        yield return task.StartTask();

                        if (task.Success)
                        {
                            // A task that was put in ahead is not dequeued, which leaves the
                            // original at the head. Each success resets the counter, so RetryLimit
                            // counts consecutive failures.
                            if (!interruption)
                            {
                                taskQueue.Dequeue();
                            }
                            retryCounter = 0;
                        }
                        else
                        {
                            // Client errors go straight to the batch's own error handling and are
                            // never retried. The remaining tasks are dropped.
                            if (task.Error == ApiTask.ErrorType.ClientError)
                            {
                                taskQueue.Clear();
                                isSuccess = false;
                                info.Failed(GetErrorInfo(task.ResponseText));
                            }
                            else
                            {
                                // Other errors go through CommonErrorHandling, which starts any
                                // dialog or scene change and decides whether to retry. When it
                                // does not retry, the batch ends without Succeed or Failed being
                                // called.
                                this.isNeedRetrying = false;
                                this.CommonErrorHandling(task);
                                if (!this.isNeedRetrying)
                                {
                                    taskQueue.Clear();
                                    isSuccess = false;
                                }
                                else
                                {
                                    // With RetryLimit 3, failures raise the counter to 1, 2 and 3,
                                    // each followed by a one-second real-time pause, and the
                                    // fourth failure reaches the dialog.
                                    if (retryCounter < RetryLimit)
                                    {
                                        Debug.Log("Auto Retry" + task.Path);
                                        retryCounter++;
                                        yield return new WaitForSecondsRealtime(1.0f);
                                    }
                                    else
                                    {
                                        // When the limit is reached, the player decides. Choosing
                                        // retry resets the counter. Choosing no changes scene and
                                        // drops every queued batch.
                                        var declined = false;
                                        yield return ShowRetryDialig((result) =>
                                        {
                                            if (result)
                                            {
                                                retryCounter = 0;
                                            }
                                            else
                                            {
                                                TitleScene.ChangeScene();
                                                declined = true;
                                            }
                                        });
                                        // The callback runs inside the awaited dialog, so declined
                                        // is already set when this check runs.
                                        if (declined)
                                        {
                                            this.ApiRunning = false;
                                            taskInfoQueue.Clear();
                                            yield break;
                                        }
                                    }
                                }

                            }
                        }
                    } while (taskQueue.Count > 0);

                    // The flag is declared outside the outer loop, so once any batch asks for it,
                    // every later batch in this run also checks asset bundles.
                    if (requireAssetUpdateCheck)
                    {
                        // assetupdate
                        bool isAssetUpdate = true;
                        while (isAssetUpdate)
                        {
                            // Both callbacks clear the flag, so the check runs once, and a failure
                            // ends the wait just as success does.
                            AssetBundleUpdateHelper.CheckAndUpdate(() => isAssetUpdate = false,
                                (ex) => isAssetUpdate = false);
                            yield return new WaitUntil(() => !isAssetUpdate);
                        }
                    }

                    // Runs after every batch, whether it succeeded or not.
                    yield return AssetBundleManager.UpdateCharacterAssets();
                    if (isSuccess)
                    {
                        // Succeed also runs the cache-recording handlers through OnSuccess.
                        info.Succeed();
                    }
                    // The batch leaves the queue only now, after its callbacks. A Connect call
                    // from inside a callback therefore sees a non-empty queue and joins this loop
                    // instead of starting a second coroutine.
                    taskInfoQueue.Dequeue();
                    // Recomputed after each batch from the batches still waiting.
                    UpdateLoadingScreenMode();

                } while (taskInfoQueue.Count > 0);
                this.ApiRunning = false;
            }
        }

        void UpdateLoadingScreenMode()
        {
            // The screen stays up while any queued batch wants it, including the one running. A
            // silent batch queued behind a visible one keeps the screen shown until the visible
            // batch leaves the queue.
            var loadingScreenModalRequred = taskInfoQueue.Any(ti => ti.EnableLoadingScreen);

            if (loadingScreenModalRequred)
            {
                this.loadingScreenHandler.Show(LoadingScreen.ScreenType.Transparent);
            }
            else
            {
                this.loadingScreenHandler.Hide();
            }
        }

        #region 共通エラー処理

        /// <summary>
        /// Sets isNeedRetrying to true only in cases that allow a retry. Every other case leaves
        /// the false the caller set, so the batch ends after whatever dialog or scene change the
        /// case starts.
        /// </summary>
        private void CommonErrorHandling(ApiTask task)
        {
            switch (task.Error)
            {
                case ApiTask.ErrorType.LoginError:
                    {
                        ErrorResponse errorResponse = GetErrorInfo(task.ResponseText);
                        if (errorResponse.error != null) // error がない場合は期限切れ
                        {
                            // Code 180002 opens the identifier dialog. The listed codes start a
                            // new SafetyNet attestation without retrying. Any other code is
                            // handled the same way as a missing error object.
                            switch ((errorResponse.error).code)
                            {
                                case 180002:
                                    {
                                        Debug.Log("[NetWorkManager]Identifier is broken");
                                        IdentifierBrokenDialog.OpenAsObservable().Subscribe();
                                        this.isNeedRetrying = false;
                                        break;
                                    }

                                case 180011:
                                case 180012:
                                case 180004:
                                case 180005:
                                case 180006:
                                case 180007:
                                case 180008:
                                case 180009:
                                case 180010:
                                    {
                                        SafetyNetClient.Attest();
                                        break;
                                    }
                                default:
                                    {
                                        Debug.Log("[NetWorkManager]ログイン期限切れ リトライ:" + task.RetryEnabled);
                                        this.isNeedRetrying = task.RetryEnabled;
                                        // Clears the stored expiry before any retry, so the
                                        // retried task meets the coroutine's Logined check again.
                                        OAuth2MacRails.OAuth2MacToken.Instance.ExpireAt = 0;
                                        // When the task may not retry, a single-button dialog
                                        // sends the player to the title scene whatever the result.
                                        if (!this.isNeedRetrying)
                                        {
                                            var arg = new
                                                OkCancelDialog.Argument
                                            {
                                                title = Localize.I.Get("ApiUnauthorizedHeader"),
                                                description = Localize.I.Get("ApiUnauthorizedBody"),
                                                okButton =
                                                    new OkCancelDialog.ButtonParameter
                                                    {
                                                        text = Localize.I.Get("submitInJapanese"),
                                                        color =
                                                    OkCancelDialog.ButtonColor.Yellow
                                                    },
                                                cancelButton = null
                                            };
                                            OkCancelDialog.OpenAsObservable(arg).Subscribe(
                                                    result =>
                                                    {
                                                        SceneBase<TitleScene>.ChangeScene();
                                                    });
                                        }

                                        break;
                                    }
                            }
                        }
                        else
                        {
                            // Same handling as the default code branch above.
                            Debug.Log("[NetWorkManager]ログイン期限切れ リトライ:" + task.RetryEnabled);
                            this.isNeedRetrying = task.RetryEnabled;
                            OAuth2MacRails.OAuth2MacToken.Instance.ExpireAt = 0;
                            if (!this.isNeedRetrying)
                            {
                                var arg = new
                                    OkCancelDialog.Argument
                                {
                                    title = Localize.I.Get("ApiUnauthorizedHeader"),
                                    description = Localize.I.Get("ApiUnauthorizedBody"),
                                    okButton =
                                        new OkCancelDialog.ButtonParameter
                                        {
                                            text = Localize.I.Get("submitInJapanese"),
                                            color =
                                        OkCancelDialog.ButtonColor.Yellow
                                        },
                                    cancelButton = null
                                };
                                OkCancelDialog.OpenAsObservable(arg).Subscribe(
                                        result =>
                                        {
                                            SceneBase<TitleScene>.ChangeScene();
                                        });
                            }
                        }

                        break;
                    }
                case ApiTask.ErrorType.AccessForbidden:
                    {
                        Debug.Log("[NetWorkManager]AccessForbidden");
                        // Shows the server's mapped message with only the cancel-side OK button.
                        // Closing the dialog returns to the title scene, and the batch is not
                        // retried.
                        var errorResponse = this.GetErrorInfo(task.ResponseText);
                        var arg = new OkCancelDialog.Argument
                        {
                            title = Localize.I.Get("Error"),
                            description = errorResponse.errorMessage,
                            okButton = null,
                            cancelButton = OkCancelDialog.ButtonParameter.Ok()
                        };
                        OkCancelDialog.OpenAsObservable(arg).Subscribe(
                                result =>
                                {
                                    SceneBase<TitleScene>.ChangeScene();
                                });
                        this.isNeedRetrying = false;
                        break;
                    }

                case ApiTask.ErrorType.NeedVersionUp:
                    {

                        UnityEngine.Debug.LogWarning("hogehogehogehoge");

                        // The only button opens the store page and then returns to the title
                        // scene.
                        var arg = new OkCancelDialog.Argument
                        {
                            title = Localize.I.Get("appUpdateTitle"),
                            description = Localize.I.Get("appUpdateBody"),
                            okButton =
                                new OkCancelDialog.ButtonParameter
                                {
                                    text = Localize.I.Get("appUpdateSubmit"),
                                    color =
                                OkCancelDialog.ButtonColor.Yellow
                                },
                            cancelButton = null
                        };
                        OkCancelDialog.OpenAsObservable(arg).Subscribe(
                                result =>
                                {
                                    Application.OpenURL(GameDefine.ApplicationStoreUrl);
                                    SceneBase<TitleScene>.ChangeScene();
                                });
                        this.isNeedRetrying = false;
                        break;
                    }

                case ApiTask.ErrorType.Maintenance:
                    {
                        // A positive RetryInterval becomes the maintenance screen's timer, and a
                        // non-empty server message replaces its text. Otherwise
                        // MaintenanceContents keeps its current values.
                        var retryInterval = task.RetryInterval;
                        if (retryInterval > 0)
                        {
                            MaintenanceContents.RetryTimer = retryInterval;
                        }
                        if (!string.IsNullOrEmpty(task.ResponseText))
                        {
                            var contents = JsonReader.Deserialize(task.ResponseText, typeof(MaintenanceResponse)) as MaintenanceResponse;
                            if (contents != null && !string.IsNullOrEmpty(contents.maintenance.message))
                            {
                                MaintenanceContents.Message = contents.maintenance.message;
                            }
                        }
                        // isNeedRetrying stays false, so the batch ends while the scene changes.
                        SceneBase<MaintenanceScene>.ChangeScene();
                        break;
                    }

                case ApiTask.ErrorType.ServerError:
                    {
                        // Server errors are never retried, and the dialog sends the player to the
                        // title scene.
                        DialogUtil.showOkDialog(
                            Minerel.GUI.Localize.I.Get("Error"),
                            Minerel.GUI.Localize.I.Get("ErrorOccured"),
                            () =>
                            {
                                TitleScene.ChangeScene();
                            },
                            Minerel.GUI.Localize.I.Get("Confirm"),
                            true,
                            true
                        );
                        break;
                    }

                case ApiTask.ErrorType.TimeOut:
                case ApiTask.ErrorType.NetworkError:
                    {
                        // Timeouts and network errors retry only when the task allows it. The
                        // coroutine counts those retries against RetryLimit.
                        this.isNeedRetrying = task.RetryEnabled;
                        if (!this.isNeedRetrying)
                        {
                            DialogUtil.showOkDialog(
                                Localize.I.Get("Error"),
                                Localize.I.Get("ApiUnauthorizedBody"),
                                () =>
                                {
                                    TitleScene.ChangeScene();
                                },
                                null,
                                true,
                                true
                            );
                        }
                        break;
                    }
            }
        }

        #endregion

        #region API通信キャッシュ

        public void ClearCache()
        {
            // Drops every expiry entry, so each cacheable task sends its request again the next
            // time it runs.
            this.cacheList.Clear();
        }
        #endregion

        #region その他の共通処理

        /// <summary>
        /// ネットワーク接続状況取得
        /// </summary>
        /// <returns></returns>
        public static bool IsNetworkAvailable()
        {
            // Same test the coroutine uses for its offline wait.
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        #endregion

        #region 新型API用処理

        private string GetErrorMessage(string responseText)
        {
            // Like GetErrorInfo, but returns only the mapped text, or undefinedErrorMessage when
            // parsing throws.
            Debug.Log("responseText=" + responseText);
            try
            {
                ErrorResponse errorInfo = (ErrorResponse)JsonReader.Deserialize(responseText, typeof(ErrorResponse));
                return errorInfo.errorMessage;
            }
            catch (Exception ex)
            {
                Debug.LogError("[ApiTask] cannot parse responseText into ErrorResponse: " + ex.Message);
            }
            return ErrorResponse.undefinedErrorMessage;
        }

        public static void ShowApiErrorDialog(ErrorResponse errorResponse, List<int> targetErrorList = null)
        {
            // When the target list contains the response code, a plain dialog is shown and the
            // scene stays. Otherwise, including with the default null list or a null response, the
            // message plus the ApiUnauthorizedBody text is shown and OK returns to the title
            // scene.
            if (errorResponse != null && errorResponse.error != null && targetErrorList != null && targetErrorList.Contains(errorResponse.error.code))
            {
                OkCancelDialog.ShowSimpleDialog(
                    title: Localize.I.Get("Error"),
                    description: errorResponse.errorMessage).Subscribe();
            }
            else
            {
                var arg = new
                    OkCancelDialog.Argument
                {
                    title = Localize.I.Get("Error"),
                    description = (errorResponse != null ? errorResponse.errorMessage : Localize.I.Get("Unknown"))
                        + "\n"
                        + Localize.I.Get("ApiUnauthorizedBody"),
                    okButton = OkCancelDialog.ButtonParameter.Ok(),
                    cancelButton = null
                };
                OkCancelDialog.OpenAsObservable(arg).Subscribe(
                        result =>
                        {
                            SceneBase<TitleScene>.ChangeScene();
                        });
            }
        }

        private IEnumerator ShowRetryDialig(Action<bool> onClosed)
        {
            var arg = new OkCancelDialog.Argument
            {
                title = Localize.I.Get("Error"),
                description = Localize.I.Get("ErrorNetworkErrorMessageWithRetry"),
            };
            arg.okButton.text = Localize.I.Get("Retry");

            // Yields until the dialog closes and passes the choice to onClosed. DefaultIfEmpty
            // makes a dialog that completes without a result count as false, which both callers
            // treat as declining.
            return OkCancelDialog.OpenAsObservable(arg)
                    .DefaultIfEmpty(false)
                    .Do(onClosed)
                    .ToAwaitableEnumerator();
        }

        #endregion
    }
}
