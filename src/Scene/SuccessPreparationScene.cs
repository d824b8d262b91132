/*
 * Runs the preparation screen as three views, story select, order check and skill check, with one
 * shown at a time. SceneStart with a story id stores it as a suggestion; the parameterless
 * SceneStart fetches stories, user and characters, and once they arrive RequestingOnLoad picks the
 * initial story, fills the list and either sends the player back to the title scene or starts the
 * tutorial guide. Confirming a story leads to order check, where CheckRequesting compares the
 * user's act value with the story's requirement before opening supporter selection. The back key
 * steps back one view unless backKeyBlock is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UniRx;

using Minerel.GUI;
using Minerel.Success;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Network;
using Minerel.Dialog;
using Minerel.Scene.SuccessPreparation;

namespace Minerel.Scene
{
    [SceneManifest("SuccessPreparation", ClearHistory = true)]
    [TipsTag("success")]
    public class SuccessPreparationScene : SceneBase<SuccessPreparationScene, int?>
    {
        public enum ViewType
        {
            StorySelect,
            OrderCheck,
            SkillCheck
        }

        [SerializeField]
        CommonHeader commonHeader;
        [SerializeField]
        StorySelectView storySelectView;
        [SerializeField]
        OrderCheckView orderCheckView;
        [SerializeField]
        SkillCheckView skillCheckView;
        [SerializeField]
        SuccessPreparationTutorialHelper tutorialHelper;

        /// <summary>
        /// Filled in Awake with all three view types; ChangeView indexes it directly.
        /// </summary>
        Dictionary<ViewType, SuccessPreparationView> views = new Dictionary<ViewType, SuccessPreparationView>();
        /// <summary>
        /// Null means no suggestion; GetInitialStoryId uses it only after the tutorial is finished.
        /// </summary>
        int? suggestedStoryId;
        /// <summary>
        /// Starts as StorySelect, the first enum value, so the first ChangeView shows the story
        /// list.
        /// </summary>
        ViewType currentViewType;
        /// <summary>
        /// Set from ShowOrderGuide's result each time order check is shown.
        /// </summary>
        bool backKeyBlock;

        void Awake()
        {
            storySelectView.OnNext += () => ConfirmStory();
            // Keeps SuccessManager.SelectedStory in step with the list, because CheckRequesting
            // reads requireAct from it.
            storySelectView.OnStoryChanged += () => PersistentSingleton<SuccessManager>.I.SelectedStory.Value = storySelectView.CurrentStory;

            orderCheckView.OnNext += () => CheckRequesting();
            orderCheckView.OnSkillCheck += () => ChangeView(ViewType.SkillCheck);

            views[ViewType.StorySelect] = storySelectView;
            views[ViewType.OrderCheck] = orderCheckView;
            views[ViewType.SkillCheck] = skillCheckView;
            foreach (var view in views.Values)
                view.Hide();
        }

        public override void SceneStart(int? storyId)
        {
            suggestedStoryId = storyId;
            base.SceneStart(storyId);
        }

        public override void SceneStart()
        {
            var tasks = new List<ApiTask>();
            tasks.Add(new StoriesTask());
            tasks.Add(new UserTask());
            tasks.Add(new CharactersTask());
            var info = new NetworkManager.TaskListInfo(tasks);
            info.CheckAssetUpdate = true;
            // The callback is registered before Connect starts the requests and is tied to this
            // component's lifetime.
            info.Subscribe(_ =>
            {
                RequestingOnLoad();
            }).AddTo(this);

            PersistentSingleton<NetworkManager>.I.Connect(info);
        }

        public override void SceneBackKeyDelegate()
        {
            if (backKeyBlock) // guideなどのls出力中
            {
                return;
            }

            switch (currentViewType)
            {
            case ViewType.StorySelect:
                // Only story select leaves the scene through the base handler.
                base.SceneBackKeyDelegate(); // タイトル遷移
                break;
            case ViewType.OrderCheck:
                ChangeView(ViewType.StorySelect);
                break;
            case ViewType.SkillCheck:
                ChangeView(ViewType.OrderCheck);
                break;
            }
        }

        public override void Unmask()
        {
            base.Unmask();
            // Re-showing the current view also refreshes the header title and repeats the order
            // guide check.
            ChangeView(currentViewType);
        }

        void RequestingOnLoad()
        {
            tutorialHelper.InitializeFlags();

            ChangeView(currentViewType);

            // The second OrderBy is stable, so the result is by priority with ties by storyId: ids
            // 5, 9, 3 with priorities 2, 1, 1 become 3, 9, 5.
            var stories = Player.SuccessStory.ShowableStories.OrderBy(s => s.storyId).OrderBy(s => s.priority).ToArray();
            var storyId = GetInitialStoryId(stories);
            // Index is -1 when no story has that id, including the -1 fallback.
            var index = Array.FindIndex(stories, _ => _.storyId == storyId);

            storySelectView.SetStories(stories, index);
            PersistentSingleton<SuccessManager>.I.SelectedStory.Value = storySelectView.CurrentStory;

            if (!CanPlayCinderellaStory())
            {
                DialogUtil.showOkDialog(
                    NonMonoSingleton<Localize>.I.Get("SuccessLockDialogTitle"),
                    NonMonoSingleton<Localize>.I.Get("SuccessLockDialogDescription"),
                    () => SceneBase<TitleScene>.ChangeScene(SceneOption.None));
            }
            else
            {
                tutorialHelper.ShowOverallGuide(
                    () => ConfirmStory());
            }
        }

        void ChangeView(ViewType viewType)
        {
            // The old view is hidden only when it differs, so re-showing the same view never hides
            // it.
            if (viewType != currentViewType)
                views[currentViewType].Hide();

            currentViewType = viewType;
            views[currentViewType].Show();
            commonHeader.CommonBackButton.SetTitle(views[currentViewType].TitleName);

            if (viewType == ViewType.OrderCheck)
            {
                backKeyBlock = tutorialHelper.ShowOrderGuide(
                    () => CheckRequesting());
            }
        }

        void CheckRequesting()
        {
            // A missing user counts as act 0; with actMax 30 and requireAct 40 the dialog shows
            // and nothing opens.
            var score = Player.User.IsNull() ? 0 : Player.User.Get.user.actMax;
            if (score < PersistentSingleton<SuccessManager>.I.SelectedStory.Value.requireAct)
            {
                DialogUtil.showOkDialog(
                    NonMonoSingleton<Localize>.I.Get("SuccessNotEnoughActTitle"),
                    NonMonoSingleton<Localize>.I.Get("SuccessNotEnoughActBody"));
                return;
            }

            var story = storySelectView.CurrentStory;
            Dialog.SuccessSupporterSelectDialog.Open(story);
        }

        void ConfirmStory()
        {
            var story = storySelectView.CurrentStory;
            if (story == null || !story.Playable) // 進行できないストーリーを表示している場合で決定が押された場合静かに何もしない
                return;

            Action onPlaytimeWarningEnd = () => ChangeView(ViewType.OrderCheck);
            // When this returns true the view change is left to the callback; otherwise it happens
            // at once.
            if (tutorialHelper.ShowPlayTimeWarning(onPlaytimeWarningEnd))
                return;

            onPlaytimeWarningEnd();
        }

        bool CanPlayCinderellaStory()
        {
            return Player.User.Get.user.CanPlayCinderellaStory();
        }

        int GetInitialStoryId(SuccessStory[] stories)
        {
            // Order of choice: tutorial story, suggested id, newly opened story, last started
            // story, last playable story, then -1.
            if (!tutorialHelper.IsFinished())
                return SharedConstants.I.success.tutorialStoryId;

            if (suggestedStoryId.HasValue)
            {
                return suggestedStoryId.Value;
            }

            // ストーリー移動しないと新規ストーリーが出ない場合の対応
            var newStoryIds = Player.SuccessStory.NewStoryIds;
            // New ids are read before they are marked, so this pass still sees them.
            Player.SuccessStory.MarkNewStories();
            if (newStoryIds != null)
            {
                var nextStoryId = PersistentSingleton<SuccessManager>.I.LastClearStoryId;
                // Reset to 0 after reading, so a clear leads to at most one open notification.
                PersistentSingleton<SuccessManager>.I.LastClearStoryId = 0;
                // After clearing story 12, a new story whose requireStoryId is 12 is chosen and
                // announced.
                var newStory = stories.FirstOrDefault(s => s.requireStoryId == nextStoryId && newStoryIds.Contains(s.storyId));
                if (newStory != null)
                {
                    DialogUtil.showOkDialog(
                        NonMonoSingleton<Localize>.I.Get("StoryOpenNotificationDialogTitle"),
                        NonMonoSingleton<Localize>.I.Get("StoryOpenNotificationDialogDescription"));
                    return newStory.storyId;
                }
            }

            var lastStorySem = PersistentSingleton<SuccessManager>.I.LastStartStoryId;
            var lastStory = stories.FirstOrDefault(s => s.storyId == lastStorySem);
            if (lastStory != null)
            {
                return lastStory.storyId;
            }

            // The playable story that sorts last in the priority order.
            var defaultStory = stories.LastOrDefault(s => s.Playable);
            if (defaultStory != null)
            {
                return defaultStory.storyId;
            }

            return -1;
        }
    }
}
