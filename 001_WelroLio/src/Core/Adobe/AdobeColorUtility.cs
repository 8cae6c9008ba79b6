/*
 * Converts between the 0–1 channel values stored in AdobeColor palettes and the application's own
 * ranges: L 0–100, a and b -128–127, RGB 0–255 and CMYK 0–100. Each method is a linear scale, and
 * a and b are also offset by 128.
 */
using WelroLio.Core.Config;

namespace WelroLio.Core.Adobe
{
    [InjectedSingleton]
    public class AdobeColorUtility : IAdobeColorUtility
    {
        public double[] GetLabFromAdobeValues(double l, double a, double b)
        {
            var labL = l * 100.0;
            // For example, a stored 0.5 becomes 0.5 × 255 − 128 = −0.5, and 1.0 becomes 127.
            var labA = (a * 255.0) - 128.0;
            var labB = (b * 255.0) - 128.0;
            return new[] {labL, labA, labB};
        }
        public double[] GetRgbFromAdobeValues(double[] rgbValues)
        {
            var rgbR = 255.0 * rgbValues[0];
            var rgbG = 255.0 * rgbValues[1];
            var rgbB = 255.0 * rgbValues[2];
            return new[] { rgbR, rgbG, rgbB };
        }
        public double[] GetAdobeValuesFromLab(double l, double a, double b)
        {
            var adobeL = l / 100.0;
            // Inverse of GetLabFromAdobeValues: for example, a = 0 gives 128 / 255 ≈ 0.502.
            var adobeA = (a + 128.0) / 255.0;
            var adobeB = (b + 128.0) / 255.0;
            return new[] { adobeL, adobeA, adobeB };
        }
        public double[] GetCmykValuesFromAdobe(double[] cmykValues)
        {
            var cmykC = cmykValues[0] * 100.0;
            var cmykM = cmykValues[1] * 100.0;
            var cmykY = cmykValues[2] * 100.0;
            var cmykK = cmykValues[3] * 100.0;
            return new[] { cmykC, cmykM, cmykY, cmykK };
        }
        public double[] GetLchValuesFromAdobe(double[] colorCoordinates)
        {
            // Reads the coordinates in reverse order. Index 2 times 100 becomes L, index 1 gets
            // the Lab a mapping, and index 0 times 360 becomes H. For example, {0.5, 0.5, 0.5}
            // gives {50, −0.5, 180}.
            var lchL = colorCoordinates[2] * 100.0;
            var lchC = (colorCoordinates[1] * 255.0) - 128.0;
            var lchH = colorCoordinates[0] * 360.0;
            return new[] { lchL, lchC, lchH };
        }
    }
}
