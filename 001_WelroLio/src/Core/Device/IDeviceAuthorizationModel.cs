/*
 * Decides whether a device action is allowed, given the device, the action, the activation mode,
 * the app-level device model and a custom IDeviceAuthorizer.
 */
using WelroLio.Core.Config;
using WelroLio.Core.Device;

namespace WelroLio.Core.Device
{
    public interface IDeviceAuthorizationModel
    {
        bool IsDeviceActionAllowed(IDevice device, DeviceActions requestedDeviceAction, bool useStandardActivationMode,
            IDeviceAppLevelModel deviceAppLevelModel, IDeviceAuthorizer customDeviceAuthorizer);
    }
}
