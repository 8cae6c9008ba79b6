using WelroLio.UI.Core;

namespace WelroLio.UI.Device
{
    /// <summary>
    /// The default device settings control shown in the device status view.
    /// </summary>
    public interface IDeviceStatusSettingsView : IFrameworkElement
    {
    }
}
