/*
 * Converts DateTimes to whole seconds counted from UTC midnight at the start of a base year, and
 * seconds back to UTC DateTimes. The two sealed-in subclasses fix the base year at 2001 and 1970.
 * The string overload parses with the invariant culture and falls back to the base date on empty
 * or unparsable input.
 */
namespace WelroLio.Core.Utility
{
    using System;
    using System.Globalization;
    using WelroLio.Core.Config;

    public abstract class DateConverterFromYearBase : IDateConverterFromYearBase
    {
        private DateTime _baseYearDateTime;

        protected DateConverterFromYearBase(int baseYear)
        {
            _baseYearDateTime = new DateTime(baseYear, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        }

        public double ConvertToSeconds(DateTime value)
        {
            // ToUniversalTime treats Unspecified values as local time before subtracting the UTC
            // base.
            var timeDifferenceToOffsetYear = value.ToUniversalTime() - _baseYearDateTime;
            // The difference is rounded to zero decimal places by MathEx.Round.
            return MathEx.Round(timeDifferenceToOffsetYear.TotalSeconds, 0);
        }

        public DateTime ConvertFromSeconds(double seconds)
        {
            // The result keeps the base's Utc kind; negative seconds give times before the base.
            var timeDifferenceToOffsetYear = _baseYearDateTime.AddSeconds(seconds);
            return timeDifferenceToOffsetYear;
        }

        public DateTime ConvertFromSeconds(string secondsValue)
        {
            if (string.IsNullOrEmpty(secondsValue))
            {
                // Empty input maps to the base date, the same result as 0 seconds.
                return _baseYearDateTime;
            }
            // fix for Bulgarian OS where decimal is comma instead of period
            var parseableSecondsValue = secondsValue.Replace(',', '.');
            double newSeconds;
            // After the comma swap "1,5" parses as 1.5, but "1,000.5" becomes "1.000.5", fails,
            // and returns the base date.
            var succeeded = double.TryParse(parseableSecondsValue, NumberStyles.Number,
                CultureInfo.InvariantCulture, out newSeconds);
            if (!succeeded)
            {
                return _baseYearDateTime;
            }

            return ConvertFromSeconds(newSeconds);
        }
    }

    [InjectedSingleton]
    public class DateConverter2001 : DateConverterFromYearBase, IDateConverter2001
    {
        public DateConverter2001() : base(2001)
        {
        }
    }

    [InjectedSingleton]
    public class DateConverter1970 : DateConverterFromYearBase, IDateConverter1970
    {
        public DateConverter1970() : base(1970)
        {
        }
    }
}
