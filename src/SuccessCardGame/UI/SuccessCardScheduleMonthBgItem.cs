/*
 * Shows one of two background variants for a schedule month strip, chosen by the odd flag so that
 * neighbouring months alternate.
 */
using UnityEngine;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCardScheduleMonthBgItem : MonoBehaviour
    {
        [SerializeField]
        private GameObject _oddBg;
        [SerializeField]
        private GameObject _evenBg;

        public void Init(bool odd)
        {
            _oddBg.SetActive(odd);
            _evenBg.SetActive(!odd);
        }
    }
}
