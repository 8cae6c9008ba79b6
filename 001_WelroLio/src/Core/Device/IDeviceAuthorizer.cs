using WelroLio.Core.Config;
using WelroLio.Core.Device;

namespace WelroLio.Core.Device
{
    // NOTE: don't use default injection, so that devices can add custom functionality in their device driver dlls.
    public interface IDeviceAuthorizer
    {
        /// <summary>
        /// Decides a single requested action for one device, using the activation mode and the
        /// app-level model.
        /// </summary>
        bool IsDeviceAuthorized(IDevice device, DeviceActions requestedDeviceAction, bool useStandardActivationMode,
            IDeviceAppLevelModel deviceAppLevelModel);
    }
}
