/*
 * Two readiness flags: for calibration and for display measurement.
 */
namespace WelroLio.Core.Device
{
    public interface IDeviceExtender
    {
        bool IsReadyToCalibrate { get; }
        bool IsAvailableToMeasureDisplay { get; }
    }
}
