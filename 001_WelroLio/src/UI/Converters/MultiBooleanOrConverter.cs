/*
 * Combines several bound values with a logical OR for multi-bindings, scanning in order and
 * stopping at the first boxed true.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;

namespace WelroLio.UI.Converters
{
    public class MultiBooleanOrConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length == 0)
            {
                return false;
            }

            foreach (object value in values)
            {
                // A non-bool stops the scan with false only if no true came before it: [null,
                // true] gives false, [true, null] gives true.
                if (!(value is bool))
                {
                    return false;
                }

                if ((bool)value)
                {
                    return true;
                }
            }

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
