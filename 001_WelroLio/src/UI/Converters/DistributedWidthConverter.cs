/*
 * Multi-value converter that splits an available width evenly between a number of items, after
 * removing container padding on both sides and one margin per item.
 */
using System;
using System.Windows.Data;
using WelroLio.Core.Utility;
using WelroLio.UI.Controls;

namespace WelroLio.UI.Converters
{
    public class DistributedWidthConverter : IMultiValueConverter
    {
        public int ContainerPadding { get; set; }
        
        // margin around individual items (BarColorControl)
        public int ItemMargin { get; set; }

        public bool IsEditingOfColorsAllowed { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // On Windows 8 with color editing allowed, the padding is overwritten with 20, and
            // that value stays on this converter instance for later conversions.
            if (IsEditingOfColorsAllowed && ProcessUtility.IsWindows8)
            {
                ContainerPadding = 20;
            }

            if (values == null || values.Length != 2)
                return System.Windows.DependencyProperty.UnsetValue;

            double width;

            // values[0] is parsed from its string form, and values[1] must be an int; a width that
            // cannot be parsed yields UnsetValue.
            if (!double.TryParse(values[0].ToString(), out width))
                return System.Windows.DependencyProperty.UnsetValue;

            var count = (int)values[1];

            // Example: width 500, padding 10, margin 4, count 5 → 500 − 20 − 20 = 460, or 92 per
            // item. A count of 0 divides a double by zero, which gives infinity or NaN rather than
            // an exception.
            width -= (ContainerPadding) * 2;
            width -= count * ItemMargin;

            var distributedWidth = width / count;

            return distributedWidth;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
