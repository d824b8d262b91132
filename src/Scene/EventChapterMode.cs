/*
 * Lists the player's event story chapters. Start triggers the scene's chapter fetch, then checks
 * the fetched list every frame and rebuilds the grid only when a non-null list with a different
 * reference appears. Each rebuild copies master priorities onto the chapters, sorts them highest
 * first, and adds one clickable row for each chapter found in master data.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using Minerel.GUI;

namespace Minerel.Scene
{
    public class EventChapterMode : MonoBehaviour
    {
        [SerializeField]StoryListScene scene = default;
        [SerializeField]GameObject listItemPrefab = default;
        [SerializeField]GridViewController gridViewController = default;
        [SerializeField]GameObject emptyMessage = default;

        void Start() 
        {
            scene.eventChapterTask.Fetch();

            // DistinctUntilChanged compares the list reference, so changes made inside the same
            // list object do not trigger a rebuild.
            this.UpdateAsObservable()
                .Select(_ => scene.eventChapterTask.chapters)
                .Where(a => a != null)
                .DistinctUntilChanged()
                .Subscribe(this.UpdateList);
        }

        void OnEnable()
        {
            scene.SetTitle("EventStoryHeader");
        }

        void UpdateList(List<Model.Chapter> chapters) {
            // Uses the raw list count, so chapters missing from master data still hide the empty
            // message even if they produce no rows.
            emptyMessage.SetActive(!chapters.Any());

            this.gridViewController.DeleteAllNode();
            for (int i = 0; i < chapters.Count; i++)
            {
                var master = Manager.Master.EventStoryChapter.Get((int)chapters[i].id);
                if(master == null)
                {
                    continue;
                }
                chapters[i].priority = master.priority;
            }
            // Sorts descending and in place on the fetched list: priorities 1, 5, 3 become 5, 3,
            // 1. Chapters without a master record keep their existing priority.
            chapters.Sort((a, b) => (b.priority - a.priority));
            foreach(var chapter in chapters)
            {
                var masterChapter = Manager.Master.EventStoryChapter.Get((int)chapter.id);
                if (masterChapter == null) continue;

                var item = GameObjectUtil.Instantiate(listItemPrefab);
                var itemController = item.GetComponent<EventChapterListItem>();
                itemController.Set(chapter, masterChapter);
                // masterChapter is declared inside the loop, so each row's click opens its own
                // chapter.
                itemController.button.OnOneClick(() => scene.ShowEventSection(masterChapter));
                item.SetActive(true);
                this.gridViewController.AddNode(item);
            }
        }
    }
}
