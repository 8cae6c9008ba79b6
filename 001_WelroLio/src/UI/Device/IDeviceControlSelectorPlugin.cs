/*
 * Plugin that maps device information to the Type of a settings control.
 */
using System;
using WelroLio.Core.Device;

namespace WelroLio.UI.Device
{
    public interface IDeviceControlSelectorPlugin
    {
        Type GetSettingsControlType(IDeviceInfo deviceInfo);
    }
}
