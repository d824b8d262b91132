/*
 * Writes one month number as plain digits into every assigned Text, so all month labels of the
 * animation show the same value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    /// <summary>
    /// 月が変わる演出。表示する月を設定する
    /// </summary>
    public class CalendarAnimationController : MonoBehaviour
    {
        [SerializeField] Text[] _monthTexts;

        public void SetMonth(int month)
        {
            foreach (var monthText in _monthTexts)
            {
                monthText.text = month.ToString();
            }
        }
    }
}
