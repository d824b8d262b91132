using System;

namespace Minerel
{
    /// <summary>
    /// Unix time, as the server sends it, to and from DateTime. A DateTime made from Unix time is
    /// in local time; one of unspecified kind is taken as local.
    /// </summary>
    public static class TimeUtil
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long ToUnixTime(this DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - UnixEpoch).TotalSeconds;
        }

        public static long ToUnixTimeWithMilliseconds(this DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - UnixEpoch).TotalMilliseconds;
        }

        public static DateTime FromUnixTime(this long unixTime)
        {
            return UnixEpoch.AddSeconds(unixTime).ToLocalTime();
        }

        /// <summary>
        /// Full years from the birthday, in Unix time, to the current time of the game.
        /// </summary>
        public static int GetAge(long birthday)
        {
            var birthDate = FromUnixTime(birthday).Date;
            var today = Manager.TimeManager.Now.Date;
            int age = today.Year - birthDate.Year;
            if (today < birthDate.AddYears(age))
            {
                age--;
            }
            return age;
        }
    }
}
