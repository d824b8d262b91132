/*
 * Plays a two-stage character awakening effect. Play restarts the first stage, and when the white
 * fade animator leaves its "Base Layer.Play" state, a handler hides the first stage and starts the
 * second. On Init each stage gathers its Animators and iTween events. On Play it moves the tweens
 * back to the start of their paths and sets each animator's "Play" bool, which is cleared again
 * when the animator enters its play state. SetCharacter fills sprites, texts and rarity objects
 * from the character data and sets the thumbnail once its prefab content exists. SetStarNum
 * applies one star count to both stages.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Model;
using Minerel.Model.Master;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class AwakeningAnimation : MonoBehaviour
    {
        [SerializeField]
        private List<Image> characterImages;
        [SerializeField]
        private Image blurImage;
        [SerializeField]
        private Image backgroundImage;
        [SerializeField]
        private Image element;
        [SerializeField]
        private PrefabPresenter characterThumbnail;
        [SerializeField]
        private Text characterName;
        [SerializeField]
        private Text voiceActor;
        [SerializeField]
        private Text characterAsKnownAs;
        [SerializeField]
        private Animation animation1, animation2;
        [SerializeField]
        private Animator whiteFadeAnimator;
        [SerializeField]
        private Image characterImageBackOfAwakeningBackground;
        [SerializeField]
        private SpriteRenderer rarityBefore;
        /// <summary>
        /// Indexed by the integer value of the character's Rarity after awakening.
        /// </summary>
        [SerializeField]
        private List<GameObject> afterRarities;
        [SerializeField]
        private AwakeningVoice awakeningVoice;

        /// <summary>
        /// Filled by SetThumbnail once the presenter has produced its content, then reused on later
        /// calls.
        /// </summary>
        private CharacterListItem charaItem;
        /// <summary>
        /// The fade handler the stage-switch callback is already attached to; Init compares against
        /// it so the callback is not added twice.
        /// </summary>
        private AnimatorEventHandler fadeHandler;

        /// <summary>
        /// One stage of the effect, with all of its animators and tweens under parent.
        /// </summary>
        [System.Serializable]
        public class Animation
        {
            public GameObject parent;
            [SerializeField]
            private List<iTweenEvent> stars;
            private List<Animator> animations;
            private List<iTweenEvent> tweenEvents;

            public void Init()
            {
                // The true argument includes inactive children, so objects hidden at Init time are
                // still collected.
                animations = parent.GetComponentsInChildren<Animator>(true).ToList();
                tweenEvents = parent.GetComponentsInChildren<iTweenEvent>(true).ToList();
                animations.ForEach(_ =>
                {
                    Animator anim = _.gameObject.GetComponent<Animator>();
                    AnimatorEventHandler animHandler = anim.GetBehaviour<AnimatorEventHandler>();
                    if (animHandler == null)
                    {
                        Debug.Log("AnimatorEventHandler not found: " + anim.name);
                    }
                    else
                    {
                        // Clears "Play" as soon as the animator enters its play state, so the bool
                        // acts as a one-shot trigger and the next Play can set it again.
                        animHandler.onStateEnter += (Animator t, AnimatorStateInfo stateInfo, int layerIndex) =>
                        {
                            if (stateInfo.fullPathHash == Animator.StringToHash("Base Layer.Play"))
                            {
                                _.SetBool("Play", false);
                            }
                        };
                    }
                });
            }

            /// <summary>
            /// Turns on the first num stars: with five stars and num 3, stars 0 to 2 show and 3 and
            /// 4 hide; num 0 or less hides all of them.
            /// </summary>
            public void SetStarNum(int num)
            {
                for (int i = 0; i < stars.Count; i++)
                {
                    if (stars[i] == null)
                    {
                        continue;
                    }

                    stars[i].gameObject.SetActive(i < num);
                }
            }

            /// <summary>
            /// Moves each active tween object to the first point of its named iTween path so a
            /// replay starts from the beginning of the path.
            /// </summary>
            public void ResetTweenEvent()
            {
                foreach (iTweenEvent ev in tweenEvents)
                {
                    try
                    {
                        if (!ev.gameObject.activeInHierarchy)
                        {
                            continue;
                        }

                        // First throws when the event has no "path" value; the catch logs it and
                        // the loop goes on with the next event.
                        KeyValuePair<string, object> path = ev.Values.First(a => a.Key == "path");
                        Vector3[] paths = iTweenPath.GetPath((string)path.Value);
                        if (paths == null)
                        {
                            continue;
                        }
                        if (0 < paths.Length)
                        {
                            ev.transform.position = paths[0];
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogError("iTweenPath not found: " + ev.gameObject.name);
                        Debug.LogException(ex);
                    }
                }
            }

            public void Play()
            {
                // Positions are reset before the tweens play; tween objects that are inactive in
                // the hierarchy are skipped.
                ResetTweenEvent();
                tweenEvents.ForEach(a => { if (a.gameObject.activeInHierarchy) { a.Play(); } });
                animations.ForEach(a => a.SetBool("Play", true));
            }
        }

        private void Init()
        {
            AnimatorEventHandler eventHandler = whiteFadeAnimator.GetBehaviour<AnimatorEventHandler>();
            // A different handler instance, or none, falls through, so the callback is attached to
            // the handler the animator has now.
            if (eventHandler != null && eventHandler == fadeHandler)
            {
                return;
            }
            if (eventHandler == null)
            {
                Debug.Log("AnimatorEventHandler not found: " + whiteFadeAnimator.name);
            }
            else
            {
                // Init is called on each Play, but the handler that switches to animation2 is
                // added only once.
                fadeHandler = eventHandler;
                eventHandler.onStateExit += (Animator anim, AnimatorStateInfo stateInfo, int layerIndex) =>
                {
                    if (stateInfo.fullPathHash == Animator.StringToHash("Base Layer.Play"))
                    {
                        animation1.parent.SetActive(false);
                        animation2.parent.SetActive(true);
                        animation2.Init();
                        animation2.Play();
                    }
                };
            }
        }

        public void Play()
        {
            // Turning the first stage off before turning it on sends its objects through disable
            // and enable even when a previous run is still showing; the second stage stays hidden
            // until the fade switches to it.
            if (animation1.parent.activeInHierarchy)
            {
                animation1.parent.SetActive(false);
            }
            animation2.parent.SetActive(false);
            animation1.parent.SetActive(true);
            // Init must run before the first stage plays so the switch to the second stage is
            // attached by the time the fade ends.
            Init();
            animation1.Init();
            animation1.Play();
        }

        public void SetCharacter(Minerel.Model.Character character)
        {
            // Visuals come from the master data, while the voice and the thumbnail take the full
            // character.
            SetCharacter(character.CharacterMaster);
            awakeningVoice.Character = character;
            StartCoroutine(SetThumbnail(character));
        }

        private void SetCharacter(Minerel.Model.Master.Character character)
        {
            backgroundImage.sprite = character.GetBackgroundSprite();
            blurImage.sprite = character.GetCharacterSprite();
            // The blur copy uses a cloned material with SrcAlpha/One blending, which adds its
            // colour on top of what lies behind it.
            blurImage.material = character.CloneCharacterMaterial(BlendMode.SrcAlpha, BlendMode.One);
            foreach (Image image in characterImages)
            {
                image.sprite = character.GetCharacterSprite();
                image.material = character.GetCharacterMaterial();
                // Image.material falls back to defaultMaterial when none is set, so this catches a
                // null or default character material and gives the image its own new material on
                // the same shader instead.
                if (image.material != image.defaultMaterial)
                {
                    continue;
                }

                var mat = new Material(Shader.Find(image.defaultMaterial.shader.name));
                image.material = mat;
            }
            rarityBefore.sprite = character.RarityBefore.GetRaritySpriteLarge();
            // Rarity is used as an index into afterRarities; other entries are switched off first.
            afterRarities.ForEach(r => r.SetActive(false));
            afterRarities[(int)character.Rarity].SetActive(true);
            element.sprite = character.GetElementSprite();
            characterName.text = character.GetCharacterProfile().FullName;
            // "cv." is put in front of the voice actor name.
            voiceActor.text = "cv." + character.GetCharacterProfile().cvActor;
            characterAsKnownAs.text = character.asKnownAs;
        }

        private IEnumerator SetThumbnail(Minerel.Model.Character character)
        {
            // Polls once per frame until the presenter returns a CharacterListItem, and the
            // character is set on the frame after it is found; on later calls the loop is skipped.
            while (charaItem == null)
            {
                charaItem = characterThumbnail.GetContent<CharacterListItem>();
                yield return null;
            }
            charaItem.SetCharacter(character);
        }

        public void SetStarNum(int num)
        {
            // Both stages get the same count, so the stars still match after the switch to the
            // second stage.
            animation1.SetStarNum(num);
            animation2.SetStarNum(num);
        }
    }
}
