/*
 * Runs the shop scene, which shows one of three sub-views at a time and starts on the shop menu.
 * Starting the scene requests the user and shop product data over the network, then downloads
 * assets for any products that give a character; Downloading stays true until that finishes. The
 * header star display follows the current user. The menu view's OnViewModeChange event and the
 * back key switch between the views.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Network;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace Minerel.Scene
{
    [SceneManifest("Shop", ClearHistory = true, LoadingScreenType = LoadingScreen.ScreenType.Transparent)]
    public class ShopScene : SceneBase<ShopScene>
    {
        public enum ViewMode
        {
            ShopMenu = 0,
            PurchaseItem = 1,
            ExchangeMoney = 2,
        }

        private ViewMode viewMode = ViewMode.ShopMenu;

        public static bool inViewModeChanging;

        [SerializeField] private ShopMenuMode menuModeView;

        [SerializeField] private PurchaseItemMode purchaseItemView;

        [SerializeField] private ExchangeItemMode exchangeItemView;

        [SerializeField] private CommonHeader commonHeader;

        public ViewMode CurrentViewMode
        {
            get { return viewMode; }
        }

        /// <summary>
        /// True from LateInit until the character download completes, or until product data arrives
        /// with no characters to download.
        /// </summary>
        public bool Downloading { get; private set; }

        public override void SceneStart()
        {
            viewMode = ViewMode.ShopMenu;
            SetViewMode(viewMode);

            commonHeader.StarCoinWithChacterCapacity.HideStarButton();

            this.UpdateAsObservable()
                .Where(_ => !Player.User.IsNull())
                .Select(_ => Player.User.Get.user)
                .DistinctUntilChanged()
                .Subscribe(user => { commonHeader.StarCoinWithChacterCapacity.Set(user); });

            menuModeView.OnViewModeChange += viewMode => { SetViewMode(viewMode); };

            StartCoroutine(LateInit());
        }

        /// <summary>
        /// Back from a sub-view returns to the shop menu; only from the menu does it leave the
        /// scene.
        /// </summary>
        public override void SceneBackKeyDelegate()
        {
            if (CurrentViewMode == ViewMode.ShopMenu)
            {
                SceneManager.I.ChangePrevious();
            }
            else
            {
                SetViewMode(ViewMode.ShopMenu);
            }
        }

        /// <summary>
        /// Activates exactly the view object matching nextMode and deactivates the other two.
        /// </summary>
        public void SetViewMode(ViewMode nextMode)
        {
            viewMode = nextMode;

            // 基本的にオブジェクト出し入れで実現するから、MonobehaviourがStart済みかどうかは考えない
            menuModeView.gameObject.SetActive(viewMode == ViewMode.ShopMenu);
            purchaseItemView.gameObject.SetActive(viewMode == ViewMode.PurchaseItem);
            exchangeItemView.gameObject.SetActive(viewMode == ViewMode.ExchangeMoney);
        }

        public void SetTitle(string key)
        {
            commonHeader.SetTitle(key);
        }

        private IEnumerator LateInit()
        {
            Downloading = true;
            RequestProductList();
            yield return null;
        }

        private void RequestProductList()
        {
            var tasks = new List<ApiTask>();
            tasks.Add(new UserTask());
            tasks.Add(new ShopProductsTask());

            var info = new NetworkManager.TaskListInfo(tasks);
            info.CheckAssetUpdate = true;
            // Asset checking is on for this request, and the character ids are gathered from the
            // freshly loaded shop products and downloaded only on success.
            info.OnSuccess += () => { DownloadAsset(GetRequiredCharacters()); };

            NetworkManager.I.Connect(info);
        }

        private void DownloadAsset(List<int> additionalCharacters)
        {
            // A null or empty list skips the download and clears Downloading at once.
            if (additionalCharacters != null && additionalCharacters.Any())
            {
                AssetBundleManager.DownloadCharacterAssetsByCharacterIds(additionalCharacters, () =>
                    {
                        Debug.Log("[ShopMenuMode] Download card assets : " + additionalCharacters.DebugDump());
                        Downloading = false;
                    },
                    null,
                    LoadingScreen.ScreenType.Transparent);
            }
            else
            {
                Downloading = false;
            }
        }

        /// <summary>
        /// Collects distinct giftableId values from products whose content giftableType is
        /// Character, e.g. two products giving character 7 yield one entry.
        /// </summary>
        private List<int> GetRequiredCharacters()
        {
            // スタートダッシュガチャ用の立ち絵を事前にロードしておく。
            var startDashItems = Player.ShopItem.Get.shopProducts
                .Where(a => a.content.giftableType.Equals("Character"))
                .Select(a => a.content.giftableId);
            return startDashItems.Distinct().ToList();
        }
    }
}
