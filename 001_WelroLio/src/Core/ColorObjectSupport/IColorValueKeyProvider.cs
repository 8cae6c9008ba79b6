/*
 * Produces string keys for color values. A key is made either from a whole value or only from the
 * parts that tell values of one space apart: illuminant and observer for Lab and LCh, display
 * index and spec for display RGB, and the wavelength range for spectral data.
 */
using WelroLio.Core.ColorObjects;
namespace WelroLio.Core.ColorObjectSupport
{
    public interface IColorValueKeyProvider
    {
        string GenerateKey(ColorSpaces colorSpace);

        string GenerateKey(IColorValueCmyk colorValue);

        string GenerateKey(IColorValueCmykPlusN colorValue);

        string GenerateKey(IColorValueHtml colorValue);

        string GenerateKey(IColorValueMunsell colorValue);

        string GenerateKey(IColorValueRgb colorValue);

        string GenerateKey(IColorValueXyz colorValue);

        string GenerateKeyDisplayRgb(int displayIndex, IColorSpec colorSpec);

        string GenerateKey(IColorValueDisplayRgb colorValue);

        string GenerateKeyLab(IlluminantTypes illuminantType, ObserverTypes observer);

        string GenerateKeyLab(IColorSpec colorSpec);

        string GenerateKey(IColorValueLab colorValue);

        /// <summary>
        /// D50LabKey and D50LchKey are properties rather than methods, so no spec or illuminant is
        /// needed to get the D50 keys.
        /// </summary>
        string D50LabKey { get; }

        string GenerateKeyLch(IlluminantTypes illuminantType, ObserverTypes observer);

        string GenerateKeyLch(IColorSpec colorSpec);

        string GenerateKey(IColorValueLch colorValue);

        string D50LchKey { get; }

        /// <summary>
        /// The spectral key takes the first and last wavelengths but not the increment.
        /// </summary>
        string GenerateKeySpectral(int firstWavelength, int lastWavelength);

        string GenerateKey(IColorValueSpectral colorValue);
    }
}
