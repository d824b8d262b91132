/*
 * Fills one section entry of the schedule: the section number, a highlighted look when it is the
 * current section, a month cell per month and, when the section has a match, the match title and
 * one of two game-over icons. The current-section flag is kept so OnEnable can fire the Flash
 * trigger on whichever icon is showing. The schedule calls Init before activating the item, so the
 * flag is set by the time OnEnable runs.
 */
using Minerel.Model.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCardSectionDisplayItem : MonoBehaviour
    {
        private const string GameOverIconCurrentSectionParameter = "Flash";

        [SerializeField]
        private Text _sectionNumber;
        [SerializeField]
        private Image _sectionImageNow;
        [SerializeField]
        private Image _sectionImageBase;
        [SerializeField]
        private GameObject _matchDisplay;
        [SerializeField]
        private SuccessCardAnimationController _matchForceGameOverIcon;
        [SerializeField]
        private SuccessCardAnimationController _matchUnForceGameOverIcon;
        [SerializeField]
        private Text _matchTitle;
        [SerializeField]
        private SuccessCardMonthDisplayItem _monthItem;
        [SerializeField]
        private Transform _monthItemList;

        private bool _now;

        public void Init(SuccessSection section, bool now, int lastMonth)
        {
            _sectionNumber.text = section.sectionNumber.ToString();
            _now = now;
            if (now)
            {
                _sectionNumber.color = Color.HSVToRGB(0.06f, 0.84f, 0.30f);
            }

            var monthList = section.Months;
            foreach (var month in monthList)
            {
                SuccessCardMonthDisplayItem monthItem = Instantiate(_monthItem, _monthItemList);
                // A month equal to lastMonth is passed as null rather than its data, e.g. when the
                // previous section ended in month 4 and this one starts in month 4.
                monthItem.Init(month.month != lastMonth ? month : null);
            }
            _monthItem.gameObject.SetActive(false);
            _sectionImageNow.gameObject.SetActive(now);
            _sectionImageBase.gameObject.SetActive(!now);
            if (section.Match != null)
            {
                _matchDisplay.SetActive(true);
                _matchForceGameOverIcon.gameObject.SetActive(section.Match.forceGameorver);
                _matchUnForceGameOverIcon.gameObject.SetActive(!section.Match.forceGameorver);
                // Spaces in the title become line breaks, so each word gets its own line.
                _matchTitle.text = section.Match.title.Replace(" ", "\n");
            }
            else
            {
                _matchDisplay.SetActive(false);
            }
        }

        private void OnEnable()
        {
            if (_matchForceGameOverIcon.gameObject.activeInHierarchy && _now)
            {
                _matchForceGameOverIcon.SetTrigger(GameOverIconCurrentSectionParameter);
            }
            if (_matchUnForceGameOverIcon.gameObject.activeInHierarchy && _now)
            {
                _matchUnForceGameOverIcon.SetTrigger(GameOverIconCurrentSectionParameter);
            }
        }
    }
}
