/*
 * Lets a multi-binding start with one multi-value converter and pass its single result through the
 * inherited chain of ordinary converters. Converting back runs the chain in reverse and then hands
 * the result to the first converter.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;

namespace WelroLio.UI.Converters
{
	public class MultiConverterGroup : ValueConverterGroup, IMultiValueConverter
	{
		public MultiConverterGroup() : base()
		{
		}

		public MultiConverterGroup(IMultiValueConverter firstConverter, params IValueConverter[] converters)
			: base(converters)
		{
			FirstConverter = firstConverter;
		}

		public IMultiValueConverter FirstConverter { get; set; }

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// The first stage gets no target type or parameter; only the inherited chain sees
			// targetType.
			var convertedValue = FirstConverter.Convert(values, null, null, culture);
			convertedValue = Convert(convertedValue, targetType, null, culture);
			return convertedValue;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			var convertedValue = base.ConvertBack(value, null, null, culture);
			var convertedValues = FirstConverter.ConvertBack(convertedValue, targetTypes, null, culture);
			return convertedValues;
		}
	}
}
