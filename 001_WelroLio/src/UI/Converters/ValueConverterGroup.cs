/*
 * Chains converters so each one's output is the next one's input; the ContentProperty attribute
 * lets XAML list the converters as child elements of the group.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace WelroLio.UI.Converters
{
	[ContentProperty("Converters")]
	public class ValueConverterGroup : IValueConverter
	{
		public ValueConverterGroup(params IValueConverter[] converters)
		{
			Converters = new List<IValueConverter>();
			Converters.AddRange(converters);
		}

		public List<IValueConverter> Converters { get; private set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var convertedValue = value;

			for (var i = 0; i < Converters.Count; ++i)
			{
				var converter = Converters[i];
				// Only the last converter receives targetType; earlier ones get null, and no
				// converter gets the caller's parameter.
				convertedValue = i == Converters.Count - 1
					? converter.Convert(convertedValue, targetType, null, culture)
					: converter.Convert(convertedValue, null, null, culture);
			}

			return convertedValue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var convertedValue = value;

			for (var i = Converters.Count - 1; i >= 0; --i)
			{
				var converter = Converters[i];
				// Going backward, the last converter in the list runs first and is the one given
				// targetType.
				convertedValue = i == Converters.Count - 1
					? converter.ConvertBack(convertedValue, targetType, null, culture)
					: converter.ConvertBack(convertedValue, null, null, culture);
			}

			return convertedValue;
		}
	}
}
