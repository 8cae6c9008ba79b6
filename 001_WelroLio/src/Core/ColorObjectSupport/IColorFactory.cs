/*
 * Declares factory methods that build a Color from CMYK, CMYK plus extra channels, display RGB,
 * sRGB, RGB, Lab, LCh or spectral values, plus a clone method; each create call takes a
 * ColorValueGenerated flag along with the values.
 */
#region Using statements

using WelroLio.Core.ColorObjects;

#endregion

namespace WelroLio.Core.ColorObjectSupport
{
    #region Interface

    /// <summary>
    /// Generates a color object based on one of the Adobe types.
    /// </summary>
    public interface IColorFactory
    {
        Color CreateFromCmyk(ColorValueGenerated isGenerated, IColorSpec colorSpec, double cyan, double magenta, double yellow, double black);
        Color CreateFromCmykPlusN(ColorValueGenerated isGenerated, IColorSpec colorSpec, params double[] values);
        Color CreateFromDisplayRgb(ColorValueGenerated isGenerated, byte rgbR, byte rgbG, byte rgbB, int displayIndex, IColorSpec colorSpec);
        Color CreateFromLab(ColorValueGenerated isGenerated, IColorSpec colorSpec, double l, double a, double b);
        Color CreateFromLch(ColorValueGenerated isGenerated, IColorSpec colorSpec, double l, double c, double h);
        Color CreateFromSpectral(ColorValueGenerated isGenerated, IColorSpec colorSpec, double[] spectralValues, int firstWavelength);
        /// <summary>
        /// This spectral overload and the CMYK overload below take no color spec, unlike their
        /// counterparts above.
        /// </summary>
        Color CreateFromSpectral(ColorValueGenerated isGenerated, double[] spectralValues, int firstWavelength);
        Color CreateFromCmyk(ColorValueGenerated isGenerated, double cyan, double magenta, double yellow, double black);
        Color CreateFromSrgb(ColorValueGenerated isGenerated, byte rgbR, byte rgbG, byte rgbB);
        /// <summary>
        /// Takes two flags, one for the sRGB bytes and one for the HTML string, so each value is
        /// flagged on its own.
        /// </summary>
        Color CreateFromSrgbAndHtml(ColorValueGenerated isSrgbGenerated, byte rgbR, byte rgbG, byte rgbB, ColorValueGenerated isHtmlGenerated, string htmlValue);
        Color CreateFromRgb(ColorValueGenerated isGenerated, IColorSpec colorSpec, byte rgbR, byte rgbG, byte rgbB);
        /// <summary>
        /// Returns IColor rather than Color and takes an original palette object id along with the
        /// source color.
        /// </summary>
        IColor CloneColor(IColor color, string originalPaletteObjectId);
    }

    #endregion
}
