/*
 * Converts strings and numbers with the invariant culture on every call, so "1.5" parses as 1.5
 * and doubles are formatted with a period whatever the machine's locale.
 */
namespace WelroLio.Core.Utility
{
    using System;
    using System.Globalization;
    using WelroLio.Core.Config;

    [InjectedSingleton]
    public class CultureConverter : ICultureConverter
    {
        private CultureInfo _cultureInfo = CultureInfo.InvariantCulture;

        public DateTime ToDateTime(string value)
        {
            return Convert.ToDateTime(value, _cultureInfo);
        }

        public double ToDouble(object value)
        {
            return Convert.ToDouble(value, _cultureInfo);
        }

        public double ToDouble(string value)
        {
            return Convert.ToDouble(value, _cultureInfo);
        }

        public double ToDouble(int value)
        {
            return Convert.ToDouble(value, _cultureInfo);
        }

        /// <summary>
        /// Convert returns 0 for a null string; text that is not a plain integer throws
        /// FormatException.
        /// </summary>
        public int ToInt(string value)
        {
            return Convert.ToInt32(value, _cultureInfo);
        }

        public string ToString(double value)
        {
            return Convert.ToString(value, _cultureInfo);
        }
    }
}
