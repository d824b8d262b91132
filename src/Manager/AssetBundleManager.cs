/*
 * Keeps one deserialized asset manifest in memory and uses it to find, download, cache and load
 * asset bundles for the running game. DownloadManifest must succeed first: the download methods
 * and LoadObject check or read Manifest, and they fail or return null without it. A download
 * request turns bundle names into a queue of download observables, skipping bundles whose cached
 * hash already matches. DownloadCoroutine then runs that queue in batches of processorCount, and
 * reactive properties track the bytes downloaded. Foreground requests all share foregroundInfo, so
 * a new request overwrites the retry state of the previous one. Background requests each get their
 * own DownloadInformation, stored in backgroundDownloadInfo under a task name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Minerel.Asset;
using Minerel.Dialog;
using Minerel.GUI;
using static Minerel.GUI.LoadingScreen;
using Minerel.Model;
using Minerel.Model.Master;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Manager
{
    /// <summary>
    /// All state is static, so there is only one foreground download state for the whole process.
    /// Starting a foreground request resets that state, including its progress counters and retry
    /// callbacks.
    /// </summary>
    public class AssetBundleManager
    {
        /// <summary>
        /// Raised only when a non-empty foreground queue completes in StartCurrentDownload.
        /// Background completions, and requests with nothing to download, do not raise it.
        /// </summary>
        public static event Action OnAssetBundleUpdated;

        /// <summary>
        /// Null until SetManifest deserializes a manifest successfully. A later parse failure
        /// leaves the previous manifest in place.
        /// </summary>
        private static UnifiedManifest unifiedManifest;

        public static UnifiedManifest Manifest
        {
            get { return unifiedManifest; }
        }

        public static bool IsManifestEnabled
        {
            get { return unifiedManifest != null; }
        }

        /// <summary>
        /// Runs automatically at startup through the Unity attribute. It gives the shared
        /// foreground state fresh progress properties and sets the batch size used by
        /// DownloadCoroutine.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        public static void InitializeOnLoad()
        {
            if (foregroundInfo == null)
            {
                foregroundInfo = new DownloadInformation();
            }

            // These are new instances, so anything subscribed to the earlier properties stops
            // seeing progress updates.
            foregroundInfo.totalDownloadSize = new LongReactiveProperty(0);
            foregroundInfo.downloadedSize = new LongReactiveProperty(0);
            foregroundInfo.downloadedSize.Subscribe(x =>
            {
                Debug.Log($"[AssetBundleManager] progress... {x} of {foregroundInfo.totalDownloadSize.Value}");
            });

            // Used as the number of downloads DownloadCoroutine runs at once. It stays at the
            // field default of 1 until this line runs.
            processorCount = SystemInfo.processorCount;
        }

        /// <summary>
        /// Holds the state of one download run. The foreground path reuses a single instance. Each
        /// background task creates its own instance.
        /// </summary>
        public class DownloadInformation
        {
            /// <summary>
            /// DownloadCoroutine removes items only after their batch finishes. After an error, the
            /// unfinished items stay here so a retry can pick them up.
            /// </summary>
            public Queue<IObservable<Unit>> downloadQueue;
            /// <summary>
            /// Non-null while a run is subscribed. Completion and cancellation set it back to null.
            /// </summary>
            public IDisposable downloadDisposable;
            /// <summary>
            /// Stored so that a retry can restart the run with the same callbacks the caller gave
            /// first.
            /// </summary>
            public Action onCompleteCallbackForRetry;
            public Action<Exception> onErrorCallbackForRetry;
            /// <summary>
            /// The sum of fileSize over the bundles that were actually queued. Bundles skipped as
            /// cached or unknown are not counted.
            /// </summary>
            public LongReactiveProperty totalDownloadSize;
            public LongReactiveProperty downloadedSize;
            /// <summary>
            /// Null means no loading screen is shown for this run.
            /// </summary>
            public ScreenType? loadingScreenType;
            public LoadingScreen.Handler loadingHandler;

            /// <summary>
            /// The key of this instance in backgroundDownloadInfo. It stays empty for the
            /// foreground run.
            /// </summary>
            public string taskName = string.Empty;
            public List<IObservable<Unit>> errorUnit = new List<IObservable<Unit>>();
            /// <summary>
            /// Keyed by bundle path, so a repeated report for the same file replaces its earlier
            /// size instead of adding to it.
            /// </summary>
            public Dictionary<string, long> downloadedFileSizes = new Dictionary<string, long>();

            /// <summary>
            /// Integer division by 1048576 (1024 × 1024) rounds down. For example, 3,000,000 bytes
            /// gives 2 MB, and anything under 1 MB gives 0.
            /// </summary>
            public int CurrentTotalDownloadSizeMB
            {
                get { return (int) (totalDownloadSize.Value / 1048576); }
            }

            public int CurrentDownloadedSizeMB
            {
                get { return (int) (downloadedSize.Value / 1048576); }
            }
        }

        /// <summary>
        /// Resets master data, removes the audio cue sheets, deletes the saved asset files and
        /// deletes their stored hashes, in that order. It always returns true.
        /// </summary>
        public static bool DeleteAllAssetBundle()
        {
            Master.Reset();
            PersistentSingleton<AudioManager>.I.RemoveAllCueSheetForAssetBundleUpdate();
            AssetFileUtil.DeleteAllAssetFiles();
            AssetCacheUtil.DeleteHashes();

            return true;
        }

        /// <summary>
        /// Downloads the bundle for one resource path, plus the bundles it depends on, and then
        /// loads the object synchronously. Because an error callback is passed, a failed download
        /// does not fall back to DefaultErrorAction. Retryable errors still show the retry dialog
        /// through HandleException.
        /// </summary>
        public static void LoadObjectOnDemand<T>(string resourcePath, string subAssetName = null,
            Action<T> onAssetReadyCallback = null)
            where T : UnityEngine.Object
        {
            List<string> resourcePaths = new List<string>
            {
                resourcePath,
            };

            // ダウンロードが必要であればアセットをダウンロードしローカルにキャッシュする
            DownloadAssetBundlesByResourcePaths(resourcePaths, () =>
            {
                // Runs only after the download has completed. LoadObject can still return null if
                // the path is not in the manifest.
                T result = LoadObject<T>(resourcePath, subAssetName);
                
                if (onAssetReadyCallback != null)
                    onAssetReadyCallback(result);
                else
                    Debug.LogError("[AssetBundleManager] リソースが見つかりません:" + resourcePath);
            },
            (ex) =>
            {
                Debug.LogError("[AssetBundleManager] LoadObjectOnDemandでエラー");
                Debug.LogError(ex);
                // A provided callback receives null when the download fails.
                if (onAssetReadyCallback != null)
                    onAssetReadyCallback(null);
            });
        }

        /// <summary>
        /// Forwards to the overload above with no sub-asset name.
        /// </summary>
        public static void LoadObjectOnDemand<T>(string resourcePath, Action<T> onAssetReadyCallback = null)
            where T : UnityEngine.Object
        {
            LoadObjectOnDemand(resourcePath, null, onAssetReadyCallback);
        }

        /// <summary>
        /// 同期読み込み
        /// <para>何も状態チェックしていないので、読み込み前にresourcePathでダウンロードをしておかないといけない</para>
        /// </summary>
        public static T LoadObject<T>(string resourcePath, string subAssetName = null)
            where T : UnityEngine.Object
        {
            // Returns null instead of throwing when the manifest is missing or does not list the
            // path.
            if (Manifest == null || Manifest.ResourceNameToAssetInfoTable == null)
                return null;

            if (!Manifest.ResourceNameToAssetInfoTable.ContainsKey(resourcePath))
                return null;

            AssetInformation assetInfo = Manifest.ResourceNameToAssetInfoTable[resourcePath];
            List<string> dependings = assetInfo.dependings;
            List<AssetBundle> loadedDependingBundles = new List<AssetBundle>();
            // The dependency bundles are opened before the main object is loaded, so that its
            // references to them can resolve. A dependency that fails to open is skipped without
            // any message.
            if (dependings != null && dependings.Count > 0)
            {
                foreach (string path in dependings)
                {
                    AssetBundle bundle =
                        AssetFileUtil.LoadAssetBundleFromFile(AssetFileUtil.GetDependingFilePath(path));
                    if (bundle != null)
                        loadedDependingBundles.Add(bundle);
                }
            }

            // The object is read from the saved file of the bundle, by category and name. Inside
            // that bundle it is looked up by its origin path.
            var obj = AssetFileUtil.LoadObject<T>(
                AssetFileUtil.GetAssetFilePath(assetInfo.category, assetInfo.name),
                Manifest.ResourcePathToOriginPathTable[resourcePath],
                subAssetName);

            // Only GameObject loads get their fonts repaired. If the load failed, obj is null and
            // ResetFont returns at once.
            if (typeof(T) == typeof(GameObject))
            {
                ResetFont(obj as GameObject);
            }

            if (loadedDependingBundles.Count > 0)
            {
                foreach (AssetBundle loadedBundle in loadedDependingBundles)
                {
                    // Unload(false) releases the bundle but keeps alive the objects already loaded
                    // from it, including the object returned here.
                    loadedBundle.Unload(false);
                }
            }

            loadedDependingBundles.Clear();

            return obj;
        }

        /// <summary>
        /// Disposing the subscription stops the foreground coroutine. foregroundInfo.downloadQueue
        /// keeps its remaining items. It returns false when no foreground run is active.
        /// </summary>
        public static bool CancelDownload()
        {
            if (foregroundInfo.downloadDisposable != null)
            {
                foregroundInfo.downloadDisposable.Dispose();
                foregroundInfo.downloadDisposable = null;
                return true;
            }

            return false;
        }

        /// <summary>
        /// When a cached manifest exists for the current AssetBundleVersion, it is parsed from
        /// disk; otherwise it is downloaded. On success, both paths run CleanupAssets before
        /// calling onCompletedCallback. On failure, both paths go through HandleException.
        /// </summary>
        public static void DownloadManifest(Action onCompletedCallback = null,
            Action<Exception> onErrorCallback = null)
        {
            // The version can change here, so it must be updated before it is compared with the
            // cached manifest version below.
            if (GameDefine.IsAssetBundleVersionUpdatable)
            {
                GameDefine.UpdateAssetBundleVersion();
            }

            // If the caller gives no error callback, a failure sends the game back to the title
            // scene.
            onErrorCallback = onErrorCallback ?? DefaultErrorAction();
            string filePath = AssetFileUtil.GetManifestFilePath();

            if (AssetCacheUtil.HasSameManifest(GameDefine.AssetBundleVersion, filePath))
            {
                byte[] binary = AssetFileUtil.LoadBinaryFromFile(filePath);
                bool success = SetManifest(binary);

                if (!success)
                {
                    // A parse failure goes through HandleException, so its retry classification
                    // decides whether a dialog is shown.
                    HandleException(new ManifestDeserializeException(), onErrorCallback);
                }
                else
                {
                    Debug.Log("[AssetBundleManager] 同一バージョンのローカルキャッシュからマニフェストをロード");
                    CleanupAssets();
                    Debug.Log("[AssetBundleManager] マニフェストにないアセットをクリーンアップ");

                    if (onCompletedCallback != null)
                        onCompletedCallback();
                }
            }
            else
            {
                var downloadEvent = AssetDownloader.GetBinaryAssetAsync(
                    AssetBundleRuntimeSettings.RemoteManifestPath);
                // Set in OnNext and read in OnCompleted. This relies on the completion running
                // after the bytes have been handled.
                bool manifestFailed = false;
                // OnCompleted skips CleanupAssets and the completion callback after a failed
                // SetManifest.
                downloadEvent.DoOnError(ex => { HandleException(ex, onErrorCallback); }).Subscribe(bytes =>
                    {
                        // The bytes and the version are saved only after parsing succeeds, so a
                        // response that fails to parse is not recorded as the current version.
                        AssetFileUtil.CreateManifestDirectory();

                        bool success = SetManifest(bytes);

                        if (!success)
                        {
                            manifestFailed = true;
                            HandleException(new ManifestDeserializeException(), onErrorCallback);
                        }
                        else
                        {
                            AssetFileUtil.SaveAsPersistentData(bytes, AssetFileUtil.GetManifestFilePath());
                            AssetCacheUtil.SaveManifestVersion(GameDefine.AssetBundleVersion);
                        }
                    },
                    () => // OnCompleted
                    {
                        if (manifestFailed)
                            return;

                        Debug.Log("[AssetBundleManager] マニフェストダウンロード完了");
                        CleanupAssets();
                        Debug.Log("[AssetBundleManager] マニフェストにないアセットをクリーンアップ");

                        if (onCompletedCallback != null)
                            onCompletedCallback();
                    }
                );
            }
        }

        /// <summary>
        /// Decompresses the binary, deserializes it as JSON into a UnifiedManifest and builds its
        /// lookup tables. A null result leaves the current manifest unchanged and returns false.
        /// </summary>
        private static bool SetManifest(byte[] manifestBinary)
        {
            bool success = true;
            var decompressed = TextCompressionUtil.Decompress(manifestBinary);

            // In debug builds only, the decompressed text is also written next to the manifest
            // with a "_dec" suffix.
            if (Debug.isDebugBuild)
            {
                AssetFileUtil.SaveAsPersistentData(decompressed, AssetFileUtil.GetManifestFilePath() + "_dec");
            }

            var deserialized = Pathfinding.Serialization.JsonFx.JsonReader.Deserialize<UnifiedManifest>(decompressed);

            if (deserialized != null)
            {
                unifiedManifest = deserialized;
                // Fills the lookup tables that the rest of this class reads, such as
                // ResourceNameToAssetInfoTable and BundlePathToAssetInfoTable.
                unifiedManifest.InitTables();
            }
            else
            {
                Debug.LogError("[AssetBundleManager] マニフェストの変換に失敗");
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Turns resource paths into bundle paths, adds their dependency bundles and removes
        /// duplicates. For example, bundle paths [A, A] plus dependencies [B] become [A, A, B] and
        /// then [A, B].
        /// </summary>
        public static void DownloadAssetBundlesByResourcePaths(List<string> resourcePaths,
            Action onCompletedCallback = null,
            Action<Exception> onErrorCallback = null,
            ScreenType? loadingScreenType = null)
        {
            onErrorCallback = onErrorCallback ?? DefaultErrorAction();

            // The manifest check comes before the empty-list check. An empty list calls
            // onErrorCallback directly, without going through HandleException, so no dialog is
            // shown.
            if (!IsManifestEnabled)
            {
                HandleException(new ManifestNotInitializedException(), onErrorCallback);
                return;
            }

            if (resourcePaths == null || resourcePaths.Count == 0)
            {
                onErrorCallback(new ArgumentException("resourcePathが空です"));
                return;
            }

            List<string> bundlePaths = Manifest.GetAssetBundlePath(resourcePaths);
            List<string> dependingBundles = Manifest.GetDependingBundles(bundlePaths);

            bundlePaths.AddRange(dependingBundles);

            List<string> downloadedHashUndefined = bundlePaths
                                                       .Distinct()
                                                       .ToList()
                ;

            // The de-duplicated list is passed on, so each bundle is queued and counted once.
            DownloadAssetBundlesByBundleNames(downloadedHashUndefined, onCompletedCallback, onErrorCallback, loadingScreenType);
        }

        /// <summary>
        /// Resets the shared foreground state, then queues every listed bundle that the manifest
        /// knows and that is not already cached with a matching hash. It checks free storage before
        /// starting. All foreground entry points except the manifest download end up here or in
        /// BulkDownloadAssets.
        /// </summary>
        public static void DownloadAssetBundlesByBundleNames(List<string> bundleNames,
            Action onCompletedCallback = null,
            Action<Exception> onErrorCallback = null,
            ScreenType? loadingScreenType = null)
        {
            onErrorCallback = onErrorCallback ?? DefaultErrorAction();

            if (!IsManifestEnabled)
            {
                HandleException(new ManifestNotInitializedException(), onErrorCallback);
                return;
            }

            if (bundleNames == null || bundleNames.Count == 0)
            {
                onErrorCallback(new ArgumentException("bundleNamesが空です"));
                return;
            }

            // This overwrites the callbacks a retry would use. After a new request starts, a retry
            // dialog from an earlier request calls these callbacks instead of the earlier ones.
            foregroundInfo.onCompleteCallbackForRetry = onCompletedCallback;
            foregroundInfo.onErrorCallbackForRetry = onErrorCallback;
            foregroundInfo.downloadedFileSizes.Clear();
            foregroundInfo.totalDownloadSize.Value = 0;
            foregroundInfo.downloadedSize.Value = 0;

            var downloadQueue = new Queue<IObservable<Unit>>();
            foreach (string bundleName in bundleNames)
            {
                AssetInformation assetInfo;

                if (!Manifest.BundlePathToAssetInfoTable.TryGetValue(bundleName, out assetInfo))
                {
                    Debug.LogWarningFormat("アセットがマニフェストに見つかりません。 bundleName:{0}", bundleName);
                    continue;
                }

                // Skips the bundle when the saved file already matches the hash in the manifest.
                // Skipped bundles add nothing to totalDownloadSize.
                if (AssetCacheUtil.IsSameFile(
                        assetInfo.AssetBundlePath,
                        assetInfo.hash,
                        AssetBundleRuntimeSettings.AssetSavePath + "/" + assetInfo.AssetBundlePath))
                {
                    continue;
                }

                // サウンドはacb,awbの情報しかマニフェストに記録されておらず、
                // バックグラウンドダウンロードではCRIWAREからDLされるので、空白を含むバンドルネームは無視する
                if (assetInfo.name.IndexOf(' ') > 0)
                {
                    continue;
                }

                // Each notification overwrites that bundle's entry and sums all entries again. For
                // example, A reports 400, then B reports 300, then A reports 1000: downloadedSize
                // goes 400, 700, 1300.
                var downloadNotifier = new ScheduledNotifier<AssetInformation>();
                downloadNotifier.Subscribe(a =>
                {
                    foregroundInfo.downloadedFileSizes[a.AssetBundlePath] = a.fileSize;
                    foregroundInfo.downloadedSize.Value = foregroundInfo.downloadedFileSizes.Values.Sum();
                });
                foregroundInfo.totalDownloadSize.Value += assetInfo.fileSize;

                var newEvent = AssetDownloader.DownloadAndSaveAssetBundleAsObservable(assetInfo, downloadNotifier);
                downloadQueue.Enqueue(newEvent);
            }

            // The hashes are saved before the storage check, so this also runs when the check
            // aborts the request.
            AssetCacheUtil.SaveHashes();

            // ストレージ空きチェック
            if (!AssetFileUtil.HasEnoughStorage(foregroundInfo.CurrentTotalDownloadSizeMB))
            {
                downloadQueue.Clear();
                HandleException(new StorageCapacityException(), onErrorCallback);
                return;
            }

            StartCurrentDownload(downloadQueue, onCompletedCallback, onErrorCallback, loadingScreenType);
        }

        /// <summary>
        /// Reads Manifest before any manifest check, so it needs a loaded manifest. The manifest's
        /// master data entries are forwarded by bundle path to the foreground download.
        /// </summary>
        public static void DownloadMasterData(Action onCompletedCallback = null, Action<Exception> onErrorCallback = null, ScreenType? loadingScreenType = null)
        {
            onErrorCallback = onErrorCallback ?? DefaultErrorAction();

            var assetInfoOfMasterData = Manifest.GetMasterDataAssetInfo();
            var assetBundleNames = assetInfoOfMasterData.Select(a => a.AssetBundlePath).ToList();

            DownloadAssetBundlesByBundleNames(assetBundleNames, onCompletedCallback, onErrorCallback, loadingScreenType);
        }

        /// <summary>
        /// D7 pads the id to seven digits. For example, imageId 42 gives
        /// "card/card_0000042.unity3d".
        /// </summary>
        private const string CardAssetPathTemplate = "card/card_{0:D7}.unity3d";
        /// <summary>
        /// D6 pads the id to six digits. For example, soundId 42 gives
        /// "sound/voice_character_000042.acb".
        /// </summary>
        private const string VoiceCharacterPathTemplate = "sound/voice_character_{0:D6}.acb";
        /// <summary>
        /// The number of seconds a background task waits before it retries after a retryable error.
        /// </summary>
        private const int retryInterval = 15;

        #region Character Assets

        /// <summary>
        /// Looks up each id in Master.Character and builds card and voice bundle names from the
        /// image and sound ids. It then runs a foreground download. Each list is de-duplicated on
        /// its own; the two lists cannot overlap because their prefixes differ.
        /// </summary>
        public static void DownloadCharacterAssetsByCharacterIds(IEnumerable<int> characterIds,
            Action onCompletedCallback = null,
            Action<Exception> onErrorCallback = null,
            ScreenType? loadingScreenType = null)
        {
            onErrorCallback = onErrorCallback ?? DefaultErrorAction();

            var characterList = characterIds.Select(a => Master.Character.Get(a)).ToList();
            var imageAssetPaths = characterList.Select(a => string.Format(CardAssetPathTemplate, a.imageId))
                                               .Distinct()
                                               .ToList()
                ;
            var soundAssetPaths = characterList.Select(a => string.Format(VoiceCharacterPathTemplate, a.soundId))
                                               .Distinct()
                                               .ToList()
                ;

            var bundleNames = new List<string>();
            bundleNames.AddRange(imageAssetPaths);
            bundleNames.AddRange(soundAssetPaths);

            DownloadAssetBundlesByBundleNames(bundleNames, onCompletedCallback, onErrorCallback, loadingScreenType);
        }

        #endregion

        #region Common Foreground Downloader

        /// <summary>
        /// Sorts the exception into retryable or not. A retryable error opens an OK/Cancel dialog:
        /// OK calls RetryCurrentDownload, which resumes foregroundInfo's queue, and Cancel runs
        /// cancelAction. A non-retryable error runs cancelAction at once.
        /// </summary>
        private static void HandleException(Exception ex, Action<Exception> onErrorCallback)
        {
            AssetDownloadError.Result result = AssetDownloadError.GetResult(ex);
            Action cancelAction = () =>
            {
                // The loading screen and the foreground subscription reference are cleared only
                // when a loading handler exists. onErrorCallback is called either way.
                if (foregroundInfo.loadingHandler != null)
                {
                    foregroundInfo.loadingHandler.Dispose();
                    foregroundInfo.loadingScreenType = null;
                    foregroundInfo.downloadDisposable = null;
                }

                if (onErrorCallback != null)
                {
                    onErrorCallback(ex);
                }
            };

            if (result.isRetryable)
            {
                OkCancelDialog.OpenAsObservable(result.dialogArgument, true).Subscribe(dialogResult =>
                {
                    if (dialogResult)
                    {
                        RetryCurrentDownload();
                    }
                    else
                    {
                        cancelAction();
                    }
                });
            }
            else
            {
                cancelAction();
            }
        }

        /// <summary>
        /// Ignores the exception and changes the scene to the title scene.
        /// </summary>
        private static Action<Exception> DefaultErrorAction()
        {
            return obj =>
            {
                SceneBase<Scene.TitleScene>.ChangeScene(SceneOption.None);
            };
        }

        #endregion

        #region Background Downloader

        /// <summary>
        /// No dialog is used here. A retryable error schedules RetryBackgroundDownload for the task
        /// after retryInterval seconds. Because every new failure comes back here, the task keeps
        /// retrying every 15 seconds for as long as its errors are retryable.
        /// </summary>
        private static void HandleBackgroundException(string taskName, Exception ex,
            Action<Exception> onErrorCallback)
        {
            AssetDownloadError.Result result = AssetDownloadError.GetResult(ex);

            if (result.isRetryable)
            {
                Debug.Log("[AssetDownloadError] Waiting for retrying...");

                Observable.Timer(TimeSpan.FromSeconds(retryInterval)).Subscribe(_ =>
                {
                    Debug.Log("[AssetDownloadError] Retrying(from timeout / no available network) : " + taskName);

                    RetryBackgroundDownload(taskName);
                });
            }
            else
            {
                // Non-retryable background errors dispose the task, remove its entry from
                // backgroundDownloadInfo and invoke onErrorCallback.
                CancelBackgroundDownload(taskName);
                backgroundDownloadInfo.Remove(taskName);
                if (onErrorCallback != null)
                    onErrorCallback(ex);
            }
        }

        /// <summary>
        /// The background default does nothing, so a failed background task never changes the
        /// scene.
        /// </summary>
        private static Action<Exception> DefaultBackgroundErrorAction()
        {
            return obj => { };
        }

        /// <summary>
        /// Returns -1 without a manifest. Otherwise it returns how many bulk-download entries have
        /// no saved file with a matching hash. Unlike BulkDownloadAssets, it also counts names that
        /// contain a space.
        /// </summary>
        public static int BulkDownloadFileCheck()
        {
            if (!IsManifestEnabled)
                return -1;

            int count = 0;

            var list = Manifest.GetBulkDownloadAssetInfo();
            foreach (var assetInfo in list)
            {
                if (AssetCacheUtil.IsSameFile(
                    assetInfo.AssetBundlePath,
                    assetInfo.hash,
                    AssetBundleRuntimeSettings.AssetSavePath + "/" + assetInfo.AssetBundlePath)) continue;
                ++count;
            }

            return count;
        }

        public static bool HasUpdateAsset()
        {
            // The -1 returned without a manifest counts as no update.
            return (BulkDownloadFileCheck() > 0);
        }

        /// <summary>
        /// Works like DownloadAssetBundlesByBundleNames, but takes its list from the manifest's
        /// bulk-download entries. There is no empty-list error: if nothing needs downloading,
        /// StartCurrentDownload calls the completion callback immediately.
        /// </summary>
        public static void BulkDownloadAssets(Action onCompletedCallback = null,
            Action<Exception> onErrorCallback = null,
            ScreenType? loadingScreenType = null)
        {
            onErrorCallback = onErrorCallback ?? DefaultErrorAction();

            if (!IsManifestEnabled)
            {
                HandleException(new ManifestNotInitializedException(), onErrorCallback);
                return;
            }

            foregroundInfo.onCompleteCallbackForRetry = onCompletedCallback;
            foregroundInfo.onErrorCallbackForRetry = onErrorCallback;
            foregroundInfo.downloadedFileSizes.Clear();
            foregroundInfo.totalDownloadSize.Value = 0;
            foregroundInfo.downloadedSize.Value = 0;

            var assetInfoList = Manifest.GetBulkDownloadAssetInfo();
            var downloadQueue = new Queue<IObservable<Unit>>();
            foreach (AssetInformation assetInfo in assetInfoList)
            {
                if (AssetCacheUtil.IsSameFile(
                    assetInfo.AssetBundlePath,
                    assetInfo.hash,
                    AssetBundleRuntimeSettings.AssetSavePath + "/" + assetInfo.AssetBundlePath)) continue;

                // サウンドはacb,awbの情報しかマニフェストに記録されておらず、
                // バックグラウンドダウンロードではCRIWAREからDLされるので、空白を含むバンドルネームは無視する
                if (assetInfo.name.IndexOf(' ') > 0)
                {
                    continue;
                }

                var downloadNotifier = new ScheduledNotifier<AssetInformation>();
                downloadNotifier.Subscribe(a =>
                {
                    foregroundInfo.downloadedFileSizes[a.AssetBundlePath] = a.fileSize;
                    foregroundInfo.downloadedSize.Value = foregroundInfo.downloadedFileSizes.Values.Sum();
                });
                foregroundInfo.totalDownloadSize.Value += assetInfo.fileSize;

                var newEvent = AssetDownloader.DownloadAndSaveAssetBundleAsObservable(assetInfo, downloadNotifier);
                downloadQueue.Enqueue(newEvent);
            }
            AssetCacheUtil.SaveHashes();

            // ストレージ空きチェック
            if (!AssetFileUtil.HasEnoughStorage(foregroundInfo.CurrentTotalDownloadSizeMB))
            {
                downloadQueue.Clear();
                HandleException(new StorageCapacityException(), onErrorCallback);
                return;
            }

            StartCurrentDownload(downloadQueue, onCompletedCallback, onErrorCallback, loadingScreenType);
        }

        #endregion

        /// <summary>
        /// An empty queue completes at once, without a loading screen and without
        /// OnAssetBundleUpdated. Otherwise it replaces any loading screen, runs DownloadCoroutine
        /// over foregroundInfo.downloadQueue, and on completion closes the screen, raises the event
        /// and calls back.
        /// </summary>
        private static void StartCurrentDownload(Queue<IObservable<Unit>> downloadQueue, Action onCompletedCallback,
            Action<Exception> onErrorCallback, ScreenType? loadingScreenType = null)
        {
            // ダウンロードするものがなかったら、完了ハンドラを呼ぶ
            if (downloadQueue.Count == 0)
            {
                if (onCompletedCallback != null)
                    onCompletedCallback();
                return;
            }

            #region Show Loading Screen

            foregroundInfo.loadingScreenType = loadingScreenType;
            // Disposing the previous handler keeps a retry from stacking a second loading screen
            // on top of the first.
            if (foregroundInfo.loadingHandler != null)
            {
                foregroundInfo.loadingHandler.Dispose();
            }

            if (foregroundInfo.loadingScreenType.HasValue)
            {
                foregroundInfo.loadingHandler = PersistentSingleton<ModalScreenManager>.I.GetLoadingHandler();
                foregroundInfo.loadingHandler.Show(loadingScreenType.Value);
            }

            #endregion

            onErrorCallback = onErrorCallback ?? DefaultErrorAction();
            // The coroutine works on this stored queue, so the items it removes are removed here
            // as well. RetryCurrentDownload therefore resumes with only the remaining items.
            foregroundInfo.downloadQueue = downloadQueue;
            foregroundInfo.downloadDisposable =
                Observable.FromCoroutine(() => DownloadCoroutine(foregroundInfo.downloadQueue), false)
                          .DoOnError((ex => { HandleException(ex, onErrorCallback); }))
                          .Subscribe(n => { }, () =>
                          {
                              // OnCompleted
                              if (foregroundInfo.loadingHandler != null)
                              {
                                  foregroundInfo.loadingHandler.Dispose();
                                  foregroundInfo.loadingScreenType = null;
                                  foregroundInfo.downloadDisposable = null;
                              }
                              if (AssetBundleManager.OnAssetBundleUpdated != null)
                              {
                                  AssetBundleManager.OnAssetBundleUpdated();
                              }
                              if (onCompletedCallback != null)
                              {
                                  onCompletedCallback();
                              }
                          });
        }

        /// <summary>
        /// If nothing is left in the queue, only the stored completion callback runs; there is no
        /// loading screen and no OnAssetBundleUpdated. Otherwise it restarts with the stored
        /// callbacks and screen type.
        /// </summary>
        public static void RetryCurrentDownload()
        {
            if (foregroundInfo.downloadQueue == null || foregroundInfo.downloadQueue.Count == 0)
            {
                if (foregroundInfo.onCompleteCallbackForRetry != null)
                {
                    foregroundInfo.onCompleteCallbackForRetry();
                }

                return;
            }

            StartCurrentDownload(foregroundInfo.downloadQueue, foregroundInfo.onCompleteCallbackForRetry,
                foregroundInfo.onErrorCallbackForRetry, foregroundInfo.loadingScreenType);
        }

        /// <summary>
        /// Builds a separate DownloadInformation for the task and starts it without a loading
        /// screen. Early failures, such as a missing manifest or low storage, still go through the
        /// foreground HandleException and its dialog.
        /// </summary>
        public static void BackgroundDownloadAssets(List<string> bundleNames, string taskName = "default",
            Action onCompletedCallback = null, Action<Exception> onErrorCallback = null)
        {
            Debug.Log("[BackgroundDownloadAssets] server url : " + AssetBundleRuntimeSettings.AssetServerRootURL);

            onErrorCallback = onErrorCallback ?? DefaultBackgroundErrorAction();

            if (!IsManifestEnabled)
            {
                HandleException(new ManifestNotInitializedException(), onErrorCallback);
                return;
            }

            if (bundleNames == null || bundleNames.Count == 0)
            {
                onErrorCallback(new ArgumentException("bundleNamesが空です"));
                return;
            }

            var downloadInfo = new DownloadInformation();
            downloadInfo.taskName = taskName;
            downloadInfo.onCompleteCallbackForRetry = onCompletedCallback;
            downloadInfo.onErrorCallbackForRetry = onErrorCallback;
            downloadInfo.downloadedFileSizes.Clear();
            downloadInfo.totalDownloadSize = new LongReactiveProperty(0);
            downloadInfo.downloadedSize = new LongReactiveProperty(0);
            downloadInfo.totalDownloadSize.Value = 0;
            downloadInfo.downloadedSize.Value = 0;

            var downloadQueue = new Queue<IObservable<Unit>>();
            foreach (string bundleName in bundleNames)
            {
                AssetInformation assetInfo;

                if (!Manifest.BundlePathToAssetInfoTable.TryGetValue(bundleName, out assetInfo))
                {
                    Debug.LogWarningFormat("アセットがマニフェストに見つかりません。 bundleName:{0}", bundleName);
                    continue;
                }

                if (AssetCacheUtil.IsSameFile(
                        assetInfo.AssetBundlePath,
                        assetInfo.hash,
                        AssetBundleRuntimeSettings.AssetSavePath + "/" + assetInfo.AssetBundlePath))
                {
                    continue;
                }

                // サウンドはacb,awbの情報しかマニフェストに記録されておらず、
                // バックグラウンドダウンロードではCRIWAREからDLされるので、空白を含むバンドルネームは無視する
                if (assetInfo.name.IndexOf(' ') > 0)
                {
                    continue;
                }

                var downloadNotifier = new ScheduledNotifier<AssetInformation>();
                downloadNotifier.Subscribe(a =>
                {
                    downloadInfo.downloadedFileSizes[a.AssetBundlePath] = a.fileSize;
                    downloadInfo.downloadedSize.Value = downloadInfo.downloadedFileSizes.Values.Sum();
                });
                downloadInfo.totalDownloadSize.Value += assetInfo.fileSize;

                var newEvent = AssetDownloader.DownloadAndSaveAssetBundleAsObservable(assetInfo, downloadNotifier);
                downloadQueue.Enqueue(newEvent);
            }

            // The queue is stored before the storage check. An aborted request clears it and is
            // never registered in backgroundDownloadInfo.
            downloadInfo.downloadQueue = downloadQueue;

            AssetCacheUtil.SaveHashes();

            // ストレージ空きチェック
            if (!AssetFileUtil.HasEnoughStorage(downloadInfo.CurrentTotalDownloadSizeMB))
            {
                downloadQueue.Clear();
                HandleException(new StorageCapacityException(), onErrorCallback);
                return;
            }

            // Registering under an existing task name disposes the earlier entry's running
            // download before replacing it.
            CancelBackgroundDownload(downloadInfo.taskName);
            backgroundDownloadInfo[downloadInfo.taskName] = downloadInfo;
            StartBackgroundDownload(downloadInfo);
        }

        /// <summary>
        /// Runs the task's queue with the same coroutine as the foreground. Errors go to
        /// HandleBackgroundException with the task's stored error callback.
        /// </summary>
        private static void StartBackgroundDownload(DownloadInformation downloadInfo)
        {
            if (downloadInfo == null)
            {
                return;
            }

            downloadInfo.downloadDisposable =
                Observable.FromCoroutine(() => DownloadCoroutine(downloadInfo.downloadQueue), false)
                          .DoOnError((ex =>
                          {
                              HandleBackgroundException(downloadInfo.taskName, ex,
                                  downloadInfo.onErrorCallbackForRetry);
                          }))
                          .Subscribe(n => { }, () =>
                          {
                              // OnCompleted
                              downloadInfo.downloadDisposable = null;
                              
                              if (downloadInfo.onCompleteCallbackForRetry != null)
                              {
                                  downloadInfo.onCompleteCallbackForRetry();
                              }

                              DownloadInformation current;
                              // The entry is removed only if the name still maps to this exact
                              // instance, so a newer task registered under the same name is kept.
                              if (backgroundDownloadInfo.TryGetValue(downloadInfo.taskName, out current) && current == downloadInfo)
                                  backgroundDownloadInfo.Remove(downloadInfo.taskName);
                          });
        }

        /// <summary>
        /// Disposes the running subscription but leaves the entry and its remaining queue in
        /// backgroundDownloadInfo. It returns false when the name is unknown or the task is not
        /// running.
        /// </summary>
        public static bool CancelBackgroundDownload(string taskName)
        {
            if (!backgroundDownloadInfo.ContainsKey(taskName))
                return false;

            var downloadInfo = backgroundDownloadInfo[taskName];

            if (downloadInfo.downloadDisposable != null)
            {
                downloadInfo.downloadDisposable.Dispose();
                downloadInfo.downloadDisposable = null;
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// Disposes every running task and then empties the dictionary, so later retries by name do
        /// nothing.
        /// </summary>
        public static void CancelBackgroundDownloadAll()
        {
            foreach (var pair in backgroundDownloadInfo)
            {
                if (pair.Value.downloadDisposable != null)
                {
                    pair.Value.downloadDisposable.Dispose();
                    pair.Value.downloadDisposable = null;
                }
            }

            backgroundDownloadInfo.Clear();
        }

        /// <summary>
        /// An unknown name does nothing. An empty queue completes the task and removes it.
        /// Otherwise the task restarts on its remaining queue.
        /// </summary>
        public static void RetryBackgroundDownload(string taskName)
        {
            if (!backgroundDownloadInfo.ContainsKey(taskName))
            {
                return;
            }

            var downloadInfo = backgroundDownloadInfo[taskName];

            if (downloadInfo.downloadQueue == null || downloadInfo.downloadQueue.Count == 0)
            {
                if (downloadInfo.onCompleteCallbackForRetry != null)
                {
                    downloadInfo.onCompleteCallbackForRetry();
                }

                backgroundDownloadInfo.Remove(taskName);
                return;
            }

            StartBackgroundDownload(downloadInfo);
        }

        #region Private

        /// <summary>
        /// Looks at the first processorCount items without removing them, waits until all of them
        /// finish, then removes that many. For example, 10 items with processorCount 4 run as
        /// batches of 4, 4 and 2. If a batch fails, the whole batch is downloaded again on retry,
        /// including items in it that already finished.
        /// </summary>
        private static IEnumerator DownloadCoroutine(Queue<IObservable<Unit>> downloadQueue)
        {
            while (downloadQueue.Count != 0) // エラーが発生した場合、キューの先頭が残った状態になるため、その状態で止める
            {
                var queue = new List<IObservable<Unit>>();
                queue.AddRange(downloadQueue.Take(processorCount));

                // An error in the batch ends the coroutine here, before the items are removed.
                // That is how unfinished items stay in the queue.
                using (var instruction = Observable.WhenAll(queue).ToYieldInstruction())
                {
                    yield return instruction;
                    for (int i = 0; i < processorCount; ++i)
                    {
                        if (downloadQueue.Count > 0)
                            downloadQueue.Dequeue();
                    }
                }
            }

            Debug.Log("[DownloadCotourine] DownloadCorourine 完了");
        }

        /// <summary>
        /// Deletes each saved file whose path is not a bundle path key in the manifest. The
        /// comparison uses exact string equality. Without a manifest it does nothing.
        /// </summary>
        public static void CleanupAssets()
        {
            if (Manifest == null)
            {
                return;
            }

            // 保存しているアセットファイル一覧
            var saved = AssetFileUtil.GetSavedAssetFiles().ToList();

            // マニフェストに定義されているバンドルパス
            var current = Manifest.BundlePathToAssetInfoTable.Keys.ToList();

            // マニフェストに記述のないアセットをクリーンアップする
            var deleteTargets = saved.Except(current).ToList();
            AssetFileUtil.DeleteSavedAssetFiles(deleteTargets);
        }

        /// <summary>
        /// For every Text under obj, including inactive ones, it reads the private font data by
        /// reflection and assigns the cached default font when no font is set. Unity's object
        /// truthiness also treats a destroyed font as missing.
        /// </summary>
        public static void ResetFont(GameObject obj)
        {
            if (obj == null)
                return;

            // The font is loaded from Resources once and kept in a static field. If the load
            // fails, defaultFont stays null and the next call tries again.
            if (!defaultFont)
            {
                defaultFont = Resources.Load<Font>("Fonts/SkipStd-D");

                if (!defaultFont)
                {
                    Debug.LogError("Default font not found.");
                    return;
                }
            }

            var texts = obj.GetComponentsInChildren<Text>(true);
            foreach (var text in texts)
            {
                var fontData = fontDataFieldInfo.GetValue(text) as FontData;
                if (fontData != null)
                {
                    // 標準フォントを指定しているにも関わらず、自動でデフォルトフォントに戻されてしまうため
                    // 意図的に上書きする
                    if (!fontData.font)
                    {
                        fontData.font = defaultFont;
                    }
                }
            }
        }

        #endregion
        
        /// <summary>
        /// The number of downloads per batch in DownloadCoroutine. InitializeOnLoad replaces it
        /// with the processor count.
        /// </summary>
        private static int processorCount = 1;
        private static DownloadInformation foregroundInfo = new DownloadInformation();
        /// <summary>
        /// Running background tasks, keyed by DownloadInformation.taskName.
        /// </summary>
        private static Dictionary<string, DownloadInformation> backgroundDownloadInfo = new Dictionary<string, DownloadInformation>();
        private static Font defaultFont = null;
        /// <summary>
        /// Looked up once, by the name of the private field that holds a Text component's font
        /// data.
        /// </summary>
        private static readonly FieldInfo fontDataFieldInfo = typeof(Text).GetField("m_FontData", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Gives callers the shared foreground state, including its progress properties.
        /// </summary>
        public static DownloadInformation Foreground
        {
            get { return foregroundInfo; }
        }

        /// <summary>
        /// Has no yield, so the download starts as soon as the method is called, not when it is
        /// iterated. It returns null when player or master character data is missing. Otherwise it
        /// returns a WaitWhile that holds until either callback clears downloading.
        /// </summary>
        public static IEnumerator UpdateCharacterAssets()
        {
            bool downloading = true;

            if (Player.Character.Get.IsNull() || Master.Character.IsNull)
                return null;

            List<Model.Character> characters = Player.Character.Get.characters;
            var characterIds = characters.Select(c => c.characterId);
            DownloadCharacterAssetsByCharacterIds(characterIds,
                onCompletedCallback: () => downloading = false,
                onErrorCallback: (_) =>
                {
                    downloading = false;
                    // On error, the flag is cleared first so the wait ends, then the title-scene
                    // fallback runs.
                    AssetBundleManager.DefaultErrorAction()(null);
                },
                loadingScreenType: ScreenType.OpaqueWithTips);

            return new WaitWhile(() => downloading);
        }
    }
}
