/*
 * Keeps the month, section and turn labels in step with SuccessCardManager and plays transitions
 * when they change. UpdateTime is a coroutine: it refreshes the month and section text, animates
 * the turn counter through ShowTurnChange, and, when the month differs from the last one shown,
 * runs ShowCalendar, which may open the schedule and wait for it to close before the calendar
 * animation. The fields _displayTurn and _displayMonth remember what is on screen, so repeated
 * calls play nothing. Initialize resets the turn to -1 so the next update writes the number
 * without animation, while UpdateTimeImmediate sets the labels with no animation at all.
 */
using System.Collections;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCardSceneTimeKeeper : MonoBehaviour
    {
        [SerializeField]
        private Text _month;
        [SerializeField]
        private Text _turn;
        [SerializeField]
        private SuccessCardTurnElapsedAnimationController _turnElapsedAnimationController;
        [SerializeField]
        private Text _section;
        [SerializeField]
        private SuccessCardAnimationPlayer _animationPlayer;
        [SerializeField]
        private Button _scheduleButton;
        [SerializeField]
        private SuccessCardScheduleDisplay _schedule;

        /// <summary>
        /// Starts at 0 and is written only by UpdateTime, so the first UpdateTime whose month is
        /// not 0 plays the calendar step; UpdateTimeImmediate leaves it unchanged.
        /// </summary>
        private int _displayMonth;
        private int _displayTurn;

        private void Awake()
        {
            _scheduleButton.OnOneClick(() => _schedule.Open());
        }

        public void Initialize()
        {
            _month.text = string.Empty;
            _turn.text = string.Empty;
            _section.text = string.Empty;
            // -1 marks that no turn has been shown yet, so ShowTurnChange then sets the text
            // directly instead of animating.
            _displayTurn = -1;
        }

        public IEnumerator UpdateTime()
        {
            if (PersistentSingleton<SuccessCardManager>.I.IsSectionFinish)
            {
                yield break;
            }

            _month.text = PersistentSingleton<SuccessCardManager>.I.Month + NonMonoSingleton<Localize>.I.Get("Month");
            _section.text = PersistentSingleton<SuccessCardManager>.I.Section.ToString();

            // The displayed number is the remaining turns plus one, e.g. RemainTurnThisSection 2
            // shows 3.
            yield return ShowTurnChange(PersistentSingleton<SuccessCardManager>.I.RemainTurnThisSection + 1);

            if (_displayMonth == PersistentSingleton<SuccessCardManager>.I.Month || PersistentSingleton<SuccessCardManager>.I.IsSpecialPracticeMode)
            {
                yield break;
            }
            _displayMonth = PersistentSingleton<SuccessCardManager>.I.Month;
            yield return ShowCalendar();
        }

        public void UpdateTimeImmediate()
        {
            _month.text = PersistentSingleton<SuccessCardManager>.I.Month + NonMonoSingleton<Localize>.I.Get("Month");
            _section.text = PersistentSingleton<SuccessCardManager>.I.Section.ToString();

            _displayTurn = PersistentSingleton<SuccessCardManager>.I.RemainTurnThisSection + 1;
            _turn.text = _displayTurn.ToString();
        }

        public void CloseSchedule()
        {
            _schedule.Close();
        }

        private IEnumerator ShowCalendar()
        {
            if (PersistentSingleton<SuccessCardManager>.I.TurnInSection == 1)
            {
                _schedule.Open();
                yield return new WaitWhile(() => _schedule.gameObject.activeInHierarchy);
            }
            if (PersistentSingleton<SuccessCardManager>.I.SameMonthWithPreviousSection)
            {
                yield break; // 前と同じ月の場合は演出を流さない
            }
            yield return _animationPlayer.PlayCalendarChangeAnimation(PersistentSingleton<SuccessCardManager>.I.Month);
        }

        private IEnumerator ShowTurnChange(int turn)
        {
            if (_displayTurn == turn)
            {
                yield break; // 同ターンなら演出を流さない
            }
            if (_displayTurn == -1)
            {
                _turn.text = turn.ToString();
                _displayTurn = turn;
                yield break;
            }

            // The static label is hidden while the elapsed animation shows the new number, and it
            // is re-enabled only once the animator's normalized time passes 1.
            _turn.enabled = false;
            _turn.text = turn.ToString();
            _turnElapsedAnimationController.SetTime(turn);
            _turnElapsedAnimationController.gameObject.SetActive(true);
            yield return new WaitUntil(() => _turnElapsedAnimationController.IsNomalizedTimeOver(1));
            _turnElapsedAnimationController.gameObject.SetActive(false);
            _turn.enabled = true;
            _displayTurn = turn;
        }
    }
}
