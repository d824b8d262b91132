using System;
using UnityEngine;

namespace Minerel
{
    /// <summary>
    /// Server addresses and versions of the running build; the addresses come from the selected
    /// EnvironmentSetting preset.
    /// </summary>
    public static class GameDefine
    {
        private const string AssetVersionKey = "asset.version.current";

        public static EnvironmentSetting.PresetType Environment
        {
            get { return EnvironmentSetting.Environment.preset; }
        }

        public static string GameServerUrl
        {
            get { return EnvironmentSetting.Environment.gameServerUrl; }
        }

        public static string AssetServerUrl
        {
            get { return EnvironmentSetting.Environment.assetServerUrl; }
        }

        public static string StaticServerUrl
        {
            get { return EnvironmentSetting.Environment.webServerUrl; }
        }

        public static string StaticHTMLServerUrl
        {
            get { return StaticServerUrl + "/html"; }
        }

        public static string BannerUrl(string imagePath)
        {
            return StaticServerUrl + "/banner/" + imagePath;
        }

        public static string ApplicationStoreUrl
        {
            get { return "market://details?id=" + Application.identifier; }
        }

        public static string GetContactUrl(string platform, ulong userId, string deviceName, string osVersion, string appVersion)
        {
            return string.Format("{0}?platform={1}&user_id={2}&device={3}&os={4}&app_version={5}",
                EnvironmentSetting.Environment.contactUrl,
                Uri.EscapeDataString(platform ?? string.Empty),
                userId,
                Uri.EscapeDataString(deviceName ?? string.Empty),
                Uri.EscapeDataString(osVersion ?? string.Empty),
                Uri.EscapeDataString(appVersion ?? string.Empty));
        }

        /// <summary>
        /// The tutorial may be skipped only in debug builds.
        /// </summary>
        public static bool EnableSkipTutorial
        {
            get { return Debug.isDebugBuild; }
        }

        /// <summary>
        /// The asset version that the stored manifest belongs to.
        /// </summary>
        public static string AssetBundleVersion
        {
            get { return PlayerPrefs.GetString(AssetVersionKey, string.Empty); }
        }

        /// <summary>
        /// The asset version that the server last announced; it becomes current at the next
        /// manifest download.
        /// </summary>
        public static string ReservedNextAssetBundleVersion { get; set; }

        public static bool IsAssetBundleVersionUpdatable
        {
            get { return !string.IsNullOrEmpty(ReservedNextAssetBundleVersion) && ReservedNextAssetBundleVersion != AssetBundleVersion; }
        }

        public static void UpdateAssetBundleVersion()
        {
            PlayerPrefs.SetString(AssetVersionKey, ReservedNextAssetBundleVersion);
            PlayerPrefs.Save();
        }
    }
}
