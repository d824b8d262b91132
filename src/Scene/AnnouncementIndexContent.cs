/*
 * Fills one announcement row on the index with the title, a banner, the start date and time, a
 * category marker and a click handler that reports the announcement id. The banner comes from a
 * shared texture cache when it is there. Otherwise a download coroutine fetches it, fills the
 * cache on success and hides the banner on an empty path or an error. The category string goes
 * through AnnouncementScene.GetCategoryByString, and the integer value of the result picks the
 * marker object to show.
 */
using System;
using System.Collections;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class AnnouncementIndexContent : MonoBehaviour
    {
        [SerializeField]
        private GameObject banner;
        [SerializeField]
        private Text title;
        [SerializeField]
        private Text releaseDate;
        [SerializeField]
        private Text releaseTime;
        [SerializeField]
        private AnnouncementScene.IndexCategory category;
        [SerializeField]
        private Image categoryBgImage;
        [SerializeField]
        private Sprite[] categoryBgImageList;
        [SerializeField]
        private Button detailButton;
        [SerializeField]
        private GameObject newIcon;
        /// <summary>
        /// Indexed by the integer value of IndexCategory, so element 0 is Campaign and element 4 is
        /// Important; a category past the end of the array shows no marker.
        /// </summary>
        [SerializeField]
        private GameObject[] categoryImageObjectList;

        /// <summary>
        /// Set from the content id in SetAnnouncement and public so code holding the row can tell
        /// which announcement it shows.
        /// </summary>
        public int announcementId;

        public void SetAnnouncement(AnnouncementContent announcementContent, Action<int> clickAction)
        {
            announcementId = announcementContent.id;
            var announcemensTitle = announcementContent.title;
            // The "<br>" tags become newlines for the Text; for example "Sale<br>Today" is shown
            // on two lines.
            if (announcemensTitle.Contains("<br>"))
            {
                announcemensTitle = announcemensTitle.Replace("<br>", "\n");
            }
            title.text = announcemensTitle;
            setBanner(announcementContent);
            // Both texts come from the same startAt Unix time: a start on 5 March at 09:07 reads
            // "3/5" and "09:07", with the month and day shown without leading zeros.
            releaseDate.text = TimeUtil.FromUnixTime(announcementContent.startAt).ToString("M/d");
            releaseTime.text = TimeUtil.FromUnixTime(announcementContent.startAt).ToString("HH:mm");
            setActiveCategoryImage(AnnouncementScene.GetCategoryByString(announcementContent.category));
            // The closure captures announcementContent, so the id passed is the one from this
            // call; a null clickAction makes the click do nothing.
            detailButton.OnOneClick(() =>
            {
                if (clickAction != null)
                {
                    clickAction(announcementContent.id);
                }
            });
        }

        private void SetCategoryImage(AnnouncementScene.IndexCategory announcementCategory)
        {
            if (categoryBgImageList[(int)announcementCategory] != null)
            {
                categoryBgImage.sprite = categoryBgImageList[(int)announcementCategory];
            }
        }

        /// <summary>
        /// バナーのURLを確認して問題がなければロードする
        /// </summary>
        /// <param name="announcementContent">Announcement content.</param>
        private void setBanner(AnnouncementContent announcementContent)
        {
            string imagePath = announcementContent.bannerImagePath;
            // A null or empty path hides the banner and starts no download.
            if (string.IsNullOrEmpty(imagePath))
            {
                banner.SetActive(false);
                return;
            }

            var node = banner.GetComponent<RawImage>();
            // Makes sure a RawImage exists to receive the texture, whether it comes from the cache
            // or from the download.
            if (node == null)
            {
                banner.AddComponent<RawImage>();
                node = banner.GetComponent<RawImage>();
            }

            // The URL built here is both the download address and the cache key, so a banner
            // fetched once is reused by later rows with the same path.
            imagePath = GameDefine.BannerUrl(imagePath);
            Debug.Log("[Announcement Content] BannerImagePath = " + imagePath);

            Texture cacheTexture = TempDataManager.AnnouncementBannerCache.GetTexture(imagePath);
            if (cacheTexture != null)
            {
                node.texture = cacheTexture;
                banner.SetActive(true);
            }
            else
            {
                // On a cache miss the banner keeps its current active state until the download
                // finishes or fails.
                StartCoroutine(getImage(imagePath, node));
            }
        }

        private IEnumerator getImage(string imageUrl, RawImage node)
        {
            if (node == null)
            {
                yield break;
            }

            using (WWW www = new WWW(imageUrl))
            {
                // Waits until the request completes; the using block disposes the request after
                // the texture has been taken from it.
                yield return www;

                if (!string.IsNullOrEmpty(www.error))
                {
                    //画像取得失敗時はイメージを表示しない
                    banner.SetActive(false);
                    yield break;
                }

                Texture2D texture = www.textureNonReadable;
                node.texture = texture;
                // Stores the texture under the same URL that setBanner looks up, so the next row
                // or visit with this banner skips the download.
                TempDataManager.AnnouncementBannerCache.Cache(imageUrl, texture);

                banner.SetActive(true);
            }
        }


        private void setActiveCategoryImage(AnnouncementScene.IndexCategory announcementCategory)
        {
            // Unknown is -1 and would be a negative index, so it shows nothing.
            if (announcementCategory == AnnouncementScene.IndexCategory.Unknown)
            {
                return;
            }

            // Only activates a marker; markers turned on by an earlier call stay on.
            if (categoryImageObjectList.Length > (int)announcementCategory)
            {
                categoryImageObjectList[(int)announcementCategory].SetActive(true);
            }
        }

        public void setDisplayNewImage(bool isActive)
        {
            newIcon.SetActive(isActive);
        }
    }
}
