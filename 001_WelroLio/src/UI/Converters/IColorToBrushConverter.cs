/*
 * A WPF value converter that can also build a solid brush directly from an RGB color value.
 */
using System.Windows.Data;
using System.Windows.Media;
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.Converters
{
    public interface IColorToBrushConverter : IValueConverter
    {
        SolidColorBrush GenerateDrawBrush(IColorValueRgb colorValueDisplayRgb);
    }
}
