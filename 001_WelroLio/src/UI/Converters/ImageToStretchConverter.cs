using System;
using System.Drawing.Imaging;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.UI.Converters
{
    /// <summary>
    /// Properly determines the stretch value for aspect ratio images
    /// </summary>
    [InjectedSingleton]
    public class ImageToStretchConverter: IImageToStretchConverter, IValueConverter
    {
        private readonly IImageUtility _imageUtility;
        
        public ImageToStretchConverter(IImageUtility imageUtility)
        {
            _imageUtility = imageUtility;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Value must be a BitmapImage, and parameter must be a number or numeric text parsed with the
            // invariant culture. Non-numeric text or another image type throws.
            var image = (BitmapImage) value;
            var aspectRatio = System.Convert.ToDouble(parameter, System.Globalization.CultureInfo.InvariantCulture);
            var stretch = _imageUtility.DetermineStretch(image, aspectRatio);
            return stretch;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
