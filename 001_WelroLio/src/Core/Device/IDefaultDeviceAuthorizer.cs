namespace WelroLio.Core.Device
{
    /// <summary>
    /// The default device checks (supported device name, handheld measurement allowed).
    /// </summary>
    public interface IDefaultDeviceAuthorizer
    {
        bool IsDeviceAuthorized(IDevice device, DeviceActions requestedDeviceAction, bool useStandardActivationMode, IDeviceAppLevelModel deviceAppLevelModel);
    }
}
