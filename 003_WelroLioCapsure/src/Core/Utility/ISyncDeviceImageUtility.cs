/*
 * Declares converting measurement image bytes into PNG data bytes.
 */
namespace WelroLio.Capsure.Core.Utility
{
    public interface ISyncDeviceImageUtility
    {
        byte[] ConvertMeasurementImageToPngData( byte[] measurementImageData );
    }
}
