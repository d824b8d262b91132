/*
 * Drives the story selection screen. The paged story list reports scroll changes and item taps,
 * and this view refreshes the information panel, the go button and the cost text for the centered
 * story. OnNext fires from the go button or from tapping the story that is already centered.
 * OnStoryChanged fires after each refresh except the initial one in SetStories.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Model;

namespace Minerel.Scene.SuccessPreparation
{
    public class StorySelectView : SuccessPreparationView
    {
        private const string CostTextKey = "MainStoryConsumeAct";

        #region Editor Private Fields
        [SerializeField] private StorySelectStoryList storyList;
        [SerializeField] private StoryInformation storyInformation;
        [SerializeField] private Button goButton;
        [SerializeField] private Text costText;
        [SerializeField] private Material monotoneMaterial;
        [SerializeField] private Button helpButton;
        #endregion
        #region Events

        public event Action OnNext;

        public event Action OnStoryChanged;

        #endregion
        #region Members

        public Minerel.Model.SuccessStory CurrentStory
        {
            get { return storyList.CurrentStory; }
        }
        #endregion
        #region MonoBehaviour

        private void Awake()
        {
            goButton.OnOneClick(() =>
            {
                if (OnNext != null)
                {
                    OnNext();
                }
            });

            storyList.OnStoryChanged += () =>
            {
                UpdateStory();
            };

            // Tapping another story scrolls to it with SetPage, which raises no list event, so
            // UpdateStory is called directly here.
            storyList.OnSelected += page =>
            {
                //当前页面则决定选择
                if (page == storyList.CurrentPage)
                {
                    if (OnNext != null)
                    {
                        OnNext();
                    }
                }
                //否则利仍原地滑过去
                else
                {
                    storyList.SetPage(page);
                    UpdateStory();
                }
            };

            helpButton.OnClick(() => InstantHelpDialog.Open(13));
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// The default of -1 clamps to the first story when the list is non-empty.
        /// </summary>
        public void SetStories(Minerel.Model.SuccessStory[] stories, int initialPage = -1)
        {
            storyList.SetStories(stories);
            storyList.SetPage(initialPage);

            // Suppressed so that filling the list does not count as the user changing story.
            UpdateStory(true);
        }
        #endregion
        #region Private Methods
        
        private void UpdateStory(bool suppressEvent = false)
        {
            var story = CurrentStory;

            // With no story, the panel, button and cost text keep their previous state, but
            // OnStoryChanged is still raised below unless suppressed.
            if (story != null)
            {
                storyInformation.SetStory(story);
                // An unplayable story disables the button and renders every child image with the
                // monotone material and a gray tint.
                goButton.interactable = story.Playable;
                var images = goButton.GetComponentsInChildren<Image>();
                foreach( var image in images)
                {
                    image.material = (story.Playable) ? null : monotoneMaterial;
                    image.color = (story.Playable) ? Color.white : Color.gray;
                }

                // The cost text is the localized string with the story's required act inserted.
                costText.text = NonMonoSingleton<Minerel.GUI.Localize>.I.Format( CostTextKey, story.requireAct );
            }

            if (suppressEvent)
            {
                //Suppress to call OnStoryChanged event;
            }
            else
            {
                if (OnStoryChanged != null)
                {
                    OnStoryChanged();
                }
            }
        }
        #endregion
    }
}
