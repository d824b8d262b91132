/*
 * Animation controller whose only addition is a text label, filled either with a number turned
 * into text by ToString or with any given string.
 */
using Minerel.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCountdownAnimationController : SuccessCardAnimationController
    {
        [SerializeField]
        private Text _countDownText;

        public void SetCountNumber(int count)
        {
            _countDownText.text = count.ToString();
        }

        public void SetText(string text)
        {
            _countDownText.text = text;
        }
    }
}
