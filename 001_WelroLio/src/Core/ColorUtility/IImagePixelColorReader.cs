/*
 * Reads the RGB color at a point in an image, with the point given as percentages along X and Y.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ColorUtility
{
    public interface IImagePixelColorReader
    {
        IColorValueRgb GenerateColorFromCoors(double percentX, double percentY);
    }
}
