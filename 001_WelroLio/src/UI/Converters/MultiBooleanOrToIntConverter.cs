/*
 * Reduces a set of bound Visibility values to one of two configured integers. It returns
 * ValueIfAnyVisible as soon as an entry is Visible, and ValueIfAllHidden otherwise.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace WelroLio.UI.Converters
{
    /// <summary>
    /// This converter converts a Visibility[] to an integer
    /// </summary>
    public class MultiBooleanOrToIntConverter : IMultiValueConverter
    {
        /// <summary>
        /// Both values default to 0 when XAML does not set them.
        /// </summary>
        public int ValueIfAnyVisible { get; set; }
        public int ValueIfAllHidden { get; set; }

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or empty array counts as all hidden.
            if (values == null || values.Length == 0)
                return ValueIfAllHidden;

            foreach (var visibility in values)
            {
                // A non-Visibility entry stops the scan at once, even if a later entry is Visible:
                // {Collapsed, "x", Visible} gives ValueIfAllHidden.
                if (!(visibility is Visibility))
                    return ValueIfAllHidden;
                if ((Visibility)visibility == Visibility.Visible)
                    return ValueIfAnyVisible;
            }
            return ValueIfAllHidden;
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
