/*
 * Runs the match top scene: at start it issues three network requests (opponent matches, event
 * matches, ranking events) behind a loading screen, and each callback records success or error in
 * a state field. A per-frame check waits until none of the three is still waiting, hides the
 * loading screen, chooses the first view from the scene argument and the event data, and wires the
 * side menu so each button either switches view or opens an error dialog. ChangeView keeps exactly
 * one of four view objects active and records it, which the back-key handler reads. During the
 * tutorial, bundled data fills the top view and no request is made.
 */
using System;
using UnityEngine;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Network;
using Minerel.Model;
using Minerel.Match;
using Minerel.Dialog;
using Minerel.Scene;
using Minerel.Tutorial;
using UniRx;
using UniRx.Triggers;
using System.Linq;

namespace Minerel.Scene
{
    [SceneManifest("MatchTop", ClearHistory = true, LoadingScreenType = LoadingScreen.ScreenType.OpaqueWithTips)]
    [TipsTag("match")]
    public class MatchTopScene : SceneBase<MatchTopScene, MatchTopScene.Argument>
    {
        /// <summary>
        /// Scene input: backEventId names an event to reopen, and a matchType of RankingMatch asks
        /// for the ranking view first.
        /// </summary>
        public class Argument
        {
            public uint? backEventId = null;
            public MatchCommon.MatchType matchType;
            public uint rankingId;

            /// <summary>
            /// 戻り先のイベント (backEventId と同じ)
            /// </summary>
            public uint? eventId { get { return backEventId; } set { backEventId = value; } }
        }

        /// <summary>
        /// Only the return event is set here; matchType keeps the enum's default value.
        /// </summary>
        public static void ChangeScene(uint? argEventId = null)
        {
            Argument arg = new Argument();
            arg.backEventId = argEventId;
            SceneBase<MatchTopScene, Argument>.ChangeScene(arg);
        }

        [SerializeField] GameObject sideMenuBar;
        [SerializeField] MatchSideMenu sideMenu;
        [SerializeField] GameObject topView;
        [SerializeField] GameObject eventListView;
        [SerializeField] GameObject eventTopView;
        [SerializeField] GameObject rankingView;
        [SerializeField] MatchPromotionEffect matchPromotionEffect;

        public enum MatchViewType
        {
            Top,
            EventList,
            EventTop,
            Ranking,
        }

        private enum ApiTaskState
        {
            WaitForResponse,
            Success,
            Error,
        }

        /// <summary>
        /// Last view passed to ChangeView; the back key uses it to decide between leaving the scene
        /// and returning to the event list.
        /// </summary>
        MatchViewType currentViewType = MatchViewType.Top;
        MatchTopView matchTopView;
        MatchEventListView matchEventListView;
        MatchEventTopView matchEventTopView;
        MatchRankingView matchRankingView;
        /// <summary>
        /// Held from the moment ApiTask shows the loading screen until the completion subscription
        /// hides it and clears the field.
        /// </summary>
        LoadingScreen.Handler loadingScreenHandler;
        /// <summary>
        /// These start as WaitForResponse, the enum's first member and so its default, and are
        /// changed by their request's success or error callback.
        /// </summary>
        ApiTaskState cinderellaMatchTaskState;
        ApiTaskState eventMatchTaskState;
        ApiTaskState rankingEventTaskState;
        /// <summary>
        /// Passed to the side menu and checked before opening the ranking view; starts true and is
        /// set false when the ranking request fails or returns no ranking events.
        /// </summary>
        bool withEventRanking = true;
        NetworkManager.ErrorResponse cinderellaMatchTaskErrorResponse = null;
        NetworkManager.ErrorResponse eventMatchTaskErrorResponse = null;
        NetworkManager.ErrorResponse rankingEventTaskErrorResponse = null;
        /// <summary>
        /// Side-menu handlers chosen after all requests settle; each holds either a view switch or
        /// the error dialog.
        /// </summary>
        Action topAction;
        Action eventAction;
        Action rankingAction;

        void OnDestroy()
        {
            // Hides a loading screen that is still registered, for example when the scene is
            // destroyed before all three requests have finished.
            if (loadingScreenHandler != null)
            {
                loadingScreenHandler.Hide();
                Debug.Log("OnDestroyでHideが呼ばれました");
            }
        }

        public override void SceneStart(Argument arg)
        {
            // The components receive the data, while ChangeView toggles their GameObjects.
            matchTopView = topView.GetComponent<MatchTopView>();
            matchEventListView = eventListView.GetComponent<MatchEventListView>();
            matchEventTopView = eventTopView.GetComponent<MatchEventTopView>();
            matchRankingView = rankingView.GetComponent<MatchRankingView>();

            // チュートリアル中はAPIを使わずにチュートリアル専用データを使う
            if (TutorialData.IsTutorialProgress(TutorialProgress.MatchPartBStart_1))
            {
                var response = TutorialDedicatedData.Get<CinderellaMatches>(TutorialDedicatedData.Type.MatchCinderella);
                matchTopView.InitView(response);
                // No request is started here, so the side-menu actions stay unassigned and only
                // the top view is shown.
                ChangeView(MatchViewType.Top);
                return;
            }

            ApiTask(arg);
        }

        private void ApiTask(Argument arg)
        {
            //対戦状態のところ
            var opponentTask = new CinderellaMatchTask();
            var info = new NetworkManager.TaskListInfo(opponentTask);

            info.CheckAssetUpdate = true;
            info.OnSuccess += () =>
            {
                // On invalid data the dialog's OK leads to MyPage, and the state stays
                // WaitForResponse, so the completion check below does not go on to choose a view.
                if (!ValidateCinderellaMatches(opponentTask.CinderellaMatches))
                {
                    DialogUtil.showOkDialog(
                        NonMonoSingleton<Localize>.I.Get("CinderellaMatchAbortDialogTitle"),
                        NonMonoSingleton<Localize>.I.Get("CinderellaMatchAbortDialogDescription"),
                        () => { SceneBase<MyPageScene, MyPageScene.Argument>.ChangeScene(); }, null, true, false);
                    return;
                }

                cinderellaMatchTaskState = ApiTaskState.Success;
                var response = opponentTask.CinderellaMatches;
                matchTopView.InitView(response);
            };
            info.OnError += (Manager.NetworkManager.ErrorResponse res) =>
            {
                Debug.LogError("error code:" + res.error.code + "[" + "CinderellaMatchTask" + "]");
                cinderellaMatchTaskState = ApiTaskState.Error;
                cinderellaMatchTaskErrorResponse = res;
            };

            // Connect returns without waiting for the result, so completion is read from the state
            // fields rather than from this call.
            PersistentSingleton<NetworkManager>.I.Connect(info);

            //イベントのところ
            var eventTask = new EventMatchTask();
            var eventInfo = new NetworkManager.TaskListInfo(eventTask);
            eventInfo.OnSuccess += () =>
            {
                // Marked Success even when Events is null; the list view and the side menu's new
                // icons are set only when data exists.
                eventMatchTaskState = ApiTaskState.Success;
                if (eventTask.Events != null)
                {
                    var eventsList = eventTask.Events.events;
                    matchEventListView.InitView(eventsList);
                    sideMenu.SetNewIcon(eventTask.Events.events);
                }
            };
            eventInfo.OnError += (NetworkManager.ErrorResponse res) =>
            {
                Debug.LogError("error code:" + res.error.code + "[" + "EventMatchTask" + "]");
                eventMatchTaskState = ApiTaskState.Error;
                eventMatchTaskErrorResponse = res;
            };
            PersistentSingleton<NetworkManager>.I.Connect(eventInfo);

            //ランキングのところ
            var rankingEventTask = new RankingEventTask();
            var rankingEventInfo = new NetworkManager.TaskListInfo(rankingEventTask);
            rankingEventInfo.OnSuccess += () =>
            {
                rankingEventTaskState = ApiTaskState.Success;
                var rankingEventList = rankingEventTask.RankingEvents;

                // A null list is only logged; withEventRanking keeps its current value.
                if (rankingEventList == null)
                {
                    Debug.LogError("[MatchTopScene.ApiTask] rankingEventResponse is null.");
                }
                else if (rankingEventList.rankingEvents.Count == 0)
                {
                    withEventRanking = false;
                }
                else
                {
                    //ランキング時間内のイベントランキングを抽出
                    var currentRankingEvent = rankingEventList.rankingEvents
                        .OrderByDescending(a => a.noticeStartAt)
                        .ThenBy(b => b.id)
                        .FirstOrDefault();

                    if (currentRankingEvent == null)
                    {
                        withEventRanking = false;
                    }
                    else
                    {
                        matchRankingView.SetContent(currentRankingEvent);
                        withEventRanking = true;
                    }
                }
            };
            rankingEventInfo.OnError += (NetworkManager.ErrorResponse res) =>
            {
                Debug.LogError("error code:" + res.error.code + "[" + "RankingEventTask" + "]");
                rankingEventTaskState = ApiTaskState.Error;
                rankingEventTaskErrorResponse = res;
                // Without ranking data, the ranking view is not opened at start.
                withEventRanking = false;
            };

            PersistentSingleton<NetworkManager>.I.Connect(rankingEventInfo);

            // The loading screen is shown only after all three requests have been started.
            loadingScreenHandler = PersistentSingleton<ModalScreenManager>.I.GetLoadingHandler();
            if (loadingScreenHandler == null)
            {
                Debug.LogError("loadingScreenHandler is null");
            }
            else
            {
                loadingScreenHandler.Show(LoadingScreen.ScreenType.OpaqueWithTips);
            }

            //対戦状態のところ、イベントのところ、ランキングのところ全てが終わってからの処理
            this.UpdateAsObservable()
                .Where(_ =>
                cinderellaMatchTaskState != ApiTaskState.WaitForResponse
                && eventMatchTaskState != ApiTaskState.WaitForResponse
                && rankingEventTaskState != ApiTaskState.WaitForResponse)
                .FirstOrDefault()
                .Subscribe(_ =>
                {
                    if (loadingScreenHandler == null)
                    {
                        Debug.LogError("loadingScreenHandler is null");
                    }
                    else
                    {
                        loadingScreenHandler.Hide();
                        loadingScreenHandler = null;
                    }

                    // Ranking is requested only through matchType; a matching backEventId below
                    // replaces it with the event views.
                    var viewType = arg != null && arg.matchType == MatchCommon.MatchType.RankingMatch ? MatchViewType.Ranking : MatchViewType.Top;
                    //イベントの情報をSceneStartに渡してきていた場合の処理
                    if (eventTask.Events != null)
                    {
                        var eventList = eventTask.Events.events;
                        // Example: with backEventId 42, an event with id 42 opens EventTop for it,
                        // and an id not in the list falls back to EventList.
                        if (arg != null && arg.backEventId != null)
                        {
                            if (eventList == null)
                            {
                                viewType = MatchViewType.EventList;
                            }
                            else
                            {
                                var matchEvent = eventList.FirstOrDefault(eventMatch => eventMatch.id == arg.backEventId);
                                if (matchEvent != null)
                                {
                                    viewType = MatchViewType.EventTop;
                                    InitEventTop(matchEvent);
                                }
                                else
                                {
                                    viewType = MatchViewType.EventList;
                                }
                            }
                        }
                    }
                    // Runs even if some requests failed; the method decides per view whether to
                    // show it or report the error.
                    changeViewWhenApiTaskIsOver(viewType);
                });
        }

        /// <summary>
        /// For each request, if it failed and the requested view depends on it, the shared API
        /// error handler runs and the method returns before the side menu is set up. A failed
        /// request that the requested view does not need only makes its menu button open the error
        /// dialog. The checks run in the order top, event, ranking.
        /// </summary>
        public void changeViewWhenApiTaskIsOver(MatchViewType type)
        {
            if (cinderellaMatchTaskState == ApiTaskState.Error)
            {
                if (type == MatchViewType.Top)
                {
                    Match.MatchCommon.ApiError(cinderellaMatchTaskErrorResponse);
                    return;
                }
                topAction = () => { OpenApiErrorDialog(); };
                Debug.LogError("Can't chanege view to MatchTop");
            }
            else
            {
                topAction = () => { ChangeView(MatchViewType.Top); };
            }

            if (eventMatchTaskState == ApiTaskState.Error)
            {
                if (type == MatchViewType.EventList || type == MatchViewType.EventTop)
                {
                    Match.MatchCommon.ApiError(eventMatchTaskErrorResponse);
                    return;
                }
                eventAction = () => { OpenApiErrorDialog(); };
                Debug.LogError("Can't chanege view to Event");
            }
            else
            {
                eventAction = () => { ChangeView(MatchViewType.EventList); };
            }

            if (rankingEventTaskState == ApiTaskState.Error)
            {
                if (type == MatchViewType.Ranking)
                {
                    Match.MatchCommon.ApiError(rankingEventTaskErrorResponse);
                    return;
                }
                rankingAction = () => { OpenApiErrorDialog(); };
                Debug.LogError("Can't chanege view to Ranking");
            }
            else
            {
                rankingAction = () => { ChangeView(MatchViewType.Ranking); };
            }

            // Menu setup follows the three checks so that every action field is assigned before a
            // button can use it.
            sideMenu.InitMenu(withEventRanking);

            // The buttons call the action fields when clicked rather than copying them, so a later
            // call of this method replaces what they do.
            sideMenu.matchTopButtonAction = () =>
            {
                topAction();
            };

            sideMenu.eventListButtonAction = () =>
            {
                eventAction();
            };

            sideMenu.rankingButtonAction = () =>
            {
                rankingAction();
            };

            // 表示するイベントランキングがない場合はランキング画面へ遷移しない
            if (!((type == MatchViewType.Ranking) && !withEventRanking))
            {
                ChangeView(type);
            }
        }

        private void OpenApiErrorDialog()
        {
            // OK-only dialog: cancelButton is null.
            OkCancelDialog.ButtonParameter okParam = new OkCancelDialog.ButtonParameter
            {
                color = OkCancelDialog.ButtonColor.White,
                text = NonMonoSingleton<Localize>.I.Get("Ok")
            };
            OkCancelDialog.Argument arg = new OkCancelDialog.Argument
            {
                title = NonMonoSingleton<Localize>.I.Get("Error"),
                description = NonMonoSingleton<Localize>.I.Get("MatchApiError"),
                okButton = okParam,
                cancelButton = null
            };
            DialogBase<OkCancelDialog, OkCancelDialog.Argument>.Open(arg);
        }

        public void ChangeView(MatchViewType type)
        {
            // Each case activates one view and deactivates the other three, plays that view's
            // music and moves the side-menu cursor.
            switch (type)
            {
                case MatchViewType.Top:
                    PlayMatchTopViewBgm();
                    topView.SetActive(true);
                    eventListView.SetActive(false);
                    eventTopView.SetActive(false);
                    rankingView.SetActive(false);
                    sideMenu.SetCursor(MatchSideMenu.SelectButtonType.CinderellaMatch);
                    sideMenuBar.SetActive(true);
                    break;
                case MatchViewType.EventList:
                    PlayEventViewBgm();
                    topView.SetActive(false);
                    eventListView.SetActive(true);
                    eventTopView.SetActive(false);
                    rankingView.SetActive(false);
                    sideMenu.SetCursor(MatchSideMenu.SelectButtonType.EventMatch);
                    sideMenuBar.SetActive(true);
                    break;

                case MatchViewType.EventTop:
                    PlayEventViewBgm();
                    topView.SetActive(false);
                    eventListView.SetActive(false);
                    eventTopView.SetActive(true);
                    rankingView.SetActive(false);
                    sideMenu.SetCursor(MatchSideMenu.SelectButtonType.EventMatch);
                    // The event detail view hides the side-menu bar; back-key handling returns it
                    // to the event list.
                    sideMenuBar.SetActive(false);
                    break;

                case MatchViewType.Ranking:
                    PlayRankingBgm();
                    topView.SetActive(false);
                    eventListView.SetActive(false);
                    eventTopView.SetActive(false);
                    rankingView.SetActive(true);
                    sideMenu.SetCursor(MatchSideMenu.SelectButtonType.Ranking);
                    sideMenuBar.SetActive(true);
                    break;
            }

            // Recorded after the switch, so a value that matches no case is still stored.
            currentViewType = type;
        }

        public void InitEventTop(EventMatch match)
        {
            matchEventTopView.InitView(match);
        }

        public override void SceneBackKeyDelegate()
        {
            LoadingScreen.Handler handler = PersistentSingleton<ModalScreenManager>.I.GetLoadingHandler();
            // Back presses are ignored while a loading screen is showing.
            if (handler != null && handler.Shown)
            {
                return;
            }

            if (this.matchPromotionEffect != null)
            {
                // An active promotion effect takes the back press to finish itself; while
                // IsDualingTips is set, the press is ignored.
                if (this.matchPromotionEffect.gameObject.activeInHierarchy)
                {
                    this.matchPromotionEffect.FinishEffectClick();
                    return;
                }
                else if (this.matchPromotionEffect.IsDualingTips)
                {
                    return;
                }
            }

            // Top, EventList and Ranking hide their view and defer to the base back handling;
            // EventTop stays in the scene.
            switch (currentViewType)
            {
                case MatchViewType.Top:
                    topView.SetActive(false);
                    base.SceneBackKeyDelegate();
                    break;

                case MatchViewType.EventList:
                    eventListView.SetActive(false);
                    base.SceneBackKeyDelegate();
                    break;

                case MatchViewType.EventTop:
                    // Calls CloneObjectsDestory on the detail view before returning to the event
                    // list.
                    matchEventTopView.CloneObjectsDestory();
                    ChangeView(MatchViewType.EventList);
                    break;

                case MatchViewType.Ranking:
                    rankingView.SetActive(false);
                    base.SceneBackKeyDelegate();
                    break;
            }
        }

        private void PlayMatchTopViewBgm()
        {
            Model.Master.CinderellaMatchYouthRankConfig _youthRankConfig = MatchCommon.GetCurrentYouthRankConfig(Manager.Player.User.Get.user);
            // The track depends on whether the current user has a promotion in progress under the
            // current youth rank config.
            bool isPromoting = MatchCommon.IsPromotionOccurring(Manager.Player.User.Get.user, _youthRankConfig);
            if (isPromoting)
            {
                //昇格戦のBGM
                PersistentSingleton<AudioManager>.I.PlayBgm("bgm_019", true);
            }
            else
            {
                //通常のBGM
                PersistentSingleton<AudioManager>.I.PlayBgm("bgm_005", true);
            }
        }

        private void PlayEventViewBgm()
        {
            // Same track as the non-promotion top view music.
            PersistentSingleton<AudioManager>.I.PlayBgm("bgm_005", true);
        }

        private void PlayRankingBgm()
        {
            PersistentSingleton<AudioManager>.I.PlayBgm("bgm_005", true);
        }

        /// <summary>指定されたCinderellaMatchesが正常かを検証する</summary>
        /// <param name="matches">サーバから取得したデータ</param>
        private bool ValidateCinderellaMatches(CinderellaMatches matches)
        {
            // A missing list counts as invalid.
            if (matches.cinderellaMatches == null) return false;
            // The list must contain exactly one match for each name of the Slot enum; a longer or
            // shorter list fails.
            if (matches.cinderellaMatches.Count != Enum.GetNames(typeof(CinderellaMatch.Slot)).Length) return false;
            foreach (var match in matches.cinderellaMatches)
            {
                // Any single field out of range makes the whole response invalid: ids must be
                // positive, schoolSuffix and stadiumId non-negative, and the school name
                // non-empty.
                if (match.UpperLimitAwakeningCaptainMasterId <= 0) return false;
                if (string.IsNullOrEmpty(match.schoolName)) return false;
                if (match.schoolSuffix < 0) return false;
                if (match.captainMasterId <= 0) return false;
                if (match.stadiumId < 0) return false;
            }
            return true;
        }

    }
}
