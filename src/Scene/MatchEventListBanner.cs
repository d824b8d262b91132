/*
 * Drives one event banner in the list. InitBanner sets the texture and new badge, and Set1st
 * resets the countdown state. UpdateRemainTime, called each frame by the list view, hands that
 * state by reference to MatchEventCountdown so it carries over between calls.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;

namespace Minerel.Scene
{
    public class MatchEventListBanner : MonoBehaviour
    {
        [SerializeField]
        private RawImage bannerImage;

        [SerializeField]
        private RawImage bannerImageMask;

        [SerializeField]
        private Image bannerImageBg;

        [SerializeField]
        private GameObject remainTime;

        [SerializeField]
        private Text textTime;

        [SerializeField]
        private GameObject newIcon;

        private long preTime = 0;

        private bool is1st = false;

        public void Set1st()
        {
            // Resetting makes the next UpdateRemainTime write the label whatever the previous time
            // was.
            preTime = 0;
            is1st = true;
        }

        public void InitBanner(Texture2D texture, long finishTime, bool isNew)
        {
            if (bannerImage == null)
            {
                Debug.LogError("bannerImage is null");
            }
            else
            {
                bannerImage.texture = texture;
                // With no texture, the banner image, mask and background are made fully
                // transparent instead of showing an empty image.
                if (null == bannerImage.texture)
                {
                    var boardColor = new Color(0, 0, 0, 0);
                    bannerImage.color = boardColor;
                    if (bannerImageMask != null)
                    {
                        bannerImageMask.color = boardColor;
                    }
                    if (bannerImageBg != null)
                    {
                        bannerImageBg.color = boardColor;
                    }
                }
            }

            if (null == newIcon)
            {
                Debug.LogError("newIcon is null");
                // A missing newIcon is logged and skipped; the texture setup above has already
                // taken effect.
                return;
            }

            newIcon.SetActive(isNew);
        }

        public void UpdateRemainTime(long finishTime)
        {
            if (textTime == null)
            {
                Debug.LogError("textTime is null");
                return;
            }

            MatchEventCountdown.UpdateRemainTime(textTime, finishTime, ref preTime, ref is1st, remainTime);
        }
    }
}
