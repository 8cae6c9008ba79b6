/*
 * Binds the calibrate and clear-measurements commands to a window. Calibration is sent to the
 * active device off the UI thread, and any failure is reported as a message dialog through the
 * window's dispatcher. Clearing measurements goes straight to the device tracker and is enabled
 * only while the palette tracker reports a selected palette with editable colors.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WelroLio.Core.StateTrackers;
using WelroLio.Properties;
using WelroLio.UI.Core;

namespace WelroLio.UI.Command
{
    public class DeviceCommandHandler
    {
        private readonly Window _targetWindow;
        private readonly IPaletteStateTracker _paletteStateTracker;
        private readonly IDeviceStateTracker _deviceStateTracker;
        private readonly IDialogShower _dialogShower;

        public DeviceCommandHandler(Window targetWindow, IPaletteStateTracker paletteStateTracker, IDeviceStateTracker deviceStateTracker, IDialogShower dialogShower)
        {
            _targetWindow = targetWindow;
            _paletteStateTracker = paletteStateTracker;
            _deviceStateTracker = deviceStateTracker;
            _dialogShower = dialogShower;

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
        /// thread is not blocked; EndInvoke is never called, so StartCalibration shows its own
        /// failure.
        /// </summary>
        private void CalibrateDeviceCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            // BeginInvoke with no callback and no state returns at once, so the command handler
            // gets no result or completion signal.
            new StartCalibrationDelegate(StartCalibration).BeginInvoke(null, null);
        }

        private void StartCalibration()
        {
            try
            {
                // If ActiveDevice is null or the send throws, the catch below turns the
                // exception's message into an error dialog titled with the calibration
                // description.
                _deviceStateTracker.ActiveDevice.SendCalibrateCommand();
            }
            catch (Exception exc)
            {
                // A message box cannot be shown from a thread-pool thread, so it goes to the window's dispatcher.
                _targetWindow.Dispatcher.SafeDispatch(() => _dialogShower.ShowMessageDialog(Resources.DeviceModeDescription_Calibration, exc.Message, MessageBoxImage.Hand));
            }
        }

        private void ClearMeasurementsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;
            // WPF requeries this to enable or disable controls bound to the command; without a
            // selected palette that has editable colors there is nothing to clear.
            e.CanExecute = _paletteStateTracker.HasSelectedPaletteWithEditableColors;
        }

        private void ClearMeasurementsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            _deviceStateTracker.ClearMeasurements();
        }

        /// <summary>
        /// A parameterless void delegate matching StartCalibration, declared so that its
        /// BeginInvoke can start calibration asynchronously.
        /// </summary>
        private delegate void StartCalibrationDelegate();
    }
}
