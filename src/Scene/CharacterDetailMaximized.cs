/*
 * Handles the maximized character view, whose button returns the detail scene to ResumeMode and
 * replays the IN animation.
 */
using UnityEngine;
using Minerel.Model;
using Minerel.GUI;

namespace Minerel.Scene
{
    public class CharacterDetailMaximized : MonoBehaviour, ICharacterDetailComponent
    {
        [SerializeField]
        public CharacterDetailScene view;

        [SerializeField]
        private GameObject uiGroup;

        [SerializeField]
        private UnityEngine.UI.Button unMaximizedButton;

        public Character Model { get; set; }
        public bool IsReady { get; set; }

        /// <summary>
        /// The tab passed to ResumeViewFromMaxmizedMode when leaving this view.
        /// </summary>
        public CharacterDetailScene.TabMode ResumeMode { get; set; }


        /// <summary>
        /// Blocks repeat clicks of the restore button from the click until the IN animation reports
        /// its end.
        /// </summary>
        private bool isAnimate;


        void Start()
        {
            // 元に戻す
            this.unMaximizedButton.OnOneClick(() =>
            {
                if (this.isAnimate)
                {
                    return;
                }
                this.isAnimate = true;
                this.view.ResumeViewFromMaxmizedMode(this.ResumeMode);
                this.view.theAnimation.AnimationIn(() =>
                {
                    this.isAnimate = false;
                });
            });
        }
        
        public void Set(Character charaModel)
        {
            this.Model = charaModel;
            // Set only stores the character and marks the component ready; the mode hooks below do
            // nothing.
            this.IsReady = true;
        }

        public void OnModeEnter()
        {
        }

        public void OnModeExit()
        {
        }
    }
}
