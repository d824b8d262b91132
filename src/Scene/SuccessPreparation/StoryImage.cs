/*
 * Shows the selected story's background image and keeps it in sync. Awake subscribes to later
 * selection changes, Start applies the current value, and each change loads a texture by the
 * story's image id.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

using Minerel.Manager;
using Minerel.Model;
using Minerel.Success;

namespace Minerel.Scene.SuccessPreparation
{
    public class StoryImage : MonoBehaviour
    {
        /// <summary>
        /// {0:D4} pads the image id to four digits, so image id 12 gives
        /// Success/0012/success_0012_bg_CP. The raw variant below is tried when this one does not
        /// load.
        /// </summary>
        private const string BackgroundPathTemplate = "Success/{0:D4}/success_{0:D4}_bg_CP";
        private const string BackgroundPathTemplate2 = "Success/{0:D4}/success_{0:D4}_bg_raw_CP";
        
        [SerializeField] private RawImage backgroundImage;

        #region Mono Behaviour

        private void Awake()
        {
            // AddTo ties the subscription to this component, so it is disposed when the object is
            // destroyed.
            SuccessManager.I.SelectedStory.Subscribe(SetStory).AddTo(this);
        }

        private void Start()
        {
            SetStory(SuccessManager.I.SelectedStory.Value);
        }

        #endregion
        #region Private Methods

        private void SetStory(SuccessStory story)
        {
            if (story == null)
            {
                return;
            }

            //Stage Background
            if (backgroundImage != null)
            {
                string path = string.Format(BackgroundPathTemplate, story.imageId);
                var texture = ResourceManager.I.LoadObject<Texture2D>(path);
                if (!texture)
                {
                    path = string.Format(BackgroundPathTemplate2, story.imageId);
                    texture = ResourceManager.I.LoadObject<Texture2D>(path);
                }
                backgroundImage.texture = texture;
                // Locked stories keep their image but are tinted gray.
                backgroundImage.color = (story.unlocked) ? Color.white : Color.gray;
            }
        }
        #endregion
    }
}
