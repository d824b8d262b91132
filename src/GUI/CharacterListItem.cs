/*
 * Drives one character entry in a list. It shows the thumbnail, condition icon and position sprite
 * for a Character model, opens the detail scene on long press, and plays level-up bonus animations
 * one after another. SetMaterialLevelupBonusIndication builds an ordered animator list and makes
 * its first entry active. The Update subscription in Start then waits for each animator to finish
 * one pass, hides it, and starts the next, wrapping round. Subclasses override Start and
 * SetCharacter and reuse the protected fields.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using System;

using UniRx;
using UniRx.Triggers;

using Minerel.Model;
using Minerel.Manager;
using Minerel.Scene;
using Minerel.Scene.CharacterList;

namespace Minerel.GUI
{
    public class CharacterListItem : MonoBehaviour
    {
        /// <summary>
        /// Read when the long press fires, not when it is registered, so SetDetailJumpEnable can
        /// change it after Start.
        /// </summary>
        [SerializeField]
        protected bool enableLongPress = false;

        [SerializeField]
        protected CharacterThumbnailBasis characterThumbnailBasis;

        [SerializeField]
        protected GameObject condition;

        [SerializeField]
        protected Image positionImage;

        /// <summary>
        /// The icon instance currently under condition, replaced by both condition setters; it is
        /// null until one of them runs.
        /// </summary>
        GameObject conditionIcon;

        protected Model.Character characterModel;

        /// <summary>
        /// Index into levelupBonusAnimator of the bonus animation now playing; it is reset to 0
        /// whenever the bonus list is rebuilt.
        /// </summary>
        int bonusSuffix = 0;
        public int GetBonusSuffix()
        {
            return bonusSuffix;
        }

        public Animator GetConditionIconAnimator()
        {
            if (conditionIcon == null)
            {
                return null;
            }
            return conditionIcon.GetComponent<Animator>();
        }

        [Serializable]
        public struct LevelupBonusAnimation
        {
            [SerializeField]
            string name;
            public LevelupBonusEnum levelUpBonus;
            public GameObject prefab;
        }
        [SerializeField]
        List<LevelupBonusAnimation> levelupBonusAnimations;
        /// <summary>
        /// One instance per bonus kind, created on first need and kept for reuse; kinds left out of
        /// a later list are hidden rather than destroyed.
        /// </summary>
        Dictionary<LevelupBonusEnum, GameObject> levelupBonusInstances = new Dictionary<LevelupBonusEnum, GameObject>();

        [SerializeField]
        GameObject levelupBonusParent;

        /// <summary>
        /// Animators in the order of the last bonus list passed in; the Update subscription cycles
        /// through them.
        /// </summary>
        List<Animator> levelupBonusAnimator = new List<Animator>();

        public Animator GetLevelUpBonusAnimator(int suffix)
        {
            // A suffix at or past the end returns null instead of throwing.
            if (levelupBonusAnimator.Count <= suffix)
            {
                return null;
            }

            return levelupBonusAnimator[suffix];
        }

        public Model.Character Model
        {
            get
            {
                return characterModel;
            }
        }

        public CharacterDetailScene.DisplayMode DetailDisplayMode
        {
            get;
            set;
        }

        public CharacterDetailScene.TabMode DetailTabMode
        {
            get;
            set;
        }

        public virtual void Start()
        {
            // ロングプレスで特性・潜在解放シーンに飛ぶ
            GetButton().OnLongPress(() =>
            {
                if (enableLongPress)
                {
                    AudioManager.I.PlaySe(SoundEffectID.SELECT_SE2);
                    OpenDetail();
                }
            });

            // Each frame, once the animator at bonusSuffix reaches normalizedTime 1 (one full
            // pass), it is disabled and hidden. The index then advances and wraps, and the next
            // animator is shown and restarted from time 0 in its current state. With three bonuses
            // the order is 0, 1, 2, 0; with one, the same animation is hidden and restarted.
            this.UpdateAsObservable()
                .Where(_ => levelupBonusAnimator.Count > 0)
                .Where(_ => 0 <= bonusSuffix)
                .Select(_ => levelupBonusAnimator)
                .Where(a => a[bonusSuffix].GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
                .Subscribe(a =>
                {
                    SetEnableSomethingAnimator(a[bonusSuffix], false);
                    a[bonusSuffix].gameObject.SetActive(false);

                    ++bonusSuffix;
                    if (bonusSuffix == levelupBonusAnimator.Count)
                    {
                        bonusSuffix = 0;
                    }

                    a[bonusSuffix].gameObject.SetActive(true);
                    var prevState = a[bonusSuffix].GetCurrentAnimatorStateInfo(0);
                    a[bonusSuffix].Play(prevState.shortNameHash, 0, 0);
                    SetEnableSomethingAnimator(a[bonusSuffix], true);
                });
        }

        public virtual void SetCharacter(Model.Character character)
        {
            // The model is stored even when null, then the method returns, so a null call clears
            // Model but leaves the old visuals. Each part is updated only if its reference is
            // assigned.
            characterModel = character;

            if (characterModel == null)
            {
                return;
            }

            if (characterThumbnailBasis)
            {
                characterThumbnailBasis.SetCharacter(character);
            }

            if (condition)
            {
                SetConditionIcon();
            }

            if (positionImage)
            {
                SetPrimaryPosition();
            }
        }

        public void SetConditionIconForce(int characterCondition)
        {
            // Hidden for material characters. Unlike SetConditionIcon, this destroys every child
            // of condition, not only the tracked icon, and uses the given condition value rather
            // than the model's.
            condition.SetActive(characterModel.CharacterMaster.IsMaterial() == false);

            // Children are copied to an array first so the loop does not walk the transform while
            // destroying them; Unity's Destroy takes effect at frame end.
            var children = condition.transform.Cast<Transform>().ToArray();
            foreach (Transform child in children)
            {
                Destroy( child.gameObject );
            }

            conditionIcon = GameObjectUtil.Instantiate(CharacterImageExtension.GetConditionPrefab(characterCondition), condition.transform);
        }

        protected void SetConditionIcon()
        {
            condition.SetActive(characterModel.CharacterMaster.IsMaterial() == false);

            if (conditionIcon != null)
            {
                GameObject.Destroy(conditionIcon);
            }

            conditionIcon = GameObjectUtil.Instantiate(characterModel.GetConditionPrefab(), condition.transform);
        }

        public void SetConditionActive(bool isActive)
        {
            if (condition == null)
            {
                return;
            }
            condition.SetActive(isActive);
        }

        public void SetPositionActive(bool isActive)
        {
            if (positionImage)
            {
                positionImage.gameObject.SetActive(isActive);
            }
        }

        protected void SetPrimaryPosition()
        {
            if (positionImage == null)
            {
                return;
            }
            // The combine-stuff check wins over sell-stuff. Only other characters show their
            // primary position, cast from the master's value to Position.Index.
            if(characterModel.CharacterMaster.combineStuffCharacter == true)
            {
                positionImage.sprite = Position.GetStuffPositionSprite(Position.StuffIndex.LevelUp);
            }
            else if (characterModel.CharacterMaster.sellStuffCharacter == true)
            {
                positionImage.sprite = Position.GetStuffPositionSprite(Position.StuffIndex.Sell);
            }
            else
            {
                positionImage.sprite = Position.GetPositionSprite((Position.Index)characterModel.CharacterMaster.thumbnailPrimaryPosition);
            }
        }

        public void SetEnableSomethingAnimator(Animator animator, bool enabled)
        {
            if (animator == null)
                return;

            animator.enabled = enabled;
        }

        public Button GetButton()
        {
            // A Button is added when none is present, so the long press registration in Start
            // always has a target.
            var button = gameObject.GetComponent<Button>();

            if (button == null)
            {
                button = gameObject.AddComponent<Button>();
            }

            return button;
        }

        public void SetInvisibleLevelupBonusObjects()
        {
            foreach (var instance in levelupBonusInstances.Values)
            {
                instance.SetActive(false);
            }
        }

        public void SetMaterialLevelupBonusIndication(List<LevelupBonusEnum> bonusList)
        {
            // Rebuilds the bonus display for a list: each entry reuses or instantiates its bonus
            // instance, adds its animator in list order, and only the first entry is left active.
            // For example, [A, B] gives animators [A, B] with A shown and B hidden, and the Update
            // loop then alternates them. An empty list leaves no animators, so the loop stays
            // idle.
            bonusSuffix = 0;
            levelupBonusAnimator.Clear();

            for (int i = 0; i < bonusList.Count; ++i)
            {
                var bonus = bonusList[i];
                var anim = GetLevelupBonusAnimation(bonus);
                if (levelupBonusInstances.ContainsKey(bonus) == false)
                {
                    var instance = GameObjectUtil.Instantiate(anim.prefab, levelupBonusParent.transform);
                    levelupBonusInstances.Add(bonus, instance);
                    var animator = instance.GetComponent<Animator>();
                    levelupBonusAnimator.Add(animator);

                    if (0 < i)
                    {
                        instance.SetActive(false);
                    }
                    else
                    {
                        instance.SetActive(true);
                    }
                }
                else
                {
                    var animator = levelupBonusInstances[bonus].GetComponent<Animator>();
                    levelupBonusAnimator.Add(animator);

                    if (0 < i)
                    {
                        levelupBonusInstances[bonus].SetActive(false);
                    }
                    else
                    {
                        levelupBonusInstances[bonus].SetActive(true);
                    }
                }
            }
            // Every bonus kind missing from the list whose instance already exists is hidden, so
            // leftovers from an earlier list disappear.
            var allList = Enum.GetValues(typeof(LevelupBonusEnum)).Cast<LevelupBonusEnum>().ToList();
            foreach (var bonusData in allList)
            {
                if (bonusList.Contains(bonusData))
                {
                    continue;
                }
                else
                {
                    if (levelupBonusInstances.ContainsKey(bonusData) == false)
                    {
                        continue;
                    }
                    levelupBonusInstances[bonusData].SetActive(false);
                }
            }
        }

        public void SetDetailJumpEnable(bool enable)
        {
            enableLongPress = enable;
        }

        public void OpenDetail()
        {
            // Opens the detail scene additively for the current model, using the display and tab
            // modes set on this item.
            var arg = new CharacterDetailScene.Argument()
            {
                character = characterModel,
                displayMode = DetailDisplayMode,
                startTabMode = DetailTabMode,
            };

            CharacterDetailScene.ChangeScene(arg, SceneOption.Additive);
        }

        LevelupBonusAnimation GetLevelupBonusAnimation(LevelupBonusEnum levelupBonus)
        {
            // Find returns a default struct when no entry matches, and that struct's prefab is
            // null.
            return levelupBonusAnimations.Find(a => a.levelUpBonus == levelupBonus);
        }

        public void SetLevelupBonusVisible(bool visible)
        {
            levelupBonusParent.SetActive(visible);
        }
    }
}
