/*
 * Actions a device can drive: activation or a handheld measurement.
 */
namespace WelroLio.Core.Device
{
    public enum DeviceActions
    {
        NotSet = 0,
        Activation = 1,
        HandheldMeasurement = 2
    }
}
