/*
 * Downloads raw bytes from the asset server with UnityWebRequest inside a coroutine that UniRx
 * turns into an observable. For a bundle, the bytes are checked against the manifest's MD5 hash,
 * written under the save folder, and the hash is recorded. A failed request throws
 * AssetDownloadException from the coroutine, and a hash mismatch throws HashNotMatchException
 * inside Select. AssetDownloadError treats both of these as retryable.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using UniRx;
using UnityEngine.Networking;

namespace Minerel.Asset
{
    /// <summary>
    /// Downloads from the asset server. Each observable starts its download when subscribed, so a
    /// retry subscribes again; a failed download ends the observable with an error.
    /// </summary>
    public static class AssetDownloader
    {
        /// <summary>
        /// The bytes cross from the coroutine's callback to Select through the captured local
        /// result; a retry of the same observable overwrites it.
        /// </summary>
        public static IObservable<byte[]> GetBinaryAssetAsync(string url)
        {
            byte[] result = null;
            // With false, FromCoroutine emits once when the coroutine finishes rather than on each
            // yield, so Select reads result only after onDownloaded has set it.
            return Observable.FromCoroutine(() => Download(url, bytes => result = bytes), false)
                .Select(_ => result);
        }

        /// <summary>
        /// Downloads the bundle, checks it against the manifest's hash and saves it. The notifier
        /// hears of the bundle once it is saved.
        /// </summary>
        public static IObservable<Unit> DownloadAndSaveAssetBundleAsObservable(AssetInformation assetInfo, ScheduledNotifier<AssetInformation> notifier)
        {
            return GetBinaryAssetAsync(assetInfo.ServerPath).Select(bytes =>
            {
                // A null or empty manifest hash skips the check. CreateHash yields lowercase hex,
                // so the manifest hash must be lowercase hex to match.
                if (!string.IsNullOrEmpty(assetInfo.hash) && CreateHash(bytes) != assetInfo.hash)
                {
                    throw new HashNotMatchException();
                }
                // This is the same path that AssetFileUtil.GetDependingFilePath builds from a
                // bundle path. The hash is saved only after the write returns, so a failed write
                // records no hash.
                AssetFileUtil.SaveAsPersistentData(bytes, AssetBundleRuntimeSettings.AssetSavePath + "/" + assetInfo.AssetBundlePath);
                AssetCacheUtil.SaveHash(assetInfo.AssetBundlePath, assetInfo.hash);
                if (notifier != null)
                {
                    notifier.Report(assetInfo);
                }
                return Unit.Default;
            });
        }

        private static IEnumerator Download(string url, Action<byte[]> onDownloaded)
        {
            using (var request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET))
            {
                request.downloadHandler = new DownloadHandlerBuffer();
                // Polls once per frame until the request completes, without blocking the main
                // thread.
                var operation = request.Send();
                while (!operation.isDone)
                {
                    yield return null;
                }

                // Any status outside 200–299 fails even when error is empty; for example, a 404
                // gives responseCode 404.
                if (!string.IsNullOrEmpty(request.error) || request.responseCode < 200 || request.responseCode >= 300)
                {
                    throw new AssetDownloadException(url, request.responseCode, request.error);
                }
                // The data is handed out before the using block disposes the request.
                onDownloaded(request.downloadHandler.data);
            }
        }

        private static string CreateHash(byte[] bytes)
        {
            using (var md5 = MD5.Create())
            {
                // BitConverter gives pairs such as "AB-CD"; removing the dashes and lowering the
                // case gives "abcd".
                return BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }

    /// <summary>
    /// ダウンロードに失敗したときの例外
    /// </summary>
    public class AssetDownloadException : Exception
    {
        /// <summary>
        /// The message reads "url (code) error", for example "…/chara/a001 (404) …".
        /// </summary>
        public AssetDownloadException(string url, long responseCode, string error)
            : base(string.Format("{0} ({1}) {2}", url, responseCode, error))
        {
            ResponseCode = responseCode;
        }

        public long ResponseCode { get; private set; }
    }
}
