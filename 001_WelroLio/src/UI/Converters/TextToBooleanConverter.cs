/*
 * Binds text to a boolean: Convert parses "True" or "false" in any letter case and throws on other
 * text, and ConvertBack yields "True" or "False".
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WelroLio.UI.Converters
{
    internal class TextToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return bool.Parse((string)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((bool)value).ToString();
        }
    }
}
