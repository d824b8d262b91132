/*
 * Main story chapter row: shows the localized chapter number, the title, and a background texture
 * loaded by chapter number.
 */
using System;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model.Master;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Minerel.Scene
{
    public class MainChapterListItem : MonoBehaviour
    {
        /// <summary>
        /// The chapter number is zero-padded to five digits. Chapter 3, for example, gives
        /// "Story/mainstory_chapter_00003_CP".
        /// </summary>
        private const string MainChapterListItemBgPath = "Story/mainstory_chapter_{0:D5}_CP";

        [SerializeField]
        private GameObject newIcon;
        [SerializeField]
        private Text chapterNumber;
        [SerializeField]
        private Text chapterTitle;
        [SerializeField]
        private RawImage bgImage;
        [SerializeField]
        public Button button;

        public void Set(MainStoryChapter chapter)
        {
            // The chapter number is inserted into the localized "StoryChapterNumberColored" format
            // string.
            chapterNumber.text = string.Format(NonMonoSingleton<Localize>.I.Get("StoryChapterNumberColored"), chapter.chapterNumber);
            chapterTitle.text = chapter.title;
            bgImage.texture = BgImage(chapter.chapterNumber);
        }

        /// <summary>
        /// Only turns the new icon on. Nothing in this class turns it off.
        /// </summary>
        public void SetNew()
        {
            newIcon.gameObject.SetActive(true);
        }

        private Texture2D BgImage(int chapterNumber) {
            return ResourceManager.I.LoadObject<Texture2D>(string.Format(MainChapterListItemBgPath, chapterNumber));
        }
    }
}
