/*
 * Plays the played cards' image animations in hand slots 0 to 4. Slots that were not played are
 * hidden. Each played slot is shown only for training or special-practice cards, with its triggers
 * reset and Idle replayed, and then a trigger is set for the card's kind. The coroutine waits
 * until every played slot has finished or is inactive, then hides all slots.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Minerel.Manager;
using UnityEngine;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCardExecutionAnimator : MonoBehaviour
    {
        private const string TrainingParameterName = "Nomal";
        private const string SpecialPracticeParameterName = "Special";
        private const string StatusOnlyParameterName = "StatusOnly";
        
        /// <summary>
        /// Indexed by hand slot; the loop reads indexes 0 to 4, so the array must hold at least
        /// five entries.
        /// </summary>
        [SerializeField] private CardImageAnimationController[] _animationControllers;

        public IEnumerator PlayExecutionCardAnimation(List<int> indexList)
        {
            var elapsedState = PersistentSingleton<SuccessCardManager>.I.GetElapsedState();
            for (int i = 0; i < 5; i++)
            {
                if (indexList.All(a => a != i))
                {
                    _animationControllers[i].gameObject.SetActive(false);
                    continue;
                }
                var model = elapsedState.OriginHand[i];
                // Other card kinds leave the slot inactive, but it is still configured; the wait
                // below treats inactive slots as done.
                _animationControllers[i].gameObject.SetActive(model.TrainingCard || model.SpecialPracticeCard);
                _animationControllers[i].SetAllCardsToSameImage(model);
                // Clearing both triggers and replaying Idle stops a trigger from an earlier run
                // carrying over.
                _animationControllers[i].ReSetTrigger(TrainingParameterName);
                _animationControllers[i].ReSetTrigger(SpecialPracticeParameterName);
                _animationControllers[i].Replay("Idle");

                if (model.SpecialPracticeCard)
                {
                    _animationControllers[i].SetTrigger(SpecialPracticeParameterName);
                }
                else
                {
                    // StatusOnly is used when no current practice shares the card's group;
                    // otherwise Nomal is used.
                    _animationControllers[i].SetTrigger(elapsedState.OriginPractices.All(p => p.CardGroup != model.cardGroup) ?
                        StatusOnlyParameterName : TrainingParameterName);
                }
            }
            // Only the played indexes are checked, and a slot counts as finished when it is
            // inactive or its animation has run its full length.
            yield return new WaitUntil(() => indexList.All(a =>
                !_animationControllers[a].gameObject.activeInHierarchy || _animationControllers[a].IsNomalizedTimeOver()));
            foreach (var controller in _animationControllers)
                controller.gameObject.SetActive(false);
        }
    }
}
