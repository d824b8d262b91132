/*
 * List row for an event story chapter. It fills the title and event banner from master data, and
 * it toggles the new badge and an event-in-progress popup from the player's chapter state. The
 * public static Banner loader builds the banner path from an event id.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.Model.Master;
using Minerel.Model;
using Minerel.Manager;
using Minerel.Network;

namespace Minerel.Scene
{
    public class EventChapterListItem : MonoBehaviour
    {
        /// <summary>
        /// Both placeholders use the event id padded to six digits, so event 42 loads
        /// EventMatch/000042/eventmatch_000042_banner_CP.
        /// </summary>
        const string BannerImagePath = "EventMatch/{0:D6}/eventmatch_{0:D6}_banner_CP";
        [SerializeField] GameObject newIcon = default;
        [SerializeField] Text chapterTitle = default;
        [SerializeField] RawImage eventBanner = default;
        [SerializeField] GameObject eventBannerPopup = default;
        [SerializeField] public Button button = default;

        public void Set(Model.Chapter chapter, EventStoryChapter master)
        {
            Set(master);
            this.newIcon.gameObject.SetActive(chapter.displayNew);
            this.eventBannerPopup.gameObject.SetActive(chapter.isEventBeingHeld);
        }

        private void Set(EventStoryChapter chapter) {
            chapterTitle.text = chapter.title;

            Texture banner = Banner(chapter.eventId);
            // When Banner returns null, the image object is hidden rather than shown without a
            // texture.
            eventBanner.gameObject.SetActive(banner != null);
            eventBanner.texture = banner;
        }

        public static Texture Banner(int eventId)
        {
            var resource = ResourceManager.I.LoadObject<Texture>(
                string.Format(BannerImagePath, eventId), null);
            return resource;
        }
    }
}
