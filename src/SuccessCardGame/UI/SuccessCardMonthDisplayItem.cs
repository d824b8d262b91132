/*
 * Shows a month label: the text is hidden when no month is given, otherwise shown as the month
 * number followed by the month suffix character.
 */
using UnityEngine;
using Minerel.Model.Master;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCardMonthDisplayItem : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.UI.Text _monthText;

        public void Init(SuccessMonth month)
        {
            if (month == null)
            {
                _monthText.gameObject.SetActive(false);
            }
            else
            {
                _monthText.gameObject.SetActive(true);
                _monthText.text = month.month + "月";
            }
        }
    }
}
