/*
 * Bonus panel shown before a match: it displays the bonds evidence and one condition display per
 * bonus condition. It reports readiness once its animation has finished and the next button has
 * been tapped.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessMatchBonusAnimationController : SuccessCardAnimationController
    {
        [SerializeField]
        private SuccessMatchConditionDisplay[] _conditionDisplays;
        [SerializeField]
        private SuccessCardScoreDisplay _bondsEvidenceDisplays;
        [SerializeField]
        private Button _nextButton;

        private bool _toNext = false;

        private void Awake()
        {
            _nextButton.OnOneClick(() => { _toNext = true; });
        }

        public void SetBonus(SuccessBondsEvidence bondsEvidence, SuccessMatch match)
        {
            _bondsEvidenceDisplays.UpdateToSuccessBondsEvidence(bondsEvidence);

            var matchConditions = match.GetConditionWithBonus(bondsEvidence);
            // Conditions beyond the number of displays are dropped.
            for (var i = 0; i < matchConditions.Count; i++)
            {
                if(i >= _conditionDisplays.Length)
                {
                    break;
                }

                _conditionDisplays[i].SetCondition(matchConditions[i]);
            }

            // Cleared on each SetBonus, so a tap before the panel was set up is not counted.
            _toNext = false;
        }

        public bool IsReadyToNext()
        {
            return IsNomalizedTimeOver(1.0f) && _toNext;
        }
    }
}
