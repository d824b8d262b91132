/*
 * Shows the three card score totals (power, speed, technique) and, in the add-score texts, a
 * preview of what selected cards would add. The animated UpdateScore tweens the totals and lights
 * a plus or minus effect per stat from the change against _displayScore. It then pulses the
 * add-score texts and clears them back to 0, waits one real-time second and turns the effects off.
 * UpdateScoreImmediate sets everything at once. The overloads without arguments read the current
 * score from SuccessCardManager, and the bonds evidence display is refreshed on every call.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Minerel.Manager;
using Minerel.Model.Master;
using UnityEngine;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCardSceneTotalScore : MonoBehaviour
    {
        [SerializeField]
        private SuccessNumericDisplay[] _scoreTexts;
        [SerializeField]
        private SuccessCardScoreDisplay _bondsEvidence;
        [SerializeField]
        private SuccessNumericDisplay[] _addScoreTexts;
        [SerializeField]
        private GameObject[] _plusScoreEffect;
        [SerializeField]
        private GameObject[] _minusScoreEffect;

        /// <summary>
        /// Last score written to the totals; the deltas that choose the plus and minus effects are
        /// measured against it, so it is updated only after those checks.
        /// </summary>
        private SuccessCardScore _displayScore = SuccessCardScore.Zero;

        public IEnumerator UpdateScore()
        {
            yield return UpdateScore(PersistentSingleton<SuccessCardManager>.I.GameScore.CardScore);
        }

        public IEnumerator UpdateScore(SuccessCardScore score)
        {
            _bondsEvidence.UpdateToSuccessBondsEvidence(PersistentSingleton<SuccessCardManager>.I.GameScore.BondsEvidence);

            // Only the score is compared here; the bonds evidence above is refreshed even when
            // nothing else changes.
            if (_displayScore == score)
            {
                yield break;
            }

            _scoreTexts[0].SetScoreToTarget(score.Power);
            _scoreTexts[1].SetScoreToTarget(score.Speed);
            _scoreTexts[2].SetScoreToTarget(score.Technique);

            ResetAllEffect();
            // Example: shown Power 10 and new Power 15 give +5, so only the Power plus effect
            // lights; a stat with no change lights neither effect.
            _plusScoreEffect[0].SetActive(score.Power - _displayScore.Power > 0);
            _plusScoreEffect[1].SetActive(score.Speed - _displayScore.Speed > 0);
            _plusScoreEffect[2].SetActive(score.Technique - _displayScore.Technique > 0);

            _minusScoreEffect[0].SetActive(score.Power - _displayScore.Power < 0);
            _minusScoreEffect[1].SetActive(score.Speed - _displayScore.Speed < 0);
            _minusScoreEffect[2].SetActive(score.Technique - _displayScore.Technique < 0);

            // Each pulse grows to 1.3 over 0.5 s and shrinks back over 0.5 s, matching the one
            // second waited below, then resets the preview to 0.
            _addScoreTexts[0].transform.DOScale(1.3f, 0.5f).OnComplete(() => _addScoreTexts[0].transform.DOScale(1, 0.5f).OnComplete(() => _addScoreTexts[0].SetScoreToTarget(0)));
            _addScoreTexts[1].transform.DOScale(1.3f, 0.5f).OnComplete(() => _addScoreTexts[1].transform.DOScale(1, 0.5f).OnComplete(() => _addScoreTexts[1].SetScoreToTarget(0)));
            _addScoreTexts[2].transform.DOScale(1.3f, 0.5f).OnComplete(() => _addScoreTexts[2].transform.DOScale(1, 0.5f).OnComplete(() => _addScoreTexts[2].SetScoreToTarget(0)));

            _displayScore = score;

            PersistentSingleton<AudioManager>.I.PlaySe(27);
            yield return new WaitForSecondsRealtime(1);
            ResetAllEffect();
        }

        public void UpdateScoreImmediate()
        {
            UpdateScoreImmediate(PersistentSingleton<SuccessCardManager>.I.GameScore.CardScore);
        }

        public void UpdateScoreImmediate(SuccessCardScore score)
        {
            _bondsEvidence.UpdateToSuccessBondsEvidence(PersistentSingleton<SuccessCardManager>.I.GameScore.BondsEvidence);

            _scoreTexts[0].SetScoreImmediate(score.Power);
            _scoreTexts[1].SetScoreImmediate(score.Speed);
            _scoreTexts[2].SetScoreImmediate(score.Technique);

            _addScoreTexts[0].SetScoreImmediate(0);
            _addScoreTexts[1].SetScoreImmediate(0);
            _addScoreTexts[2].SetScoreImmediate(0);

            _displayScore = score;

            ResetAllEffect();
        }

        public void UpdatePredictionScore(List<int> cards)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            // Only a preview: the totals and _displayScore are untouched, and nothing is done
            // while the object is inactive in the hierarchy.
            SuccessCardScore score = PersistentSingleton<SuccessCardManager>.I.GetScore(cards);

            _addScoreTexts[0].SetScoreToTarget(score.Power);
            _addScoreTexts[1].SetScoreToTarget(score.Speed);
            _addScoreTexts[2].SetScoreToTarget(score.Technique);
        }

        private void ResetAllEffect()
        {
            foreach (var plusEffect in _plusScoreEffect)
            {
                plusEffect.SetActive(false);
            }

            foreach (var minusEffect in _minusScoreEffect)
            {
                minusEffect.SetActive(false);
            }
        }
    }
}
