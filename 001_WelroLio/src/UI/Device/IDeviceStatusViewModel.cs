/*
 * Exposes what a device status panel shows: selection state, name and image, an arrow image,
 * instructions, serial number and firmware, measurement modes, a message, and calibrate and clear
 * commands with their visibility and progress flags.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using WelroLio.Core.Device;

namespace WelroLio.UI.Device
{
    public interface IDeviceStatusViewModel
    {
        Boolean IsDeviceCurrentlySelected { get; }

        // Device details
        string DisplayName { get; }
        BitmapSource DeviceImage { get; }

        // Arrow details
        bool IsArrowImageVisible { get; }
        BitmapImage ArrowImage { get; }

        string DetailedInstructions { get; }
        string SerialNumber { get; }
        string FirmwareVersion { get; }
        bool IsMeasurementModeSetVisible { get; }
        bool IsMeasurementModeSetEnabled { get; }
        List<DeviceModeSelection> MeasurementModes { get; }
        /// <summary>
        /// CurrentMeasurementMode is the only property here with a setter; the list of choices
        /// above is read-only.
        /// </summary>
        DeviceModeSelection CurrentMeasurementMode { get; set; }
        string DeviceMessageText { get; }

        bool AreCalibrateAndClearCommandsVisible { get; }
        ICommand CalibrateDeviceCommand { get; }
        ICommand ClearMeasurementsCommand { get; }

        bool IsCalibrateProgressVisible { get; }
    }
}
