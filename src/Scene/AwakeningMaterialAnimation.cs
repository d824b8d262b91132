/*
 * Runs a timed overlay that consumes awakening materials. Play hides the item labels, turns on one
 * effect for each character and each material, and shows a skip button. After 0.5 s it fades the
 * given group out over 0.2 s, and after 3.1 s it calls Finish. Skipping and the timer both end in
 * Finish, which hides everything and then invokes OnFinish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Minerel.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class AwakeningMaterialAnimation : MonoBehaviour
    {
        [SerializeField] private List<GameObject> materialEffects;
        [SerializeField] private List<GameObject> characterEffects;
        [SerializeField] private Button skipAnimationButton;
        public Action OnFinish { get; set; }
        private Tween fadeTween;
        public void Start()
        {
            skipAnimationButton.OnOneClick(Finish);
        }
        
        public void Play(List<CharacterRequirementListItem> characters,
            List<MaterialRequirementListItem> materials, CanvasGroup fadeGroup)
        {
            characters.ForEach(a =>
                a.TextActive(false)
            );
            materials.ForEach(a =>
                a.TextActive(false)
            );

            PlayStar(characterEffects, characters.Count);
            PlayStar(materialEffects, materials.Count);

            gameObject.SetActive(true);
            skipAnimationButton.gameObject.SetActive(true);

            // fadeTween first holds the delayed call and is then replaced by the fade itself. A
            // skip before 0.5 s therefore kills the delay, and the fade never starts.
            fadeTween = DOVirtual.DelayedCall(0.5f, () =>
            {
                fadeTween = fadeGroup.DOFade(0.0f, 0.2f);
            });

            DOVirtual.DelayedCall(3.1f, Finish);
        }
        private void Finish()
        {
            // The button's active state is the run-once guard. If the skip button was pressed, the
            // 3.1 s timer still fires later but returns here, so OnFinish runs only once per Play.
            if (!skipAnimationButton.gameObject.activeSelf)
            {
                return;
            }
            skipAnimationButton.gameObject.SetActive(false);
            if (fadeTween != null && fadeTween.IsActive())
            {
                fadeTween.Kill();
            }
            Hide();
            OnFinish();
        }
        private void Hide()
        {
            materialEffects.ForEach(a => a.gameObject.SetActive(false));
            characterEffects.ForEach(a => a.gameObject.SetActive(false));
            gameObject.SetActive(false);
        }
        private void PlayStar(List<GameObject> effects, int count)
        {
            // Take stops at the list length, so a count larger than the number of effects turns on
            // every effect, and zero or a negative count turns on none.
            foreach (var effect in effects.Take(count))
            {
                effect.SetActive(true);
            }
        }
    }
}
