/*
 * Shows the list of event matches. InitView stores the events, sets the background from the first
 * event, toggles the tab's new badge and builds one clickable banner per non-null event. Update
 * refreshes each banner's countdown every frame. Clicking a banner switches the MatchTopScene on
 * canvasEvent to the event top view for that event. Banners and events stay paired because both
 * loops skip null events in the same way.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Match;
using Minerel.Model;
using Minerel.Network;

namespace Minerel.Scene
{
    public class MatchEventListView : MonoBehaviour
    {
        public class Argument
        {
            /// <summary>
            /// Api経由かどうか
            /// </summary>
            public bool isApi;
            /// <summary>
            /// api経由する場合、取得したイベント情報
            /// </summary>
            public List<Minerel.Model.EventMatch> events;
        }

        /// <summary>
        /// Both placeholders use argument 0, the banner image id padded to six digits; for example
        /// id 12 gives EventMatch/000012/eventmatch_000012_banner_CP.
        /// </summary>
        public const string eventBannerPath = "EventMatch/{0:D6}/eventmatch_{0:D6}_banner_CP";

        [SerializeField]
        private GameObject canvasEvent;

        [SerializeField]
        private MatchCommonAnimationBg matchCommonAnimationBg;

        [SerializeField]
        private GameObject content;

        [SerializeField]
        private GameObject bannarPrefab;

        [SerializeField]
        private MatchEventTabNewicon tabNewicon;

        [SerializeField]
        private CommonHeader commonHeader;

        List<Model.EventMatch> events;

        private List<GameObject> bannerObjects;

        private void OnEnable()
        {
            if (null == this.commonHeader)
            {
                Debug.LogError("[MatchEventListView.OnEnable] commonHeader is null.");
            }
            else
            {
                this.commonHeader.SetTitle("MatchEventTopName");
            }
        }

        public void InitView(List<EventMatch> events)
        {
            this.events = events;

            this.InitView();
        }

        private void InitView()
        {
            // An empty list or a null first event builds nothing and leaves bannerObjects
            // untouched.
            if (null == events || events.Count == 0 || null == events[0])
            {
                return;
            }

            // バナー背景を設定
            matchCommonAnimationBg.SetBg(MatchCommon.MatchType.EventMatch, events[0].backgroundImageId);

            tabNewicon.SetActive(events);

            // バナーを設定
            bannerObjects = new List<GameObject>();
            foreach (EventMatch data in this.events)
            {
                if (null == data) { continue; }
                var bannerPath = string.Format(eventBannerPath, data.bannerImageId);

                var bannerTex = PersistentSingleton<ResourceManager>.I.LoadObject<Texture2D>(bannerPath);
                // A missing texture is logged but the banner is still created, and InitBanner then
                // makes it transparent.
                if (null == bannerTex) { Debug.LogError(bannerPath + " is not existing"); }

                // A banner is new only when no match in the event has been played; an event
                // without a matches list counts as new.
                var isNew = true;
                if (null != data.matches)
                {
                    foreach (var match in data.matches)
                    {
                        isNew &= !match.isPlayed;
                    }
                }

                // バナー作成
                var bannerImageInstance = GameObjectUtil.Instantiate(bannarPrefab, this.content.transform);
                bannerObjects.Add(bannerImageInstance);
                bannerImageInstance.GetComponent<MatchEventListBanner>().InitBanner(bannerTex, data.endAt, isNew);
                // Set1st after InitBanner makes the first countdown update write the label.
                bannerImageInstance.GetComponent<MatchEventListBanner>().Set1st();

                // イベント詳細の画面へ遷移する
                EventMatch eventMatchClick = data;
                bannerImageInstance.GetComponent<Button>().OnOneClick(
                    () =>
                    {
                        var matchTopScene = this.canvasEvent.GetComponent<MatchTopScene>();
                        matchTopScene.ChangeView(MatchTopScene.MatchViewType.EventTop);
                        matchTopScene.InitEventTop(eventMatchClick);
                    }
                );
            }
        }

        /// <summary>
        /// 残り時間表示
        /// </summary>
        private void Update()
        {
            if (null == events || null == bannerObjects)
            {
                return;
            }

            // i advances only for non-null events, matching the order in which InitView added
            // banners.
            int i = 0;
            foreach (EventMatch data in events)
            {
                if (data != null)
                {
                    // bannerObjects is only filled by InitView; if events were set but InitView
                    // returned early, Update has already returned above.
                    var bannerInstance = this.bannerObjects[i];
                    bannerInstance.GetComponent<MatchEventListBanner>().UpdateRemainTime(data.endAt);
                    i++;
                }
            }
        }
    }
}
