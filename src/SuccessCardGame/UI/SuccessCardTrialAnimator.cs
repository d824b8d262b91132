/*
 * Plays the start, clear and failure animations for trial cards, loading each prefab by resource
 * path on every call and doing nothing for cards whose TrialCard flag is false. All three share
 * Play, which shows the card with a caption and waits for the animation to finish before
 * destroying it.
 */
using System.Collections;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCardTrialAnimator : MonoBehaviour
    {
        private const string FinalStateName = "Final";

        public IEnumerator PlayTrialStartAnimation(SuccessPlanningCard card)
        {
            if (!card.TrialCard)
            {
                yield break;
            }

            var animationPrefab = ResourceManager.I.LoadObject<GameObject>("AnimationPrefabs/Success/Pre_SuccessTrialStart");

            // The start animation captions the card with its own description, while clear and
            // failure use fixed localized texts.
            yield return Play(card, animationPrefab, card.description);
        }

        public IEnumerator PlayTrialClearAnimation(SuccessPlanningCard card)
        {
            if (!card.TrialCard)
            {
                yield break;
            }

            var animationPrefab = ResourceManager.I.LoadObject<GameObject>("AnimationPrefabs/Success/Pre_SuccessTrialClear");

            yield return Play(card, animationPrefab, Localize.I.Get("SuccessTrialClear"));
        }

        public IEnumerator PlayTrialFailure(SuccessPlanningCard card)
        {
            if (!card.TrialCard)
            {
                yield break;
            }

            var animationPrefab = ResourceManager.I.LoadObject<GameObject>("AnimationPrefabs/Success/Pre_SuccessTrialFailure");

            yield return Play(card, animationPrefab, Localize.I.Get("SuccessTrialFailure"));
        }

        private IEnumerator Play(SuccessPlanningCard card, GameObject prefab, string text)
        {
            var animationObj = prefab.InstantiateWith<CardImageAnimationController>(transform);
            animationObj.transform.localScale = Vector3.one;

            animationObj.SetAllCardsToSameImage(card, text);
            animationObj.gameObject.SetActive(true);

            // The wait has two stages: first until the animator enters the Final state, then until
            // that state's normalized time is over, so earlier states never end the wait.
            yield return animationObj.WaitForStateByName(FinalStateName);
            yield return new WaitUntil(() => animationObj.IsNomalizedTimeOver());

            Destroy(animationObj.gameObject);

            yield return null;
        }
    }
}
