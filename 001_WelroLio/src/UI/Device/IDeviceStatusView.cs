/*
 * A device status view that is both a framework element and an input element, and takes a settings
 * control.
 */
using System.Windows;
using WelroLio.Core.UI;
using WelroLio.UI.Core;

namespace WelroLio.UI.Device
{
    public interface IDeviceStatusView : IFrameworkElement, IInputElement
    {
        void SetSettingsControl(UIElement settingsControl);
    }
}
