/*
 * Shows a main story chapter's sections and records reads on the server. Start polls the chapter
 * property every frame and, when it changes, sets the chapter number and title and reloads the
 * sections. Tapping an unread section sends the read update, then plays the episode, then reloads
 * the list and chapter data and shows any reward. Tapping a read section replays the episode
 * without a request.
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
    public class MainSectionMode : MonoBehaviour
    {
        /// <summary>
        /// Error codes passed to ShowApiErrorDialog when a read update fails. EventSectionMode uses
        /// the same list.
        /// </summary>
        public static readonly List<int> HandlingErrorCodes = new List<int> {
            150001,
            150002,
            160001,
            160002
        };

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

        /// <summary>
        /// True only while the reward effect from a read is visible.
        /// </summary>
        private bool isGetReward;

        public bool IsGetReward
        {
            get { return isGetReward; }
            private set { isGetReward = value; }
        }

        public Model.Master.MainStoryChapter chapter { get; set; }

        private void Start()
        {
            // DistinctUntilChanged makes the header and list reload once per new chapter rather
            // than every frame.
            this.UpdateAsObservable()
                .Where(_ => chapter != null)
                .Select(_ => chapter)
                .DistinctUntilChanged().Subscribe(a =>
                {
                    // The chapter number is inserted into the localized "StoryChapterNumber"
                    // format.
                    chapterNumber.text = string.Format(NonMonoSingleton<Localize>.I.Get("StoryChapterNumber"), a.chapterNumber);
                    chapterTitle.text = a.title;
                    UpdateList(a);
                });
        }

        private void OnEnable()
        {
            scene.SetTitle("MainStoryHeader");
        }

        private void UpdateList(Model.Master.MainStoryChapter chapter)
        {
            // The old nodes are removed before the request, so the grid is empty until the
            // response arrives.
            gridViewController.DeleteAllNode();

            var task = new MainStorySectionTask(chapter.id.ToString());
            var param = new NetworkManager.TaskListInfo(task);
            param.OnSuccess += () => { UpdateList(task.results.sections); };

            NetworkManager.I.Connect(param);
        }

        private void UpdateList(List<Model.Section> sections)
        {
            foreach (var section in sections)
            {
                // Sections without a master record are skipped. The rest appear in server order.
                var masterSection = MainStorySection.Get((int) section.id);
                if (masterSection == null)
                    continue;

                var obj = GameObjectUtil.Instantiate(listItemPrefab);
                var scr = obj.GetComponent<StorySectionListItem>();
                scr.Set(masterSection.sectionNumber, masterSection.title, section);
                scr.gameObject.SetActive(true);
                var captureSection = section;
                // Unread sections go through ReadSection so the read is recorded before playback.
                // Read sections replay with an empty callback.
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
            var task = new MainStorySectionUpdateTask(section.id.ToString());
            var param = new NetworkManager.TaskListInfo(task);
            Action callback = () =>
            {
                // Reactivating runs OnEnable, which restores the header title before the list and
                // chapter task refresh.
                gameObject.SetActive(true);
                UpdateList(chapter);
                scene.mainChapterTask.Update();
                // Without a StoryListReward component the read is still recorded, but no effect is
                // shown and IsGetReward stays false.
                var reward = GetComponent<StoryListReward>();
                if (reward != null)
                {
                    IsGetReward = true;
                    reward.Show(task.accepted.reward, itemIcon, () => { IsGetReward = false; });
                }
            };
            // Hidden so the list cannot be tapped while the request and scene run; the success
            // and error paths reactivate it.
            gameObject.SetActive(false);
            // The episode plays only after the server accepts the read, and the callback runs once
            // it finishes.
            param.OnSuccess += () => StoryListReward.Charageki.Play(section.episodeId, callback);
            param.OnError += response =>
            {
                gameObject.SetActive(true);
                NetworkManager.ShowApiErrorDialog(response, MainSectionMode.HandlingErrorCodes);
            };
            NetworkManager.I.Connect(param);
        }
    }
}
