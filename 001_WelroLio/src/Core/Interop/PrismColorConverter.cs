/*
 * Passes the color model's spectral and Lab values to the Prism wrapper and returns its raw
 * arrays. Spectral-to-Lab and Lab-to-spectral each pick between two wrapper calls. One takes an
 * illuminant curve when the color spec has a spectral illuminant, and the other takes a standard
 * illuminant type, which Lab-to-spectral first maps to the wrapper's XRIlluminantType. The Lch,
 * sRGB and XYZ conversions hand over the reflectances with their first wavelength and increment
 * directly, and InterpolateTints gathers a color's tint spectra plus its own into parallel arrays
 * for the wrapper.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Interop
{
    [InjectedSingleton]
    public class PrismColorConverter : PrismWrapperBase, IPrismColorConverter
    {
        private readonly IPrismWrapper _prismWrapper;
        private readonly ILogger _logger;

        public PrismColorConverter(IPrismWrapper prismWrapper, ILogger logger)
        {
            _prismWrapper = prismWrapper;
            _logger = logger;
        }

        public double[] ConvertSpectralToLab(IColorValueSpectral colorValueSpectral, IColorSpec colorSpec)
        {
            double[] labValues;

            // The spec's illuminant decides the route: a spectral illuminant supplies its
            // reflectance curve, while any other spec is converted by its standard illuminant
            // type.
            if (colorSpec.IsSpectralIlluminant)
            {
                var curve = colorSpec.SpectralIlluminant.Reflectances;
                labValues = ConvertSpectralToLabWithIlluminantCurve(colorValueSpectral, curve, (int)colorSpec.Observer);
            }
            else
            {
                labValues = ConvertSpectralToLabWithStandardIlluminant(colorValueSpectral.Reflectances, colorValueSpectral.FirstWavelength, colorValueSpectral.LastWavelength, colorValueSpectral.WavelengthIncrement, colorSpec.IlluminantType, colorSpec.Observer);
            }

            return labValues;
        }

        /// <summary>
        /// Takes raw arrays and enums instead of color objects, so it can be called without an
        /// IColorValueSpectral; the observer is passed to the wrapper as its int value.
        /// </summary>
        public double[] ConvertSpectralToLabWithStandardIlluminant(double[] reflectances, int wavelengthStart, int wavelengthEnd, int wavelengthIncrement, IlluminantTypes illuminantType, ObserverTypes observer)
        {
            var results = _prismWrapper.ConvertSpectralToLabWithIlluminant(reflectances, illuminantType, (int)observer, wavelengthStart, wavelengthIncrement);

            return results;
        }

        /// <summary>
        /// Used by ConvertSpectralToLab for specs whose illuminant is spectral; the observer
        /// arrives already cast to int.
        /// </summary>
        private double[] ConvertSpectralToLabWithIlluminantCurve(IColorValueSpectral colorValueSpectral, double[] illuminantReflectances, int observer)
        {
            var results = _prismWrapper.ConvertSpectralToLabWithCurve(colorValueSpectral.Reflectances, illuminantReflectances, observer, colorValueSpectral.FirstWavelength, colorValueSpectral.WavelengthIncrement);
            return results;
        }

        public double[] ConvertSpectralToLch(IColorValueSpectral colorValueSpectral, IColorSpec colorSpec)
        {
            // Only standard illuminants are handled: a spec with a spectral illuminant is rejected
            // rather than converted by its IlluminantType.
            if (colorSpec.IsSpectralIlluminant)
            {
                throw new ArgumentException("Conversion with an illuminant curve is not currently supported by ConvertSpectralToLch.");
            }

            var lchValues = _prismWrapper.ConvertSpectralToLch(colorValueSpectral.Reflectances, colorSpec.IlluminantType, (int)colorSpec.Observer, colorValueSpectral.FirstWavelength, colorValueSpectral.WavelengthIncrement);

            return lchValues;
        }

        public double[] ConvertLabToSpectral(IColorValueLab colorValueLab)
        {
            double[] reflectances;

            var colorSpec = colorValueLab.ColorSpec;
            // Mirrors ConvertSpectralToLab: a spectral illuminant sends its own reflectances,
            // first wavelength and increment, otherwise the standard type is mapped to
            // XRIlluminantType.
            if (colorSpec.IsSpectralIlluminant)
            {
                var spectralIlluminant = colorSpec.SpectralIlluminant;
                reflectances = _prismWrapper.ConvertLabToSpectralWithIlluminantCurve(colorValueLab.L, colorValueLab.A, colorValueLab.B, spectralIlluminant.Reflectances, spectralIlluminant.FirstWavelength, spectralIlluminant.WavelengthIncrement);
            }
            else
            {
                var xrIlluminantType = ConvertIlluminantTypeToPrism(colorSpec.IlluminantType);
                reflectances = _prismWrapper.ConvertLabToSpectralWithIlluminant(colorValueLab.L, colorValueLab.A, colorValueLab.B, xrIlluminantType);
            }

            return reflectances;
        }

        /// <summary>
        /// Maps each IlluminantTypes member to the XRIlluminantType of the same name, e.g. D65 to
        /// XRIlluminantType.D65; any value not listed, such as an undefined cast number, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static XRIlluminantType ConvertIlluminantTypeToPrism(IlluminantTypes illuminantType)
        {
            switch (illuminantType)
            {
                case IlluminantTypes.A:
                    return XRIlluminantType.A;
                case IlluminantTypes.D50:
                    return XRIlluminantType.D50;
                case IlluminantTypes.D55:
                    return XRIlluminantType.D55;
                case IlluminantTypes.D65:
                    return XRIlluminantType.D65;
                case IlluminantTypes.D75:
                    return XRIlluminantType.D75;
                case IlluminantTypes.E:
                    return XRIlluminantType.E;
                case IlluminantTypes.F2:
                    return XRIlluminantType.F2;
                case IlluminantTypes.F3:
                    return XRIlluminantType.F3;
                case IlluminantTypes.F7:
                    return XRIlluminantType.F7;
                case IlluminantTypes.F9:
                    return XRIlluminantType.F9;
                case IlluminantTypes.F10:
                    return XRIlluminantType.F10;
                case IlluminantTypes.F11:
                    return XRIlluminantType.F11;
                case IlluminantTypes.F12:
                    return XRIlluminantType.F12;
                case IlluminantTypes.Custom:
                    return XRIlluminantType.Custom;
                default:
                    throw new ArgumentOutOfRangeException("illuminantType");
            }
        }

        /// <summary>
        /// Returns the wrapper's sRGB bytes unchanged, using the spec's standard illuminant type
        /// and observer.
        /// </summary>
        public byte[] ConvertSpectralToSrgb(IColorValueSpectral colorValueSpectral, IColorSpec colorSpec)
        {
            var srgb = _prismWrapper.ConvertSpectralToSrgb(colorValueSpectral.Reflectances, colorSpec.IlluminantType, (int)colorSpec.Observer, colorValueSpectral.FirstWavelength, colorValueSpectral.WavelengthIncrement);
            return srgb;
        }

        /// <summary>
        /// Unlike the other conversions, no illuminant or observer is passed, only the reflectances
        /// with their first wavelength and increment.
        /// </summary>
        public double[] ConvertSpectralToXyz(IColorValueSpectral colorValueSpectral)
        {
            var xyz = _prismWrapper.ConvertSpectralToXyz(colorValueSpectral.Reflectances, colorValueSpectral.FirstWavelength, colorValueSpectral.WavelengthIncrement);
            return xyz;
        }

        public IList<double[]> InterpolateTints(IColor color, double[] tintValuesToGenerate)
        {
            var xrColors = new List<XRColor>();
            var tints = new List<double>();

            // Each tint adds its best spectral reflectances and its percentage at the same index,
            // so xrColors and tints stay parallel; a tint without spectral data stops the whole
            // interpolation.
            foreach (var tint in color.Tints)
            {
                var tintSpectral = tint.ColorValues.BestSpectral;
                if (tintSpectral == null) throw new ApplicationException(String.Format("Cannot interpolate for tint {0} of color [{1}] because it's missing spectral data", tint.TintPercentage, color));

                xrColors.Add(new XRColor(XRColorSpace.Spectral, tintSpectral.Reflectances));
                tints.Add(tint.TintPercentage);
            }

            // The color itself goes last with its own TintPercentage; for example, tints at 25 and
            // 50 with the color at 100 give tints [25, 50, 100] and three spectra in the same
            // order.
            xrColors.Add(new XRColor(XRColorSpace.Spectral, color.ColorValues.BestSpectral.Reflectances));
            tints.Add(color.TintPercentage);

            // tintValuesToGenerate lists the percentages wanted, and the wrapper's result is
            // returned as is.
            var interpolatedTints = _prismWrapper.InterpolateTints(xrColors.ToArray(), tints.ToArray(), tintValuesToGenerate);

            LogDebugInfo(xrColors, tints, tintValuesToGenerate, interpolatedTints);

            return interpolatedTints;
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private void LogDebugInfo(IList<XRColor> xrColors, IList<double> tints, IList<double> tintValuesToGenerate, IList<double[]> interpolatedRefls)
        {
        }
    }
}
