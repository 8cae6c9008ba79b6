namespace WelroLio.Core.Device
{
    /// <summary>
    /// The built-in measurement set converter.
    /// </summary>
    public interface IMeasurementSetConverter : IMeasurementSetConverterBase
    {
    }
}
