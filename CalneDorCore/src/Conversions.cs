using System;

namespace CalneDor.Core
{
    /// <summary>
    /// General value conversions.
    /// </summary>
    public static class Conversions
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Converts a date and time to a UTC timestamp: whole seconds since 1970-01-01 00:00 UTC.
        /// Local and unspecified times are taken as local time.
        /// </summary>
        public static long DateTimeToTimestamp(DateTime dateTime)
        {
            DateTime utc = dateTime.Kind == DateTimeKind.Utc ? dateTime : dateTime.ToUniversalTime();
            return (long)Math.Floor((utc - Epoch).TotalSeconds);
        }
    }
}
