/*
 * Turns a device measurement set into color objects, one for each measurement. Convert reads the
 * measurements by index and passes each one to ConvertMeasurementToColor. That method reads the
 * measurement's colors, can keep only readings of the preferred UV condition, and parses each
 * color-space name. It then builds a Lab, spectral, sRGB or XYZ value through the color value
 * factory and stores it in a new Color, keyed by its DefaultKey. A Lab value gets its spec from
 * the reading's illuminant and observer through GetColorSpec, which falls back to D50.
 */
using System;
using System.Collections.Generic;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;
using WelroLio.Properties;
using XRite.DeviceServices;

namespace WelroLio.Core.Device
{
    [InjectedSingleton]
    public class MeasurementSetToColorConverter : IMeasurementSetToColorConverter
    {
        /// <summary>
        /// The first placeholder takes the color-space name and the second takes the condition
        /// label, "M2" or "M0".
        /// </summary>
        private const string MeasurementLogString = "Found i1Pro 2 {0} measurement in preferred illumination mode {1}";
        private readonly IColorValueFactory _colorValueFactory;
        private readonly IColorSpecConverter _colorSpecConverter;
        private readonly ILogger _logger;

        public MeasurementSetToColorConverter(
            IColorValueFactory colorValueFactory, IColorSpecConverter colorSpecConverter, ILogger logger)
        {
            _colorValueFactory = colorValueFactory;
            _colorSpecConverter = colorSpecConverter;
            _logger = logger;
        }

        /// <summary>
        /// A measurement holding only readings of the discarded UV condition is left out; every
        /// other measurement must yield at least one usable color value, otherwise the whole
        /// conversion throws and no list is returned.
        /// </summary>
        public IList<IColor> Convert(IXRMeasurementSetWrapper measurementSet, string deviceModelNumber,
            bool shouldDiscardMismatchMeasurements, MeasurementUVFilters mCondition)
        {
            // A measurement that gives null is skipped, so the list can be shorter than
            // measurementCount. A set with zero measurements gives an empty list.
            var workingColors = new List<IColor>();
            var measurementCount = measurementSet.NumberOfMeasurements;
            for (var i = 0; i < measurementCount; i++)
            {
                var measuredColor = ConvertMeasurementToColor(
                        measurementSet, i, deviceModelNumber, shouldDiscardMismatchMeasurements, mCondition);
                if (measuredColor != null) workingColors.Add(measuredColor);
            }
            return workingColors;
        }

        private IColor ConvertMeasurementToColor(
            IXRMeasurementSetWrapper measurementSet, int measurementIndex, string deviceModelNumber,
            bool shouldDiscardMismatchMeasurements, MeasurementUVFilters mCondition)
        {
            // The Color is created first, and each accepted value is added to its ColorValues
            // dictionary as the loop goes on.
            var color = new Color();
            var colorValueDict = color.ColorValues;
            var wrapper = measurementSet.GetMeasurement(measurementIndex);
            int colorCount = wrapper.NumberOfColors;
            // Set for any color that gets past the UV check, even when the color is dropped later
            // as unsupported. The null return below therefore fires only when no reading matched
            // the condition at all.
            var anyMatched = false;
            for (var i = 0; i < colorCount; i++)
            {
                var measurementColor = wrapper.GetColor(i);
                var colorSpace = measurementColor.ColorSpace;

                //check for Measurement m0, m2 conditions
                //discard the m0 measurement if preferred condition is set to m2 for i1Pro 2

                if(shouldDiscardMismatchMeasurements)
                    switch (mCondition)
                    {
                            // With discarding on, UVFilterExcluded keeps only M2 readings and
                            // UVFilterIncluded keeps only M0 readings, and `continue` skips the
                            // rest. Any other mCondition value matches neither case, so its color
                            // passes unfiltered, as every color does when discarding is off.
                            case MeasurementUVFilters.UVFilterExcluded:
                            if (!measurementColor.IsM2Measurement) continue;
                            _logger.InfoFormat(MeasurementLogString,colorSpace, "M2");
                            break;
                            case MeasurementUVFilters.UVFilterIncluded:
                            if (!measurementColor.IsM0Measurement) continue;
                            _logger.InfoFormat(MeasurementLogString,colorSpace, "M0");
                            break;
                    }

                anyMatched = true;
                ColorSpaces colorSpaceType;
                try
                {
                    // The parse ignores case, so "lab" and "LAB" both give Lab. A name that is not
                    // in the enum throws, and that color is logged and skipped.
                    colorSpaceType = Enum<ColorSpaces>.Parse(colorSpace, true);
                }
                catch
                {
                    _logger.ErrorFormat("Ignoring unsupported color space [{0}] for conversion.", colorSpace);
                    continue;
                }

                // A space that parses but is not one of the four cases below leaves this null, and
                // the color is dropped without a log entry.
                IColorValue colorValue = null;
                switch (colorSpaceType)
                {
                    case ColorSpaces.Lab:
                        var illuminantName = measurementColor.IlluminantName;
                        var observer = measurementColor.Observer;
                        var colorSpec = GetColorSpec(illuminantName, observer);
                        var numberValues = measurementColor.NumericValues;
                        // The first three numeric values are taken in order as L, a and b. The
                        // same index order is used for sRGB and XYZ below.
                        colorValue = _colorValueFactory.CreateLab(
                            ColorValueGenerated.No, colorSpec, numberValues[0], numberValues[1], numberValues[2]);
                        break;
                    case ColorSpaces.Spectral:
                        var spectralRanges = measurementColor.SpectralRanges;
                        // A spectral reading with no ranges cannot be built, so only this color is
                        // skipped and the rest of the measurement continues.
                        if (spectralRanges.Length == 0)
                        {
                            _logger.ErrorFormat("0 spectral ranges found in measurement set with {0} measured colors.",
                            colorCount);
                            continue;
                        }
                        // Only the first spectral range is used. The same constant 10 is passed
                        // both when deriving the spec and when creating the spectral value.
                        var nanometerType = spectralRanges[0];
                        var defaultSpectralIlluminantColorSpec = _colorSpecConverter.ConvertToDefaultSpec(nanometerType, 10);
                        colorValue = _colorValueFactory.CreateSpectral(
                            ColorValueGenerated.No, defaultSpectralIlluminantColorSpec,
                            measurementColor.NumericValues, nanometerType, 10);
                        break;
                    case ColorSpaces.sRgb:
                        var srgbValues = measurementColor.NumericValues;
                        // sRGB always uses the fixed default spec, whatever illuminant the reading
                        // reports.
                        colorValue = _colorValueFactory.CreateSrgb(ColorValueGenerated.No,
                            ColorSpecListModel.DefaultSrgbColorSpec, srgbValues[0], srgbValues[1], srgbValues[2]);
                        break;
                    case ColorSpaces.Xyz:
                        var xyzValues = measurementColor.NumericValues;
                        // An XYZ value is created without any color spec.
                        colorValue = _colorValueFactory.CreateXyz(
                            ColorValueGenerated.No, xyzValues[0], xyzValues[1], xyzValues[2]);
                        break;
                }
                if (colorValue != null)
                {
                    // The first value for each DefaultKey is kept. A later reading that maps to
                    // the same key is logged and dropped.
                    if (colorValueDict.ContainsKey(colorValue.DefaultKey))
                    {
                        _logger.ErrorFormat("Duplicate color space [{0}] was already processed, will be skipped (key: {1})",
                            colorSpaceType, colorValue.DefaultKey);
                    }
                    else colorValueDict.Add(colorValue);
                }
            }
            // With discarding on, a measurement whose colors all failed the UV check gives null,
            // so Convert leaves it out instead of throwing. A measurement with zero colors skips
            // this check because colorCount is 0.
            if (shouldDiscardMismatchMeasurements && colorCount > 0 && !anyMatched)
            {
                return null;
            }
            // Reached when every remaining color was unsupported or duplicated.
            if (colorValueDict.Count <= 0)
            {
                // A measurement that reports zero colors also ends here, whatever the discard flag
                // is, so it makes the whole Convert call throw.
                throw new ApplicationException(string.Format(
                    Resources.MeasurementSetToColorConverter_Error_No_Valid_Colorspace, deviceModelNumber));
            }
            return color;
        }

        private IColorSpec GetColorSpec(string illuminantName, string observer)
        {
            // Both strings are first mapped to enums, and an unknown value becomes NotSet before
            // the lookup.
            var spec = _colorSpecConverter.ConvertToDefaultSpec(
                GetIlluminantType(illuminantName), GetObserver(observer));
            // A null spec from the converter is replaced by the D50 default and logged, so a Lab
            // value always gets a spec.
            if (spec == null)
            {
                _logger.ErrorFormat("Unable to find color spec for measurement illum/obs {0}/{1}, using default D50 instead.",
                                    illuminantName, observer);
                spec = ColorSpecListModel.DefaultD50ColorSpec;
            }
            return spec;
        }

        private static IlluminantTypes GetIlluminantType(string illuminantName)
        {
            try
            {
                var type = Enum<IlluminantTypes>.Parse(illuminantName);
                return type;
            }
            catch
            {
                // Any parse exception is swallowed, so an empty or unknown illuminant name gives
                // NotSet.
                return IlluminantTypes.NotSet;
            }
        }

        private static ObserverTypes GetObserver(string observer)
        {
            // For example, "2" gives Two and "10" gives Ten, while "5", "abc" or null give NotSet.
            var valueInt = 0;
            if (int.TryParse(observer, out valueInt))
            {
                switch (valueInt)
                {
                    case 2: return ObserverTypes.Two;
                    case 10: return ObserverTypes.Ten;
                }
            }
            return ObserverTypes.NotSet;
        }
    }
}
