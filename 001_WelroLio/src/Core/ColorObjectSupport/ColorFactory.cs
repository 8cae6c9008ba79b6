/*
 * Builds Color objects that each start with one color value made by the injected value factory,
 * and copies existing colors. Each public Create method asks the value factory for one kind of
 * value and passes it to AddColorValueAndSetTextValues, which puts it in a new Color. The kinds
 * are CMYK, CMYK plus extra inks, display RGB, Lab, LCh, spectral, sRGB and RGB. Overloads that
 * take no color spec fill in a default spec from ColorSpecListModel and forward to the full
 * overload. CreateFromSrgbAndHtml is the only method that adds a second value, an HTML value,
 * after the sRGB one.
 */
using System;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Config;
using WelroLio.Core.Interop;
using WelroLio.Core.Models;

namespace WelroLio.Core.ColorObjectSupport
{
    /// <summary>
    /// Provides a factory for generating colors of various types.
    /// This factory provides helper methods to construct colors out of base data types
    /// </summary>
    [InjectedSingleton]
    public class ColorFactory : IColorFactory
    {
        /// <summary>
        /// Sole dependency: every color value this class places in a new Color is created by this
        /// factory.
        /// </summary>
        private readonly IColorValueFactory _colorValueFactory;

        public ColorFactory(IColorValueFactory colorValueFactory)
        {
            _colorValueFactory = colorValueFactory;
        }

        #region Color Factory Methods

        public Color CreateFromCmyk(ColorValueGenerated isGenerated, IColorSpec colorSpec, double cyan, double magenta, double yellow,
                                            double black)
        {
            var colorValueCmyk = _colorValueFactory.CreateCmyk(isGenerated, colorSpec, cyan, magenta, yellow, black);
            return AddColorValueAndSetTextValues(colorValueCmyk);
        }

        /// <summary>
        /// The number of values sets the ink count. Five to eight values go, in order, to the
        /// matching CreateCmyk5Color through CreateCmyk8Color, so six values a to f become a
        /// 6-color value with the arguments in that order. Any other length throws
        /// ArgumentException, including the four values of plain CMYK, which go through
        /// CreateFromCmyk instead. Because this is a params array, the values may be passed one by
        /// one or as a single array.
        /// </summary>
        public Color CreateFromCmykPlusN(ColorValueGenerated isGenerated, IColorSpec colorSpec,
                                                params double[] values)
        {
            IColorValueCmykPlusN colorValueCmykPlusN;
            switch (values.Length)
            {
                case 5:
                    colorValueCmykPlusN = _colorValueFactory.CreateCmyk5Color(isGenerated, colorSpec, values[0], values[1],
                                                                          values[2], values[3], values[4]);
                    break;
                case 6:
                    colorValueCmykPlusN = _colorValueFactory.CreateCmyk6Color(isGenerated, colorSpec, values[0], values[1],
                                                                          values[2], values[3], values[4], values[5]);
                    break;
                case 7:
                    colorValueCmykPlusN = _colorValueFactory.CreateCmyk7Color(isGenerated, colorSpec, values[0], values[1],
                                                                          values[2], values[3], values[4], values[5],
                                                                          values[6]);
                    break;
                case 8:
                    colorValueCmykPlusN = _colorValueFactory.CreateCmyk8Color(isGenerated, colorSpec, values[0], values[1],
                                                                          values[2], values[3], values[4], values[5],
                                                                          values[6],
                                                                          values[7]);
                    break;
                default:
                    throw new ArgumentException("Unsupported number of CMYK+N values.", "values");
            }

            return AddColorValueAndSetTextValues(colorValueCmykPlusN);
        }

        /// <summary>
        /// Unlike the other creators, the color spec comes last here, and the display index is
        /// passed to the value factory unchanged.
        /// </summary>
        public Color CreateFromDisplayRgb(ColorValueGenerated isGenerated, byte rgbR, byte rgbG, byte rgbB,
            int displayIndex, IColorSpec colorSpec)
        {
            var colorValueDisplayRgb = _colorValueFactory.CreateDisplayRgb(isGenerated, rgbR, rgbG, rgbB,
                                                                          displayIndex, colorSpec);

            return AddColorValueAndSetTextValues(colorValueDisplayRgb);
        }

        /// <summary>
        /// Builds a fresh Color and uses a nested collection initializer, which calls Add on the
        /// Color's existing ColorValues collection with the single value. No other property of the
        /// Color is set here.
        /// </summary>
        private static Color AddColorValueAndSetTextValues(IColorValue colorValue)
        {
            var color = new Color
                            {
                                ColorValues = { colorValue },
                            };

            return color;
        }

        public Color CreateFromLab(ColorValueGenerated isGenerated, IColorSpec colorSpec, double l, double a, double b)
        {
            var colorValueLab = _colorValueFactory.CreateLab(isGenerated, colorSpec, l, a, b);
            return AddColorValueAndSetTextValues(colorValueLab);
        }

        public Color CreateFromLch(ColorValueGenerated isGenerated, IColorSpec colorSpec, double l, double c, double h)
        {
            var colorValueLch = _colorValueFactory.CreateLch(isGenerated, colorSpec, l, c, h);
            return AddColorValueAndSetTextValues(colorValueLch);
        }

        /// <summary>
        /// The wavelength increment is fixed at 10. Samples are therefore taken as evenly spaced
        /// from firstWavelength, so a firstWavelength of 400 gives samples at 400, 410, 420 and so
        /// on.
        /// </summary>
        public Color CreateFromSpectral(ColorValueGenerated isGenerated, IColorSpec colorSpec, double[] spectralValues, int firstWavelength)
        {
            var colorValueSpectral = _colorValueFactory.CreateSpectral(isGenerated, colorSpec, spectralValues, firstWavelength, 10);
            return AddColorValueAndSetTextValues(colorValueSpectral);
        }

        /// <summary>
        /// Spectral data without a spec of its own is taken under the default spectral spec.
        /// </summary>
        public Color CreateFromSpectral(ColorValueGenerated isGenerated, double[] spectralValues, int firstWavelength)
        {
            return CreateFromSpectral(isGenerated, ColorSpecListModel.DefaultSpectralColorSpec, spectralValues, firstWavelength);
        }

        /// <summary>
        /// CMYK without a spec of its own is taken under the default CMYK spec.
        /// </summary>
        public Color CreateFromCmyk(ColorValueGenerated isGenerated, double cyan, double magenta, double yellow, double black)
        {
            return CreateFromCmyk(isGenerated, ColorSpecListModel.DefaultCmykColorSpec, cyan, magenta, yellow, black);
        }

        /// <summary>
        /// Creates a factory Color with one ColorValueRgb with Named ColorSpace SRGB
        /// </summary>
        public Color CreateFromSrgb(ColorValueGenerated isGenerated, byte rgbR, byte rgbG, byte rgbB)
        {
            var colorValueRgb = _colorValueFactory.CreateSrgb(isGenerated, rgbR, rgbG, rgbB);
            return AddColorValueAndSetTextValues(colorValueRgb);
        }

        /// <summary>
        /// Creates a single color containing an sRGB (specific color space) color value and an html color value
        /// </summary>
        /// <param name="isSrgbGenerated">Whether the sRGB was generated</param>
        /// <param name="rgbR">The sRGB red value</param>
        /// <param name="rgbG">The sRGB green value</param>
        /// <param name="rgbB">The sRGB blue value</param>
        /// <param name="isHtmlGenerated">Whether the html was generated</param>
        /// <param name="htmlValue">The html value</param>
        public Color CreateFromSrgbAndHtml(ColorValueGenerated isSrgbGenerated, byte rgbR, byte rgbG, byte rgbB, ColorValueGenerated isHtmlGenerated, string htmlValue)
        {
            // Each value keeps its own generated flag, so the sRGB value can be marked measured
            // while the HTML value is marked generated, or the reverse. The HTML value is always
            // tied to the default sRGB spec.
            var color = CreateFromSrgb(isSrgbGenerated, rgbR, rgbG, rgbB);
            var colorValueHtml = _colorValueFactory.CreateHtml(isHtmlGenerated, ColorSpecListModel.DefaultSrgbColorSpec, htmlValue);
            color.ColorValues.Add(colorValueHtml);
            return color;
        }

        /// <summary>
        /// Unlike CreateFromSrgb, this takes a caller-chosen spec and tags the value with the
        /// general ColorSpaces.Rgb color space.
        /// </summary>
        public Color CreateFromRgb(ColorValueGenerated isGenerated, IColorSpec colorSpec, byte rgbR, byte rgbG, byte rgbB)
        {
            var colorValueRgb = _colorValueFactory.CreateRgb(ColorSpaces.Rgb, isGenerated, colorSpec, rgbR, rgbG, rgbB);
            return AddColorValueAndSetTextValues(colorValueRgb);
        }

        #endregion Color Factory Methods

        /// <summary>
        /// The id is set on the object returned by Clone, so the copy carries the id given here
        /// rather than the source's id.
        /// </summary>
        public IColor CloneColor(IColor color, string originalPaletteObjectId)
        {
            var clonedColor = color.Clone();
            clonedColor.OriginalPaletteObjectId = originalPaletteObjectId;
            return clonedColor;
        }


    }
}
