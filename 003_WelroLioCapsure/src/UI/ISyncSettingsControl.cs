using WelroLio.UI.Core;

namespace WelroLio.Capsure.UI
{
    /// <summary>
    /// The Capsure device settings control (sync screen) shown in the device status view.
    /// </summary>
    public interface ISyncSettingsControl : IFrameworkElement
    {
    }
}
