/*
 * Converts an IColor into an opaque WPF brush built from its display RGB values. GenerateDrawBrush
 * is public, so a brush can also be built from RGB values directly.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.Converters
{
    /// <summary>
    /// Returns the draw brush associated with a specific color object.
    /// </summary>
    [InjectedSingleton]
    public class ColorToBrushConverter : IColorToBrushConverter
    {
        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // get shared color from value if applicable
            var color = value as IColor;

            // Anything that is not an IColor, including null, yields null, and so does a color
            // without display RGB values.
            if (color == null)
                return null;

            IColorValueDisplayRgb colorValueDisplayRgb = color.DisplayColorValues.DisplayRgb;

            if (colorValueDisplayRgb != null)
            {
                return GenerateDrawBrush(colorValueDisplayRgb);
            }

            return null;
        }

        // generate brush from rgb display color values
        public SolidColorBrush GenerateDrawBrush(IColorValueRgb colorValueDisplayRgb)
        {
            // Alpha is forced to 255, so the brush is always fully opaque whatever the source
            // color.
            var c = new System.Windows.Media.Color() { R = colorValueDisplayRgb.R, G = colorValueDisplayRgb.G, B = colorValueDisplayRgb.B, A = 255 };

            var brush = new SolidColorBrush(c);
            // Freezing makes the brush read-only, so the same instance can be used from any thread
            // and shared by many bindings.
            brush.Freeze();

            return brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion IValueConverter
    }
}
