namespace WelroLio.Core.Device
{
    /// <summary>
    /// Optional app plug-in converter; when one is loaded, MeasurementSetConverter hands conversions to it.
    /// </summary>
    public interface ICustomMeasurementSetConverter : IMeasurementSetConverterBase
    {
    }
}
