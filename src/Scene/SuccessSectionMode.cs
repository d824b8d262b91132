/*
 * Shows one chapter's sections and its partner characters in two grids. Show sends both requests
 * as one task list to NetworkManager, and only its success callback fills the grids. Each partner
 * row opens that partner's own section list through the scene. Section rows come from the static
 * AddSectionNode, which SuccessPartnerSectionMode also uses.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model.StoryListSuccess;
using Minerel.Network;
using Minerel.Network.StoryListSuccess;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    /// <summary>
    /// Sections of one success chapter and the partner characters met in it.
    /// </summary>
    public class SuccessSectionMode : MonoBehaviour
    {
        [SerializeField]
        private StoryListSuccessScene scene;

        [SerializeField]
        private GameObject listItemPrefab;

        [SerializeField]
        private GridViewController gridViewController;

        [SerializeField]
        private GameObject partnerListItemPrefab;

        [SerializeField]
        private GridViewController partnerGridViewController;

        [SerializeField]
        private GameObject emptyMessage;

        public void Show(Chapter chapter)
        {
            // Both grids are emptied before the requests go out, so until the results arrive, or
            // if they never do, no rows from an earlier chapter remain.
            gridViewController.DeleteAllNode();
            partnerGridViewController.DeleteAllNode();

            var sectionsTask = new SectionsTask(chapter.id.ToString());
            var partnersTask = new PartnerCharactersTask(chapter.id.ToString());
            // Both tasks share one TaskListInfo, so OnSuccess runs once with both Result values
            // ready to read.
            var taskListInfo = new NetworkManager.TaskListInfo(new List<ApiTask> { sectionsTask, partnersTask });
            taskListInfo.OnSuccess += () =>
            {
                UpdateList(sectionsTask.Result.sections);
                UpdatePartnerList(chapter, partnersTask.Result.partnerCharacters);
            };
            NetworkManager.I.Connect(taskListInfo);
        }

        private void UpdateList(List<Section> sections)
        {
            // The empty message follows the sections alone; a chapter with partners but no
            // sections still shows it.
            emptyMessage.SetActive(!sections.Any());
            foreach (var section in sections)
            {
                AddSectionNode(gridViewController, listItemPrefab, section);
            }
        }

        private void UpdatePartnerList(Chapter chapter, List<PartnerCharacter> partners)
        {
            foreach (var partner in partners)
            {
                var instance = GameObjectUtil.Instantiate(partnerListItemPrefab);
                // The label is the full name looked up in the master CharacterProfile table by the
                // partner's profile id.
                instance.GetComponentInChildren<Text>().text = Manager.Master.CharacterProfile.Get(partner.characterProfileId).FullName;
                // Each tap handler captures its own partner, so every button opens the partner it
                // was built for.
                var capturePartner = partner;
                instance.GetComponent<Button>().OnOneClick(() => scene.ShowPartnerSection(chapter, capturePartner));
                partnerGridViewController.AddNode(instance);
            }
        }

        /// <summary>
        /// Adds one section row; only a readable section can be tapped, and a tap plays its episode.
        /// </summary>
        public static void AddSectionNode(GridViewController grid, GameObject prefab, Section section)
        {
            var instance = GameObjectUtil.Instantiate(prefab);
            // The label is the localized "StorySectionNumber" format filled with the section
            // number, then two spaces and the title.
            instance.GetComponentInChildren<Text>().text =
                string.Format(Localize.I.Get("StorySectionNumber"), section.sectionNumber) + "  " + section.title;
            var button = instance.GetComponent<Button>();
            // Locked sections are still listed, but their button cannot be pressed.
            button.interactable = section.IsUnlocked();
            // The episode id is read into a local now, so the handler plays the id the section had
            // when the row was built.
            var episodeId = section.episodeId;
            button.OnOneClick(() => StoryListReward.Charageki.Play(episodeId, () => { }));
            grid.AddNode(instance);
        }
    }
}
