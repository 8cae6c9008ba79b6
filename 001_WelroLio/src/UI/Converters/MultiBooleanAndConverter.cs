/*
 * Combines several bound values with a logical AND for multi-bindings; only a non-empty set in
 * which every value is a boxed true gives true.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;

namespace WelroLio.UI.Converters
{
    public class MultiBooleanAndConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length == 0)
            {
                return false;
            }

            foreach (object value in values)
            {
                // Any non-bool, such as null or an unset binding value, counts as false, so [true,
                // null] yields false.
                if (!(value is bool))
                {
                    return false;
                }

                if (!(bool)value)
                {
                    return false;
                }
            }

            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
