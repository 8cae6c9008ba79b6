/*
 * Joins two authorization checks: the default authorizer's rules first, then a custom authorizer
 * supplied by the caller, and an action is allowed only when both say yes.
 */
using WelroLio.Core.Config;

namespace WelroLio.Core.Device {
    [InjectedSingleton]
    public class DeviceAuthorizationModel : IDeviceAuthorizationModel {
        private readonly IDefaultDeviceAuthorizer _defaultDeviceAuthorizer;

        public DeviceAuthorizationModel(IDefaultDeviceAuthorizer defaultDeviceAuthorizer)
        {
            _defaultDeviceAuthorizer = defaultDeviceAuthorizer;
        }

        public bool IsDeviceActionAllowed(IDevice device, DeviceActions requestedDeviceAction, bool useStandardActivationMode, IDeviceAppLevelModel deviceAppLevelModel, IDeviceAuthorizer customDeviceAuthorizer) {
            bool isDeviceAuthorized = _defaultDeviceAuthorizer.IsDeviceAuthorized(device, requestedDeviceAction, useStandardActivationMode, deviceAppLevelModel);
            // The custom authorizer is consulted only after the default check passes, so it is not
            // called for devices the default rules already refuse.
            if (isDeviceAuthorized)
                isDeviceAuthorized = customDeviceAuthorizer.IsDeviceAuthorized(device, requestedDeviceAction, useStandardActivationMode, deviceAppLevelModel);
            return isDeviceAuthorized;
        }
    }
}
