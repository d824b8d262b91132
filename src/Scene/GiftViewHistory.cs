/*
 * Shows the player's received-gift history as a paged grid sorted by receive time. Entering the
 * mode sends a received-gifts request. On success it downloads assets for any gifted characters,
 * then reloads the list from Player.GiftReceived, sorts it and resets paging to the first page.
 * giftList holds the unsorted data, and currentGiftList holds the sorted list that pages are
 * sliced from. Page buttons only change CurrentPage; a per-frame observer notices the change and
 * redraws the grid.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using UniRx;
using UniRx.Triggers;
using Minerel.Network;
using Minerel.Scene.Gift;

namespace Minerel.Scene
{
    public class GiftViewHistory : MonoBehaviour, IGiftViewComponent
    {
        const bool onButtonDisp = true;
        const bool offButtonDisp = false;
        
        [SerializeField] private GiftScene scene;
        [SerializeField] private Canvas canvas;
        
        [SerializeField] private GridViewController gridViewController;
        [SerializeField] private OmniButton prevPageButton;
        [SerializeField] private OmniButton nextPageButton;
        [SerializeField] private Text giftTotalCountText;
        [SerializeField] private Text pageCountText;
        
        [SerializeField] private GameObject giftItemPrefab;
        [SerializeField] private GameObject giftableObjectIconPrefab;

        /// <summary>
        /// Gifts per page. It must be above zero because UpdateTotalPages divides by it.
        /// </summary>
        [SerializeField] private int countInPage = 20;

        [SerializeField] private Text notHistoryText;

        // -- 並び替え前のバックアップ用goftlist
        private List<Minerel.Model.Gift> giftList;
        
        // --　並び替え後
        private List<Minerel.Model.Gift> currentGiftList;
        
        public List<GiftItem> giftItemList;

        public int CurrentPage { get; set; }
        public int TotalPages { get; set; }

        // OmniButton.SwitchToggleによって、SortButtonの見た目を変えるためのフラグ
        public bool IsSortByDesc { get; set; }

        private void Start()
        {
            // History starts in descending receive-time order.
            IsSortByDesc = true;
            prevPageButton.OnClickUp(() =>
                {
                    // These guards keep the page within 0 to TotalPages-1 and skip the sound when
                    // nothing would change.
                    if (CurrentPage <= 0)
                    {
                        return;
                    }

                    AudioManager.I.PlaySe(AudioDefine.SeID.SE_CANCEL);
                    CurrentPage = Mathf.Max(CurrentPage - 1, 0);
                    TogglePageButons();                    
                });
            nextPageButton.OnClickUp(() =>
                {
                    if (CurrentPage >= TotalPages - 1)
                    {
                        return;
                    }

                    AudioManager.I.PlaySe(AudioDefine.SeID.SE_CANCEL);
                    CurrentPage = Mathf.Min(CurrentPage + 1, TotalPages);
                    TogglePageButons();
                });

            // Polls CurrentPage each frame once a sorted list exists. DistinctUntilChanged lets
            // only a new page number through, so the grid is rebuilt on a page change rather than
            // every frame.
            this.UpdateAsObservable()
                .Where(_ => currentGiftList != null)
                .Select(_ => CurrentPage)
                .DistinctUntilChanged()
                .Subscribe(_ =>
                {
                    UpdateListItem();
                });
        }
        
        void TogglePageButons()
        {
            UpdateTotalPages(giftList.Count);
            // The page is shown one-based, so CurrentPage 0 of 3 pages reads 1/3.
            pageCountText.text = CurrentPage + 1 + "/" + TotalPages;

            prevPageButton.SwitchToggle(CurrentPage != 0);
            // With one page, index 0 is both first and last, so both buttons turn off.
            nextPageButton.SwitchToggle(CurrentPage != TotalPages - 1);
        }

        void RebuildPageList()
        {
            // Reloads the raw list so that paging and the total count reflect the latest response.
            giftList = Player.GiftReceived.Get.gifts;

            giftTotalCountText.text = string.Format(Localize.I.Get("AmonutShortFormat"), giftList.Count);
            CurrentPage = 0;
            // An empty history blocks the sort button, since there is nothing to reorder.
            scene.DisplaySortButtonBlock(giftList.Count <= 0);
            
            UpdateTotalPages(giftList.Count);

            pageCountText.text = CurrentPage + 1 + "/" + TotalPages;
            // Sorting happens after CurrentPage is reset to 0, so the redraw shows the first page.
            OnChangeOrder();

            prevPageButton.SwitchToggle(false);
            if (TotalPages <= 1)
            {
                nextPageButton.SwitchToggle(false);
            }
            else
            {
                nextPageButton.SwitchToggle(true);
            }
        }

        public void OnChangeOrder()
        {
            // On an empty or null list, only the no-history text is shown. currentGiftList and the
            // grid keep their previous contents.
            if (giftList != null && giftList.Count > 0)
            {
                // Sorts by received time in this view's current direction, and the current page is
                // redrawn from the result.
                currentGiftList = GiftListSorter.Sort(giftList, GiftListSorter.GetOrderByReceivedAt(), IsSortByDesc);
                UpdateListItem();
            }
            else
            {
                notHistoryText.enabled = true;
            }
        }

        void GiftsReceivedRequest()
        {
            var giftsReceivedTask = new GiftsReceivedTask();
            var info = new NetworkManager.TaskListInfo(giftsReceivedTask);
            info.OnSuccess += () =>
            {
                // Character gifts have their assets downloaded behind a transparent loading screen
                // before the list is refreshed. Without any, the list refreshes at once.
                var additionalCharacters = GetRequiredCharacters();

                if (additionalCharacters != null && additionalCharacters.Count > 0)
                {
                    AssetBundleManager.DownloadCharacterAssetsByCharacterIds(
                        additionalCharacters,
                        () =>
                        {
                            Debug.Log($"[GiftViewHistory] Download card assets : {DebugDumpExtension.DebugDump(additionalCharacters)}");
                            giftList = Player.GiftReceived.Get.gifts;
                            OnChangeOrder();
                            // RebuildPageList reloads giftList and sorts again itself, and also
                            // resets the page and the counts.
                            RebuildPageList();
                        },
                        null,
                        LoadingScreen.ScreenType.Transparent
                    );
                }
                else
                {
                    giftList = Player.GiftReceived.Get.gifts;
                    OnChangeOrder();
                    RebuildPageList();
                }
            };
            NetworkManager.I.Connect(info);
        }

        List<int> GetRequiredCharacters()
        {
            // A null result makes the caller skip the download step.
            if (Player.GiftReceived.Get.gifts == null)
            {
                return null;
            }

            // Distinct keeps one id per character, so three gifts of character 5 yield a single 5.
            return Player.GiftReceived.Get.gifts
                .Where(a => a.giftableType.Equals("Character"))
                .Select(a => a.giftableId)
                .Distinct()
                .ToList();
        }

        public void OnModeEnter()
        {
            // History is fetched anew each time the mode is entered.
            GiftsReceivedRequest();
        }
        
        public void OnModeExit()
        {
            
        }
        
        void UpdateTotalPages(int giftListCount)
        {
            // Uses integer division plus one extra page for a remainder. With 20 per page, 45
            // gifts give 2 and then 3, and 40 gifts give 2. Any count from 0 to 19 gives 0, which
            // is raised to 1 so an empty list still has one page.
            TotalPages = giftListCount / countInPage;
            
            if (TotalPages < 1)
            {
                TotalPages = 1;
            }
            else if (giftListCount % countInPage != 0)
            {
                ++TotalPages;
            }
        }

        void UpdateListItem()
        {
            gridViewController.DeleteAllNode();

            // Page n starts at sorted item n*countInPage, so page 2 with 20 per page covers items
            // 40 to 59.
            List<Minerel.Model.Gift> listInPage = currentGiftList.Skip(countInPage * CurrentPage)
                .Take(countInPage).ToList();
            

            if (listInPage == null || listInPage.Count == 0)
            {
                notHistoryText.enabled = true;
                return;
            }
            else
            {
                notHistoryText.enabled = false;
            }
            
            // Walks the whole sorted list and keeps the gifts whose id is on this page, so items
            // are added in sorted order.
            currentGiftList.ForEach(gift =>
            {
                if (listInPage.Find(__ => __.id == gift.id) != null)
                {
                    // The item is created without a parent and is then handed to the grid through
                    // AddNode.
                    var instance = GameObjectUtil.Instantiate(giftItemPrefab, null);
                    // The icon is placed under the item's IconRect before the item is configured.
                    var instanceGiftableObjectIcon = GameObjectUtil.Instantiate(giftableObjectIconPrefab, instance.GetComponent<GiftItem>().IconRect.transform);
                    
                    var giftItem = instance.GetComponent<GiftItem>();
                    if (giftItem)
                    {
                        giftItem.Set(gift, GiftItem.GiftItemType.HistoryItem);
                        gridViewController.AddNode(instance);
                        
                        if (instanceGiftableObjectIcon)
                        {
                            instanceGiftableObjectIcon.GetComponent<GiftableObjectIcon>().SetGiftItem(gift.giftableType, gift.giftableId, 0);
                            instanceGiftableObjectIcon.SetActive(true);   
                        }
                    }
                }
            });
        }
    }
}
