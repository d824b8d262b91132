/*
 * Writes the time left until finishTime into a Text. The unit is chosen by how much time remains:
 * days, then hours, then minutes, then seconds. The text is rewritten only on the first call or
 * when a shown unit differs from the previous call's value. The caller keeps preTime and is1st
 * between calls. More than 99 days left hides the remainTime object and leaves the text unchanged.
 */
using Minerel.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
    public class CountdownTimer : MonoBehaviour
    {
        /// <summary>
        /// finishTime and preTime are Unix times. preTime is overwritten with the current time on
        /// every call that gets past the null check, so the next call can compare against it.
        /// </summary>
        public static void UpdateRemainTime(Text textTime, long finishTime, ref long preTime, ref bool is1st, GameObject remainTime)
        {
            if (textTime == null)
            {
                Debug.LogError("textTime is null");
                return;
            }
            bool isUpdate = true;
            // The time that was left at the previous call, worked out before preTime is updated.
            // On the first call preTime may hold any value, but is1st forces a write anyway.
            var first = TimeUtil.FromUnixTime(finishTime) - TimeUtil.FromUnixTime(preTime);
            var now = TimeManager.Now;
            preTime = TimeUtil.ToUnixTime(now);
            var remain = TimeUtil.FromUnixTime(finishTime) - now;
            if (99 < remain.Days)
            {
                isUpdate = false;
            }
            else if (1 < remain.Days)
            {
                if (is1st || first.Days != remain.Days)
                {
                    textTime.text = string.Format(Localize.I.Get("RemainTimeDays"), remain.Days);
                }
            }
            else if (0 < remain.Days)
            {
                if (is1st || first.Days != remain.Days || first.Hours != remain.Hours)
                {
                    textTime.text = string.Format(Localize.I.Get("RemainTimeDaysHours"), remain.Days, remain.Hours);
                }
            }
            else if (1 < remain.Hours)
            {
                if (is1st || first.Hours != remain.Hours)
                {
                    textTime.text = string.Format(Localize.I.Get("RemainTimeHours"), remain.Hours);
                }
            }
            else if (0 < remain.Hours)
            {
                if (is1st || first.Hours != remain.Hours || first.Minutes != remain.Minutes)
                {
                    textTime.text = string.Format(Localize.I.Get("RemainTimeHoursMinutes"), remain.Hours, remain.Minutes);
                }
            }
            else if (9 < remain.Minutes)
            {
                if (is1st || first.Minutes != remain.Minutes)
                {
                    textTime.text = string.Format(Localize.I.Get("RemainTimeMinutes"), remain.Minutes);
                }
            }
            else if (0 < remain.Minutes)
            {
                if (is1st || first.Minutes != remain.Minutes || first.Seconds != remain.Seconds)
                {
                    textTime.text = string.Format(Localize.I.Get("RemainTimeMinutesSeconds"), remain.Minutes, remain.Seconds);
                }
            }
            else if (0 < remain.Seconds)
            {
                if (is1st || first.Seconds != remain.Seconds)
                {
                    textTime.text = string.Format(Localize.I.Get("RemainTimeSeconds"), remain.Seconds);
                }
            }
            else
            {
                // Reached once no time is left, including after finishTime when all parts are zero
                // or negative. Zero is written on the first call, or once when the previous call
                // still showed positive seconds.
                if (is1st || (0 < first.Seconds && first.Seconds != remain.Seconds))
                {
                    textTime.text = string.Format(Localize.I.Get("RemainTimeSeconds"), 0);
                }
            }

            if (remainTime == null)
            {
                Debug.LogError("remainTime is null");
            }
            else if (remainTime.activeSelf ^ isUpdate)
            {
                remainTime.SetActive(isUpdate);
            }

            if (is1st)
            {
                is1st = false;
            }
        }

    }
}
