using System;
using System.Linq;
using Minerel.GUI;

namespace Minerel.Manager
{
    /// <summary>
    /// Brings the assets up to the version that the server last announced: a new manifest, then
    /// the master data bundles it lists, after which the master tables are read again.
    /// </summary>
    public static class AssetBundleUpdateHelper
    {
        public static void CheckAndUpdate(Action onCompleted, Action<Exception> onError)
        {
            if (!GameDefine.IsAssetBundleVersionUpdatable)
            {
                onCompleted();
                return;
            }

            AssetBundleManager.DownloadManifest(() =>
            {
                Master.Reset();
                if (!AssetBundleManager.Manifest.GetMasterDataAssetInfo().Any())
                {
                    onCompleted();
                    return;
                }
                AssetBundleManager.DownloadMasterData(onCompleted, onError, LoadingScreen.ScreenType.AssetDownload);
            }, onError);
        }
    }
}
