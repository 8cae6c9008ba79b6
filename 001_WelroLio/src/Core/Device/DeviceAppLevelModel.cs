using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Device
{
    /// <summary>
    /// Interface to device limits that apply to every feature of the app.
    /// </summary>
    [InjectedSingleton]
    public class DeviceAppLevelModel : BaseAppLevelModel<IDeviceAppLevelModelPlugin>, IDeviceAppLevelModel
    {
        private readonly ILogger _logger;
        private readonly IOptionsModel _optionsModel;

        ///<summary>
        /// Constructor
        ///</summary>
        ///<param name="appPluginLoader">Required service to load the plugin.</param>
        ///<param name="logger">Required logger.</param>
        ///<param name="optionsModel">Required options model to check activation mode.</param>
        public DeviceAppLevelModel(IAppPluginLoader appPluginLoader,ILogger logger,IOptionsModel optionsModel) : base(appPluginLoader)
        {
            _logger = logger;
            _optionsModel = optionsModel;
        }

        ///<summary>
        /// Gets the device names that are supported across the whole app.
        ///</summary>
        public IList<string> GetSupportedDeviceNames()
        {
            return _appLevelModelPlugin.GetSupportedDeviceNames(_optionsModel.UseStandardActivationMode);
        }

        ///<summary>
        /// Whether handheld measurement is allowed across the whole app.
        ///</summary>
        public bool IsHandheldMeasurementAllowed
        {
            get { return _appLevelModelPlugin.IsHandheldMeasurementAllowed; }
        }

        /// <summary>
        /// Checks whether the given action is allowed for the given device.
        /// </summary>
        ///<param name="device">The device to check.</param>
        ///<param name="requestedDeviceAction">The action to check.</param>
        ///<returns>Whether the action is allowed.</returns>
        public bool IsDeviceActionAllowed(IDevice device, DeviceActions requestedDeviceAction)
        {
            // App-level rules are checked first; the plugin is asked only when they allow the
            // action.
            bool ret = IsDeviceActionAllowedByDefault(device,requestedDeviceAction);
            if(ret)
            {
                ret = _appLevelModelPlugin.IsDeviceActionAllowed(device, requestedDeviceAction, _optionsModel.UseStandardActivationMode);
            }
            return ret;
        }

        private bool IsDeviceActionAllowedByDefault(IDevice device, DeviceActions requestedDeviceAction)
        {
            string deviceName = device.Name;
            // Matching is exact and case-sensitive on the device's Name against the list for the
            // current activation mode.
            if (!GetSupportedDeviceNames().Contains(deviceName))
            {
                _logger.DebugFormat("Device [{0}] is not authorized for {1} because its name is not in the supported device list.", deviceName, requestedDeviceAction);
                return false;
            }

            if (requestedDeviceAction == DeviceActions.HandheldMeasurement && !IsHandheldMeasurementAllowed)
            {
                _logger.DebugFormat("Device [{0}] is not authorized because the app level prohibits handheld measurement.", deviceName);
                return false;
            }

            _logger.DebugFormat("Device [{0}] is authorized for {1} by default, but this will have to be confirmed by plugins.", deviceName, requestedDeviceAction);
            return true;
        }
    }
}
