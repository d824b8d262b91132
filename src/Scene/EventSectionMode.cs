/*
 * Shows one event story chapter's sections as a grid and marks unread sections as read on the
 * server. Start polls the chapter property and the scene's event chapter list every frame,
 * rebuilding the grid when the chapter changes and toggling the "being held" popup when a new
 * chapter list arrives. Tapping an unread section first sends the read update, then plays the
 * episode and finally reloads the list and shows any reward. Tapping a read section only replays
 * the episode.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Minerel.Charageki;
using Minerel.GUI;
using Minerel.Manager;
using static Minerel.Manager.Master;
using Minerel.Network;
using Object = UnityEngine.Object;

namespace Minerel.Scene
{
    public class EventSectionMode : MonoBehaviour
    {
        [SerializeField]
        private StoryListScene scene;
        [SerializeField]
        private GameObject listItemPrefab;
        [SerializeField]
        private GridViewController gridViewController;
        [SerializeField]
        private Text chapterNumber;
        [SerializeField]
        private Text chapterTitle;
        [SerializeField]
        private Text eventTitle;
        [SerializeField]
        private RawImage eventBannerImage;
        [SerializeField]
        private GameObject eventBanner;
        [SerializeField]
        private GameObject eventBannerPopup;

        /// <summary>
        /// True while the reward effect from reading a section is on screen; it is reset by the
        /// effect's close callback.
        /// </summary>
        private bool isGetReward;

        public bool IsGetReward
        {
            get { return isGetReward; }
            private set { isGetReward = value; }
        }

        /// <summary>
        /// Assigned from outside; nothing on screen changes until Start's per-frame check sees a
        /// new value.
        /// </summary>
        public Model.Master.EventStoryChapter chapter { get; set; }

        private void Start()
        {
            // This mode shows only the event title, so the chapter number and title texts used by
            // the main story layout are hidden.
            eventTitle.gameObject.SetActive(true);
            chapterNumber.gameObject.SetActive(false);
            chapterTitle.gameObject.SetActive(false);

            // DistinctUntilChanged lets the banner and list reload once per new chapter rather
            // than every frame. Setting the same chapter again does not reload.
            this.UpdateAsObservable()
                .Where(_ => chapter != null)
                .Select(_ => chapter)
                .DistinctUntilChanged().Subscribe(a =>
                {
                    eventTitle.text = a.title;
                    eventBannerImage.texture = EventChapterListItem.Banner(a.eventId);
                    eventBanner.SetActive(true);
                    UpdateList(a);
                });
            // The fetch is started before the polling below, so the popup updates once the chapter
            // list arrives.
            scene.eventChapterTask.Fetch();
            // List<T> uses reference equality, so this fires when the task replaces its list with
            // a new instance, not when the same list is changed in place.
            this.UpdateAsObservable()
                .Select(_ => scene.eventChapterTask.chapters)
                .Where(a => a != null && chapter != null)
                .DistinctUntilChanged()
                .Subscribe(ShowEventPopup);
        }

        /// <summary>
        /// OnEnable runs again each time ReadSection reactivates the object, so the header title
        /// and popup are refreshed after each read.
        /// </summary>
        private void OnEnable()
        {
            scene.SetTitle("EventStoryHeader");
            ShowEventPopup(scene.eventChapterTask.chapters);
        }

        private void ShowEventPopup(List<Model.Chapter> chapters)
        {
            // A null chapter list counts as empty, which hides the popup. The popup shows only if
            // a chapter with the current id is marked as being held.
            var isEventBeingHeld = (chapters ?? new List<Model.Chapter>()).Any(a => a.id == chapter.id && a.isEventBeingHeld);
            eventBannerPopup.SetActive(isEventBeingHeld);
        }

        private void UpdateList(Model.Master.EventStoryChapter chapter)
        {
            // The grid is cleared before the request, so it stays empty until the server answers.
            gridViewController.DeleteAllNode();

            var task = new EventStorySectionTask(chapter.id.ToString());
            var param = new NetworkManager.TaskListInfo(task);
            param.OnSuccess += () => { UpdateList(task.results.sections); };

            NetworkManager.I.Connect(param);
        }

        /// <summary>
        /// Sections with no master record get no node. The others are added in the server's order.
        /// </summary>
        private void UpdateList(List<Model.Section> sections)
        {
            foreach (var section in sections)
            {
                var masterSection = EventStorySection.Get((int) section.id);
                if (masterSection == null)
                    continue;

                var obj = GameObjectUtil.Instantiate(listItemPrefab);
                var scr = obj.GetComponent<StorySectionListItem>();
                scr.Set(masterSection.sectionNumber, masterSection.title, section);
                scr.gameObject.SetActive(true);
                var captureSection = section;
                // Unread sections go through ReadSection so the server records the read before the
                // episode plays. Read sections just replay with an empty callback.
                scr.OnClick(() =>
                {
                    if (captureSection.IsUnRead())
                    {
                        //まだ読んだことのないセクションだった
                        ReadSection(captureSection, scr.ItemIconPosition());
                    }
                    else
                    {
                        // already readed
                        StoryListReward.Charageki.Play(captureSection.episodeId, () => { });
                    }
                });
                gridViewController.AddNode(obj);
            }
        }

        private void ReadSection(Model.Section section, Vector3 itemIcon)
        {
            // The sequence is: hide this object, send the update, play the episode on success,
            // then run the callback. On error the object is shown again and an error dialog
            // appears.
            var task = new EventStorySectionUpdateTask(section.id.ToString());
            var param = new NetworkManager.TaskListInfo(task);
            Action callback = () =>
            {
                // Reactivating first lets OnEnable restore the title before the list and chapter
                // data reload.
                gameObject.SetActive(true);
                UpdateList(chapter);
                scene.eventChapterTask.Update();
                // The reward effect is optional. Without a StoryListReward component the read is
                // still recorded, but nothing is shown and IsGetReward stays false.
                var reward = GetComponent<StoryListReward>();
                if (reward != null)
                {
                    IsGetReward = true;
                    reward.Show(task.accepted.reward, itemIcon, () => { IsGetReward = false; });
                }
            };
            gameObject.SetActive(false);
            param.OnSuccess += () => StoryListReward.Charageki.Play(section.episodeId, callback);
            param.OnError += response =>
            {
                gameObject.SetActive(true);
                // The error dialog uses the error code list shared from MainSectionMode.
                NetworkManager.ShowApiErrorDialog(response, MainSectionMode.HandlingErrorCodes);
            };
            NetworkManager.I.Connect(param);
        }
    }
}
