/*
 * Formats the bound value with the composite format string passed as the parameter, so "{0} items"
 * with value 5 gives "5 items"; it works one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
namespace WelroLio.UI.Converters
{
    public class StringFormattingConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {          
            var stringFormat = (string)parameter;
            return string.Format(stringFormat, value);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
