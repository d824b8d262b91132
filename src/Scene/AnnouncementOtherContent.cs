/*
 * Fills one row of a category list with the title, the start date and time, a background sprite
 * picked from the category string and a click handler that passes the announcement id to the
 * list's action. setDisplayNewImage lets the owning list hide the new icon once the id has been
 * read.
 */
using System;
using Minerel.GUI;
using Minerel.Scene;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class AnnouncementOtherContent : MonoBehaviour
    {
        [SerializeField]
        private Text title;
        [SerializeField]
        private Text releaseDate;
        [SerializeField]
        private Text releaseTime;
        [SerializeField]
        private AnnouncementOther.OtherCategory category;
        [SerializeField]
        private Image categoryBgImage;
        [SerializeField]
        private Sprite[] categoryBgImageList;
        [SerializeField]
        private Button detailButton;
        [SerializeField]
        private GameObject newIcon;

        /// <summary>
        /// Compared by AnnouncementOther.DisplayNewImage with the stored read ids.
        /// </summary>
        public int announcementId;

        public void SetAnnouncement(AnnouncementContent content, Action<int> clickAction)
        {
            announcementId = content.id;
            var announcemensTitle = content.title;
            // "<br>" in the title becomes a line break in the Text, as in the index rows.
            if (announcemensTitle.Contains("<br>"))
            {
                announcemensTitle = announcemensTitle.Replace("<br>", "\n");
            }
            title.text = announcemensTitle;
            releaseDate.text = TimeUtil.FromUnixTime(content.startAt).ToString("M/d");
            releaseTime.text = TimeUtil.FromUnixTime(content.startAt).ToString("HH:mm");
            SetCategoryImage(content.category);
            // A null clickAction makes the click do nothing; the id comes from the captured
            // content.
            detailButton.OnOneClick(() =>
            {
                if (clickAction != null)
                {
                    clickAction(content.id);
                }
            });
        }

        public void SetCategoryImage(string announcementCategory)
        {
            // Sprite 0 is used for "important" and sprite 1 for every other string, null included,
            // so the array needs at least two entries.
            if (announcementCategory == AnnouncementScene.AnnouncementOtherCategoryImportant)
            {
                categoryBgImage.sprite = categoryBgImageList[0];
            }
            else
            {
                categoryBgImage.sprite = categoryBgImageList[1];
            }
        }

        public void setDisplayNewImage(bool isActive)
        {
            newIcon.SetActive(isActive);
        }
    }
}
