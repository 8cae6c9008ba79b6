/*
 * Supplies display and printer instruction texts that depend on whether a device is active.
 * Without one, a fixed no-device resource string is returned; otherwise the device-specific
 * resource is formatted with the active device's name.
 */
using WelroLio.Core.StateTrackers;
using WelroLio.Properties;
using StructureMap;

namespace WelroLio.Core.Config
{
    [InjectedSingleton]
    public class SimpleItemLaunchModel : ISimpleItemLaunchModel
    {
        private readonly IDeviceStateTracker _deviceStateTracker;

        public SimpleItemLaunchModel(IDeviceStateTracker deviceStateTracker)
        {
            _deviceStateTracker = deviceStateTracker;
        }

        public string DisplayDetailedInstructions
        {
            get
            {
                // Checked first so ActiveDevice is only read when HasActiveDevice is true. Both
                // texts are rebuilt on every get, so they follow device changes.
                if (!_deviceStateTracker.HasActiveDevice)
                {
                    return Resources.SimpleItemLaunchModel_DisplayDetailedInstructions_NoDevice;
                }

                var deviceName = _deviceStateTracker.ActiveDevice.Name;
                return string.Format(Resources.SimpleItemLaunchModel_DisplayDetailedInstructions, deviceName);
            }
        }

        public string PrinterDetailedInstructions
        {
            get
            {
                if (!_deviceStateTracker.HasActiveDevice)
                {
                    return Resources.SimpleItemLaunchModel_PrinterDetailedInstructions_NoDevice;
                }

                var deviceName = _deviceStateTracker.ActiveDevice.Name;
                return string.Format(Resources.SimpleItemLaunchModel_PrinterDetailedInstructions, deviceName);
            }
        }
    }
}
