/*
 * Fills the information panel for one story with its title logo, summary, best clear rank and lock
 * state. SetStory records the story id, which the info button uses to open the story dialog. A
 * null story resets the id to 0, so the button then does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Model.Enum;
using Minerel.Success;

namespace Minerel.Scene.SuccessPreparation
{
    public class StoryInformation : MonoBehaviour
    {
        private const string TitleRGBTexturePathTemplate = "Success/{0:D4}/success_{0:D4}_logo_SA_rgb";
        private const string TitleMaterialPathTemplate = "Success/{0:D4}/success_{0:D4}_logo_SA_mask_material";

        [SerializeField] private RawImage titleImage;
        [SerializeField] private Text description;
        [SerializeField] private Button infoButton;
        [SerializeField] private Image clearRank;
        [SerializeField] private GameObject lockObject;
        [SerializeField] private Text lockText;

        /// <summary>
        /// Zero means no story is shown; the info button opens a dialog only for positive ids.
        /// </summary>
        private int storyId;

        #region Mono Behaviour

        private void Awake()
        {
            infoButton.OnClick(() =>
            {
                if (storyId > 0)
                {
                    StoryInformationDialog.Open(storyId);
                }
            });
        }
        #endregion
        #region Public Methods

        public void SetStory(SuccessStory story)
        {
            if (story == null)
            {
                storyId = 0;
                return;
            }

            var material = Minerel.Manager.ResourceManager.I.LoadObject<Material>(string.Format(TitleMaterialPathTemplate, story.imageId));
            var texture = Minerel.Manager.ResourceManager.I.LoadObject<Texture2D>(string.Format(TitleRGBTexturePathTemplate, story.imageId));
            
            // The logo is shown only when both the mask material and the RGB texture load.
            // Otherwise it is hidden, and the previous material and texture stay assigned.
            titleImage.enabled = (material && texture);

            if (material && texture)
            {
                titleImage.material = material;
                titleImage.texture = texture;
            }

            description.text = story.summary;

            // The rank icon appears only once the story has been finished at least once;
            // bestPointGrade is cast directly to StoryRank.
            clearRank.enabled = (story.finishCount > 0);

            if (story.finishCount > 0)
            {
                var rank = (StoryRank)story.bestPointGrade;
                clearRank.sprite = IconAtlasManager.I.GetStoryRankSmall(rank);
                clearRank.SetNativeSize();
            }

            lockObject.SetActive(!story.unlocked);
            
            if (!story.unlocked)
            {
                // If the required story is not found, lockText keeps whatever text it held before.
                var requireStory = Minerel.Manager.Player.SuccessStory.GetStory(story.requireStoryId);
                if (requireStory != null)
                {
                    lockText.text = NonMonoSingleton<Minerel.GUI.Localize>.I.Format("SuccessStoryIsUnlockedBy", requireStory.title );
                }
            }

            storyId = story.storyId;
        }

        private void OpenStoryInfoDialog()
        {
            // Uses the story currently selected in SuccessManager, not the id last passed to
            // SetStory.
            var story = Minerel.Success.SuccessManager.I.SelectedStory.Value;

            if (story != null)
            {
                StoryInformationDialog.Open(story.storyId);
            }
        }
        #endregion
    }
}
