#region Using statements

using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;

#endregion

namespace WelroLio.Core.ColorObjectSupport
{
    #region Interface

    /// <summary>
    /// Converts a color specification from one form to another. Defines ways to begin constructing a spec based on
    /// one particular attribute, then it provides additional overloads to complete the other various attributes.
    /// </summary>
    public interface IColorSpecConverter
    {
        #region Starter creation methods from tristimuli and/or measurement info

        IColorSpec ConvertToDefaultSpec(IColorValueSpectral colorValueSpectral);
        /// <summary>
        /// The observer defaults to NotSet when omitted.
        /// </summary>
        IColorSpec ConvertToDefaultSpec(IlluminantTypes illuminantType, ObserverTypes observer = ObserverTypes.NotSet);
        IColorSpec ConvertToDefaultSpec(IColorSpec baseSpec, IlluminantTypes illuminantType, ObserverTypes observer);
        /// <summary>
        /// The increment defaults to 10 when only the first wavelength is given.
        /// </summary>
        IColorSpec ConvertToDefaultSpec(int firstWavelength, int wavelengthIncrement = 10);
        IColorSpec ConvertToDefaultSpec(IColorSpec baseSpec, int firstWavelength, int wavelengthIncrement);
        IColorSpec ConvertToDefaultSpec(string name, MeasurementGeometries measurementGeometry, SpecMeasurementTypes measurementType, MeasurementUVFilters measurementUVFilter, CalibrationStandards calibrationStandard, bool isNetProfiled);

        #endregion
    }

    #endregion
}
