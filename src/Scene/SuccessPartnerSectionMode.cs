/*
 * Lists the sections of one partner character in a grid, reusing the row builder from
 * SuccessSectionMode so rows look and behave the same as in the chapter view. Unlike the chapter
 * view, it sends no request and builds its rows from the sections already held by the partner.
 */
using Minerel.GUI;
using Minerel.Model.StoryListSuccess;
using UnityEngine;

namespace Minerel.Scene
{
    /// <summary>
    /// Sections of one partner character within a success chapter.
    /// </summary>
    public class SuccessPartnerSectionMode : MonoBehaviour
    {
        [SerializeField]
        private GameObject listItemPrefab;

        [SerializeField]
        private GridViewController gridViewController;

        [SerializeField]
        private GameObject emptyMessage;

        public void Show(Chapter chapter, PartnerCharacter partner)
        {
            gridViewController.DeleteAllNode();
            // The empty message shows for both a null list and an empty list, so the null check
            // below can return without leaving the message hidden.
            emptyMessage.SetActive(partner.sections == null || partner.sections.Count == 0);
            if (partner.sections == null)
            {
                return;
            }
            foreach (var section in partner.sections)
            {
                // Each row is tappable only when its section is unlocked.
                SuccessSectionMode.AddSectionNode(gridViewController, listItemPrefab, section);
            }
        }
    }
}
