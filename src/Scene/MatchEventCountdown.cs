/*
 * Formats the time left until a finish time into a localized label, picking the coarsest unit or
 * unit pair that suits the span, and shows or hides the remaining-time object. The caller keeps
 * preTime and is1st between calls: preTime holds the previous evaluation time, and the text is
 * rewritten only on the first call or when the shown units change.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Manager;

namespace Minerel.Scene
{
    public class MatchEventCountdown : MonoBehaviour
    {
        public static void UpdateRemainTime(
            Text textTime,
            long finishTime,
            ref long preTime,
            ref bool is1st,
            GameObject remainTime)
        {
            /////////////////////
            // UI object check //
            /////////////////////
            if (textTime == null)
            {
                Debug.LogError("textTime is null");
                return;
            }

            bool isEnable = true;

            //////////////////////////
            // BEGIN the time check //
            //////////////////////////
            TimeSpan preTimeSpan =
                TimeUtil.FromUnixTime(finishTime) -
                TimeUtil.FromUnixTime(preTime);

            // preTimeSpan above is the time left as of the previous call; comparing it with the
            // current span limits text writes to changes in the shown units.
            DateTime now = TimeManager.Now;
            // preTime is advanced before the text is chosen, so the next call compares against
            // this call's time.
            preTime = TimeUtil.ToUnixTime(now);

            // A finish time already passed gives a negative span; every unit check below then
            // fails and the final zero branch runs.
            TimeSpan timeSpan =
                TimeUtil.FromUnixTime(finishTime) -
                now;

            // More than 99 days left hides the remaining-time object and leaves the text
            // unchanged.
            if (timeSpan.Days > 99)
            {
                isEnable = false;
            }
            else if (timeSpan.Days > 1)
            {
                // $"{残り日数}日" ※ 99 - 2
                if (is1st || preTimeSpan.Days != timeSpan.Days)
                {
                    // Two to 99 days shows days only; exactly one day falls to the days-and-hours
                    // format, for example 1 day 5 hours.
                    textTime.text = string.Format(Localize.I.Get("MatchEventRemainTimeDays"), timeSpan.Days);
                }
            }
            else if (timeSpan.Days > 0)
            {
                // $"{残り日数}日{残り時間}時間" ※ 1 - 1
                if (is1st || preTimeSpan.Days != timeSpan.Days || preTimeSpan.Hours != timeSpan.Hours)
                {
                    textTime.text = string.Format(Localize.I.Get("MatchEventRemainTimeDaysHours"), timeSpan.Days, timeSpan.Hours);
                }
            }
            else if (timeSpan.Hours > 1)
            {
                // $"{残り時間}時間" ※ 23 - 2
                if (is1st || preTimeSpan.Hours != timeSpan.Hours)
                {
                    // Under a day, more than 1 hour shows hours only, while 1 hour shows hours and
                    // minutes, for example 1 hour 30 minutes.
                    textTime.text = string.Format(Localize.I.Get("MatchEventRemainTimeHours"), timeSpan.Hours);
                }
            }
            else if (timeSpan.Hours > 0)
            {
                // $"{残り時間}時間{残り分}分" ※ 1 - 1
                if (is1st || preTimeSpan.Hours != timeSpan.Hours || preTimeSpan.Minutes != timeSpan.Minutes)
                {
                    textTime.text = string.Format(Localize.I.Get("MatchEventRemainTimeHoursMinutes"), timeSpan.Hours, timeSpan.Minutes);
                }
            }
            else if (timeSpan.Minutes > 9)
            {
                // $"{残り分}分" ※ 59 - 10
                if (is1st || preTimeSpan.Minutes != timeSpan.Minutes)
                {
                    // From 10 to 59 minutes only minutes show; below 10 minutes seconds are added,
                    // so the label changes every second.
                    textTime.text = string.Format(Localize.I.Get("MatchEventRemainTimeMinutes"), timeSpan.Minutes);
                }
            }
            else if (timeSpan.Minutes > 0)
            {
                // $"{残り分}分{残り秒}秒" ※ 9 - 0
                if (is1st || preTimeSpan.Minutes != timeSpan.Minutes || preTimeSpan.Seconds != timeSpan.Seconds)
                {
                    textTime.text = string.Format(Localize.I.Get("MatchEventRemainTimeMinutesSeconds"), timeSpan.Minutes, timeSpan.Seconds);
                }
            }
            else if (timeSpan.Seconds > 0)
            {
                // $"{残り秒}秒" ※ 59 - 1
                if (is1st || preTimeSpan.Seconds != timeSpan.Seconds)
                {
                    textTime.text = string.Format(Localize.I.Get("MatchEventRemainTimeSeconds"), timeSpan.Seconds);
                }
            }
            else // 00:00:00
            {
                // ※ 最終ループ用
                if (is1st || (preTimeSpan.Seconds > 0 && preTimeSpan.Seconds != timeSpan.Seconds))
                {
                    // At zero or past the finish, 0 seconds is written on the first call or when
                    // the previous call still had seconds left, so the zero label is written as
                    // the countdown ends.
                    textTime.text = string.Format(Localize.I.Get("MatchEventRemainTimeSeconds"), 0);
                }
            }

            //////////////////////////
            // END the time check //
            //////////////////////////

            /////////
            // END //
            /////////
            if (null == remainTime)
            {
                Debug.LogError("remainTime is null");
            }
            else if (remainTime.activeSelf != isEnable)
            {
                remainTime.SetActive(isEnable);
            }

            if (is1st)
            {
                // Cleared after one pass so later calls redraw only on unit changes.
                is1st = false;
            }
        }
    }
}
