/*
 * Reads the local system clock and derives UTC time, directory-style timestamps, end-of-day values
 * and the current UTC offset from it.
 */
namespace WelroLio.Core.Utility
{
    using System;
    using System.Globalization;
    using WelroLio.Core.Config;

    public class DateTimeUtility : IDateTimeUtility
    {
        public DateTime Now
        {
            get { return DateTime.Now; }
        }

        public DateTime NowUtc
        {
            // Converted from local Now, so it follows the machine's time zone rules.
            get { return Now.ToUniversalTime(); }
        }

        /// <summary>
        /// Sortable 15-character stamp; for example, 3:04:05 PM contributes "150405" after the
        /// dash.
        /// </summary>
        public const string DirFormat = "yyyyMMdd-HHmmss";

        public string NowDirFormat
        {
            get { return Now.ToString(DirFormat); }
        }

        public DateTime Today
        {
            get { return DateTime.Today; }
        }

        public string NowLongDirFormat
        {
            get
            { 
                // "zz" writes the signed hour offset and "00" is literal, so an offset of +02
                // prints as +0200.
                return Now.ToString("yyyy-MM-dd HHmmss zz00");
            }
        }

        public DateTime LastDateTimeToday
        {
            get
            {
                var now = Now;
                // Kind is Unspecified and fractional seconds are zero.
                return new DateTime(now.Year, now.Month, now.Day, 23, 59, 59);
            } 
        }

        public TimeSpan OffsetFromUtc
        {
            // Taken at the current local time, so it reflects daylight saving.
            get { return TimeZone.CurrentTimeZone.GetUtcOffset(Now); }
        }

        public bool IsTimeSpanNegative(TimeSpan timeSpan)
        {
            // A zero span is not negative.
            return timeSpan.CompareTo(TimeSpan.Zero) < 0;
        }

        public DateTime ParseLocalDateStringToUtc(string dateTimeValue)
        {
            // Throws FormatException on unparsable text; the parsed value is marked as this
            // machine's local time before conversion.
            var parsedDate = DateTime.Parse(dateTimeValue, CultureInfo.InvariantCulture);
            var localDateTime = DateTime.SpecifyKind(parsedDate, DateTimeKind.Local);
            return localDateTime.ToUniversalTime();
        }
    }
}
