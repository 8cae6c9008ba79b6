using System;
using WelroLio.Core.Device;

namespace WelroLio.UI.Device
{
    public interface IDeviceControlSelector
    {
        /// <summary>
        /// Returns the settings control type for a device, to be created through the injection container.
        /// </summary>
        Type GetSettingsControlType(IDeviceInfo deviceInfo);
    }
}
