/*
 * Value converter that picks one of two settable brushes from a boolean: black for true and red
 * for false unless the properties are changed.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Runtime.Versioning;

namespace WelroLio.UI.Converters
{
    public class BooleanToBrushConverter : IValueConverter
    {
        public BooleanToBrushConverter()
        {
            ValueIfTrue = Brushes.Black;
            ValueIfFalse = Brushes.Red;

        }

        public Brush ValueIfTrue {get;set;}
        public Brush ValueIfFalse { get; set; }
        // if value is true the brush will be ValueIfTrue, if false ValueIfFalse
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null or any non-bool value is treated as false and gets ValueIfFalse.
            var val = value as bool?;

            if (val ?? false)
            {
                return ValueIfTrue;
            }

            return ValueIfFalse;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; converting back throws.
            throw new NotImplementedException();
        }
    }
}
