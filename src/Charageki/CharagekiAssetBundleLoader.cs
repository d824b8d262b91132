using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Minerel.GUI;
using Minerel.Manager;

namespace Minerel.Charageki
{
    /// <summary>
    /// Downloads, before a story starts, the asset bundles of the resources its script names, and
    /// then lets CharagekiManager start the script.
    /// </summary>
    public class CharagekiAssetBundleLoader : MonoBehaviour
    {
        public void LoadOnDemandByScriptFile(string file)
        {
            var script = PersistentSingleton<ResourceManager>.I.LoadObject<TextAsset>(file);
            var resourcePaths = new List<string>();
            if (script != null)
            {
                resourcePaths = ExternalData.CheckResourceInsideScript(script.bytes).Select(a => a.dataPath).Distinct().ToList();
            }

            // 読み込むものが無ければそのまま開始
            if (resourcePaths.Count == 0)
            {
                CharagekiManager.I.SecondStepAtStart();
                return;
            }

            AssetBundleManager.DownloadAssetBundlesByResourcePaths(resourcePaths,
                () => CharagekiManager.I.SecondStepAtStart(),
                _ => CharagekiManager.I.MainScene.ResourceDownloadOnError(),
                LoadingScreen.ScreenType.Transparent);
        }
    }
}
