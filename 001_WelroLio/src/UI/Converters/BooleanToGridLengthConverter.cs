/*
 * Value converter that turns a boolean into a grid row or column length: Auto for true and zero
 * for false by default, so false collapses the row or column.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Runtime.Versioning;

namespace WelroLio.UI.Converters
{
    public class BooleanToGridLengthConverter : IValueConverter
    {
        public BooleanToGridLengthConverter()
        {
            ValueIfTrue = GridLength.Auto;
            ValueIfFalse = new GridLength(0);
        }

        public GridLength ValueIfTrue { get; set; }
        public GridLength ValueIfFalse { get; set; }
        // if value is true the length will be ValueIfTrue, if false ValueIfFalse
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast requires a boolean; null or any other type throws here instead of falling
            // back to ValueIfFalse.
            var val = (bool)value;

            return val ? ValueIfTrue : ValueIfFalse;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
