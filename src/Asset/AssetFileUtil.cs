/*
 * Builds the paths under persistentDataPath for the manifest and downloaded bundles, and reads,
 * writes, lists and deletes those files. An asset's path is AssetSavePath plus its bundle path
 * "category/name", which is the same path AssetDownloader writes to. This lets GetSavedAssetFiles
 * return keys comparable with the manifest's bundle paths. Loads of missing files return null
 * instead of throwing.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Minerel.Asset
{
    /// <summary>
    /// Files of the downloaded asset bundles and of the manifest under persistentDataPath.
    /// </summary>
    public static class AssetFileUtil
    {
        /// <summary>
        /// Both constants are "/manifest", so the manifest file sits at
        /// persistentDataPath/manifest/manifest.
        /// </summary>
        private const string ManifestDirectory = "/manifest";
        private const string ManifestFileName = "/manifest";

        public static string GetManifestFilePath()
        {
            return Application.persistentDataPath + ManifestDirectory + ManifestFileName;
        }

        public static void CreateManifestDirectory()
        {
            Directory.CreateDirectory(Application.persistentDataPath + ManifestDirectory);
        }

        public static string GetAssetFilePath(string category, string name)
        {
            return AssetBundleRuntimeSettings.AssetSavePath + "/" + category + "/" + name;
        }

        /// <summary>
        /// Because bundlePath is "category/name", this gives the same path as
        /// GetAssetFilePath(category, name).
        /// </summary>
        public static string GetDependingFilePath(string bundlePath)
        {
            return AssetBundleRuntimeSettings.AssetSavePath + "/" + bundlePath;
        }

        /// <summary>
        /// Writes the data, creating its folder first.
        /// </summary>
        public static void SaveAsPersistentData(byte[] data, string filePath)
        {
            // Directory.CreateDirectory does nothing if the folder exists, so callers need not
            // create nested category folders first.
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            File.WriteAllBytes(filePath, data);
        }

        public static void SaveAsPersistentData(string text, string filePath)
        {
            // Encoding.UTF8.GetBytes writes no byte order mark.
            SaveAsPersistentData(Encoding.UTF8.GetBytes(text), filePath);
        }

        /// <summary>
        /// Null when the file is missing.
        /// </summary>
        public static byte[] LoadBinaryFromFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return null;
            }
            return File.ReadAllBytes(filePath);
        }

        /// <summary>
        /// Returns null when the file is missing. AssetBundle.LoadFromFile may also return null for
        /// a file it cannot read.
        /// </summary>
        public static AssetBundle LoadAssetBundleFromFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return null;
            }
            return AssetBundle.LoadFromFile(filePath);
        }

        /// <summary>
        /// Loads originPath from the bundle file, or its sub asset of that name when one is given.
        /// The bundle is unloaded again, keeping the loaded object.
        /// </summary>
        public static T LoadObject<T>(string filePath, string originPath, string subAssetName = null) where T : Object
        {
            var bundle = LoadAssetBundleFromFile(filePath);
            if (bundle == null)
            {
                return null;
            }
            T result;
            if (string.IsNullOrEmpty(subAssetName))
            {
                result = bundle.LoadAsset<T>(originPath);
            }
            else
            {
                // With a sub asset name, every sub asset of originPath is loaded and the first
                // whose name matches is kept; null when none match.
                result = bundle.LoadAssetWithSubAssets<T>(originPath).FirstOrDefault(a => a.name == subAssetName);
            }
            // Unload(false) releases the bundle but keeps objects already loaded from it, so
            // result stays usable and the file can be opened again later.
            bundle.Unload(false);
            return result;
        }

        /// <summary>
        /// The bundle paths (category/name) of the saved asset files.
        /// </summary>
        public static IEnumerable<string> GetSavedAssetFiles()
        {
            var root = AssetBundleRuntimeSettings.AssetSavePath;
            if (!Directory.Exists(root))
            {
                return Enumerable.Empty<string>();
            }
            // For example, root ".../assets" and file ".../assets/chara/a001" give "chara/a001".
            // Backslashes from Windows paths become slashes.
            return Directory.GetFiles(root, "*", SearchOption.AllDirectories)
                .Select(path => path.Substring(root.Length + 1).Replace('\\', '/'));
        }

        public static void DeleteSavedAssetFiles(IEnumerable<string> bundlePaths)
        {
            foreach (var bundlePath in bundlePaths)
            {
                var filePath = GetDependingFilePath(bundlePath);
                // Paths with no saved file are skipped. Emptied category folders are left in
                // place.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
        }

        /// <summary>
        /// Deletes every saved bundle and the stored manifest.
        /// </summary>
        public static void DeleteAllAssetFiles()
        {
            if (Directory.Exists(AssetBundleRuntimeSettings.AssetSavePath))
            {
                // Recursive delete removes every category folder and file beneath it.
                Directory.Delete(AssetBundleRuntimeSettings.AssetSavePath, true);
            }
            var manifestPath = GetManifestFilePath();
            if (File.Exists(manifestPath))
            {
                File.Delete(manifestPath);
            }
        }

        public static bool HasEnoughStorage(int requiredMB)
        {
            // A value exactly equal to requiredMB counts as enough.
            return StorageCapacityChecker.GetAvailableStorage() >= requiredMB;
        }
    }
}
