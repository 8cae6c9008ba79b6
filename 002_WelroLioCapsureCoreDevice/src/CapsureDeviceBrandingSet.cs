using WelroLio.Capsure.Core.Device;
using WelroLio.Capsure.Properties;
using WelroLio.Core.Device;
using WelroLio.Core.Utility;
using System;
using System.Windows.Media.Imaging;
using XRite.DeviceServices;

namespace WelroLio.Capsure.Core.Device
{
    /// <summary>
    ///     <para>
    ///         <c>CapsureDeviceBrandingSet</c> for Capsure devices.
    ///     </para>
    /// </summary>
    public class CapsureDeviceBrandingSet : DeviceBrandingSetBase, ICapsureDeviceBrandingSet
    {
        #region Fields

        private readonly IXRDeviceWrapper _deviceWrapper;

        private readonly IImageCache _imageCache;

        #endregion Fields

        /// <summary>
        /// Constructor for a new instance of <c>CapsureDeviceBrandingSet</c> device type.
        /// </summary>
        /// <param name="deviceWrapper"> for the Capsure device. </param>
        /// <param name="imageCache"><see cref="IImageCache"/> cache of images to help improve UX when loading image resources. </param>
        public CapsureDeviceBrandingSet(
            IXRDeviceWrapper deviceWrapper,
            IImageCache imageCache)
        {
            // Neither dependency is checked for null, so a null argument surfaces only when a
            // property that uses it is read.
            _deviceWrapper = deviceWrapper;
            _imageCache = imageCache;
        }

        #region ICapsureDeviceBranding Impl

        /// <summary>
        ///     <para>
        ///         Gets the detailed instructions for the Capsure device.
        ///     </para>
        /// </summary>
        public override String DetailedInstructions
        {
            get
            {
                // The resource text is a format string whose {0} placeholder receives the device
                // display name; a placeholder index above 0 in the resource throws FormatException
                // at display time.
                return string.Format(
                    Resources.CapsureDeviceBrandingSet_DeviceDetailedInstructions,
                    _deviceWrapper.DisplayName);
            }
        }

        public override String IsNotCalibratedNotReadyToCalibrateInstructions
        {
            // The device calibrates itself; there are no instructions for this state.
            get { return null; }
        }

        public override String IsCalibratedNotReadyToMeasureInstructions
        {
            get { return null; }
        }

        /// <summary>
        ///     <para>
        ///         Gets the calibration instructions for the Capsure device.
        ///     </para>
        /// </summary>
        public override String IsNotCalibratedReadyToCalibrateInstructions
        {
            get { return Resources.CapsureDeviceBrandingSet_CalibrateInstructions; }
        }

        /// <summary>
        ///     <para>
        ///         Gets the measure description for the Capsure device.
        ///     </para>
        /// </summary>
        public override String DevicePaletteDescription
        {
            get { return Resources.CapsureDeviceBrandingSet_DevicePaletteDescription; }
        }

        /// <summary>
        ///     <para>
        ///         Gets the image corresponding to the Capsure device in the
        ///         calibrated state.
        ///     </para>
        /// </summary>
        public override BitmapSource CalibrateImage
        {
            get
            {
                // Both the calibrated and uncalibrated images load the same logo, so the device
                // shows no visual difference between states; the name must match a resource in the
                // assembly the cache resolves as calling.
                return _imageCache.GetImageFromCallingAssembly("CapsureDeviceLogo.ico");
            }
        }

        /// <summary>
        ///     <para>
        ///         Gets the image corresponding to the Capsure device in the
        ///         uncalibrated state.
        ///     </para> 
        /// </summary>
        public override BitmapImage MeasureImage
        {
            get
            {

                // Returns the same cached logo as CalibrateImage; the cache returns a BitmapSource
                // there but this property is typed BitmapImage, so both must stay compatible with
                // what the cache yields.
                return _imageCache.GetImageFromCallingAssembly("CapsureDeviceLogo.ico");
            }
        }

        /// <summary>
        ///     <para>
        ///         Gets whether or not if the device supports modes.
        ///     </para>
        /// </summary>
        public Boolean SupportsModeSelection
        {
            // Not an override, unlike the other flags; it comes from the Capsure-specific
            // interface, not the base class.
            get { return false; }
        }

        /// <summary>
        ///     <para>
        ///         Gets the indication whether to show or hide the calibration button in the
        ///         device service UI.
        ///     </para>
        /// </summary>
        public override Boolean SupportsSwInitiatedCalibration
        {
            // False hides the calibration button, so calibration is never started from the
            // software for this device.
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating the device can clear its measurements in the
        /// device service UI.
        /// </summary>
        public override Boolean SupportsClearingMeasurements
        {
            get { return false; }
        }

        /// <summary>
        ///     <para>
        ///         Gets a value indicating the device can file synchronize with Digital Bridge.
        ///     </para>
        /// </summary>
        public override Boolean SupportsFileSynchronization
        {
            // The only capability flag here that is true; the UI offers file synchronisation while
            // mode selection, calibration and clearing stay unavailable.
            get { return true; }
        }

        #endregion ICapsureDeviceBranding Impl	
    }
}
