/*
 * Lists success story chapters in a grid. Start requests ChaptersTask with the asset update check
 * turned on. On success the grid is cleared and rebuilt with one card per chapter, and tapping a
 * card opens that chapter's sections in the scene. An empty result shows the empty message
 * instead.
 */
using System.Linq;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Network.StoryListSuccess;
using UnityEngine;

namespace Minerel.Scene
{
    public class SuccessChapterMode : MonoBehaviour
    {
        [SerializeField]
        private StoryListSuccessScene scene;

        [SerializeField]
        private GameObject listItemPrefab;

        [SerializeField]
        private GridViewController gridViewController;

        [SerializeField]
        private GameObject emptyMessage;

        void Start()
        {
            var task = new ChaptersTask();
            var taskListInfo = new NetworkManager.TaskListInfo(task);
            taskListInfo.CheckAssetUpdate = true;
            taskListInfo.OnSuccess += () => UpdateList(task.Result.chapters);
            NetworkManager.I.Connect(taskListInfo);
        }

        private void UpdateList(System.Collections.Generic.List<Model.StoryListSuccess.Chapter> chapters)
        {
            emptyMessage.SetActive(!chapters.Any());
            gridViewController.DeleteAllNode();
            foreach (var chapter in chapters)
            {
                var instance = GameObjectUtil.Instantiate(listItemPrefab);
                var v = instance.GetComponent<SuccessChapterListItem>();
                v.Set(chapter);
                // The lambda captures the loop's own chapter variable, so each card opens its own
                // chapter.
                v.button.OnOneClick(() => scene.ShowSection(chapter));
                gridViewController.AddNode(instance);
            }
        }
    }
}
