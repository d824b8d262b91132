/*
 * Shows a row of awakening stars for a character: one star for each possible awakening step,
 * filled up to the current count. An optional effect prefab is spawned on the newest star. SetNum
 * or SetCharacterId must run before PlayStarAnimation, because the animation reads the count they
 * store.
 */
using System.Collections.Generic;
using Minerel.Manager;
using UnityEngine;

namespace Minerel.GUI
{
    public class AwakeningSituation : MonoBehaviour
    {
        [SerializeField] private List<OmniButton> stars;
        [SerializeField] private GameObject starAnimationPrefab;
    
        private int currentNum;

        /// <summary>
        /// Places the effect under the star at index currentNum - 1, so it needs a stored count of
        /// at least 1 and no more than stars.Count.
        /// </summary>
        internal void PlayStarAnimation()
        {
            if (starAnimationPrefab != null)
            {
                GameObjectUtil.Instantiate(starAnimationPrefab, stars[currentNum - 1].transform, null);
            }
        }

        /// <summary>
        /// For example, limit 5 and currentNum 3 make stars 0 to 4 visible and toggle stars 0 to 2
        /// on. Any stars past the limit stay hidden.
        /// </summary>
        public void SetNum(int limit, int currentNum, bool getStarAnimation)
        {
            this.currentNum = currentNum;
            
            for (var i = 0; i < stars.Count; i++)
            {
                stars[i].gameObject.SetActive(i <= limit - 1);
                stars[i].SwitchToggle(i <= currentNum - 1);
            }

            if (getStarAnimation)
            {
                PlayStarAnimation();
            }
        }
    
        internal void SetCharacterId(int characterId, bool getStarAnimation)
        {
            var limitNum = Master.Awakening.GetLimitAwakeningNum(characterId);
            var currentNum = Master.Awakening.GetCurrentAwakeningNum(characterId);
            SetNum(limitNum, currentNum, getStarAnimation);
        }

        public void HideStars()
        {
            for (var i = 0; i < stars.Count; i++)
            {
                stars[i].gameObject.SetActive(false);
            }
        }
    }
}
