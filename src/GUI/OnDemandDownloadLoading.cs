/*
 * Shows asset bundle download progress as a whole percentage while enabled, updating whenever the
 * downloaded size changes; AddTo ties the subscription to this game object's lifetime.
 */
using Minerel.Manager;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
    public class OnDemandDownloadLoading : MonoBehaviour
    {
        [SerializeField]
        private Text percentageText;

        /// <summary>
        /// ダウンロード時のローディング処理(進行度を表示)
        /// </summary>
        public void OnEnable()
        {
            percentageText.text = string.Empty;

            AssetBundleManager.Foreground.downloadedSize.DistinctUntilChanged().Subscribe(assetBundleDownloading =>
            {
                // Until some MB have arrived the text stays at the empty string set in OnEnable.
                if (AssetBundleManager.Foreground.CurrentDownloadedSizeMB > 0)
                {
                    // Downloaded over total MB, so 30 of 120 gives 0.25, shown as "25%".
                    float progress = (float)AssetBundleManager.Foreground.CurrentDownloadedSizeMB / AssetBundleManager.Foreground.CurrentTotalDownloadSizeMB;
                    percentageText.text = Mathf.RoundToInt(progress * 100).ToString() + "%";
                }
            }).AddTo(gameObject);
        }
    }
}
