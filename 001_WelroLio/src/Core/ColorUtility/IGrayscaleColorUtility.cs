/*
 * Converts an RGB byte triple either to a double gray level or to a shaded gray
 * System.Windows.Media Color.
 */
using System.Windows.Media;
using WelroLio.Core.Config;
using WelroLio.Core.ColorUtility;

namespace WelroLio.Core.ColorUtility
{
    public interface IGrayscaleColorUtility
    {
        double ConvertRgbToGrayscale(byte r, byte g, byte b);
        Color ConvertRgbToShadedGrayscale(byte r, byte g, byte b);
    }
}
