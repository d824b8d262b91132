/*
 * Runs the story list scene, which shows one of four panels: main chapters, main sections, event
 * chapters or event sections. It can open at a chapter list chosen by view mode, or straight at
 * one chapter's sections. The chapter comes either from SceneStart's argument or from the static
 * ChangeMainSection and ChangeEventSection helpers, which look up a section's chapter in master
 * data. The stored argument decides back-key behavior: a back intent wins, a scene opened directly
 * on a chapter leaves on back, and otherwise back steps from sections to chapters before leaving.
 * Chapters<T> caches the chapter list returned by its network task.
 */
using System.Collections.Generic;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Network;
using UnityEngine;

namespace Minerel.Scene
{
    [SceneManifest("StoryList")]
    public class StoryListScene : SceneBase<StoryListScene, StoryListScene.Argument>
    {
        public enum ViewMode
        {
            MainChapter,
            MainSection,
            EventChapter,
            EventSection,
        }

        public class Argument
        {
            public Model.Master.MainStoryChapter mainChapter;
            public Model.Master.EventStoryChapter eventChapter;
            public ViewMode viewMode;

            public Intent backButtonIntent;

            /// <summary>
            /// True when the scene was opened by view mode rather than at a specific chapter.
            /// </summary>
            public bool FromStoryListTop()
            {
                return mainChapter == null && eventChapter == null;
            }
        }

        /// <summary>
        /// Holds one chapter-list request type; chapters stays null until the first successful
        /// response.
        /// </summary>
        public class Chapters<T>
            where T : ApiTask, IStoryChapter, new()
        {
            public List<Chapter> chapters { get; private set; }

            public void Fetch()
            {
                // Fetch sends a request only while nothing is cached, whereas Update always
                // re-requests and replaces the list on success.
                if (chapters != null)
                {
                    return;
                }
                Update();
            }

            public void Update()
            {
                var task = new T();
                var taskListInfo = new NetworkManager.TaskListInfo(task);
                taskListInfo.CheckAssetUpdate = true;
                taskListInfo.OnSuccess += () => chapters = task.GetResult();
                NetworkManager.I.Connect(taskListInfo);
            }
        }

        private ViewMode viewMode;

        [SerializeField] CommonHeader commonHeader;
        [SerializeField] MainChapterMode mainChapter;
        [SerializeField] MainSectionMode mainSection;
        [SerializeField] EventChapterMode eventChapter;
        [SerializeField] EventSectionMode eventSection;

        private Argument argument;

        /// <summary>
        /// Created in SceneStart, and null before it runs.
        /// </summary>
        public Chapters<MainStoryTask> mainChapterTask { get; private set; }
        public Chapters<EventStoryTask> eventChapterTask { get; private set; }

        public static void ChangeEventSection(int id, Intent backButtonIntent = null)
        {
            var section = Manager.Master.EventStorySection.Get(id);
            if (section == null)
            {
                UnityEngine.Debug.LogError("[StoryListScene.ChangeEventSection] section not found. [id:" + id + "]");
                return;
            }
            // The chapter is resolved from the section's chapterId and the section itself is not
            // passed, so the scene opens on that chapter's section list.
            var chapter = Manager.Master.EventStoryChapter.Get(section.chapterId);
            var argument = new StoryListScene.Argument()
            {
                backButtonIntent = backButtonIntent,
                eventChapter = chapter
            };
            ChangeScene(argument, SceneOption.None);
        }

        public static void ChangeMainSection(int id, Intent backButtonIntent = null)
        {
            var section = Manager.Master.MainStorySection.Get(id);
            if (section == null)
            {
                UnityEngine.Debug.LogError("[StoryListScene.ChangeMainSection] section not found. [id:" + id + "]");
                return;
            }

            var chapter = Manager.Master.MainStoryChapter.Get(section.chapterId);
            var argument = new StoryListScene.Argument()
            {
                backButtonIntent = backButtonIntent,
                mainChapter = chapter
            };
            ChangeScene(argument, SceneOption.None);
        }

        /// <summary>
        /// Leaves both chapters null, so FromStoryListTop is true and back steps within the scene.
        /// </summary>
        public static void ChangeScene(ViewMode viewMode)
        {
            StoryListScene.Argument argument = new StoryListScene.Argument()
            {
                viewMode = viewMode
            };
            ChangeScene(argument, SceneOption.None);
        }

        public override void SceneStart(Argument arg)
        {
            // New caches are made on each scene start, so no chapter list carries over from an
            // earlier start.
            mainChapterTask = new Chapters<MainStoryTask>();
            eventChapterTask = new Chapters<EventStoryTask>();
            // An event chapter takes precedence when both chapters are set.
            if (arg.eventChapter != null)
            {
                ShowEventSection(arg.eventChapter);
            }
            else if (arg.mainChapter != null)
            {
                ShowMainSection(arg.mainChapter);
            }
            else
            {
                SetViewMode(arg.viewMode);
            }
            // Stored after the view is chosen; SceneBackKeyDelegate reads it.
            argument = arg;
        }

        public override void SceneBackKeyDelegate()
        {
            // 報酬受け取り演出中はバックキー無効化
            if (mainSection.IsGetReward || eventSection.IsGetReward)
            {
                return;
            }

            // The order matters: the reward check comes first, then an explicit back intent, then
            // leaving when the scene was opened at a chapter. For example, ChangeMainSection(id)
            // without an intent makes back return to the previous scene rather than to the main
            // chapter list.
            if (argument.backButtonIntent != null)
            {
                SceneManager.I.ChangeScene(argument.backButtonIntent);
                return;
            }

            if (!argument.FromStoryListTop())
            {
                SceneManager.I.ChangePrevious();
                return;
            }

            switch (viewMode)
            {
                case ViewMode.MainSection: SetViewMode(ViewMode.MainChapter); break;
                case ViewMode.EventSection: SetViewMode(ViewMode.EventChapter); break;
                default: SceneManager.I.ChangePrevious(); break;
            }
        }

        public void SetTitle(string title)
        {
            commonHeader.SetTitle(title);
        }

        public void ShowMainChapter()
        {
            SetViewMode(ViewMode.MainChapter);
        }

        public void ShowMainSection(Model.Master.MainStoryChapter chapter)
        {
            // The chapter is handed to the panel before the panel is activated.
            mainSection.chapter = chapter;
            SetViewMode(ViewMode.MainSection);
        }

        public void ShowEventChapter()
        {
            SetViewMode(ViewMode.EventChapter);
        }

        public void ShowEventSection(Model.Master.EventStoryChapter chapter)
        {
            eventSection.chapter = chapter;
            SetViewMode(ViewMode.EventSection);
        }

        /// <summary>
        /// Exactly one of the four panels ends up active.
        /// </summary>
        private void SetViewMode(ViewMode nextMode)
        {
            viewMode = nextMode;
            mainChapter.gameObject.SetActive(viewMode == ViewMode.MainChapter);
            mainSection.gameObject.SetActive(viewMode == ViewMode.MainSection);
            eventChapter.gameObject.SetActive(viewMode == ViewMode.EventChapter);
            eventSection.gameObject.SetActive(viewMode == ViewMode.EventSection);
        }
    }
}
