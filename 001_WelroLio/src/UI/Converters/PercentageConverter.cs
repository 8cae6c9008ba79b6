/*
 * Multiplies a bound value by a factor given as the converter parameter, parsing both through the
 * culture converter; only the one-way direction is supported.
 */
using System;
using System.Globalization;
using WelroLio.Core.Utility;
using System.Windows;
using System.Windows.Data;
namespace WelroLio.UI.Converters {
    public class PercentageConverter : IValueConverter {
        private readonly ICultureConverter _cultureConverter;
        private readonly ILogger _logger;
        public PercentageConverter(ICultureConverter cultureConverter, ILogger logger) {
            _cultureConverter = cultureConverter;
            _logger = logger;
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Equals on a boxed double treats NaN as equal to NaN, so a NaN value yields
            // UnsetValue instead of reaching the target.
            if (value.Equals(double.NaN))
            {
                return DependencyProperty.UnsetValue;
            }
            try {
                var doubleValue = _cultureConverter.ToDouble(value);
                var percent = _cultureConverter.ToDouble(parameter);
                // Example: value 200 with parameter 0.5 gives 100.
                return doubleValue*percent;
            } catch (FormatException e) {
                _logger.ErrorFormat("Unable to convert specified value [{0}] and parameter [{1}] ([{2}]).", value, parameter, e.Message);
                return DependencyProperty.UnsetValue;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
