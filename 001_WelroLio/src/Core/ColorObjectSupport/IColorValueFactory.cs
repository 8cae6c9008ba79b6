/*
 * Creates color value objects in two ways. Overloads that take raw coordinates and a
 * ColorValueGenerated flag build a value directly. Overloads that take an existing color value
 * derive a value in another space from it. A spec argument, where present, ties the new value to
 * its measurement conditions. The D50 methods, the byte sRGB method, the short CreateRgb method
 * and the XYZ methods take no spec.
 */
using WelroLio.Core.ColorObjects;
namespace WelroLio.Core.ColorObjectSupport
{
    public interface IColorValueFactory
    {
        /// <summary>
        /// Cyan through black use the 0 to 100 scale that IColorValueCmyk documents for its values.
        /// </summary>
        IColorValueCmyk CreateCmyk(ColorValueGenerated isGenerated, IColorSpec colorSpec, double cyan, double magenta, double yellow, double black);

        /// <summary>
        /// The 5-, 6-, 7- and 8-color methods all return IColorValueCmykPlusN, and each takes one
        /// more extra channel than the one before. The number of extra channels is therefore set by
        /// which method the caller picks.
        /// </summary>
        IColorValueCmykPlusN CreateCmyk5Color(ColorValueGenerated isGenerated, IColorSpec colorSpec, double cyan, double magenta, double yellow, double black, double color5Value);

        IColorValueCmykPlusN CreateCmyk6Color(ColorValueGenerated isGenerated, IColorSpec colorSpec, double cyan, double magenta, double yellow, double black, double color5Value, double color6Value);

        IColorValueCmykPlusN CreateCmyk7Color(ColorValueGenerated isGenerated, IColorSpec colorSpec, double cyan, double magenta, double yellow, double black, double color5Value, double color6Value, double color7Value);

        IColorValueCmykPlusN CreateCmyk8Color(ColorValueGenerated isGenerated, IColorSpec colorSpec, double cyan, double magenta, double yellow, double black, double color5Value, double color6Value, double color7Value, double color8Value);

        /// <summary>
        /// Channels are bytes from 0 to 255, and displayIndex is the zero-based display the value
        /// belongs to.
        /// </summary>
        IColorValueDisplayRgb CreateDisplayRgb(ColorValueGenerated isGenerated, byte rgbR, byte rgbG, byte rgbB, int displayIndex, IColorSpec colorSpec);

        /// <summary>
        /// Derives a display-specific RGB value from a Lab value for the display at the given
        /// index.
        /// </summary>
        IColorValueDisplayRgb CreateDisplayRgb(IColorValueLab colorValueLab, int displayIndex);

        IColorValueHtml CreateHtml(ColorValueGenerated isGenerated, IColorSpec colorSpec, string htmlValue);

        IColorValueHtml CreateHtml(IColorValueRgb colorValueRgb);

        IColorValueLab CreateLab(ColorValueGenerated isGenerated, IColorSpec colorSpec, double l, double a, double b);

        /// <summary>
        /// These Lab methods start from LCh, spectral or RGB input. The spectral and RGB forms also
        /// need a spec for the result.
        /// </summary>
        IColorValueLab CreateLab(IColorValueLch colorValueLch);

        IColorValueLab CreateLab(IColorValueSpectral colorValueSpectral, IColorSpec colorSpec);

        IColorValueLab CreateLab(IColorValueRgb colorValueRgb, IColorSpec colorSpec);

        /// <summary>
        /// The D50 Lab methods never take a spec. The raw-coordinate form and the conversions from
        /// RGB, CMYK, display RGB and Lab all return a Lab value.
        /// </summary>
        IColorValueLab CreateD50Lab(ColorValueGenerated isGenerated, double l, double a, double b);

        IColorValueLab CreateD50Lab(IColorValueRgb colorValueRgb);

        IColorValueLab CreateD50Lab(IColorValueCmyk colorValueCmyk);

        IColorValueLab CreateD50Lab(IColorValueDisplayRgb colorValueDisplayRgb);

        IColorValueLab CreateD50Lab(IColorValueLab colorValueLab);

        IColorValueLch CreateLch(ColorValueGenerated isGenerated, IColorSpec colorSpec, double l, double c, double h);

        IColorValueLch CreateLch(IColorValueLab colorValueLab);

        IColorValueLch CreateLch(IColorValueSpectral colorValueSpectral, IColorSpec colorSpec);

        IColorValueMunsell CreateMunsell(ColorValueGenerated isGenerated, IColorSpec colorSpec, double hue, string hueName, double value, double chroma);

        /// <summary>
        /// wavelengthIncrement defaults to ColorConstants.DefaultWavelengthIncrement, which is 10.
        /// With the default range of 380 to 730, that gives (730 - 380) / 10 + 1 = 36 readings in
        /// spectralValues.
        /// </summary>
        IColorValueSpectral CreateSpectral(ColorValueGenerated isGenerated, IColorSpec colorSpec, double[] spectralValues, int firstWavelength, int wavelengthIncrement = ColorConstants.DefaultWavelengthIncrement);

        IColorValueSpectral CreateSpectral(IColorValueLab colorValueLab);

        /// <summary>
        /// The byte form takes 0 to 255 channels and no spec. The double form adds a spec and takes
        /// its channels as doubles.
        /// </summary>
        IColorValueRgb CreateSrgb(ColorValueGenerated isGenerated, byte rgbR, byte rgbG, byte rgbB);

        IColorValueRgb CreateSrgb(ColorValueGenerated isGenerated, IColorSpec colorSpec, double rgbR, double rgbG, double rgbB);

        IColorValueRgb CreateSrgb(IColorValueSpectral colorValueSpectral);

        IColorValueRgb CreateRgb(ColorValueGenerated isGenerated, double rgbR, double rgbG, double rgbB);

        /// <summary>
        /// Unlike the shorter CreateRgb, this form takes the target ColorSpaces member as an
        /// argument.
        /// </summary>
        IColorValueRgb CreateRgb(ColorSpaces colorSpace, ColorValueGenerated isGenerated, IColorSpec colorSpec, double rgbR, double rgbG, double rgbB);

        /// <summary>
        /// XYZ is built either from raw coordinates or from a spectral value, and neither form
        /// takes a spec.
        /// </summary>
        IColorValueXyz CreateXyz(ColorValueGenerated isGenerated, double x, double y, double z);

        IColorValueXyz CreateXyz(IColorValueSpectral colorValueSpectral);
    }
}
