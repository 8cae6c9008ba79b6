/*
 * Presentation and capability data for a device, reached through IDeviceInfo.Branding. It holds
 * the instruction text and images for the calibrate and measure steps, flags for the user and
 * software actions the device supports, and protection-unlock details.
 */
using System.Windows.Media.Imaging;

namespace WelroLio.Core.Device
{
    public interface IDeviceBrandingSet
    {
        string IsNotCalibratedNotReadyToCalibrateInstructions { get; }
        string IsNotCalibratedReadyToCalibrateInstructions { get; }
        string IsCalibratedNotReadyToMeasureInstructions { get; }

        /// <summary>
        /// CalibrateInstructions and CalibrateImage are typed BitmapSource and the rest
        /// BitmapImage; BitmapImage derives from BitmapSource, so those two accept any WPF bitmap
        /// source.
        /// </summary>
        BitmapSource CalibrateInstructions { get; }
        BitmapImage CalibrateFromAboveInstructions { get; }
        BitmapImage CalibrateFromBelowInstructions { get; }
        BitmapSource CalibrateImage { get; }
        BitmapImage MeasureImage { get; }

        bool SupportsUserModeSelection { get; }
        bool SupportsUserInitiatedCalibration { get; }
        bool SupportsSwInitiatedCalibration { get; }
        bool SupportsClearingMeasurements { get; }
        bool SupportsFileSynchronization { get; }
        /// <summary>
        /// DeviceProtection supplies the lock state and the unlock command, and the
        /// unlock-instructions text goes with it.
        /// </summary>
        bool RequiresProtectionUnlock { get; }
        IDeviceProtectionExtender DeviceProtection { get; }
        string IsWaitingForDeviceProtectionUnlockInstructions { get; }
        bool IsMeasurementDevice { get; }
        bool IsEyeOneProGen2 { get; }
        bool HasCustomName { get; }
        string CustomDisplayName { get; }
        string DetailedInstructions { get; }
        string DevicePaletteDescription { get; }
    }
}
