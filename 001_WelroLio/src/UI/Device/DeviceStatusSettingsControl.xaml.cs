/*
 * Default settings control, used when no plugin supplies another type. It only loads its XAML and
 * forwards the IFrameworkElement members to its own Loaded, DataContext and Dispatcher. Unlike
 * DeviceStatusControl, it makes no ViewInjector call.
 */
using System.Windows;
using System.Windows.Controls;
using WelroLio.Core.Config;
using WelroLio.UI.Core;

namespace WelroLio.UI.Device
{
    /// <summary>
    /// Interaction logic for DeviceStatusSettingsControl.xaml
    /// </summary>
    [ImplementsInjectionInterface(typeof(IDeviceStatusSettingsView))]
    public partial class DeviceStatusSettingsControl : IDeviceStatusSettingsView
    {
        public DeviceStatusSettingsControl()
        {
            InitializeComponent();
        }

        #region IDeviceStatusSettingsView Members

        event RoutedEventHandler IFrameworkElement.Loaded
        {
            add { Loaded += value; }
            remove { Loaded -= value; }
        }

        object IFrameworkElement.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }

        System.Windows.Threading.Dispatcher IFrameworkElement.Dispatcher
        {
            get { return Dispatcher; }
        }

        #endregion
    }
}
