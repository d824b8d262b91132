/*
 * Lists the main story chapters. Start fetches the scene's main chapter data and polls it every
 * frame, and each new list instance rebuilds the grid. Tapping a chapter asks the scene to show
 * its sections.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Minerel.GUI;
using static Minerel.Manager.Master;
using UniRx;
using UniRx.Triggers;
using Minerel.Model;

namespace Minerel.Scene
{
    public class MainChapterMode : MonoBehaviour
    {
        [SerializeField]
        private StoryListScene scene;
        [SerializeField]
        private GameObject listItemPrefab;
        [SerializeField]
        private GridViewController gridViewController;
        [SerializeField]
        private GameObject emptyMessage;

        private void Start()
        {
            scene.mainChapterTask.Fetch();
            // List<T> compares by reference, so the grid is rebuilt when the task publishes a new
            // list instance.
            this.UpdateAsObservable()
                .Select(_ => scene.mainChapterTask.chapters)
                .Where(a => a != null)
                .DistinctUntilChanged()
                .Subscribe(UpdateList);
        }

        private void OnEnable()
        {
            scene.SetTitle("MainStoryHeader");
        }
        private void UpdateList(List<Model.Chapter> chapters)
        {
            // The empty message depends on the server list count, before any chapters are dropped
            // for missing master data.
            emptyMessage.SetActive(!chapters.Any());
            gridViewController.DeleteAllNode();
            foreach (var chapter in chapters)
            {
                GameObject obj = GameObjectUtil.Instantiate(listItemPrefab);
                var scr = obj.GetComponent<MainChapterListItem>();
                var masterChapter = MainStoryChapter.Get((int) chapter.id);
                // A chapter with no master record gets no node added to the grid.
                if (masterChapter == null)
                    continue;
                scr.Set(masterChapter);
                // The new icon appears only for chapters the server flags with displayNew.
                if (chapter.displayNew)
                    scr.SetNew();
                scr.button.OnOneClick(() => { scene.ShowMainSection(masterChapter); });
                gridViewController.AddNode(obj);
            }
        }
    }
}
