/*
 * Converts spectral reflectances between an evenly spaced array form and a wavelength-keyed
 * dictionary. It also settles a palette's list of measurement UV filters together with its
 * comma-separated "MeasurementConditions" attribute, so the two agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjectSupport {

  [InjectedSingleton]
  public class ColorValueUtility : IColorValueUtility {
    private const char MeasurementConditionAttributeSeparator = ',';

    /// <summary>
    /// Walks the entries in enumeration order: the first key sets the start, the second sets the
    /// step, and every later key must be exactly one step past the previous one. For 400, 410, 420
    /// the result is start 400 and step 10; for 400, 410, 430 it throws at 430 because 20 differs
    /// from 10. Empty input gives 380, 10 and an empty array, and a single entry keeps its
    /// wavelength with step 10.
    /// </summary>
    public void GetReflectancesFromDictionary(IDictionary<int, double> spectralValuesDictionary, out int firstWavelength, out int wavelengthIncrement, out double[] reflectances) {
      int? wavelengthStep = null;
      int lastWavelength = 0;
      int? firstWavelengthNullable = null;
      foreach (var wavelengthValue in spectralValuesDictionary) {
        var wavelength = wavelengthValue.Key;
        if (!firstWavelengthNullable.HasValue) {
          firstWavelengthNullable = wavelength;
        } else if (!wavelengthStep.HasValue) {
          wavelengthStep = wavelength - firstWavelengthNullable;
        } else if ((wavelength - lastWavelength) != wavelengthStep) {
          throw new ApplicationException("This method only supports evenly spaced reflectances.");
        }
        lastWavelength = wavelength;
      }
      firstWavelength = firstWavelengthNullable ?? 380;
      wavelengthIncrement = wavelengthStep ?? 10;
      reflectances = spectralValuesDictionary.Values.ToArray();
    }

    /// <summary>
    /// Inverse of GetReflectancesFromDictionary: with FirstWavelength 400, increment 10 and three
    /// reflectances, the keys are 400, 410 and 420.
    /// </summary>
    public IDictionary<int, double> GetReflectancesAsDictionary(IColorValueSpectral colorValue) {
      var wavelength = colorValue.FirstWavelength;
      var reflectanceDictionary = new Dictionary<int, double>();
      foreach (var reflectance in colorValue.Reflectances) {
        reflectanceDictionary.Add(wavelength, reflectance);
        wavelength += colorValue.WavelengthIncrement;
      }
      return reflectanceDictionary;
    }

    /// <summary>
    /// Sources are tried in priority order: the distinct UV filters across the first color's
    /// values, then the palette's existing list, then the parsed attribute. A list taken from
    /// colors replaces both list and attribute, an existing list only rewrites the attribute, and a
    /// parsed attribute updates the list while leaving the attribute text as it was. With no source
    /// at all, nothing changes and an empty string is returned.
    /// </summary>
    public string EnsureMeasurementConditionsSet(IPalette palette) {
      IList<MeasurementUVFilters> measurementConditions = new List<MeasurementUVFilters>();
      string measurementConditionString;
      bool overwriteExistingMeasurementConditions = false;
      bool setAttribute = false;
      if (palette.HasColors) {
        measurementConditions = palette.Colors[0].ColorValues.Select(cv => cv.Value.ColorSpec.MeasurementUVFilter).Distinct().ToList();
        overwriteExistingMeasurementConditions = true;
        setAttribute = true;
      } else if (palette.HasMeasurementConditions) {
        measurementConditions = palette.MeasurementConditions;
        setAttribute = true;
      } else if (
        palette.Attributes.TryGetValue("MeasurementConditions", out measurementConditionString)) {
        var measurementConditionsStrings = measurementConditionString.Split(MeasurementConditionAttributeSeparator);
        measurementConditions =
          measurementConditionsStrings.Select(Enum<MeasurementUVFilters>.Parse).ToList();
        overwriteExistingMeasurementConditions = true;
      }
      // The equality check skips reassigning the list when it already holds the same conditions.
      if (overwriteExistingMeasurementConditions
          && !palette.MeasurementConditions.EqualsEnumerable(measurementConditions)) {
        palette.MeasurementConditions = measurementConditions;
      }
      measurementConditionString =
        string.Join(MeasurementConditionAttributeSeparator.ToString(),
          measurementConditions);
      if (setAttribute) {
        if (palette.Attributes.ContainsKey("MeasurementConditions")) {
          palette.Attributes["MeasurementConditions"] = measurementConditionString;
        } else {
          palette.Attributes.Add("MeasurementConditions", measurementConditionString);
        }
      }
      return measurementConditionString;
    }
  }
}
