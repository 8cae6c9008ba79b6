// Stand-in for the device SDK's managed wrappers (XRite.DeviceServices): measurement sets. The simulated device
// returns the colour values last given to SimulatedDevice.SetMeasurement; nothing here makes up values.
using System.Collections.Generic;

namespace XRite.DeviceServices
{
    internal class XRMeasurementSetWrapper : IXRMeasurementSetWrapper
    {
        private readonly IList<XRMeasurementWrapper> _measurements;

        public XRMeasurementSetWrapper(IList<XRMeasurementWrapper> measurements)
        {
            _measurements = measurements;
        }

        public int NumberOfMeasurements => _measurements.Count;

        public IXRMeasurementWrapper GetMeasurement(int index)
        {
            return _measurements[index];
        }

        public void Dispose()
        {
        }
    }

    internal class XRMeasurementWrapper : IXRMeasurementWrapper
    {
        private readonly XRMeasurementColor[] _colors;

        public XRMeasurementWrapper(XRMeasurementColor[] colors)
        {
            _colors = colors;
        }

        public int NumberOfColors => _colors.Length;

        public IXRMeasurementColorWrapper GetColor(int index)
        {
            return _colors[index];
        }
    }

    /// <summary>
    /// One colour of a measurement, as given to <see cref="SimulatedDevice.SetMeasurement"/>.
    /// </summary>
    public class XRMeasurementColor : IXRMeasurementColorWrapper
    {
        public XRMeasurementColor(string colorSpace, params double[] numericValues)
        {
            ColorSpace = colorSpace;
            NumericValues = numericValues;
            SpectralRanges = new int[0];
        }

        public string ColorSpace { get; }
        public double[] NumericValues { get; }
        public bool IsM0Measurement { get; set; }
        public bool IsM2Measurement { get; set; }
        public string IlluminantName { get; set; }
        public string Observer { get; set; }
        public int[] SpectralRanges { get; set; }
    }
}
