using System;
using WelroLio.Core.Config;
using WelroLio.Core.Device;
using WelroLio.UI.Device;

namespace WelroLio.Capsure.UI
{
    /// <summary>
    /// The app plug-in interface through which the device status view gets the Capsure sync screen.
    /// </summary>
    public interface ICapsureDeviceControlSelectorPlugin : IDeviceControlSelectorPlugin
    {
    }

    /// <summary>
    /// Devices whose branding offers file synchronization get the sync settings control; others keep the default.
    /// </summary>
    [ImplementsInjectionInterface(typeof(ICapsureDeviceControlSelectorPlugin))]
    public class CapsureDeviceControlSelector : ICapsureDeviceControlSelectorPlugin
    {
        public Type GetSettingsControlType(IDeviceInfo deviceInfo)
        {
            return deviceInfo.HasBranding && deviceInfo.Branding.SupportsFileSynchronization ? typeof(ISyncSettingsControl) : null;
        }
    }
}
