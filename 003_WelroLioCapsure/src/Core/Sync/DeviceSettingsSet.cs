namespace WelroLio.Capsure.Core.Sync
{
    /// <summary>
    /// A named set of device settings, read by IDeviceSettingsReader.
    /// </summary>
    public class DeviceSettingsSet
    {
    }
}
