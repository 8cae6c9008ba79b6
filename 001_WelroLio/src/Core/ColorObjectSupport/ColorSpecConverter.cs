/*
 * Turns spec parameters into a color spec registered with the shared list model. Each
 * ConvertToDefaultSpec overload builds a candidate spec, either new or cloned from a base spec
 * with some fields overridden. It then passes the candidate through FindOrAddColorSpec and returns
 * the model's result rather than the candidate itself.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Models;

namespace WelroLio.Core.ColorObjectSupport
{
    [InjectedSingleton]
    public class ColorSpecConverter : IColorSpecConverter
    {
        private readonly IColorSpecListModel _colorSpecListModel;

        public ColorSpecConverter(IColorSpecListModel colorSpecListModel)
        {
            _colorSpecListModel = colorSpecListModel;
        }

        /// <summary>
        /// All overloads end here, so the lookup and registration rules live in the list model.
        /// </summary>
        private IColorSpec FindOrAddColorSpec(IColorSpec colorSpec)
        {
            return _colorSpecListModel.FindOrAddColorSpec(colorSpec);
        }

        public IColorSpec ConvertToDefaultSpec(IColorValueSpectral colorValueSpectral)
        {
            // Only the spectral value's first wavelength and increment shape the spec; none of its
            // other properties are read.
            return ConvertToDefaultSpec(colorValueSpectral.FirstWavelength, colorValueSpectral.WavelengthIncrement);
        }

        /// <summary>
        /// Builds the candidate from illuminant and observer alone, whereas the overload taking a
        /// base spec keeps every other field of that base.
        /// </summary>
        public IColorSpec ConvertToDefaultSpec(IlluminantTypes illuminantType, ObserverTypes observer)
        {
            IColorSpec colorSpec = new ColorSpec(illuminantType, observer);
            colorSpec = FindOrAddColorSpec(colorSpec);
            return colorSpec;
        }

        public IColorSpec ConvertToDefaultSpec(IColorSpec baseSpec, IlluminantTypes illuminantType, ObserverTypes observer)
        {
            // The overrides go on the clone, leaving baseSpec as it was passed.
            var colorSpec = baseSpec.Clone();
            colorSpec.IlluminantType = illuminantType;
            colorSpec.Observer = observer;
            colorSpec = FindOrAddColorSpec(colorSpec);
            return colorSpec;
        }

        /// <summary>
        /// The increment defaults to 10, so ConvertToDefaultSpec(400) builds its candidate as
        /// ColorSpec(400, 10).
        /// </summary>
        public IColorSpec ConvertToDefaultSpec(int firstWavelength, int wavelengthIncrement = 10)
        {
            IColorSpec colorSpec = new ColorSpec(firstWavelength, wavelengthIncrement);
            colorSpec = FindOrAddColorSpec(colorSpec);
            return colorSpec;
        }

        public IColorSpec ConvertToDefaultSpec(IColorSpec baseSpec, int firstWavelength, int wavelengthIncrement)
        {
            var colorSpec = baseSpec.Clone();
            colorSpec.FirstWavelength = firstWavelength;
            colorSpec.WavelengthIncrement = wavelengthIncrement;
            colorSpec = FindOrAddColorSpec(colorSpec);
            return colorSpec;
        }

        public IColorSpec ConvertToDefaultSpec(string name, MeasurementGeometries measurementGeometry, SpecMeasurementTypes measurementType, MeasurementUVFilters measurementUVFilter, CalibrationStandards calibrationStandard,
            bool isNetProfiled)
        {
            // Fields not listed here keep whatever the ColorSpec parameterless constructor gives
            // them.
            IColorSpec colorSpec = new ColorSpec
            {
                Name = name,
                MeasurementGeometry = measurementGeometry,
                MeasurementType = measurementType,
                MeasurementUVFilter = measurementUVFilter,
                CalibrationStandard = calibrationStandard,
                IsNetProfiled = isNetProfiled
            };

            colorSpec = FindOrAddColorSpec(colorSpec);
            return colorSpec;
        }
    }
}
