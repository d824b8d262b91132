/*
 * Sends one score to every assigned score display, so all score readouts of the animation show the
 * same value at once.
 */
using UnityEngine;

namespace Minerel.SuccessCardGame.UI
{
    /// <summary>
    /// 得点を表示する演出。すべての得点表示に同じ値を出す
    /// </summary>
    public class CardScoreAnimationController : SuccessCardAnimationController
    {
        [SerializeField] SuccessCardScoreDisplay[] _scoreDisplays;

        public void SetAllScoreTextsToSameValue(SuccessCardScore score)
        {
            foreach (var scoreDisplay in _scoreDisplays)
            {
                scoreDisplay.UpdateToSuccessCardScore(score);
            }
        }
    }
}
