/*
 * Fills a character story header. The title is the character name plus a localized suffix. A
 * progress counter with a localized label stays hidden until SetSceneGet or SetStoryUnlock sets a
 * count.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
    public class CharacterStoryHeader : MonoBehaviour
    {
        [SerializeField] private Text title;
        [SerializeField] private Text getTitle;
        [SerializeField] private Text getNum;

        /// <summary>
        /// Hides both counter texts, so a header reused for another character shows no leftover
        /// count until a count is set again.
        /// </summary>
        public void SetTitle(string charaName)
        {
            title.text = charaName + Localize.I.Get("CharaStoryHeaderTilte");
            getTitle.gameObject.SetActive(false);
            getNum.gameObject.SetActive(false);
        }
        public void SetSceneGet(int now, int max)
        {
            getTitle.text = Localize.I.Get("CharaStoryHeaderSceneNum");
            SetNum(now, max);
        }
        public void SetStoryUnlock(int now, int max)
        {
            getTitle.text = Localize.I.Get("CharaStoryHeaderStoryUnlockNum");
            SetNum(now, max);
        }
        void SetNum(int now, int max)
        {
            // Plain now/max text, e.g. 3 and 10 give 3/10; neither value is clamped.
            getNum.text = now + "/" + max;
            getTitle.gameObject.SetActive(true);
            getNum.gameObject.SetActive(true);
        }
    }
}
