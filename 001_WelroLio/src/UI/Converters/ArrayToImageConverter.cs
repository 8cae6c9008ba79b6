/*
 * One-way WPF converter, registered as an injected singleton, that turns a byte array into an
 * ImageSource through the injected image utility.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.UI.Converters
{
	[InjectedSingleton]
	[ValueConversion(typeof (byte[]), typeof (ImageSource))]
	public class ArrayToImageConverter : IArrayToImageConverter
	{
		private readonly IImageUtility _imageUtility;

		public ArrayToImageConverter(IImageUtility imageUtility)
		{
			_imageUtility = imageUtility;
		}

		#region Implementation of IValueConverter

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
			{
				// UnsetValue, rather than a null image, makes the binding use its fallback or the
				// target's default value.
				return DependencyProperty.UnsetValue;
			}

			// A non-null value that is not a byte array throws at this cast.
			var byteArray = ((byte[]) value);
			var imageSource = _imageUtility.CreateImage(byteArray);
			return imageSource;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Converting back is not supported, so bindings that use this converter must not write
			// back to their source.
			throw new NotSupportedException();
		}

		#endregion
	}
}
