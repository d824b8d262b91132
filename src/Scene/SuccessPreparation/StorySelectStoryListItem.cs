/*
 * Draws one story banner in the carousel. The list calls UpdateState every frame with the item's
 * distance from the current page. As that distance grows, the banner slides sideways and scales
 * between its center and side values. SetStory loads the thumbnail and sets the new and lock
 * badges.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;

using Models = Minerel.Model;

namespace Minerel.Scene.SuccessPreparation
{
    public class StorySelectStoryListItem : MonoBehaviour
    {
        #region Editor Private Fields

        [SerializeField]
        private RectTransform bannerRoot;

        [SerializeField]
        private float movingScope;

        [SerializeField]
        private Range movingRange;

        [SerializeField]
        private float scalingScope;

        [SerializeField]
        private Range scalingRange;

        [SerializeField]
        private RawImage bannerImage;

        [SerializeField]
        private Image bannerSmoke;

        [SerializeField]
        private GameObject newObject;

        [SerializeField]
        private GameObject lockObject;

        [SerializeField]
        private Button selectButton;

        /// <summary>
        /// Holds the value used at distance 0 (center) and the value used at or beyond the scope
        /// (side).
        /// </summary>
        [Serializable]
        private struct Range
        {
            public float center;
            public float side;
        }

        #endregion
        #region Members

        public SuccessStory Story { get; private set; }

        public event Action OnClick;

        #endregion
        #region MonoBehaviour

        protected void Start()
        {
            selectButton.OnOneClick(() =>
            {
                if (OnClick != null)
                {
                    OnClick();
                }
            });
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// The selected item drops its smoke overlay, so only the current page is shown without it.
        /// </summary>
        public void UpdateState(float centerGap, bool selected = false)
        {
            centerGap = Mathf.Abs(centerGap);
            float x = CalcMoving(centerGap);
            bannerRoot.anchoredPosition = new Vector2(x, 0);

            float s = CalcScaling(centerGap);
            bannerRoot.localScale = new Vector3(s, s, s);

            bannerSmoke.enabled = !selected;
        }

        public void SetStory(Models.SuccessStory story)
        {
            Story = story;

            // The thumbnail is found by the story id padded to four digits, so story id 7 gives
            // Success/0007/success_0007_thumbnail_CP.
            string path = string.Format("Success/{0:D4}/success_{0:D4}_thumbnail_CP", story.storyId);
            var texture = Minerel.Manager.ResourceManager.I.LoadObject<Texture2D>(path);
            bannerImage.texture = texture;
            // The new badge shows only for stories that have never been played.
            newObject.SetActive(story.playCount == 0);
            lockObject.SetActive(!story.unlocked);
        }

        #endregion
        #region Utility Methods

        private float CalcMoving(float value)
        {
            // A scope of zero treats every distance as the center position.
            if (movingScope == 0.0f)
            {
                return movingRange.center;
            }

            float t = Mathf.InverseLerp(0.0f, movingScope, value);
            // Squaring gives an ease-in. With scope 300 and distance 150, t goes from 0.5 to 0.25,
            // so the banner has moved a quarter of the way toward side.
            t *= t;

            return Mathf.Lerp(movingRange.center, movingRange.side, t);
        }

        private float CalcScaling(float value)
        {
            if (scalingScope == 0.0f)
            {
                return scalingRange.center;
            }

            // Scaling stays linear, so at half the scope the scale is halfway between center and
            // side.
            float t = Mathf.InverseLerp(0.0f, scalingScope, value);

            return Mathf.Lerp(scalingRange.center, scalingRange.side, t);
        }
        #endregion
    }
}
