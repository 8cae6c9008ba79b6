/*
 * Multi-value converter that returns true only when every bound value equals the first one.
 */
using System;
using System.Windows.Data;

namespace WelroLio.UI.Converters
{
    /// <summary>
    /// Converter that evaluates whether one or more objects are equal and returns true or false accordingly.
    /// </summary>
    public class MultiObjectEqualityConverter : IMultiValueConverter
    {
        #region IMultiValueConverter

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // No values, or a null first value, gives false; a single non-null value gives true.
            if (values == null || values.Length == 0)
                return false;

            object lhs = null;

            // Each later value is compared with the first value's Equals, so a later null gives
            // false. Example: [3, 3, 4] stops at the third item and returns false.
            for (int i = 0; i < values.Length; i++)
            {
                if (i == 0)
                {
                    lhs = values[i];

                    if (lhs == null)
                        return false;
                }
                else if (!lhs.Equals(values[i]))
                {
                    return false;
                }
            }

            return true;

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion IMultiValueConverter
    }
}
