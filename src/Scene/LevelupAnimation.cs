/*
 * Plays the levelup cut-in. Callers set the base character's images and voices, the material
 * ("stuff") characters, the quality and the excess flag, and then call Play. Play activates the
 * object and the material slots, runs only the animator registered for the current quality, and
 * starts the cut-in and character animators. PlayAnimator restarts an animator by toggling its
 * GameObject and sets "Play" to true; a state-enter handler sets it back to false once "Base
 * Layer.Play" is entered. Hide deactivates every part.
 */
using System;
using System.Collections.Generic;
using Minerel.GUI;
using Minerel.Match;
using Minerel.Model;
using UnityEngine;

namespace Minerel.Scene
{
    public class LevelupAnimation : MonoBehaviour
    {
        [SerializeField]
        GameObject stuffCharacterPrefab;
        [SerializeField]
        Animator cutInAnimator;
        [SerializeField]
        Animator characterAnimator;
        [SerializeField]
        SDCharaMotion levelup0;
        [SerializeField]
        SDCharaMotion levelup1;
        [SerializeField]
        SDCharaMotion excess0;
        [SerializeField]
        List<GameObject> stuffs;
        [SerializeField]
        List<LevelupQualityAnimation> levelupQualityAnimations;
        [SerializeField]
        PlayCharacterProfileVoice normalVoice;
        [SerializeField]
        PlayCharacterProfileVoice greatVoice;
        [SerializeField]
        PlayCharacterProfileVoice superVoice;
        [SerializeField]
        PlayCharacterProfileVoice charaAnimationVoice;

        /// <summary>
        /// Chooses which entry of levelupQualityAnimations Play runs.
        /// </summary>
        LevelupQuality levelupQuality;

        /// <summary>
        /// Copied into the character animator's "IsExcess" parameter on Play.
        /// </summary>
        bool isExcess;

        [Serializable]
        struct LevelupQualityAnimation
        {
            public LevelupQuality quality;
            public Animator animator;
        }

        public void SetBaseCharacter(int characterProfileId)
        {
            levelup0.SetImage(characterProfileId, 1);
            levelup1.SetImage(characterProfileId, 1);
            excess0.SetImage(characterProfileId, 1);

            normalVoice.SetCharacterProfileId(characterProfileId);
            greatVoice.SetCharacterProfileId(characterProfileId);
            superVoice.SetCharacterProfileId(characterProfileId);
            charaAnimationVoice.SetCharacterProfileId(characterProfileId);
        }

        /// <summary>
        /// Fills slots by index. When characters is shorter than stuffs, the indexing throws and
        /// the catch hides that slot. For example, 5 slots and 3 characters leave slots 3 and 4
        /// hidden. Any other exception while building a slot also hides it.
        /// </summary>
        public void SetStuffCharacters(List<Character> characters)
        {
            for (int i = 0; i < stuffs.Count; i++)
            {
                try
                {
                    // Removes the previous character first, so repeated calls replace the slot's
                    // contents instead of stacking them.
                    GameObjectUtil.DestroyChild(stuffs[i].transform);

                    var c = characters[i];
                    var prefab = GameObjectUtil.Instantiate(stuffCharacterPrefab, stuffs[i].transform, null);
                    prefab.GetComponent<LevelupStuffCharacter>().SetCharacter(c);

                    stuffs[i].gameObject.SetActive(true);
                }
                catch
                {
                    stuffs[i].gameObject.SetActive(false);
                }
            }
        }

        public void SetLevelupQuality(LevelupQuality levelupQuality)
        {
            this.levelupQuality = levelupQuality;
        }

        public void SetIsExcess(bool isexcess)
        {
            isExcess = isexcess;
        }

        public void Play()
        {
            gameObject.SetActive(true);

            stuffs.ForEach(a => a.SetActive(true));

            // If no entry has this quality, Find returns a default struct whose animator is null,
            // and every entry with an assigned animator is deactivated.
            var overwriteAnimator = GetLevelupQualityAnimator(levelupQuality);
            levelupQualityAnimations.ForEach(a =>
            {
                if (a.animator == overwriteAnimator)
                {
                    PlayAnimator(a.animator);
                }
                else
                {
                    a.animator.gameObject.SetActive(false);
                }
            });

            PlayAnimator(cutInAnimator);
            PlayAnimator(characterAnimator);

            // Set after the character animator is restarted, so the value applies to the run that
            // was just started.
            characterAnimator.SetBool("IsExcess", isExcess);
        }

        public void Hide()
        {
            cutInAnimator.gameObject.SetActive(false);
            characterAnimator.gameObject.SetActive(false);

            levelupQualityAnimations.ForEach(a => a.animator.gameObject.SetActive(false));
            stuffs.ForEach(a => a.SetActive(false));
            gameObject.SetActive(false);
        }

        Animator GetLevelupQualityAnimator(LevelupQuality levelupQuality)
        {
            var levelupQualityAnimation = levelupQualityAnimations.Find(a => a.quality == levelupQuality);
            return levelupQualityAnimation.animator;
        }


        void PlayAnimator(Animator animator)
        {
            // Turning the object off and on restarts the animator from its default state.
            animator.gameObject.SetActive(false);
            animator.gameObject.SetActive(true);

            var animatorEventHandler = animator.GetBehaviour<AnimatorEventHandler>();
            // Without the handler, Play is never set and the animator stays in its entry state.
            if (animatorEventHandler == null)
            {
                Debug.Log("AnimatorEventHandler not found: " + animator.name);
                return;
            }

            // Clearing "Play" after the state is entered makes the parameter act as a one-shot for
            // that transition.
            animatorEventHandler.onStateEnter += (a, stateInfo, layerIndex) =>
            {
                if (stateInfo.fullPathHash == Animator.StringToHash("Base Layer.Play"))
                {
                    animator.SetBool("Play", false);
                }
            };

            animator.SetBool("Play", true);
        }
    }
}
