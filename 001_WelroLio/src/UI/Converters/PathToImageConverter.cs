/*
 * Turns an image path from a binding into an image through a shared image cache, optionally scoped
 * to a given assembly and folder.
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
	[ValueConversion(typeof(string), typeof(ImageSource))]
	public class PathToImageConverter : IPathToImageConverter
	{
	    private IImageCache _cache;
        /// <summary>
        /// Resolved lazily from the container; while the lookup yields null it is retried on every
        /// call.
        /// </summary>
        private IImageCache Cache => _cache ?? (_cache = InjectionContainerHolder.GetInstance<IImageCache>());

        public string ImageSourceAssemblyName { get; set; }

        public string ImageRelativePath { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
            // A converter parameter overrides the bound value; whichever is used must be a string
            // or the cast throws.
            var path = (string)parameter ?? (string)value;

		    if (path == null || Cache == null)
		    {
                // UnsetValue lets the binding fall back to its FallbackValue.
                return DependencyProperty.UnsetValue;
		    }

		    if (ImageSourceAssemblyName != null)
		    {
		        return ImageRelativePath == null
		            ? Cache.GetImage(ImageSourceAssemblyName, "UI/Resources/Images", path)
                    : Cache.GetImage(ImageSourceAssemblyName, ImageRelativePath, path);   
		    }

		    return ImageRelativePath == null
                ? Cache.GetImage("UI/Resources/Images", path)
                : Cache.GetImage(ImageRelativePath, path);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
