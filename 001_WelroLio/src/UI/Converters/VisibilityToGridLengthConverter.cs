/*
 * Maps a Visibility to one of two configurable GridLengths. Hidden and Collapsed both take
 * GridLengthIfNotVisible.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace WelroLio.UI.Converters
{
    public class VisibilityToGridLengthConverter : IValueConverter
    {
        public VisibilityToGridLengthConverter()
        {
            // Both lengths default to Auto, so with neither set the converter returns Auto for
            // every Visibility.
            GridLengthIfVisible = GridLength.Auto;
            GridLengthIfNotVisible = GridLength.Auto;
        }

        public GridLength GridLengthIfVisible { get; set; }
        public GridLength GridLengthIfNotVisible { get; set; }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // A value that is not a Visibility returns UnsetValue, so the binding uses its
            // fallback value or the property's default instead of a GridLength.
            if (!(value is Visibility))
                return DependencyProperty.UnsetValue;

            var visibility = (Visibility)value;
            return (visibility == Visibility.Visible) ? GridLengthIfVisible : GridLengthIfNotVisible;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // This method is never expected to be called - only forward direction binding
            throw new NotSupportedException();
        }

        #endregion
    }
}
