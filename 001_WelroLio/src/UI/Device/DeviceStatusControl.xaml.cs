/*
 * Device status view. The constructor loads the XAML and then links the view model through
 * ViewInjector. The explicit IFrameworkElement members forward to the control's own Loaded,
 * DataContext and Dispatcher. SetSettingsControl puts the device-specific settings control at
 * index 0 of a grid, replacing the previous one there.
 */
using System.Windows;
using System.Windows.Controls;
using WelroLio.Core.Config;
using WelroLio.Core.UI;
using WelroLio.UI.Core;

namespace WelroLio.UI.Device
{
    /// <summary>
    /// Interaction logic for DeviceStatusControl.xaml
    /// </summary>
    [ImplementsInjectionInterface(typeof(IDeviceStatusView))]
    public partial class DeviceStatusControl : IDeviceStatusView
    {
        public DeviceStatusControl()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the XAML elements exist when the view model is
            // linked.
            ViewInjector.InjectViewModelReference<IDeviceStatusView>(this);
        }

        #region IDeviceStatusView Members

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

        public void SetSettingsControl(UIElement settingsControl)
        {
            // Assumes the grid holds one other child besides the settings control. The first call,
            // with only that child, just inserts. Later calls remove the previous settings control
            // at index 0 before inserting the new one.
            if (_settingsControlParentGrid.Children.Count > 1)
            {
                _settingsControlParentGrid.Children.RemoveAt(0);
            }
            _settingsControlParentGrid.Children.Insert(0, settingsControl);
        }

        #endregion
    }
}
