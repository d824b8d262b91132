/*
 * Stores the user and Kantoku birthdays as Unix times in player prefs and decides whether the user
 * birthday must be entered again. Setting the user birthday also stamps the current time as its
 * last update. IsUpdateRequired compares that stamp with a monthly cutoff on day 25, and the
 * Kantoku birthday plays no part in that check.
 */
using System;
using UnityEngine;

namespace Minerel.Manager
{
    public class BirthdayManager
    {
        private const string UserBirthday = "User.Birthday";
        private const string KantokuBirthday = "User.KantokuBirthday";
        private const string LastUpdatedAt = "User.LastUpdatedAt";
        private const int BirthdayUpdateDay = 25;

        public static long GetBirthday()
        {
            return PrefUtil.GetLong(UserBirthday, 0);
        }

        public static DateTime GetBirthdayDateTime()
        {
            return TimeUtil.FromUnixTime(BirthdayManager.GetBirthday());
        }

        public static void SetBirthday(long birthday)
        {
            PrefUtil.SetLong(UserBirthday, birthday);
            // IsUpdateRequired checks the stamp taken here, so a newly set birthday counts as
            // current until the next cutoff passes.
            SetLastUpdatedAt(TimeUtil.ToUnixTime(TimeManager.Now));
            PlayerPrefs.Save();
        }

        public static long GetKantokuBirthday()
        {
            return PrefUtil.GetLong(KantokuBirthday, 0);
        }

        public static DateTime GetKantokuBirthdayDateTime()
        {
            return TimeUtil.FromUnixTime(BirthdayManager.GetKantokuBirthday());
        }

        public static void SetKantokuBirthday(long kantokuBirthday)
        {
            PrefUtil.SetLong(KantokuBirthday, kantokuBirthday);
            PlayerPrefs.Save();
        }

        private static long GetLastUpdatedAt()
        {
            return PrefUtil.GetLong(LastUpdatedAt, 0);
        }

        public static void SetLastUpdatedAt(long lastUpdatedAt)
        {
            // Writes without PlayerPrefs.Save; SetBirthday saves right after calling this.
            PrefUtil.SetLong(LastUpdatedAt, lastUpdatedAt);
        }

        // 誕生日有効フラグ更新確認
        public static bool IsUpdateRequired()
        {
            if (!PrefUtil.HasKey(BirthdayManager.UserBirthday) || !PrefUtil.HasKey(BirthdayManager.LastUpdatedAt)) {
                return true;
            }

            var lastUpd = BirthdayManager.GetLastUpdatedAt();
            var now = TimeManager.Now;

            DateTime checkUpd;
            // The cutoff is the most recent 25th at midnight, with today's 25th not yet counted as
            // passed: on March 10 or March 25 it is February 25, and on March 26 it is March 25.
            if (now.Day <= BirthdayUpdateDay) {
                // 25日以前なら、前月の25日時点で判定
                checkUpd = new DateTime(now.Year, now.Month, BirthdayUpdateDay).AddMonths(-1);
            }
            else {
                // 25日から当月の25日時点で判定
                checkUpd = new DateTime(now.Year, now.Month, BirthdayUpdateDay);
            }
            Debug.Log("last reg;" + TimeUtil.FromUnixTime(lastUpd).ToString("F") + "  check:" + checkUpd.ToString("F"));
            // A stamp of February 20 against a February 25 cutoff is at or before it, so an update
            // is required; a stamp of February 26 is not.
            return lastUpd <= TimeUtil.ToUnixTime(checkUpd);
        }

        public static void ClearUserBirthday()
        {
            PrefUtil.DeleteKey(BirthdayManager.UserBirthday);
            // Removing the stamp as well makes the next IsUpdateRequired return true.
            PrefUtil.DeleteKey(BirthdayManager.LastUpdatedAt);
            PrefUtil.Save();
        }

        public static void ClearKantokuBirthday()
        {
            PrefUtil.DeleteKey(BirthdayManager.KantokuBirthday);
            PrefUtil.Save();
        }
    }
}
