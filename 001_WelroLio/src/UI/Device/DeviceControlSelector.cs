/*
 * Decides which control type shows a device's settings. It first asks an optional plugin loaded
 * once at construction, and falls back to IDeviceStatusSettingsView when there is no plugin or the
 * plugin returns null.
 */
using System;
using WelroLio.Core.Config;
using WelroLio.Core.Device;

namespace WelroLio.UI.Device
{
    [InjectedSingleton]
    public class DeviceControlSelector : IDeviceControlSelector
    {
        private readonly IDeviceControlSelectorPlugin _customDeviceControlSelector;

        public DeviceControlSelector(IAppPluginLoader appPluginLoader)
        {
            // May be null when no plugin is present; GetSettingsControlType checks for that.
            _customDeviceControlSelector = appPluginLoader.LoadSingleOptionalPluginInstance<IDeviceControlSelectorPlugin>();
        }

        #region IDeviceControlSelector Members

        public Type GetSettingsControlType(IDeviceInfo deviceInfo)
        {
            Type result = null;
            if (_customDeviceControlSelector != null)
            {
                result = _customDeviceControlSelector.GetSettingsControlType(deviceInfo);
            }
            // The fallback is an interface type; DeviceStatusViewModel turns it into an instance
            // through the injection container.
            return result ?? typeof(IDeviceStatusSettingsView);
        }

        #endregion
    }
}
