using UnityEngine;

namespace Minerel.Asset
{
    /// <summary>
    /// Where asset bundles come from and where they are kept on the device.
    /// </summary>
    public static class AssetBundleRuntimeSettings
    {
        /// <summary>
        /// The asset server's folder for the current asset version.
        /// </summary>
        public static string AssetServerRootURL
        {
            get { return GameDefine.AssetServerUrl + "/" + GameDefine.AssetBundleVersion; }
        }

        public static string RemoteManifestPath
        {
            get { return AssetServerRootURL + "/manifest"; }
        }

        public static string RemoteAssetPath(string category, string name)
        {
            return AssetServerRootURL + "/" + category + "/" + name;
        }

        /// <summary>
        /// Downloaded bundles are saved under this folder by their bundle path (category/name).
        /// </summary>
        public static string AssetSavePath
        {
            get { return Application.persistentDataPath + "/assets"; }
        }
    }
}
