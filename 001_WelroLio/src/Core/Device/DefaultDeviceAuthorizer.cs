/*
 * Makes the default, plugin-independent authorization check for a device action. A device is
 * refused when its name is not in the app level's supported list, or when handheld measurement is
 * asked for and the app level does not allow it. Otherwise it is allowed, and further checks are
 * left to the caller.
 */
using System;
using log4net;
using WelroLio.Core.Config;

namespace WelroLio.Core.Device {
    [InjectedSingleton]
    public class DefaultDeviceAuthorizer : IDefaultDeviceAuthorizer {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;

        public bool IsDeviceAuthorized(IDevice device, DeviceActions requestedDeviceAction, bool useStandardActivationMode, IDeviceAppLevelModel deviceAppLevelModel)
        {
            var deviceName = device.Name;
            // Names are matched exactly against the supported list that the app level model
            // returns.
            if (!deviceAppLevelModel.GetSupportedDeviceNames().Contains(deviceName)) {
                if (IsLogDebugEnabled)
                {
                    Log.DebugFormat("Device [{0}] is not authorized because its name is not in the supported device list.", deviceName);
                }
                return false;
            }

            // Only the handheld measurement action is checked against the app level flag; every
            // other action passes this step.
            if (requestedDeviceAction == DeviceActions.HandheldMeasurement && !deviceAppLevelModel.IsHandheldMeasurementAllowed)
            {
                if (IsLogDebugEnabled)
                {
                    Log.DebugFormat("Device [{0}] is not authorized because the app level prohibits handheld measurement.", deviceName);
                }
                return false;
            }
            if (IsLogDebugEnabled)
            {
                Log.DebugFormat("Device [{0}] is authorized by default, but this will have to be confirmed by plugins.", deviceName);
            }
            // A true result here means only that the default rules allow the action;
            // DeviceAuthorizationModel still asks the custom authorizer.
            return true;
        }
    }
}
