/*
 * Shows a turn counter stepping down by one: SetTime(3) displays 4 as the before value and 3 as
 * the after value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCardTurnElapsedAnimationController : SuccessCardAnimationController
    {
        [SerializeField]
        private Text _beforeTurn;

        [SerializeField]
        private Text _afterTurn;

        public void SetTime(int turn)
        {
            _beforeTurn.text = (turn + 1).ToString();
            _afterTurn.text = turn.ToString();
        }
    }
}
