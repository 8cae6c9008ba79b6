/*
 * Declares conversions between Adobe-format colour values and Lab, RGB, CMYK and LCh coordinates,
 * each returned as a double array.
 */
namespace WelroLio.Core.Adobe
{
    public interface IAdobeColorUtility
    {
        double[] GetLabFromAdobeValues(double l, double a, double b);
        double[] GetRgbFromAdobeValues(double[] rgbValues);
        double[] GetAdobeValuesFromLab(double l, double a, double b);
        double[] GetCmykValuesFromAdobe(double[] cmykValues);
        double[] GetLchValuesFromAdobe(double[] colorCoordinates);
    }
}
