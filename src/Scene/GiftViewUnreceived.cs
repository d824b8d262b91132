/*
 * Shows the player's unreceived gifts as a paged, tab-filtered grid and sends single or bulk
 * receive requests to the server. Entering the mode fetches the gift list, downloads any character
 * assets the gifts need, then rebuilds the page counters and the filtered, date-sorted
 * currentGiftList. An Update-driven subscription watches currentGiftList and redraws the grid with
 * the slice for CurrentPage whenever that field is reassigned. After a receive succeeds, the local
 * gift and character stores are updated, and then a chain of callbacks runs in order: the star
 * effect, first-encounter episodes for new characters, and finally the result dialog.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Minerel.Charageki.Data;
using Minerel.GUI;
using Minerel.Network;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Scene.Gift;
using Minerel.Model.Master;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Minerel.Dialog;

namespace Minerel.Scene {
    /// <summary>
    /// Shared state: giftList holds the whole unreceived set, currentGiftList holds the active tab
    /// filtered and sorted, and inPageList holds the visible slice of it; the tab, page and receive
    /// handlers all read or reassign these lists.
    /// </summary>
    public class GiftViewUnreceived : MonoBehaviour, IGiftViewComponent {

        #region Definition
        //ボタン描画設定
        const bool onButtonDisp = true;
        const bool offButtonDisp = false;

        //タブ描画設定
        const bool onTabDisp = true;
        const bool offTabDisp = false;
        #endregion Definition

        #region Data
        /// <summary>
        /// Raised after a successful receive with whether a star and a star piece were among the
        /// received gifts, the screen position to animate from, and a continuation that the
        /// subscriber must invoke for the new-character and result-dialog steps to run.
        /// </summary>
        public event Action<bool, bool,Vector3, System.Action> OnStarReceived;

        /// <summary>
        /// Page size used both to slice currentGiftList and to compute TotalPages.
        /// </summary>
        [SerializeField]
        int countInPage = 10;
        
        /// <summary>
        /// Zero-based page index, shown to the player as CurrentPage + 1.
        /// </summary>
        public int CurrentPage { get; set; }
        public int TotalPages { get; set; }
        public bool IsSortByDesc { get; set; }

        Minerel.Scene.Gift.TabMode currentTabMode;

        //UI
        [SerializeField]
        GiftScene view;
        [SerializeField]
        Canvas canvas;
        [SerializeField]
        ToggleButton allToggelButton;
        [SerializeField]
        ToggleButton charaToggelButton;
        [SerializeField]
        ToggleButton itemToggelButton;
        [SerializeField]
        ToggleButton starToggelButton;
        [SerializeField]
        OmniButton prevPageButton;
        [SerializeField]
        OmniButton nextPageButton;
        [SerializeField]
        OmniButton historyButton;

        [SerializeField]
        ToggleButton receiveAllButton;

        [SerializeField]
        GridViewController gridViewController;
        [SerializeField]
        Text giftTotalCountText;
        [SerializeField]
        Text pageCountText;
        [SerializeField]
        GameObject giftItemPrefab;
        [SerializeField]
        GameObject giftableObjectIconPrefab;

        [SerializeField]
        Text notReceivableText; //受け取れるものがない

        [SerializeField]
        GameObject touchPreventObject; //タッチ操作防止オブジェクト
        #endregion Data

        #region Private
        List<Minerel.Model.Gift> giftList;
        List<Minerel.Model.Gift> currentGiftList; //カレントタブのプレゼント一覧
        List<Minerel.Model.Gift> inPageList; //ページ内の要素数
        public List<GiftItem> giftItemList;
        #endregion Private

        #region Serialize
        /// <summary>
        /// Pairs the Unity Button that receives clicks with the OmniButton whose toggle state shows
        /// it as active or inactive.
        /// </summary>
        [Serializable]
        public struct ToggleButton {
            public Button button;
            public OmniButton omniButton;
        }
        #endregion Serialize

#region Method
        private void TabInit() {
            // Each tab handler ignores clicks on the already active tab. It filters before
            // switching the tab visuals, so SwitchTabGroupFilter reads the new currentGiftList
            // when it resets the counters.
            allToggelButton.button.OnOneClick(() => {
                if (currentTabMode == Gift.TabMode.All) { return; }

                AudioManager.I.PlaySe(AudioDefine.SeID.SE_TAB);
                OnChangeFilter(Gift.TabMode.All);
                SwitchTabGroupFilter(Gift.TabMode.All);
            });
            charaToggelButton.button.OnOneClick(() => {
                if (currentTabMode == Gift.TabMode.Character) { return; }

                AudioManager.I.PlaySe(AudioDefine.SeID.SE_TAB);
                OnChangeFilter(Gift.TabMode.Character);
                SwitchTabGroupFilter(Gift.TabMode.Character);
            });
            itemToggelButton.button.OnOneClick(() => {
                if (currentTabMode == Gift.TabMode.Item) { return; }

                AudioManager.I.PlaySe(AudioDefine.SeID.SE_TAB);
                OnChangeFilter(Gift.TabMode.Item);
                SwitchTabGroupFilter(Gift.TabMode.Item);
            });
            starToggelButton.button.OnOneClick(() => {
                if (currentTabMode == Gift.TabMode.Star) { return; }

                AudioManager.I.PlaySe(AudioDefine.SeID.SE_TAB);
                OnChangeFilter(Gift.TabMode.Star);
                SwitchTabGroupFilter(Gift.TabMode.Star);
            });
        }

        void Start() {
            // Newest-first ordering is the default sort. During Start, currentGiftList is still
            // null, so SwitchTabGroupFilter only sets the tab highlight and leaves the counters
            // for RebuildPageList once the gifts arrive.
            IsSortByDesc = true;

            SwitchTabGroupFilter(Minerel.Scene.Gift.TabMode.All);

            TabInit();

            //前のページへ
            prevPageButton.OnClickUp(() => {
                // The guards make both clamps redundant in practice; next stops at TotalPages - 1,
                // so Min(..., TotalPages) never yields an index past the last page.
                if (CurrentPage <= 0) { return; }

                AudioManager.I.PlaySe(AudioDefine.SeID.SE_TAB);
                CurrentPage = Mathf.Max(CurrentPage - 1, 0);
                TogglePageButons();
            });
            //次のページへ
            nextPageButton.OnClickUp(() => {
                if (CurrentPage >= TotalPages - 1) { return; }

                AudioManager.I.PlaySe(AudioDefine.SeID.SE_TAB);
                CurrentPage = Mathf.Min(CurrentPage + 1, TotalPages);
                TogglePageButons();
            });

            // Bulk receive sends only the gifts on the visible page, not the whole tab.
            receiveAllButton.omniButton.OnClickUp(() => {
                if (inPageList != null && inPageList.Count > 0) {
                    ReceiveAllRequest(inPageList);
                }
            });

            historyButton.OnClickUp(() => {
                // Toggles between the unreceived and history views on the owning scene.
                view.SetViewMode(view.CurrentViewMode == GiftScene.ViewMode.UnReceived ? GiftScene.ViewMode.History : GiftScene.ViewMode.UnReceived);
            });

            // DistinctUntilChanged compares List references, so the grid is redrawn only in frames
            // where currentGiftList has been reassigned to a different object, not when its
            // contents change in place.
            this.UpdateAsObservable().Where(_ => currentGiftList != null).Select(_ => currentGiftList).DistinctUntilChanged().Subscribe(_ => {

                gridViewController.DeleteAllNode();
                // Example: with countInPage 10 and CurrentPage 2, this skips 20 gifts and takes up
                // to 10, i.e. items 21–30.
                inPageList = currentGiftList.Skip(countInPage * CurrentPage).Take(countInPage).ToList();
                // An empty page shows the nothing-receivable text and disables receive-all,
                // returning with the grid left empty.
                if (inPageList == null || inPageList.Count == 0) {
                    notReceivableText.enabled = true;
                    receiveAllButton.omniButton.SwitchToggle(false);
                    receiveAllButton.button.enabled = false;
                    return;
                } else {
                    notReceivableText.enabled = false;
                    receiveAllButton.omniButton.SwitchToggle(true);
                    receiveAllButton.button.enabled = true;
                }

                // Walking currentGiftList rather than inPageList keeps the grid in the sorted
                // order, adding only the gifts whose id is on the current page.
                currentGiftList.ForEach(gift => {
                    if (inPageList.Find(__ => __.id == gift.id) != null) {

                        GameObject itemRoot = GameObjectUtil.Instantiate(giftItemPrefab);
                        GameObject iconRoot = GameObjectUtil.Instantiate(giftableObjectIconPrefab, itemRoot.GetComponent<GiftItem>().IconRect.transform);

                        GiftItem item = itemRoot.GetComponent<GiftItem>();
                        if (item) {
                            item.Set(gift, GiftItem.GiftItemType.UnreceivedItem);
                            // Per-item receive buttons route to ReceiveRequest with the gift and
                            // the button position.
                            item.OnReceiveButtonDelegate = ReceiveRequest;
                            if (iconRoot) {
                                iconRoot.GetComponent<GiftableObjectIcon>().SetGiftItem(gift.giftableType, gift.giftableId, 0);
                                iconRoot.SetActive(true);
                            }
                        }

                        gridViewController.AddNode(itemRoot);
                    }
                });
            });
        }

        /// <summary>
        /// Filters the full giftList with a predicate chosen by the tab name, keeps the matching
        /// half, and sorts it by creation time in the IsSortByDesc direction; assigning
        /// currentGiftList is what triggers the grid redraw.
        /// </summary>
        public void OnChangeFilter(Gift.TabMode tabMode) {
            currentTabMode = tabMode;

            //フィルタ
            List<Minerel.Model.Gift> trueList, falseList;
            GiftListFilter.Filter(giftList, GiftListFilter.GetAmbiguousPredicate(tabMode.ToString()), out trueList, out falseList);

            //ソート
            currentGiftList = GiftListSorter.Sort(trueList, GiftListSorter.GetOrderByCreatedAt(), IsSortByDesc);
        }

        /// <summary>
        /// Re-sorts the current tab in place of a re-filter, skipped when no gifts are loaded.
        /// </summary>
        public void OnChangeOrder() {
            if (giftList != null && giftList.Count > 0) {
                currentGiftList = GiftListSorter.Sort(currentGiftList, GiftListSorter.GetOrderByCreatedAt(), IsSortByDesc);
            }
        }

        private void SetAllTabActive(bool isActive) {
            allToggelButton.omniButton.SwitchToggle(isActive);
            charaToggelButton.omniButton.SwitchToggle(isActive);
            itemToggelButton.omniButton.SwitchToggle(isActive);
            starToggelButton.omniButton.SwitchToggle(isActive);
        }

        /// <summary>
        /// Clears all four tab highlights, then lights only the requested one. When a list is
        /// loaded, it also resets to page 0 with the previous button off and the next button
        /// enabled only when there is more than one page.
        /// </summary>
        private void SwitchTabGroupFilter(Gift.TabMode activeTab) {
            SetAllTabActive(false);
            switch (activeTab) {
                case Gift.TabMode.All:
                    allToggelButton.omniButton.SwitchToggle(true);
                    break;
                case Gift.TabMode.Character:
                    charaToggelButton.omniButton.SwitchToggle(true);
                    break;
                case Gift.TabMode.Item:
                    itemToggelButton.omniButton.SwitchToggle(true);
                    break;
                case Gift.TabMode.Star:
                    starToggelButton.omniButton.SwitchToggle(true);
                    break;
            }
            if (currentGiftList != null) {
                giftTotalCountText.text = "x" + currentGiftList.Count;

                CurrentPage = 0;
                UpdateTotalPages(currentGiftList.Count);
                pageCountText.text = (CurrentPage + 1) + "/" + TotalPages;

                prevPageButton.SwitchToggle(false);
                if (TotalPages <= 1) {
                    nextPageButton.SwitchToggle(false);
                }
                else {
                    nextPageButton.SwitchToggle(true);
                }
            }
        }

        /// <summary>
        /// Called after CurrentPage changes; re-running OnChangeFilter reassigns currentGiftList so
        /// the Update subscription redraws the grid for the new page. The prev and next buttons are
        /// disabled at the first and last page respectively.
        /// </summary>
        private void TogglePageButons() {
            UpdateTotalPages(currentGiftList.Count);
            pageCountText.text = (CurrentPage + 1) + "/" + TotalPages;
            OnChangeFilter(currentTabMode);

            if (CurrentPage == 0) {
                prevPageButton.SwitchToggle(false);
            }
            else {
                prevPageButton.SwitchToggle(true);
            }
            if (CurrentPage == TotalPages - 1) {
                nextPageButton.SwitchToggle(false);
            }
            else {
                nextPageButton.SwitchToggle(true);
            }
        }

        /// <summary>
        /// Reloads giftList from the player's unreceived store, pushes its count to the my-page
        /// badge, and resets paging for the given tab. For All, counts come from the full giftList
        /// before filtering. For other tabs the filter runs first, so counts reflect only matching
        /// gifts.
        /// </summary>
        private void RebuildPageList(Gift.TabMode tab = Gift.TabMode.All) {
            giftList = Player.GiftUnReceived.Get.gifts;

            Mypage.UpdateGiftCount(giftList.Count);

            if (tab == Gift.TabMode.All) {
                giftTotalCountText.text = string.Format(Localize.I.Get("AmonutShortFormat"), giftList.Count);
                CurrentPage = 0;
                UpdateTotalPages(giftList.Count);
                pageCountText.text = (CurrentPage + 1) + "/" + TotalPages;
                OnChangeFilter(tab);
            }
            else {
                OnChangeFilter(tab);
                giftTotalCountText.text = string.Format(Localize.I.Get("AmonutShortFormat"), currentGiftList.Count);
                CurrentPage = 0;
                UpdateTotalPages(currentGiftList.Count);
                pageCountText.text = (CurrentPage + 1) + "/" + TotalPages;
            }

            prevPageButton.SwitchToggle(false);
            if (TotalPages <= 1) {
                nextPageButton.SwitchToggle(false);
            }
            else {
                nextPageButton.SwitchToggle(true);
            }

            // The sort controls are blocked when there are no gifts at all, regardless of the tab.
            view.DisplaySortButtonBlock(giftList.Count <= 0 ? true : false);
        }

        /// <summary>
        /// Fetches the unreceived gift list. On success, any character assets referenced by gifts
        /// are downloaded before rebuilding, keeping the current tab. With no characters to
        /// download, the list is rebuilt with the default All tab.
        /// </summary>
        private void GiftsRequest() {

            GiftsTask getTask = new GiftsTask();
            NetworkManager.TaskListInfo taskInfo = new NetworkManager.TaskListInfo(getTask);

            taskInfo.OnSuccess += () => {
                var additionalCharacters = GetRequiredCharacters();
                if (additionalCharacters != null && additionalCharacters.Count > 0) {
                    AssetBundleManager.DownloadCharacterAssetsByCharacterIds(additionalCharacters, () => {
                        Debug.Log("[GiftViewUnreceived] Download card assets : " + DebugDumpExtension.DebugDump(additionalCharacters));
                        RebuildPageList(currentTabMode);
                    }, null, LoadingScreen.ScreenType.Transparent);
                }
                else {
                    RebuildPageList();
                }
            };

            NetworkManager.I.Connect(taskInfo);
        }

        /// <summary>
        /// Returns the distinct giftableIds of gifts whose giftableType equals the Character tab
        /// name, or null when the store has no gift list.
        /// </summary>
        private List<int> GetRequiredCharacters() {
            if (Player.GiftUnReceived.Get.gifts == null) {
                return null;
            }
            return Player.GiftUnReceived.Get.gifts.Where(a => a.giftableType.Equals(Gift.TabMode.Character.ToString())).Select(a => a.giftableId).Distinct().ToList();
        }

        /// <summary>
        /// Acknowledging the expiry notice re-fetches the gift list from the server.
        /// </summary>
        void OpenExpireNoticeDialog() {
            DialogUtil.showOkDialog(
                Localize.I.Get("Error"),
                Localize.I.Get("GiftExpiredItemNotice"),
                () => {
                    GiftsRequest();
                },
                null,
                true,
                false);
        }

        /// <summary>
        /// A gift whose ExpireAt is already past the current time is not sent; the expiry dialog is
        /// shown instead. Otherwise touchPreventObject blocks input until either the error handler
        /// or ShowResultDialog hides it.
        /// </summary>
        private void ReceiveRequest(Minerel.Model.Gift giftModel, Vector3 clickedButton) {
            if (giftModel.ExpireAt < TimeManager.Now) {
                OpenExpireNoticeDialog();
                return;
            }
            touchPreventObject.SetActive(true);

            GiftReceiveNotifyTask receiveTask = new GiftReceiveNotifyTask();
            receiveTask.Param.GiftIds.Add(giftModel.id);

            NetworkManager.TaskListInfo taskInfo = new NetworkManager.TaskListInfo(receiveTask);

            taskInfo.OnSuccess += () => { OnResultRequest(clickedButton); };

            taskInfo.OnError += (error) => {
                touchPreventObject.SetActive(false);
            };

            NetworkManager.I.Connect(taskInfo);
        }

        /// <summary>
        /// One expired gift anywhere on the page cancels the whole bulk request and shows the
        /// expiry notice. Unlike the single receive, errors here also show the API error dialog.
        /// </summary>
        private void ReceiveAllRequest(List<Minerel.Model.Gift> giftList) {
            var now = TimeManager.Now;
            if (giftList.Any(a => a.ExpireAt < now)) {
                OpenExpireNoticeDialog();
                return;
            }
            touchPreventObject.SetActive(true);

            GiftReceiveNotifyTask receiveTask = new GiftReceiveNotifyTask();
            foreach (var gift in giftList) {
                receiveTask.Param.GiftIds.Add(gift.id);
            }

            NetworkManager.TaskListInfo taskInfo = new NetworkManager.TaskListInfo(receiveTask);

            // The receive-all button's position is used as the origin for the star effect.
            taskInfo.OnSuccess += () => { OnResultRequest(receiveAllButton.omniButton.transform.position); };

            taskInfo.OnError += (response) => {
                touchPreventObject.SetActive(false);
                NetworkManager.ShowApiErrorDialog(response);
            };

            NetworkManager.I.Connect(taskInfo);
        }

        /// <summary>
        /// Reads the server's receive response, which may partly fail. Gifts the server confirmed
        /// are removed from the local unreceived store and the page is rebuilt on the same tab.
        /// Characters are appended to the player's roster, and the item store is replaced when
        /// items are returned.
        /// </summary>
        private void OnResultRequest(Vector3 clickedButton) {
            var response = Player.GiftReceiveNotifyResponse.Get;
            List<GiftResponse> receivedGifts = response.receivedGifts ?? new List<GiftResponse>();
            List<GiftResponse> unreceivedGifts = response.unreceivedGifts ?? new List<GiftResponse>();

            //受け取れたものの一致を削除
            if (receivedGifts.Any()) {
                foreach (var info in receivedGifts) {
                    // Matches by id against the local store; each received id is looked up and
                    // removed individually.
                    var gift = Player.GiftUnReceived.Get.gifts.Find(a => a.id == info.id);
                    Player.GiftUnReceived.Get.gifts.Remove(gift);
                }
                RebuildPageList(currentTabMode);
            }

            if (response.user != null) {
                Player.User.Set( new PlayerUser { user = response.user });
                Debug.Log("response.user!!!!");
            }

            //新規キャラを探す
            List<Episode> newCharas = new List<Episode>();
            if (response.characters != null && response.characters.Count > 0) {
                foreach (var chara in response.characters) {
                    Player.Character.Get.characters.Add(chara);

                    // Only new, non-material characters queue a first-encounter episode, and only
                    // when that episode exists in the master data.
                    if (chara.isNew && !chara.CharacterMaster.IsMaterial()) {
                        var firstEncounterId = chara.CharacterMaster.firstTimeEncounterEpisodeId;
                        var episode = Master.Episode.Get(firstEncounterId);
                        if (episode != null) {
                            newCharas.Add(episode);
                        }
                    }
                }
            }
            if (response.items != null && response.items.Count > 0) {
                Player.Item.Set(new PlayerItem { items = response.items });
            }

            bool existStar = false;
            bool existStarPiece = false;
            if (receivedGifts.Any()) {
                foreach (var info in receivedGifts) {
                    // Star and star-piece flags are set if any received gift has the matching
                    // point-resource type string.
                    existStar = existStar || info.giftableType == "PointResource::Star";
                    existStarPiece = existStarPiece || info.giftableType == "PointResource::StarPiece";
                }
            }
            // Without a subscriber, the star step is skipped and the chain goes straight to the
            // new-character episodes and then the result dialog.
            if (OnStarReceived != null) {
                OnStarReceived(existStar, existStarPiece,clickedButton, () => {
                    CheckNewComer(newCharas, () => {
                        ShowResultDialog(receivedGifts, unreceivedGifts);
                    });
                });
            }
            else {
                CheckNewComer(newCharas, () => {
                    ShowResultDialog(receivedGifts, unreceivedGifts);
                });
            }
        }

        /// <summary>
        /// Ends the receive flow by releasing the touch blocker. No failures gives the plain
        /// success dialog. A failed character gift opens the character-over dialog, using the bulk
        /// variant when other gifts did succeed. Other failures show the item-capacity message,
        /// again in a bulk or single wording.
        /// </summary>
        private void ShowResultDialog(List<GiftResponse> receivedGifts, List<GiftResponse> unreceivedGifts) {
            touchPreventObject.SetActive(false);

            if (!unreceivedGifts.Any()) {
                DialogUtil.showOkDialog(
                    Localize.I.Get("GiftReceivedResult"),
                    Localize.I.Get("GiftMessageNoError"),
                    null,
                    null,
                    true,
                    false);
                return;
            }

            var result = unreceivedGifts.Find(a => a.giftableType == Gift.TabMode.Character.ToString());
            if (result != null) {
                var data = new GiftReceivedDialog.GiftReceivedDialogData();
                if (receivedGifts.Any()) {
                    data.errorType = GiftReceivedDialog.GiftReceivedDialogData.ErrorType.BulkCharacterOver;
                }
                else {
                    data.errorType = GiftReceivedDialog.GiftReceivedDialogData.ErrorType.CharacterOver;
                }
                TempDataManager.DialogData.data = data;
                GiftReceivedDialog.Open();
            }
            else {
                DialogUtil.showOkDialog(
                    Localize.I.Get("GiftReceivedResult"),
                    receivedGifts.Any() ? Localize.I.Get("GiftErrorMessageBulkItemCapacity") : Localize.I.Get("GiftErrorMessageItemCapacity"),
                    null,
                    null,
                    true,
                    false);
            }
        }
        
        /// <summary>
        /// Plays the episodes one after another. Each finished episode waits one second before the
        /// rest continue, and the callback runs once the sequence is empty. Example: with A and B,
        /// A plays, a 1 s wait, B plays, another 1 s wait, then the callback.
        /// </summary>
        private void StartFirstEncounterCharageki(IEnumerable<Episode> episodes, Action callback) {
            var head = episodes.FirstOrDefault();
            if (head != null) {
                var tail = episodes.Skip(1);
                StartFirstEncounterCharageki(head, () => {
                    Observable.Timer(TimeSpan.FromSeconds(1.0)).Subscribe(_ => StartFirstEncounterCharageki(tail, callback));
                });
            }
            else {
                callback();
            }
        }

        /// <summary>
        /// Changes to the Charageki scene at the episode's script and start label; the callback
        /// runs when that scene reports it has finished.
        /// </summary>
        private void StartFirstEncounterCharageki(Episode episode, Action callback) {
            var param = new CharagekiParameter();
            param.File = episode.scriptName;
            param.Label = episode.startLabel;
            param.FinishCallback = callback;
            SceneBase<CharagekiMainScene, CharagekiParameter>.ChangeScene(param, SceneOption.None);
        }

        /// <summary>
        /// With no episodes the callback runs at once. A single episode plays without asking. With
        /// two or more, an OK/Cancel dialog lets the player play them all or skip straight to the
        /// callback.
        /// </summary>
        private void CheckNewComer(List<Episode> episodes, Action callback) {
            if (!episodes.Any()) {
                callback();
                return;
            }
            if (episodes.Count > 1) {
                OkCancelDialog.Argument argument = new OkCancelDialog.Argument {
                    title = Localize.I.Get("GiftAllReceiveCheckNewComerDialogTitle"),
                    description = Localize.I.Get("GiftAllReceiveCheckNewComerDialogBody"),
                    okButton = new OkCancelDialog.ButtonParameter { color = OkCancelDialog.ButtonColor.Blue, text = Localize.I.Get("GiftNewComerPlay") },
                    cancelButton = new OkCancelDialog.ButtonParameter { color = OkCancelDialog.ButtonColor.Blue, text = Localize.I.Get("GiftNewComerSkip") },
                };
                OkCancelDialog.OpenAsObservable(argument).Subscribe(result => {
                    if (result) {
                        StartFirstEncounterCharageki(episodes, callback);
                    }
                    else {
                        callback();
                    }
                });
            }
            else {
                StartFirstEncounterCharageki(episodes, callback);
            }
        }

        /// <summary>
        /// The gift list is re-fetched every time this view becomes active.
        /// </summary>
        public void OnModeEnter() {
            GiftsRequest();
        }

        public void OnModeExit() {

        }

        /// <summary>
        /// Rounds the gift count up to whole pages with a minimum of one. Example: 25 gifts at 10
        /// per page gives 2, plus 1 for the remainder, so 3. 20 gives exactly 2, and 0 gives 1.
        /// Below one page there is no remainder step, so 5 gives 1.
        /// </summary>
        private void UpdateTotalPages(int giftListCount) {
            TotalPages = giftListCount / countInPage;
            if (TotalPages < 1) {
                TotalPages = 1;
            }
            else if (giftListCount % countInPage != 0) {
                TotalPages += 1;
            }
        }
#endregion Method
    }
}
