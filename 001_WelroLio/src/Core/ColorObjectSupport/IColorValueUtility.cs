/*
 * Converts spectral data between a wavelength-keyed dictionary and the form used by spectral
 * values: a first wavelength, an increment and a reflectance array. It also returns a string from
 * a check of a palette's measurement conditions.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
namespace WelroLio.Core.ColorObjectSupport
{
    public interface IColorValueUtility
    {
        void GetReflectancesFromDictionary(IDictionary<int, double> spectralValuesDictionary, out int firstWavelength, out int wavelengthIncrement, out double[] reflectances);

        IDictionary<int, double> GetReflectancesAsDictionary(IColorValueSpectral colorValue);

        string EnsureMeasurementConditionsSet(IPalette palette);
    }
}
