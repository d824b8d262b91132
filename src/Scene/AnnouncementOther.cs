/*
 * Builds the scrollable list of announcements for one category. Each call clears the previous
 * rows, instantiates a row prefab per announcement, wires its click to the given action and then
 * scrolls to the top. DisplayNewImage later hides the new icon on rows whose ids appear in the
 * stored read list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.Scene;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class AnnouncementOther : MonoBehaviour
    {
        [SerializeField]
        private GameObject announcementContent;
        [SerializeField]
        private Transform contentRange;
        [SerializeField]
        private ScrollRect scrollRect;

        private List<AnnouncementOtherContent> otherContentList;

        public enum OtherCategory
        {
            Important,
            Other
        }

        public void InitContent(List<AnnouncementContent> contentList, Action<int> contentClickAction)
        {
            // Destroy removes the old rows at the end of the frame, so they are still children
            // while the new ones are added.
            foreach (Transform child in contentRange)
            {
                Destroy(child.gameObject);
            }
            otherContentList = new List<AnnouncementOtherContent>();
            foreach (AnnouncementContent content in contentList)
            {
                var contentObject = GameObjectUtil.Instantiate(announcementContent, contentRange);
                AnnouncementOtherContent otherContent = contentObject.GetComponent<AnnouncementOtherContent>();
                otherContent.SetAnnouncement(content, contentClickAction);
                otherContentList.Add(otherContent);
            }
            // 1 is the top of a vertical scroll, so each rebuilt list opens at its first entry.
            scrollRect.verticalNormalizedPosition = 1f;
        }

        public OtherCategory GetCategoryByString(string category)
        {
            // Only the exact string "important" maps to Important; any other value, null included,
            // gives Other.
            if (category == AnnouncementScene.AnnouncementOtherCategoryImportant)
            {
                return OtherCategory.Important;
            }

            return OtherCategory.Other;
        }

        public void DisplayNewImage()
        {
            // Nothing has been built before the first InitContent.
            if (otherContentList == null)
            {
                return;
            }

            var savedIdList = Announcement.GetAnnouncementReadIdList();

            foreach (AnnouncementOtherContent content in otherContentList)
            {
                // Only hides icons; rows whose ids are not in the read list keep the icon in its
                // current state.
                if (savedIdList.Contains(content.announcementId))
                {
                    content.setDisplayNewImage(false);
                }
            }
        }
    }
}
