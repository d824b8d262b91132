/*
 * Computes the current time as whole seconds since the Unix epoch.
 */
using System;

namespace OAuth2MacRails
{
    public class UnixTimestamp
    {
        private static readonly DateTime UNIX_EPOCH =
            new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long CurrentUnixTimestamp()
        {
            var secondsSinceEpoch =
                (DateTime.UtcNow.ToUniversalTime() - UNIX_EPOCH).TotalSeconds;
            // The cast drops fractional seconds, so 1.9 seconds becomes 1.
            return (long) secondsSinceEpoch;
        }
    }
}
