/*
 * Base for a device's branding set. Subclasses must supply the three instruction strings and the
 * calibrate and measure images, while the other members default to a device without special
 * features.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media.Imaging;

namespace WelroLio.Core.Device
{
	public abstract class DeviceBrandingSetBase : IDeviceBrandingSet
	{
        public abstract string IsNotCalibratedNotReadyToCalibrateInstructions { get; }

        public abstract string IsNotCalibratedReadyToCalibrateInstructions { get; }

        public abstract string IsCalibratedNotReadyToMeasureInstructions { get; }

        // Instructions for calibrating the device; leave this null to have no instructions at all (generic or device-specific)
        public virtual BitmapSource CalibrateInstructions
        {
            get { return null; }
        }

        /// <summary>
        /// The below and above calibration images default to null, just like CalibrateInstructions.
        /// </summary>
        public virtual BitmapImage CalibrateFromBelowInstructions
        {
            get
            {
                return null;
            }
        }
        
        public virtual BitmapImage CalibrateFromAboveInstructions
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// User mode selection, user and software calibration, and clearing measurements default to
        /// supported.
        /// </summary>
        public virtual bool SupportsUserModeSelection
        {
            get { return true; }
        }

        public virtual bool SupportsUserInitiatedCalibration 
        {
            get { return true; }
        }

        public virtual bool SupportsSwInitiatedCalibration 
        {
            get { return true; }
        }

        public virtual bool SupportsClearingMeasurements
        {
            get { return true; }
        }

        /// <summary>
        /// File synchronization and protection unlock default to off, and the related
        /// DeviceProtection and waiting instructions default to null.
        /// </summary>
        public virtual bool SupportsFileSynchronization
        {
            get { return false; }
        }

        public virtual bool RequiresProtectionUnlock
        {
            get { return false; }
        }

        public virtual IDeviceProtectionExtender DeviceProtection
        {
            get { return null; }
        }

        public virtual string IsWaitingForDeviceProtectionUnlockInstructions
        {
            get { return null; }
        }

        public virtual bool IsMeasurementDevice
        {
            get { return false; }
        }

        public virtual bool IsEyeOneProGen2
        {
            get { return false; }
        }

        public virtual bool HasCustomName
        {
            get { return false; }
        }

        /// <summary>
        /// Returns an empty string rather than null when there is no custom name.
        /// </summary>
        public virtual string CustomDisplayName
        {
            get { return string.Empty; }
        }
        
        public abstract BitmapSource CalibrateImage { get; }

        public abstract BitmapImage MeasureImage { get; }

        /// <summary>
        /// Both default to null, meaning no text.
        /// </summary>
        public virtual string DetailedInstructions => null;
        public virtual string DevicePaletteDescription => null;
	}
}
