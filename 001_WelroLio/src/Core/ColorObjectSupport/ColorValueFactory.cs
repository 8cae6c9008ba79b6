/*
 * Builds color value objects and gives each one a DefaultKey from the key provider right after it
 * is constructed. The direct overloads wrap raw channel values. The converting overloads take
 * another color value, pass its channels through one of the injected converters, and hand the
 * resulting numbers to a direct overload with ColorValueGenerated.Yes. The D50 Lab, sRGB, plain
 * RGB and XYZ overloads take their color spec from the defaults in ColorSpecListModel. Lab
 * creation also logs channels outside the usual Lab range when info logging is on.
 */
namespace WelroLio.Core.ColorObjectSupport
{
    using WelroLio.Core.ColorObjects;
    using WelroLio.Core.ColorUtility;
    using WelroLio.Core.Config;
    using WelroLio.Core.Interop;
    using WelroLio.Core.Models;
    using WelroLio.Core.Utility;

    [InjectedSingleton]
    public class ColorValueFactory : IColorValueFactory
    {
        private readonly IPrismWrapper _prismWrapper;
        private readonly IResourceLabTransformer _resourceLabTransformer;
        private readonly IPrismColorConverter _prismColorConverter;
        private readonly ILogger _logger;
        private readonly IColorValueKeyProvider _colorValueKeyProvider;
        private readonly IDisplayColorValueTransformer _displayColorValueTransformer;

        public ColorValueFactory(IPrismWrapper prismWrapper, IResourceLabTransformer resourceLabTransformer, IPrismColorConverter prismColorConverter, ILogger logger, IColorValueKeyProvider colorValueKeyProvider, IDisplayColorValueTransformer displayColorValueTransformer)
        {
            _prismWrapper = prismWrapper;
            _resourceLabTransformer = resourceLabTransformer;
            _prismColorConverter = prismColorConverter;
            _logger = logger;
            _colorValueKeyProvider = colorValueKeyProvider;
            _displayColorValueTransformer = displayColorValueTransformer;
        }

        /// <summary>
        /// The key is generated after construction, so the provider sees the finished value. In the
        /// provider shown, a CMYK key is just the color space name and does not depend on the
        /// channel values.
        /// </summary>
        public IColorValueCmyk CreateCmyk(ColorValueGenerated isGenerated, IColorSpec colorSpec, double cyan, double magenta, double yellow, double black)
        {
            var colorValue = new ColorValueCmyk(isGenerated, colorSpec, cyan, magenta, yellow, black);
            colorValue.DefaultKey = _colorValueKeyProvider.GenerateKey(colorValue);
            return colorValue;
        }

        /// <summary>
        /// ValueCount is set in the initializer before the key is made. The provider's CmykPlusN
        /// key reads neither ValueCount nor the extra channels, so the larger variants can change
        /// both afterwards without invalidating DefaultKey.
        /// </summary>
        public IColorValueCmykPlusN CreateCmyk5Color(ColorValueGenerated isGenerated, IColorSpec colorSpec, double cyan, double magenta, double yellow, double black, double color5Value)
        {
            var colorValue = new ColorValueCmykPlusN(isGenerated, colorSpec, cyan, magenta, yellow, black) { Color5Value = color5Value, ValueCount = 5 };
            colorValue.DefaultKey = _colorValueKeyProvider.GenerateKey(colorValue);
            return colorValue;
        }

        /// <summary>
        /// Each larger variant chains through the next smaller one and then raises ValueCount. For
        /// example, CreateCmyk8Color passes through counts 5, 6 and 7 and ends at 8 with all four
        /// extra channels set.
        /// </summary>
        public IColorValueCmykPlusN CreateCmyk6Color(ColorValueGenerated isGenerated, IColorSpec colorSpec, double cyan, double magenta, double yellow, double black, double color5Value, double color6Value)
        {
            var colorValue = CreateCmyk5Color(isGenerated, colorSpec, cyan, magenta, yellow, black, color5Value);
            colorValue.Color6Value = color6Value;
            colorValue.ValueCount = 6;
            return colorValue;
        }

        public IColorValueCmykPlusN CreateCmyk7Color(ColorValueGenerated isGenerated, IColorSpec colorSpec, double cyan, double magenta, double yellow, double black, double color5Value, double color6Value, double color7Value)
        {
            var colorValue = CreateCmyk6Color(isGenerated, colorSpec, cyan, magenta, yellow, black, color5Value, color6Value);
            colorValue.Color7Value = color7Value;
            colorValue.ValueCount = 7;
            return colorValue;
        }

        public IColorValueCmykPlusN CreateCmyk8Color(ColorValueGenerated isGenerated, IColorSpec colorSpec, double cyan, double magenta, double yellow, double black, double color5Value, double color6Value, double color7Value, double color8Value)
        {
            var colorValue = CreateCmyk7Color(isGenerated, colorSpec, cyan, magenta, yellow, black, color5Value, color6Value, color7Value);
            colorValue.Color8Value = color8Value;
            colorValue.ValueCount = 8;
            return colorValue;
        }

        /// <summary>
        /// The key for a display RGB value combines the display index with the spec's illuminant,
        /// observer and, for a spectral illuminant, its ObjectId.
        /// </summary>
        public IColorValueDisplayRgb CreateDisplayRgb(ColorValueGenerated isGenerated, byte rgbR, byte rgbG, byte rgbB, int displayIndex, IColorSpec colorSpec)
        {
            var colorValue = new ColorValueDisplayRgb(isGenerated, rgbR, rgbG, rgbB, displayIndex, colorSpec);
            colorValue.DefaultKey = _colorValueKeyProvider.GenerateKey(colorValue);
            return colorValue;
        }

        /// <summary>
        /// The display transformer converts for the given display, and its first three results
        /// become R, G and B. The result keeps the Lab value's ColorSpec and is marked generated.
        /// </summary>
        public IColorValueDisplayRgb CreateDisplayRgb(IColorValueLab colorValueLab, int displayIndex)
        {
            var rgb = _displayColorValueTransformer.TransformLabToDisplayRgb(displayIndex, colorValueLab.L, colorValueLab.A, colorValueLab.B);

            return CreateDisplayRgb(ColorValueGenerated.Yes, rgb[0], rgb[1], rgb[2], displayIndex, colorValueLab.ColorSpec);
        }

        public IColorValueHtml CreateHtml(ColorValueGenerated isGenerated, IColorSpec colorSpec, string htmlValue)
        {
            var colorValue = new ColorValueHtml(isGenerated, colorSpec, htmlValue);
            colorValue.DefaultKey = _colorValueKeyProvider.GenerateKey(colorValue);
            return colorValue;
        }

        /// <summary>
        /// Channels are written in R, G, B order as two uppercase hexadecimal digits each, with no
        /// leading '#'. The RGB value's ColorSpec carries over.
        /// </summary>
        public IColorValueHtml CreateHtml(IColorValueRgb colorValueRgb)
        {
            var html = string.Format("{0:X2}{1:X2}{2:X2}", colorValueRgb.R, colorValueRgb.G, colorValueRgb.B);

            return CreateHtml(ColorValueGenerated.Yes, colorValueRgb.ColorSpec, html);
        }

        /// <summary>
        /// Out-of-range channels are only logged; they are never clamped or rejected, and the
        /// checks run only when info logging is enabled. The bounds are inclusive: L = 100 logs
        /// nothing, while L = 100.5 logs one "more than the typical max" message.
        /// </summary>
        public IColorValueLab CreateLab(ColorValueGenerated isGenerated, IColorSpec colorSpec, double l, double a, double b)
        {
            if (_logger.IsInfoEnabled)
            {
                LogOutOfBoundsValue(l, 0d, 100d, ColorSpaces.Lab, "L");
                LogOutOfBoundsValue(a, -128d, 127d, ColorSpaces.Lab, "a*");
                LogOutOfBoundsValue(b, -128d, 127d, ColorSpaces.Lab, "b*");
            }

            var colorValue = new ColorValueLab(isGenerated, colorSpec, l, a, b);
            colorValue.DefaultKey = _colorValueKeyProvider.GenerateKey(colorValue);
            return colorValue;
        }

        /// <summary>
        /// The two bounds are checked independently. With minValue below maxValue, at most one
        /// message is written per value.
        /// </summary>
        private void LogOutOfBoundsValue(double value, double minValue, double maxValue, ColorSpaces colorSpace, string valueName)
        {
            if (value < minValue)
            {
                _logger.InfoFormat("LogOutOfBoundsValue: Found {0} {1} value {2} (less than the typical min {3})", colorSpace, valueName, value, minValue);
            }

            if (value > maxValue)
            {
                _logger.InfoFormat("LogOutOfBoundsValue: Found {0} {1} value {2} (more than the typical max {3})", colorSpace, valueName, value, maxValue);
            }
        }

        /// <summary>
        /// The result keeps the Lch value's ColorSpec.
        /// </summary>
        public IColorValueLab CreateLab(IColorValueLch colorValueLch)
        {
            var lab = _prismWrapper.ConvertLchToLab(colorValueLch.L, colorValueLch.C, colorValueLch.H);

            return CreateLab(ColorValueGenerated.Yes, colorValueLch.ColorSpec, lab[0], lab[1], lab[2]);
        }

        /// <summary>
        /// The spectral value's own spec is not used here. The colorSpec argument drives the
        /// conversion and also labels the result.
        /// </summary>
        public IColorValueLab CreateLab(IColorValueSpectral colorValueSpectral, IColorSpec colorSpec)
        {
            var lab = _prismColorConverter.ConvertSpectralToLab(colorValueSpectral, colorSpec);

            return CreateLab(ColorValueGenerated.Yes, colorSpec, lab[0], lab[1], lab[2]);
        }

        /// <summary>
        /// The transformer receives only R, G and B, so colorSpec labels the result without
        /// affecting the numbers. CreateD50Lab(IColorValueRgb) computes the same Lab and tags it
        /// with the D50 spec.
        /// </summary>
        public IColorValueLab CreateLab(IColorValueRgb colorValueRgb, IColorSpec colorSpec)
        {
            var lab = _resourceLabTransformer.TransformRgbToLab(colorValueRgb.R, colorValueRgb.G, colorValueRgb.B);

            return CreateLab(ColorValueGenerated.Yes, colorSpec, lab[0], lab[1], lab[2]);
        }

        /// <summary>
        /// This goes through CreateLab, so the same out-of-range logging applies.
        /// </summary>
        public IColorValueLab CreateD50Lab(ColorValueGenerated isGenerated, double l, double a, double b)
        {
            return CreateLab(isGenerated, ColorSpecListModel.DefaultD50ColorSpec, l, a, b);
        }

        public IColorValueLab CreateD50Lab(IColorValueRgb colorValueRgb)
        {
            var lab = _resourceLabTransformer.TransformRgbToLab(colorValueRgb.R, colorValueRgb.G, colorValueRgb.B);

            return CreateLab(ColorValueGenerated.Yes, ColorSpecListModel.DefaultD50ColorSpec, lab[0], lab[1], lab[2]);
        }

        /// <summary>
        /// Only the four CMYK channels reach the transformer; the CMYK value's ColorSpec plays no
        /// part.
        /// </summary>
        public IColorValueLab CreateD50Lab(IColorValueCmyk colorValueCmyk)
        {
            var lab = _resourceLabTransformer.TransformCmykToLab(colorValueCmyk.C, colorValueCmyk.M, colorValueCmyk.Y, colorValueCmyk.K);

            return CreateLab(ColorValueGenerated.Yes, ColorSpecListModel.DefaultD50ColorSpec, lab[0], lab[1], lab[2]);
        }

        /// <summary>
        /// The value's own DisplayIndex selects the display profile used for the conversion.
        /// </summary>
        public IColorValueLab CreateD50Lab(IColorValueDisplayRgb colorValueDisplayRgb)
        {
            var lab = _displayColorValueTransformer.TransformDisplayRgbToLab(colorValueDisplayRgb.DisplayIndex, colorValueDisplayRgb.R, colorValueDisplayRgb.G, colorValueDisplayRgb.B);

            return CreateLab(ColorValueGenerated.Yes, ColorSpecListModel.DefaultD50ColorSpec, lab[0], lab[1], lab[2]);
        }

        /// <summary>
        /// A Lab under another illuminant reaches D50 through the spectral curve it stands for.
        /// </summary>
        public IColorValueLab CreateD50Lab(IColorValueLab colorValueLab)
        {
            // The intermediate spectral value is built with the source Lab's spec and gets its own
            // key, then is dropped once it has been converted.
            return CreateLab(CreateSpectral(colorValueLab), ColorSpecListModel.DefaultD50ColorSpec);
        }

        public IColorValueLch CreateLch(ColorValueGenerated isGenerated, IColorSpec colorSpec, double l, double c, double h)
        {
            var colorValue = new ColorValueLch(isGenerated, colorSpec, l, c, h);
            colorValue.DefaultKey = _colorValueKeyProvider.GenerateKey(colorValue);
            return colorValue;
        }

        /// <summary>
        /// The result keeps the Lab value's ColorSpec.
        /// </summary>
        public IColorValueLch CreateLch(IColorValueLab colorValueLab)
        {
            var lch = _prismWrapper.ConvertLabToLch(colorValueLab.L, colorValueLab.A, colorValueLab.B);

            return CreateLch(ColorValueGenerated.Yes, colorValueLab.ColorSpec, lch[0], lch[1], lch[2]);
        }

        /// <summary>
        /// The conversion goes straight from spectral to Lch rather than through CreateLab, so no
        /// Lab range logging happens on this path.
        /// </summary>
        public IColorValueLch CreateLch(IColorValueSpectral colorValueSpectral, IColorSpec colorSpec)
        {
            var lch = _prismColorConverter.ConvertSpectralToLch(colorValueSpectral, colorSpec);

            return CreateLch(ColorValueGenerated.Yes, colorSpec, lch[0], lch[1], lch[2]);
        }

        public IColorValueMunsell CreateMunsell(ColorValueGenerated isGenerated, IColorSpec colorSpec, double hue, string hueName, double value, double chroma)
        {
            var colorValue = new ColorValueMunsell(isGenerated, colorSpec, hue, hueName, value, chroma);
            colorValue.DefaultKey = _colorValueKeyProvider.GenerateKey(colorValue);
            return colorValue;
        }

        /// <summary>
        /// wavelengthIncrement defaults to 10 when omitted, and spectralValues is passed on as
        /// given.
        /// </summary>
        public IColorValueSpectral CreateSpectral(ColorValueGenerated isGenerated, IColorSpec colorSpec, double[] spectralValues, int firstWavelength, int wavelengthIncrement = 10)
        {
            var colorValue = new ColorValueSpectral(isGenerated, colorSpec, spectralValues, firstWavelength, wavelengthIncrement);
            colorValue.DefaultKey = _colorValueKeyProvider.GenerateKey(colorValue);
            return colorValue;
        }

        /// <summary>
        /// The converter's curve is labelled as starting at 380 with steps of 10, whatever its
        /// length, and it keeps the Lab value's spec.
        /// </summary>
        public IColorValueSpectral CreateSpectral(IColorValueLab colorValueLab)
        {
            var spectral = _prismColorConverter.ConvertLabToSpectral(colorValueLab);

            return CreateSpectral(ColorValueGenerated.Yes, colorValueLab.ColorSpec, spectral, 380, 10);
        }

        /// <summary>
        /// The bytes widen to double and route through the spec-taking overload. As a result, all
        /// three CreateSrgb overloads produce ColorSpaces.sRgb values.
        /// </summary>
        public IColorValueRgb CreateSrgb(ColorValueGenerated isGenerated, byte rgbR, byte rgbG, byte rgbB)
        {
            var colorValue = CreateSrgb(isGenerated, ColorSpecListModel.DefaultSrgbColorSpec, rgbR, rgbG, rgbB);
            return colorValue;
        }

        public IColorValueRgb CreateSrgb(ColorValueGenerated isGenerated, IColorSpec colorSpec, double rgbR, double rgbG, double rgbB)
        {
            var colorValue = CreateRgb(ColorSpaces.sRgb, isGenerated, colorSpec, rgbR, rgbG, rgbB);
            return colorValue;
        }

        /// <summary>
        /// Conversion always uses the default sRGB spec rather than the spectral value's spec. The
        /// four-argument call selects the byte overload.
        /// </summary>
        public IColorValueRgb CreateSrgb(IColorValueSpectral colorValueSpectral)
        {
            var rgb = _prismColorConverter.ConvertSpectralToSrgb(colorValueSpectral, ColorSpecListModel.DefaultSrgbColorSpec);

            return CreateSrgb(ColorValueGenerated.Yes, rgb[0], rgb[1], rgb[2]);
        }

        /// <summary>
        /// Plain RGB differs from sRGB in its ColorSpace, which the key provider uses as the entire
        /// key. It also defaults to the D50 spec rather than the sRGB one.
        /// </summary>
        public IColorValueRgb CreateRgb(ColorValueGenerated isGenerated, double rgbR, double rgbG, double rgbB)
        {
            var colorValue = CreateRgb(ColorSpaces.Rgb, isGenerated, ColorSpecListModel.DefaultD50ColorSpec, rgbR, rgbG, rgbB);
            return colorValue;
        }

        public IColorValueRgb CreateRgb(ColorSpaces colorSpace, ColorValueGenerated isGenerated, IColorSpec colorSpec, double rgbR, double rgbG, double rgbB)
        {
            var colorValue = new ColorValueRgb(colorSpace, isGenerated, colorSpec, rgbR, rgbG, rgbB);
            colorValue.DefaultKey = _colorValueKeyProvider.GenerateKey(colorValue);
            return colorValue;
        }

        /// <summary>
        /// XYZ values always carry the default XYZ spec, whatever produced them.
        /// </summary>
        public IColorValueXyz CreateXyz(ColorValueGenerated isGenerated, double x, double y, double z)
        {
            var colorValue = new ColorValueXyz(isGenerated, ColorSpecListModel.DefaultXyzColorSpec, x, y, z);
            colorValue.DefaultKey = _colorValueKeyProvider.GenerateKey(colorValue);
            return colorValue;
        }

        /// <summary>
        /// Only the spectral value reaches the converter; no color spec is passed with it.
        /// </summary>
        public IColorValueXyz CreateXyz(IColorValueSpectral colorValueSpectral)
        {
            var xyz = _prismColorConverter.ConvertSpectralToXyz(colorValueSpectral);
            
            return CreateXyz(ColorValueGenerated.Yes, xyz[0], xyz[1], xyz[2]);
        }
    }
}
