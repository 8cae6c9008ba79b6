using System.Windows;
using System.Windows.Input;
using WelroLio.Core.StateTrackers;

namespace WelroLio.UI.Command
{
    public class DeviceCommandHandler
    {
        private readonly Window _targetWindow;
        private readonly IPaletteStateTracker _paletteStateTracker;
        private readonly IDeviceStateTracker _deviceStateTracker;

        public DeviceCommandHandler(Window targetWindow, IPaletteStateTracker paletteStateTracker, IDeviceStateTracker deviceStateTracker)
        {
            _targetWindow = targetWindow;
            _paletteStateTracker = paletteStateTracker;
            _deviceStateTracker = deviceStateTracker;

            RegisterCommandListeners();
        }

        private void RegisterCommandListeners()
        {
            var cmdBindings = _targetWindow.CommandBindings;
            cmdBindings.Add(new CommandBinding(DeviceCommands.CalibrateDeviceCommand, CalibrateDeviceCommand_Executed));
            cmdBindings.Add(new CommandBinding(DeviceCommands.ClearMeasurementsCommand, ClearMeasurementsCommand_Executed, ClearMeasurementsCommand_CanExecute));
        }

        /// <summary>
        /// Calibration runs on a thread-pool thread through the delegate's BeginInvoke, so the UI
        /// thread is not blocked; any exception from Calibrate stays unobserved because EndInvoke
        /// is never called.
        /// </summary>
        private void CalibrateDeviceCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            new StartCalibrationDelegate(StartCalibration).BeginInvoke(null, null);
        }

        private void StartCalibration()
        {
            // ActiveDevice is read when the background call runs, not when the command fired.
            _deviceStateTracker.ActiveDevice.SendCalibrateCommand();
        }

        private void ClearMeasurementsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;
            // Clearing is enabled only while the selected palette has editable colors.
            e.CanExecute = _paletteStateTracker.HasSelectedPaletteWithEditableColors;
        }

        private void ClearMeasurementsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            _deviceStateTracker.ClearMeasurements();
        }

        private delegate void StartCalibrationDelegate();
    }
}
