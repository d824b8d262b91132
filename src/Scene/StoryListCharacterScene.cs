/*
 * Runs the character story list scene in two views: a character list filled from
 * CharacterStoryProfilesTask, and a chapter list for the tapped character. viewMode records which
 * view is showing and drives the back key. Back first lets the chapter view handle it, then
 * refreshes the character list if the chapter view reports reads. The scene is left only from the
 * character list.
 */
using System;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Network;
using UnityEngine;

namespace Minerel.Scene
{
    [SceneManifest("StoryListCharacter", LoadingScreenType = LoadingScreen.ScreenType.Transparent)]
    public class StoryListCharacterScene : SceneBase<StoryListCharacterScene>
    {
        public enum ViewMode
        {
            CharacterSelect, // キャラ選択
            TargetCharacter,
        }

        private ViewMode viewMode;

        [SerializeField]
        CommonHeader commonHeader;

        [SerializeField]
        StoryCharacterSelect characterSelect;

        [SerializeField]
        IndividualChapterSelect chapterSelect;

        public override void SceneStart()
        {
            characterSelect.OnClickItem = item =>
            {
                viewMode = ViewMode.TargetCharacter;
                characterSelect.gameObject.SetActive(false);
                chapterSelect.gameObject.SetActive(true);
                // The chapter view is keyed by the tapped row's ProfileId.
                chapterSelect.Init(item.ProfileId);
            };
            UpdateList();
        }

        /// <summary>
        /// The list is replaced only when the request succeeds, and onComplete runs after that;
        /// callers in this file pass none.
        /// </summary>
        private void UpdateList(Action onComplete = null)
        {
            var task = new CharacterStoryProfilesTask();
            var taskListInfo = new NetworkManager.TaskListInfo(task);

            taskListInfo.OnSuccess += () =>
            {
                characterSelect.Set(task.GetResult());
                if (onComplete != null)
                {
                    onComplete();
                }
            };

            NetworkManager.I.Connect(taskListInfo);
        }

        public override void SceneBackKeyDelegate()
        {
            // 報酬受け取り演出中はバックキー無効化
            if (chapterSelect.IsGetReward)
            {
                return;
            }

            if (viewMode == ViewMode.TargetCharacter)
            {
                // A true result means the chapter view consumed the back press itself.
                if (chapterSelect.DoBack())
                {
                    return;
                }

                // Re-fetch so the character list reflects stories read in the chapter view, then
                // clear the flag so the next back press does not fetch again.
                if (chapterSelect.ReadUpdate)
                {
                    UpdateList();
                    chapterSelect.ReadUpdate = false;
                }

                SetCharacterSelect();
                return;
            }
            SceneManager.I.ChangePrevious();
        }

        private void SetCharacterSelect()
        {
            viewMode = ViewMode.CharacterSelect;
            characterSelect.gameObject.SetActive(true);
            chapterSelect.gameObject.SetActive(false);
        }

    }
}
