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
        IColor CreateFromCmyk(ColorValueGenerated isGenerated, IColorSpec colorSpec, double cyan, double magenta, double yellow, double black);
        /// <summary>
        /// The number of channel values varies, so the count depends on the channel count of the
        /// spec.
        /// </summary>
        IColor CreateFromCmykPlusN(ColorValueGenerated isGenerated, IColorSpec colorSpec, params double[] values);
        /// <summary>
        /// Byte channels limit each component to 0–255. displayIndex selects which display the
        /// values belong to.
        /// </summary>
        IColor CreateFromDisplayRgb(ColorValueGenerated isGenerated, byte rgbR, byte rgbG, byte rgbB, int displayIndex, IColorSpec colorSpec);
        IColor CreateFromLab(ColorValueGenerated isGenerated, IColorSpec colorSpec, double l, double a, double b);
        IColor CreateFromLch(ColorValueGenerated isGenerated, IColorSpec colorSpec, double l, double c, double h);
        IColor CreateFromSpectral(ColorValueGenerated isGenerated, IColorSpec colorSpec, double[] spectralValues, int firstWavelength);
        IColor CreateFromSrgb(ColorValueGenerated isGenerated, byte rgbR, byte rgbG, byte rgbB);
        /// <summary>
        /// The sRGB and HTML values each carry their own generated flag.
        /// </summary>
        IColor CreateFromSrgbAndHtml(ColorValueGenerated isSrgbGenerated, byte rgbR, byte rgbG, byte rgbB, ColorValueGenerated isHtmlGenerated, string htmlValue);
        IColor CreateFromRgb(ColorValueGenerated isGenerated, IColorSpec colorSpec, byte rgbR, byte rgbG, byte rgbB);
        /// <summary>
        /// The clone records the object id of the palette the source color came from.
        /// </summary>
        IColor CloneColor(IColor color, string originalPaletteObjectId);
    }

    #endregion
}
