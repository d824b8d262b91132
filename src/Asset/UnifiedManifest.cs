using System.Collections.Generic;
using System.Linq;
using Pathfinding.Serialization.JsonFx;

namespace Minerel.Asset
{
    /// <summary>
    /// The index of every category and the bundles each one holds, in one file. InitTables builds
    /// the look-up tables after the manifest is read.
    /// </summary>
    [System.Serializable]
    public class UnifiedManifest
    {
        private const string MasterDataCategory = "master";

        /// <summary>
        /// カテゴリ名ごとのマニフェスト
        /// </summary>
        public Dictionary<string, CategoryManifest> categories { get; set; }

        [JsonIgnore]
        public Dictionary<string, AssetInformation> ResourceNameToAssetInfoTable { get; private set; }

        [JsonIgnore]
        public Dictionary<string, string> ResourcePathToOriginPathTable { get; private set; }

        [JsonIgnore]
        public Dictionary<string, AssetInformation> BundlePathToAssetInfoTable { get; private set; }

        private IEnumerable<AssetInformation> AllAssetInfo
        {
            get
            {
                if (categories == null)
                {
                    return Enumerable.Empty<AssetInformation>();
                }
                return categories.Values
                    .Where(c => c != null && c.infoList != null)
                    .SelectMany(c => c.infoList)
                    .Where(a => a != null);
            }
        }

        /// <summary>
        /// When two bundles list the same resource path, the first one read keeps it.
        /// </summary>
        public void InitTables()
        {
            ResourceNameToAssetInfoTable = new Dictionary<string, AssetInformation>();
            ResourcePathToOriginPathTable = new Dictionary<string, string>();
            BundlePathToAssetInfoTable = new Dictionary<string, AssetInformation>();

            foreach (var assetInfo in AllAssetInfo)
            {
                BundlePathToAssetInfoTable[assetInfo.AssetBundlePath] = assetInfo;
                if (assetInfo.resourcePaths == null)
                {
                    continue;
                }
                foreach (var resourcePath in assetInfo.resourcePaths)
                {
                    if (ResourceNameToAssetInfoTable.ContainsKey(resourcePath))
                    {
                        continue;
                    }
                    ResourceNameToAssetInfoTable.Add(resourcePath, assetInfo);
                    ResourcePathToOriginPathTable.Add(resourcePath, assetInfo.ResourcePathToOrigialPath(resourcePath));
                }
            }
        }

        /// <summary>
        /// The bundle paths that hold the given resources; resources in no bundle are left out.
        /// </summary>
        public List<string> GetAssetBundlePath(List<string> resourcePaths)
        {
            var bundlePaths = new List<string>();
            foreach (var resourcePath in resourcePaths)
            {
                AssetInformation assetInfo;
                if (ResourceNameToAssetInfoTable.TryGetValue(resourcePath, out assetInfo))
                {
                    bundlePaths.Add(assetInfo.AssetBundlePath);
                }
            }
            return bundlePaths;
        }

        /// <summary>
        /// The bundles that the given bundles depend on, each once.
        /// </summary>
        public List<string> GetDependingBundles(List<string> bundlePaths)
        {
            var dependings = new List<string>();
            foreach (var bundlePath in bundlePaths)
            {
                AssetInformation assetInfo;
                if (BundlePathToAssetInfoTable.TryGetValue(bundlePath, out assetInfo) && assetInfo.HasDependingBundles())
                {
                    dependings.AddRange(assetInfo.dependings);
                }
            }
            return dependings.Distinct().ToList();
        }

        public List<AssetInformation> GetMasterDataAssetInfo()
        {
            return AllAssetInfo.Where(a => a.category == MasterDataCategory).ToList();
        }

        /// <summary>
        /// Every bundle of the manifest, for a download of all assets at once.
        /// </summary>
        public List<AssetInformation> GetBulkDownloadAssetInfo()
        {
            return AllAssetInfo.ToList();
        }
    }
}
