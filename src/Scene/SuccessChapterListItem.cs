/*
 * Fills one success chapter card with its title, an optional banner loaded by chapter id, and one
 * profile icon per slot for the chapter's distinct characters. When there are more characters than
 * slots, a "+NN" count is shown.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Manager;
using Minerel.Model.StoryListSuccess;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class SuccessChapterListItem : MonoBehaviour
    {
        [SerializeField]
        private Text chapterTitle;

        [SerializeField]
        private RawImage banner;

        [SerializeField]
        public Button button;

        [SerializeField]
        private Image[] profiles;

        [SerializeField]
        private Text plusProfiles;

        public void Set(Chapter chapter)
        {
            chapterTitle.text = chapter.title;

            var banner = Banner(chapter.id);
            // A null banner, which includes id 0, hides the image.
            this.banner.gameObject.SetActive(banner != null);
            this.banner.texture = banner;

            // Duplicates are removed first, so each character fills at most one slot and is
            // counted once.
            var profileIds = chapter.characterProfileIds.Distinct().ToList();
            SetProfile(profileIds);

            var plusCount = profileIds.Count - profiles.Length;
            plusProfiles.gameObject.SetActive(plusCount > 0);
            // For example, 7 distinct ids with 5 slots gives "+02"; at zero or below, the label is
            // hidden.
            plusProfiles.text = string.Format("+{0:D2}", plusCount);
        }

        private void SetProfile(List<int> ids)
        {
            int index = 0;
            foreach (var item in profiles)
            {
                // Past the end of the list this yields 0, and a slot whose icon is not found is
                // hidden.
                var id = ids.ElementAtOrDefault(index);
                var sprite = ProfileIcon(id);
                if (sprite != null)
                {
                    item.sprite = sprite;
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
                index++;
            }
        }

        private static Texture2D Banner(int id)
        {
            if (id == 0)
            {
                return null;
            }
            // For example, id 12 loads "Success/0012/success_0012_thumbnail_CP".
            var path = string.Format("Success/{0:D4}/success_{0:D4}_thumbnail_CP", id);
            return ResourceManager.I.LoadObject<Texture2D>(path);
        }

        private static Sprite ProfileIcon(int profileId)
        {
            var name = string.Format("thum_1{0:D2}0013_small", profileId);
            return IconAtlasManager.I.GetCardThumbnailSmall(name);
        }
    }
}
