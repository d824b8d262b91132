/*
 * Writes an integer into a text field, optionally with a leading plus or as blank for zero. The
 * font is chosen by sign when both fonts are assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessNumericDisplay : MonoBehaviour
    {
        [SerializeField]
        private Text _score;

        [SerializeField]
        private Font _plusFont;

        [SerializeField]
        private Font _minusFont;

        [SerializeField]
        private bool _setZeroToEmpty;

        [SerializeField]
        private bool _withSign;

        /// <summary>
        /// Forwards to SetScoreImmediate; the value is shown at once.
        /// </summary>
        public void SetScoreToTarget(int target)
        {
            SetScoreImmediate(target);
        }

        public void SetScoreImmediate(int target)
        {
            SetScore(target, _setZeroToEmpty);
            // Zero counts as plus, so 0 uses _plusFont.
            SetFont(target >=0);
        }

        private void SetFont(bool plus)
        {
            // The fonts are swapped only when both are assigned; otherwise the text keeps its
            // current font.
            if (_plusFont && _minusFont)
            {
                _score.font = plus ? _plusFont : _minusFont;
            }
        }

        private void SetScore(int score, bool setZeroToEmpty = false)
        {
            // This check reads the _setZeroToEmpty field.
            if(_setZeroToEmpty && score == 0)
            {
                _score.text = string.Empty;
                return;
            }

            // Example with _withSign on: 5 shows "+5", -3 shows "-3", and 0 shows "0".
            _score.text = (_withSign && score > 0 ? "+" : string.Empty) + score;
        }

    }
}
